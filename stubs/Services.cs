// Stand-ins for the platform services (analytics and the bug-report plugin). They are not rebuilt:
// each prints what it was asked.
using System;

public static class FAnalytics
{
	public static void SendCustomDesignEvent(string eventName)
	{
		Console.WriteLine("[analytics] " + eventName);
	}
}

public static class FPluginRelay
{
	public static void ReportBug()
	{
		Console.WriteLine("[plugin] report bug");
	}
}
