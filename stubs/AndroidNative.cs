// Stand-in for the Android native plugin's package info loader (UnionAssets.FLE): the package info
// of the running app, whose version is the entry assembly's version.
using System;
using System.Collections.Generic;
using System.Reflection;
using Stubs;

namespace UnionAssets.FLE
{
	public class SA_Singleton<T> where T : class, new()
	{
		private static T _instance;

		public static T instance
		{
			get {
				if (_instance == null) {
					_instance = new T();
				}
				return _instance;
			}
		}
	}

	public class PackageAppInfo
	{
		public string versionName;
	}

	public class AndroidAppInfoLoader
	{
		public const string PACKAGE_INFO_LOADED = "package_info_loaded";

		private readonly Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();

		public PackageAppInfo PacakgeInfo { get; private set; }

		public void addEventListener(string eventName, Action handler)
		{
			if (!listeners.ContainsKey(eventName)) {
				listeners[eventName] = new List<Action>();
			}
			listeners[eventName].Add(handler);
		}

		public void removeEventListener(string eventName, Action handler)
		{
			if (listeners.ContainsKey(eventName)) {
				listeners[eventName].Remove(handler);
			}
		}

		public void LoadPackageInfo()
		{
			Engine.Print("Android", "LoadPackageInfo");
			PacakgeInfo = new PackageAppInfo { versionName = Assembly.GetEntryAssembly().GetName().Version.ToString() };
			if (listeners.ContainsKey(PACKAGE_INFO_LOADED)) {
				// A copy, as a listener may remove itself while it runs.
				foreach (Action handler in listeners[PACKAGE_INFO_LOADED].ToArray()) {
					handler();
				}
			}
		}
	}
}
