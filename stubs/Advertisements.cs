// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network is reachable here, so no ad is ever
// ready. Only a test's own call to MakeReady may make one ready and choose the result that Show reports.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static ShowResult? _ready;

		/// <summary>For tests only: makes one ad ready that, once shown, reports the given result.</summary>
		public static void MakeReady(ShowResult result) => _ready = result;

		public static void Initialize(string gameId) { }
		public static bool IsReady() => _ready != null;
		public static bool IsReady(string zone) => _ready != null;
		public static void Show() => Show(null, null);
		public static void Show(string zone, ShowOptions options)
		{
			if (_ready == null) return;
			ShowResult result = _ready.Value;
			_ready = null;
			Engine.Log("ad shown: " + result);
			options?.resultCallback?.Invoke(result);
		}
	}
}
