/// <summary>
/// Exposes the core build number as a constant; C# copies its value of 1 into any code that reads
/// it when that code is compiled.
/// </summary>
public static class FVersionInfo
{
	public const int CoreBuildNumber = 1;
}
