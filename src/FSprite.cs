using System;

/// <summary>
/// A node that shows one element of the atlas.
/// </summary>
public class FSprite : FNode
{
	FAtlasElement mElement;

	public FSprite(string element)
	: this(element, element)
	{
	}

	public FSprite(string name, string element)
	: base(name)
	{
		SetSprite(element);
	}

	public string ElementName
	{
		get { return mElement.Name; }
	}

	/// <summary>Shows another element; the name must be in the atlas.</summary>
	public void SetSprite(string element)
	{
		FAtlasElement found = Futile.AtlasManager.GetElementWithName(element);
		if (found == null)
		{
			throw new ArgumentException("No atlas element named " + element);
		}
		mElement = found;
	}
}

/// <summary>
/// A sprite drawn as nine slices so its border keeps its width at any size. With no renderer here
/// it places and sizes like any sprite; the slice inset is taken for the callers.
/// </summary>
public class FSlicedSprite : FSprite
{
	public FSlicedSprite(string name, string element, float sliceInset = 0f)
	: base(name, element)
	{
	}
}
