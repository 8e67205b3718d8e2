/*
 * Connects to Google Play games services when the scene starts, and tells the GameManager on the
 * same object once the connection attempt ends, whether it succeeded or failed. Scores and levels
 * are submitted to two leaderboards addressed by name, and a failed score submission is only
 * logged.
 */
using UnityEngine;

public class LeaderboardManager : MonoBehaviour {

    public string leaderboardName;
    public string levelLeaderboardName;
    public string googlePlayId;
    public string iOSId;
    public string levelGooglePlayId;
    public string levelIosId;

    [HideInInspector]
    public bool isLoaded = false;

    private GameManager gameManager;


	// Use this for initialization
	void Start () {

        // Needs a GameManager on this same GameObject, because OnConnectionResult calls it.
        gameManager = gameObject.GetComponent<GameManager>();
        
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;

        GooglePlayManager.instance.addEventListener("score_submited", OnScoreSubmited);

        // The handlers are attached before connect so that the result of this call is not missed.
        GooglePlayConnection.instance.connect();
    }

    void OnDestroy()
    {
        // The handlers go with the manager, so a later result does not reach a destroyed one.
        GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;
        GooglePlayManager.instance.removeEventListener("score_submited", OnScoreSubmited);
    }

    private void OnAuthFinished(ISN_Result res)
    {
        if(res.IsSucceeded)
        {
            OnAuth();
        }
        else
        {
            OnAuthFailed();
        }
        gameManager.OnLoadingComplete();
    }

    private void OnConnectionResult(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            OnAuth();
        }
        else
        {
            OnAuthFailed();
        }
        // This is also called on failure, so loading ends even when the connection fails.
        gameManager.OnLoadingComplete();
    }

    void OnAuth()
    {
        System.Console.WriteLine("Player Authentification success");
    }

    void OnAuthFailed()
    {
        System.Console.WriteLine("Player Authentification failed");
    }


    void OnScoreSubmited(UnionAssets.FLE.CEvent e)
    {
        GooglePlayResult result = e.data as GooglePlayResult;
        if (result.isFailure)
        {
            System.Console.WriteLine("Score submission failed");
        }
    }

    public void ShowLeaderboard()
    {
        // Opens a board by its id, levelGooglePlayId, while SubmitScore and SubmitLevel address
        // boards by name.
        GooglePlayManager.instance.showLeaderBoardById(levelGooglePlayId);
    }

    public void SubmitScore(int score)
    {
        GooglePlayManager.instance.submitScore(leaderboardName, score);
    }

    public void SubmitLevel(int level)
    {
        GooglePlayManager.instance.submitScore(levelLeaderboardName, level);
    }

}
