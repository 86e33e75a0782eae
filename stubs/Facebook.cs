// Stand-in for the Facebook SDK: a sign-in that always succeeds; each app event and each feed post
// is printed instead of being sent.
using System;
using System.Collections.Generic;
using Stubs;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
	}

	public interface IShareResult
	{
	}

	public static class FB
	{
		private class Result : ILoginResult, IShareResult
		{
		}

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			Engine.Print("Facebook", "Init");
			if (onInitComplete != null) {
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			Engine.Print("Facebook", "ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Engine.Print("Facebook", "LogInWithReadPermissions " + string.Join(",", permissions));
			IsLoggedIn = true;
			if (callback != null) {
				// The result here carries no token, error or cancel flag, unlike the SDK's
				// ILoginResult, and the callback runs at once instead of after a login dialog.
				callback(new Result());
			}
		}

		public static void LogAppEvent(string logEvent)
		{
			Engine.Print("Facebook", "LogAppEvent " + logEvent);
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Engine.Print("Facebook", "FeedShare to=" + toId + " link=" + link + " name=" + linkName + " caption=" + linkCaption
				+ " description=" + linkDescription + " picture=" + picture + " source=" + mediaSource);
			if (callback != null) {
				callback(new Result());
			}
		}
	}
}
