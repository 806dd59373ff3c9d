// Stand-in for Unity Ads (UnityEngine.Advertisements). No video can play here: every rewarded
// video reports Failed, so what it unlocks stays locked. Only a test's own call to
// SetResultForTest changes what a show reports.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		static ShowResult result = ShowResult.Failed;

		public static bool isSupported { get { return true; } }
		public static void Initialize(string gameId, bool testMode) { }
		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions options) {
			Console.WriteLine("[ads] " + placementId + ": " + result);
			options.resultCallback?.Invoke(result);
		}

		public static void SetResultForTest(ShowResult testResult) { result = testResult; }

		internal static void Clear() { result = ShowResult.Failed; }
	}
}
