/*
 * Gathers device details on Android and passes them to a delegate that the caller supplies, once
 * the app's package info has loaded. GetAndroidDeviceData stores the callback in a static field,
 * subscribes to the loader's package-info event and starts the load. The handler then
 * unsubscribes, reads Unity's system info and the package version name, and invokes the stored
 * callback.
 */
using UnityEngine;
using UnionAssets.FLE;

public class DeviceDataRetriever {
	public delegate void OnAndroidDeviceDataRetrieved(string deviceIdentifier, string deviceModel, string systemVersion, string language, string location, string gameVersion, bool deviceJailbroken);
	public static OnAndroidDeviceDataRetrieved androidCallback;

	public static void GetAndroidDeviceData(OnAndroidDeviceDataRetrieved callback)
	{
		// Only one callback is kept, so a second call before the event fires replaces the first.
		androidCallback = callback;
		SA_Singleton<AndroidAppInfoLoader>.instance.addEventListener(AndroidAppInfoLoader.PACKAGE_INFO_LOADED, OnAndroidPackageInfoLoaded);
		SA_Singleton<AndroidAppInfoLoader>.instance.LoadPackageInfo();
	}
	
	public static void OnAndroidPackageInfoLoaded() {
		SA_Singleton<AndroidAppInfoLoader>.instance.removeEventListener(AndroidAppInfoLoader.PACKAGE_INFO_LOADED, OnAndroidPackageInfoLoaded);
		string deviceIdentifier = SystemInfo.deviceUniqueIdentifier;
		string deviceModel = SystemInfo.deviceModel;
		string systemVersion = SystemInfo.operatingSystem;
		string language = Application.systemLanguage.ToString();
		string location = "Unknown";
		string gameVersion = SA_Singleton<AndroidAppInfoLoader>.instance.PacakgeInfo.versionName;
		bool deviceJailbroken = false;
		
		androidCallback(deviceIdentifier, deviceModel, systemVersion, language, location, gameVersion, deviceJailbroken);
	}
}
