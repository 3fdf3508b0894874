/// <summary>
/// A node that shows one element of the atlas.
/// </summary>
public class FSprite : FNode
{
	public FSprite(string element)
	: this(element, element)
	{
	}

	public FSprite(string name, string element)
	: base(name)
	{
		SetSprite(element);
	}

	public string ElementName { get; protected set; }

	/// <summary>
	/// Shows another element. One that is not in the atlas is logged and shows as a blank.
	/// </summary>
	public void SetSprite(string element)
	{
		if (Futile.AtlasManager.GetElementWithName(element) == null)
		{
			FLog.Error("No atlas element named " + element);
		}
		ElementName = element;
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
