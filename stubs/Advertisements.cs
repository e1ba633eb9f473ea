// Stand-in for the rewarded-video ad service: no video plays. Which placements are ready and how a
// show ends are plain settings.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static List<string> readyPlacements = new List<string> { "rewardedVideo", "video" };
		public static ShowResult showResult = ShowResult.Finished;

		public static bool IsReady(string placementId) => readyPlacements.Contains(placementId);

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Console.WriteLine("video " + placementId);
			showOptions.resultCallback(showResult);
		}
	}
}
