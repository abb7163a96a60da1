// Stand-in for the Unity engine: its ads service (no ad is shown; the answers are set by the caller).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Finished,
		Skipped,
		Failed
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>What IsReady answers (stand-in only).</summary>
		public static bool Ready = true;

		/// <summary>How every Show ends (stand-in only).</summary>
		public static ShowResult Result = ShowResult.Finished;

		public static bool IsReady(string placementId)
		{
			return Ready;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(Result);
			}
		}
	}
}
