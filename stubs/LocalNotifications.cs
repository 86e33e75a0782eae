// Stand-in for the device's local notifications plugin (PreCockpit, UnityLocalNotifications): what is
// scheduled and cancelled is printed.
using Stubs;

public class PreCockpit
{
	private static PreCockpit instance;

	public static PreCockpit GetInstance()
	{
		if (instance == null) {
			instance = new PreCockpit();
		}
		return instance;
	}
}

public class UnityLocalNotifications
{
	private static UnityLocalNotifications instance;

	public static UnityLocalNotifications GetInstance()
	{
		if (instance == null) {
			instance = new UnityLocalNotifications();
		}
		return instance;
	}

	public void Schedule(string title, string text, string data)
	{
		Engine.Print("Notifications", "Schedule title=" + title + " text=" + text + " data=" + data);
	}

	public void UnSchedule()
	{
		Engine.Print("Notifications", "UnSchedule");
	}
}
