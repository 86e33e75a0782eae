// Stand-in for the Flurry analytics SDK: each event is printed instead of being sent.
using Stubs;

public class FlurryAnalytics
{
	private static FlurryAnalytics instance;

	public static FlurryAnalytics Instance()
	{
		if (instance == null) {
			instance = new FlurryAnalytics();
		}
		return instance;
	}

	public void LogEvent(string eventName)
	{
		Engine.Print("Flurry", eventName);
	}

	public void LogEvent(string eventName, string[] parameters, bool isTimed)
	{
		Engine.Print("Flurry", eventName + " [" + string.Join(", ", parameters) + "]" + (isTimed ? " timed" : ""));
	}
}
