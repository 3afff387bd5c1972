// Stands in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): sign-in stand-in. Any device signs in;
// uploaded statistics are kept in memory (until Host.Reset), where a test reads them: PlayFabClientAPI.Statistics[name].
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	public class PlayFabError
	{
		public string ErrorMessage;
		public string GenerateErrorReport() { return ErrorMessage; }
	}

	public static class PlayFabClientAPI
	{
		// Test-readable: the last value uploaded for each statistic name.
		public static readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();

		static PlayFabClientAPI() { UnityEngine.Host.OnReset += Statistics.Clear; }

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			resultCallback(new LoginResult());
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			foreach (var s in request.Statistics) Statistics[s.StatisticName] = s.Value;
			resultCallback(new UpdatePlayerStatisticsResult());
		}
	}
}

namespace PlayFab.ClientModels
{
	public class LoginWithAndroidDeviceIDRequest
	{
		public string TitleId, AndroidDevice, AndroidDeviceId, OS;
		public bool? CreateAccount;
	}

	public class LoginResult { }

	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult { }
}
