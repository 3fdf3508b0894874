/*
 * Extension methods that build and read an XmlElement tree. Every writer ends in AddChild(name),
 * and each typed writer formats its value as text for the string overload. Every typed reader
 * starts from the string GetChildValue with a null default, so a missing child gives TryParse null
 * and the caller's default comes back. GetAttrib works the same way for attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

/// <summary>
/// Reading and writing child elements and attributes. Numbers and dates are written in the
/// invariant culture; a missing or unparsable child reads as the default given.
/// </summary>
public static class FXmlExtensions
{
	/// <summary>
	/// Parsing uses the same culture, so "1.5" reads back as 1.5 whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo cCulture = CultureInfo.InvariantCulture;

	// ========================================================================
	//  Writing
	// ========================================================================
	public static XmlElement AddChild(this XmlElement parent, string name)
	{
		// The new element must come from the parent's own document, because an element created by
		// another document cannot be appended.
		XmlElement child = parent.OwnerDocument.CreateElement(name);
		parent.AppendChild(child);
		return child;
	}

	public static XmlElement AddChild(this XmlElement parent, string name, string value)
	{
		XmlElement child = parent.AddChild(name);
		// Setting InnerText stores the value as escaped text, so "a<b" becomes a text node, not
		// markup.
		child.InnerText = value;
		return child;
	}

	public static XmlElement AddChild(this XmlElement parent, string name, int value)
	{
		return parent.AddChild(name, value.ToString(cCulture));
	}

	public static XmlElement AddChild(this XmlElement parent, string name, float value)
	{
		// R writes enough digits for the float to parse back to the same value.
		return parent.AddChild(name, value.ToString("R", cCulture));
	}

	public static XmlElement AddChild(this XmlElement parent, string name, bool value)
	{
		return parent.AddChild(name, value ? "true" : "false");
	}

	public static XmlElement AddChild(this XmlElement parent, string name, DateTime value)
	{
		// The o format keeps the kind: a UTC time ends in Z, and a local one carries its offset.
		return parent.AddChild(name, value.ToString("o", cCulture));
	}

	public static XmlElement AddChild(this XmlElement parent, string name, string text, string attrName, string attrValue)
	{
		XmlElement child = parent.AddChild(name, text);
		child.SetAttribute(attrName, attrValue);
		return child;
	}

	/// <summary>
	/// The whole document the element belongs to, without an XML declaration.
	/// </summary>
	public static string ConvertDocToString(this XmlElement element, bool indent)
	{
		StringBuilder builder = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true };
		// Disposing the writer flushes it, so the builder is read only after the using block ends.
		using (XmlWriter writer = XmlWriter.Create(builder, settings))
		{
			element.OwnerDocument.Save(writer);
		}
		return builder.ToString();
	}

	// ========================================================================
	//  Reading
	// ========================================================================
	/// <summary>
	/// The first child element with this name, or null.
	/// </summary>
	public static XmlElement GetChild(this XmlElement parent, string name)
	{
		return parent[name];
	}

	public static string GetChildValue(this XmlElement parent, string name, string defaultValue)
	{
		XmlElement child = parent[name];
		return child == null ? defaultValue : child.InnerText;
	}

	public static int GetChildValue(this XmlElement parent, string name, int defaultValue)
	{
		int value;
		// NumberStyles.Integer allows surrounding spaces and a sign but no group separators: " -3
		// " gives -3, while "1,000" gives the default.
		return int.TryParse(parent.GetChildValue(name, (string)null), NumberStyles.Integer, cCulture, out value) ? value : defaultValue;
	}

	public static float GetChildValue(this XmlElement parent, string name, float defaultValue)
	{
		float value;
		// NumberStyles.Float also accepts an exponent, so "1e3" reads as 1000.
		return float.TryParse(parent.GetChildValue(name, (string)null), NumberStyles.Float, cCulture, out value) ? value : defaultValue;
	}

	public static bool GetChildValue(this XmlElement parent, string name, bool defaultValue)
	{
		bool value;
		// bool.TryParse ignores case and surrounding spaces, while "1" or "yes" give the default.
		return bool.TryParse(parent.GetChildValue(name, (string)null), out value) ? value : defaultValue;
	}

	/// <summary>
	/// The date read is given the kind passed.
	/// </summary>
	public static DateTime GetChildValue(this XmlElement parent, string name, DateTime defaultValue, DateTimeKind kind)
	{
		DateTime value;
		if (!DateTime.TryParse(parent.GetChildValue(name, (string)null), cCulture, DateTimeStyles.RoundtripKind, out value))
		{
			return defaultValue;
		}
		// SpecifyKind relabels the time without converting it, so a time written with Z and read
		// as Local keeps its hour.
		return DateTime.SpecifyKind(value, kind);
	}

	/// <summary>
	/// Reads &lt;name&gt;&lt;childName attrName="true"&gt;key&lt;/childName&gt;…&lt;/name&gt; into a
	/// map of key to flag (a missing or unparsable flag is false). No element gives an empty map.
	/// </summary>
	public static Dictionary<string, bool> GetChildDictBool(this XmlElement parent, string name, string childName, string attrName)
	{
		Dictionary<string, bool> dict = new Dictionary<string, bool>();
		XmlElement container = parent[name];
		if (container == null)
		{
			return dict;
		}
		// GetElementsByTagName searches all descendants, not only direct children.
		foreach (XmlElement child in container.GetElementsByTagName(childName))
		{
			bool value;
			// A repeated key keeps the last flag, and a missing attribute gives null, which reads
			// as false.
			dict[child.InnerText] = bool.TryParse(child.GetAttrib(attrName), out value) && value;
		}
		return dict;
	}

	public static string GetAttrib(this XmlElement element, string name)
	{
		// GetAttribute alone gives an empty string for a missing attribute; returning null lets
		// callers tell missing from empty.
		return element.HasAttribute(name) ? element.GetAttribute(name) : null;
	}

	public static int GetAttrib(this XmlElement element, string name, int defaultValue)
	{
		int value;
		return int.TryParse(element.GetAttrib(name), NumberStyles.Integer, cCulture, out value) ? value : defaultValue;
	}
}
