using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Xml;

public static class FCoreUtil
{
	/// <summary>
	/// Makes a new document and returns its root element, which carries one attribute.
	/// </summary>
	public static XmlElement CreateXmlDoc(string rootName, string attrName, int attrValue)
	{
		XmlDocument doc = new XmlDocument();
		XmlElement root = doc.CreateElement(rootName);
		root.SetAttribute(attrName, attrValue.ToString(CultureInfo.InvariantCulture));
		doc.AppendChild(root);
		return root;
	}

	/// <summary>
	/// True for a string that is neither null nor empty.
	/// </summary>
	public static bool Valid(this string str)
	{
		return !string.IsNullOrEmpty(str);
	}

	public static Guid GenerateRandomGuid()
	{
		return Guid.NewGuid();
	}

	public static byte[] SHA1Hash(byte[] data)
	{
		return SHA1.HashData(data);
	}

	public static T[] Concat<T>(T[] first, T[] second)
	{
		T[] result = new T[first.Length + second.Length];
		first.CopyTo(result, 0);
		second.CopyTo(result, first.Length);
		return result;
	}
}
