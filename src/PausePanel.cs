using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using GameSparks.Api.Requests;


#if UNITY_ANDROID
using GooglePlayGames;
#endif

public class PausePanel : MonoBehaviour
{
    [SerializeField]
    Button Continue;
    [SerializeField]
    Button ChangeCharacter;
	[SerializeField]
    Button ExitGame;
    [SerializeField]
    Button MoreCoins;
	[SerializeField]
    GameObject GUICoins;
    [SerializeField]
	Button Achievements;
	[SerializeField]
	Button Leaderboard;
	[SerializeField]
	Button GoogleSignIn;
	[SerializeField]
	Button GoogleSignOut;
    [SerializeField]
	GameObject failedAd;
	[SerializeField]
	GameObject rateApp;
    [SerializeField]
    Text Coins;

    int offset;
    int RewardCoins = 35;
    [SerializeField]
    GameObject GoogleErrorPanel;
	bool IsGoogleConnected = false;


    public event System.Action AdClick;

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {

    }
    void Awake()
    {
        Continue.onClick.AddListener(() =>
        {
            HandleContinue();
        });
        ChangeCharacter.onClick.AddListener(() =>
        {
            HandleChangeCharacter();
        });
		Achievements.onClick.AddListener (() => 
		{
			HandleAchievements();
		});
		Leaderboard.onClick.AddListener (() => 
		{
			HandleLeaderboard();
		});
        MoreCoins.onClick.AddListener(() =>
        {
            HandleMoreCoins();
        });
		GoogleSignIn.onClick.AddListener (() => 
		{

			HandleSignIn();
		});
		GoogleSignOut.onClick.AddListener (() => 
		{

			HandleSignOut();
		});
		ExitGame.onClick.AddListener (() => 
		{
			HandleExitGame();
		});

		GoogleSignIn.gameObject.SetActive (true);
		GoogleSignOut.gameObject.SetActive (false);


    }
	void OnPlayerDisconnected()
    {
        Debug.Log("Disconnected!");
		GoogleSignOut.gameObject.SetActive (false);
		GoogleSignIn.gameObject.SetActive (true);
		Achievements.interactable = false;
		Leaderboard.interactable = false;

    }
	void OnPlayerConnected()
    {   
		Debug.Log("Connected!");
		GoogleSignOut.gameObject.SetActive (true);
		GoogleSignIn.gameObject.SetActive (false);
		Achievements.interactable = true;
		Leaderboard.interactable = true;
    }

	void CheckRateApp (){
		if (GameManager.Instance.TimesPlayed > 0 && GameManager.Instance.ShowRatingDialog == 1) {
			rateApp.SetActive (true);
			GameManager.Instance.ShowRatingDialog = 0;
		}

	}

    void OnEnable()
    {
        UpdateCoins();
        CheckAdStatus();
		CheckRateApp ();
    }

    void UpdateCoins()
    {
        Coins.text = "coins: " + GameManager.Instance.Coins.ToString();
    }
	void CheckAdStatus()
	{   
		if(!AdTimer.Instance.isChestReady())
		{
			MoreCoins.interactable = false;
		}
		else
		{
			MoreCoins.interactable = true;
		}
	}
    void HandleMoreCoins()
    {
		if(AdClick!=null)
		{
			AdClick();
		}

    }

	void HandleAchievements()
	{
		Social.ShowAchievementsUI ();
	}

	void HandleLeaderboard()
	{
		Social.ShowLeaderboardUI ();
	}

	void HandleSignOut()
	{
		#if UNITY_ANDROID
		PlayGamesPlatform.Instance.SignOut ();
		#endif
		GoogleSignOut.gameObject.SetActive (false);
		GoogleSignIn.gameObject.SetActive (true);
		Achievements.interactable = false;
		Leaderboard.interactable = false;
	}
    void HandleSignIn()
    {
        #if UNITY_ANDROID
        PlayGamesPlatform.Instance.Authenticate((success) =>
        {
            if (success)
            {

				GoogleSignOut.gameObject.SetActive (true);
				GoogleSignIn.gameObject.SetActive (false);
				Achievements.interactable = true;
				Leaderboard.interactable = true;

            }

        });
		#endif
    }
    void HandleContinue()
    {
        GameManager.Instance.UnPause();
		CanvasManager.Instance.SwitchToPanel((int)CanvasManager.Panels.InGamePanel);
    }

    void HandleChangeCharacter()
    {
        GameManager.Instance.StopGame();

    }
	void HandleExitGame()
    {   
		GameManager.Instance.ExitGame();
    }
}
