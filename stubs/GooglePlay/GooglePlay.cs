// Stand-in for the Google Play Games plug-in: the connection answers that sign-in failed, a submitted score answers a failed result, and a board shows nothing.
using System;
using System.Collections.Generic;

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
}

public class GooglePlayResult
{
	public bool isFailure;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	/// <summary>Only a test may sign in.</summary>
	internal bool signedIn;

	static GooglePlayConnection()
	{
		UnityEngine.Engine.OnReset += () => ActionConnectionResultReceived = null;
	}

	public void connect()
	{
		NativeCallbacks.Later(1f, () =>
		{
			GooglePlayConnectionResult result = new GooglePlayConnectionResult();
			result.IsSuccess = signedIn;
			if (ActionConnectionResultReceived != null)
				ActionConnectionResultReceived(result);
		});
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	/// <summary>What the game sent, for the host's view: board and value.</summary>
	public List<string> submitted = new List<string>();
	public List<string> boardsShown = new List<string>();

	public void showLeaderBoardById(string leaderboardId)
	{
		boardsShown.Add(leaderboardId);
	}

	public void submitScore(string leaderboardName, int score)
	{
		submitted.Add(leaderboardName + " " + score);
		GooglePlayResult result = new GooglePlayResult();
		result.isFailure = true;
		dispatch("score_submited", result);
	}
}
