// Stands in for the ad service that plays the rewarded video behind "more coins". No ad network:
// an ad ends at once as finished, or as failed while env var ADS_FAIL=1 says the network is gone.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Show(ShowOptions options)
		{
			ShowResult result = Environment.GetEnvironmentVariable("ADS_FAIL") == "1" ? ShowResult.Failed : ShowResult.Finished;
			Debug.Log("Ad " + result);
			options.resultCallback(result);
		}
	}
}
