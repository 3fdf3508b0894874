using Random = UnityEngine.Random;

/// <summary>
/// Random draws from the engine's generator.
/// </summary>
public class FRandom
{
	public static readonly FRandom Generic = new FRandom();

	public bool RandBool()
	{
		return Random.value < 0.5f;
	}

	public float RangeFloat(float min, float max)
	{
		return Random.Range(min, max);
	}
}
