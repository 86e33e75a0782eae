// Stand-in for the Android device behind Unity's AndroidJavaClass and AndroidJavaObject: each Java
// call is printed with its arguments. Installed packages come from the environment variable
// INSTALLED_PACKAGES (comma-separated), read at each check.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Stubs;

namespace Stubs
{
	internal static class InstalledPackages
	{
		internal static bool Contains(string packageName)
		{
			string list = Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? string.Empty;
			return list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Contains(packageName);
		}
	}
}

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
	}

	public class AndroidJavaClass
	{
		private readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		// A string field answers its own name, e.g. "android.content.Intent.ACTION_SEND".
		public T GetStatic<T>(string fieldName)
		{
			string name = className + "." + fieldName;
			if (typeof(T) == typeof(string)) {
				return (T)(object)name;
			}
			return (T)(object)AndroidJavaObject.Named(name);
		}
	}

	public class AndroidJavaObject
	{
		// The Intent methods that return the intent itself.
		private static readonly HashSet<string> builders = new HashSet<string> { "setAction", "setType", "putExtra" };

		// How the object is shown in the printed calls.
		private string name;

		public AndroidJavaObject(string className, params object[] args)
		{
			name = className;
			Engine.Print("Android", "new " + className + "(" + Describe(args) + ")");
		}

		private AndroidJavaObject()
		{
		}

		internal static AndroidJavaObject Named(string name)
		{
			return new AndroidJavaObject { name = name };
		}

		public void Call(string methodName, params object[] args)
		{
			Engine.Print("Android", name + "." + methodName + "(" + Describe(args) + ")");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			string call = name + "." + methodName + "(" + Describe(args) + ")";
			Engine.Print("Android", call);
			AndroidJavaObject result;
			if (builders.Contains(methodName)) {
				result = this;
			} else if (methodName == "getLaunchIntentForPackage") {
				result = InstalledPackages.Contains((string)args[0]) ? Named(call) : null;
			} else {
				result = Named(call);
			}
			return (T)(object)result;
		}

		private static string Describe(object[] args)
		{
			return string.Join(", ", args.Select(arg => {
				if (arg == null) {
					return "null";
				}
				if (arg is string) {
					return "\"" + arg + "\"";
				}
				if (arg is AndroidJavaObject) {
					return ((AndroidJavaObject)arg).name;
				}
				return Convert.ToString(arg, CultureInfo.InvariantCulture);
			}));
		}
	}
}
