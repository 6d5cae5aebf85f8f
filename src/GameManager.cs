/*
 * Runs the single-player and networked duel loop and keeps the player's saved progress. Start
 * loads coins, level, streaks and XP from ZPlayerPrefs, and SaveData writes them back on pause,
 * focus loss or quit. A match goes StartGame → SetSpawnPoints → SpawnUnits → the RoundAfterStart
 * coroutine → RoundStart. While a round runs, Update looks for draws, and the EventManager death
 * and stop events drive OnDeathTrigger (rewards, streak, referee) and OnStoppedTrigger (corpse,
 * respawn, next round). When isMultiplayer is set, opponentInstance takes the place of
 * enemyInstance everywhere, and GameSparks real-time packets drive its actions through OnRTPacket.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.RT;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Scene-wide controller. Other scripts reach it through Instance and follow its flow through the
/// C# events and the EventManager state events raised by SetGameState.
/// </summary>
public class GameManager : MonoBehaviour {

	/// <summary>
	/// With yes, Start wipes every ZPlayerPrefs value before initialising, so the next run seeds
	/// first-launch defaults again.
	/// </summary>
	public enum ForceClearPrefs{
		yes, no
	};
	/// <summary>
	/// Raised after Start has loaded saved values and again after each death has been scored, so
	/// listeners can refresh displays.
	/// </summary>
	public event System.Action OnUpdateGame;
	public event System.Action OnRoundStart;
	public event System.Action OnRoundEnd;
	public event System.Action OnExit;
	[HideInInspector]
	public bool isMultiplayer;

	/// <summary>
	/// Game phases. Only SetGameState changes them, so each change is broadcast through
	/// EventManager.
	/// </summary>
	public enum States
	{
		Unstarted,
		Welcome, 
		Selecting,
		SetupSpawnPoints,
		SpawnUnits,
		PlayerSpawned,
		EnemySpawned,
		RoundBegin,
		RoundEnd,
		Draw,
		Paused,
		Starting,
		Playing,
		Quit,
		Ads,
		Ready
	};
	/// <summary>
	/// Assigning this field directly skips the EventManager broadcast that SetGameState makes.
	/// </summary>
	public States GameState;

	/// <summary>
	/// True from RoundStart until RoundEnd. Update only checks for draws while it is set.
	/// </summary>
	[SerializeField] private bool roundStarted;
	private static GameManager _instance;

	private int Kills = 0;

	public ForceClearPrefs forceClear;

	/// <summary>
	/// Lazily creates a host object when none exists. AddComponent runs Awake at once, and Awake
	/// stores _instance, so the getter returns the new component on that same call.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GameManager");
				go.AddComponent<GameManager>();
			}

			return _instance;
		}
	}

	public enum Winner
	{
		Player,
		Enemy,
		None
	}

	GameObject enemySpawnObj;
	GameObject playerSpawnObj;
	public GameObject startCounter;
	public GameObject instructions;
    public float timeScale = 1f;
    public Referee referee;
	[SerializeField] private Camera mainCam;
	bool showInstructions = false;

	public void OnApplicationQuit(){
		Debug.Log ("saving");
		Debug.Log ("current date:" + GiftCoins.CurrentDate);
		Debug.Log ("now:" + GiftCoins.Now);
		SaveData ();
	}

	public void ExitGame(){
		if (OnExit != null) {
			OnExit ();
		}
		Application.Quit ();
	}

	/// <summary>
	/// Builds the same key shape that Start seeds, e.g. "Samurai" becomes "Samurai_unlocked" =
	/// "yes". The value is saved immediately rather than waiting for SaveData.
	/// </summary>
	public void UnlockCharacter(string name){
		Debug.Log ("unlock and save..");
		ZPlayerPrefs.SetString (name + "_unlocked", "yes");
		ZPlayerPrefs.Save ();
	}

	/// <summary>
	/// The cast truncates toward zero, so 2.9 adds 2. The total is written straight to storage.
	/// </summary>
	public void GiveCoins(float amount){
		coins += (int)amount;
		saveCoins ();
	}

	/// <summary>
	/// No lower bound is applied here, so an amount larger than the balance leaves coins negative.
	/// </summary>
	public void UseCoins(float amount){
		coins -= (int)amount;
		saveCoins ();
	}

	/// <summary>
	/// Saves only when the app is going into the background, not when it resumes.
	/// </summary>
	public void OnApplicationPause(bool pause){
		if (pause) {
			SaveData ();
		}
	}

	/// <summary>
	/// Saves on focus loss only after Start has run its first-launch seeding. That flag lives in
	/// plain PlayerPrefs, which is why this reads PlayerPrefs rather than ZPlayerPrefs.
	/// </summary>
	public void OnApplicationFocus(bool focus){
		if (PlayerPrefs.GetString ("played") == "yes" && !focus) {
			SaveData ();
		}
	}

	void saveCoins(){
		ZPlayerPrefs.SetInt ("coins", coins);
		ZPlayerPrefs.Save ();
	}

	/// <summary>
	/// Fields from here down are loaded in Start and written back by SaveData, except
	/// freeCharacter, which is only loaded.
	/// </summary>
	[SerializeField] int showRatingDialog;
	[SerializeField] string freeCharacter;
	[SerializeField] int timesPlayed;
	[SerializeField] PlayerController  playerInstance;
	[SerializeField] PlayerController opponentInstance;
	[SerializeField] EnemyController  enemyInstance;
	bool PlayerWon;
	[SerializeField] int coins;
	[SerializeField] int bestStreak, currentStreak;
	[SerializeField] int playerLevel;


	/// <summary>
	/// Escape quits at any time. Draw detection below runs only while roundStarted is true.
	/// </summary>
	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ExitGame ();
		}
		if (roundStarted) {
			var playerClass = playerInstance.UnitClass; 
			// In a networked match the rival is the other player's controller, not the AI enemy.
			var enemyClass = isMultiplayer ? opponentInstance.UnitClass : enemyInstance.UnitClass;
			float distance = Mathf.Abs (playerClass.transform.position.x - enemyClass.transform.position.x);

			// Immediate draw: the rival is now left of the player, has attacked, is more than 0.5
			// units away, and both are alive. The round ends, and after 1.8 s both units go back
			// to their spawn points. The return skips the timer check below on this frame.
			if ((enemyClass.transform.position.x < playerClass.transform.position.x) && enemyClass.HasAttacked==true && distance>.5f && !playerClass.IsDead && !enemyClass.IsDead) {
                    SetGameState(States.Draw);
                    CanvasManager.Instance.PlayMessage(2);
                    enemyClass.Animator.SetTrigger("Reset");
                    playerClass.Animator.SetTrigger("Reset");
                    RoundEnd();
                    StartCoroutine(RoundAfterStart(1.8f, true));
                    return;
			}
			// Once both sides have attacked, drawTimer counts down from 1.5 s, about 90 frames at
			// 60 fps. If both are still alive when it runs out, the round is a draw. RoundEnd
			// refills the timer and clears roundStarted, so the countdown stops.
			if (enemyClass.HasAttacked && playerClass.HasAttacked) {
				drawTimer -= Time.deltaTime;
				if (drawTimer <= 0) {
                    if(!playerClass.IsDead && !enemyClass.IsDead){
                        SetGameState(States.Draw);
                        CanvasManager.Instance.PlayMessage(2);
                        enemyClass.Animator.SetTrigger("Reset");
                        playerClass.Animator.SetTrigger("Reset");
                        RoundEnd();
                        StartCoroutine(RoundAfterStart(1.8f, true));
                    }
                }
			}
        }
    }

	/// <summary>
	/// Mirrors OnEnable. The RT listeners are only touched when a GameSparksManager exists.
	/// </summary>
	public void OnDisable()
	{
		if(GameSparksManager.Instance)
		{
			GameSparksManager.Instance.onRTPacket.RemoveListener(OnRTPacket);
			GameSparksManager.Instance.onRTSessionLeave.RemoveListener(OnRTSessionLeave);
		}

		EventManager.DeathTrigger -= OnDeathTrigger;
		EventManager.StoppedTrigger -= OnStoppedTrigger;
		EventManager.AttackedTrigger -= OnAttackedTrigger;


	}

	/// <summary>
	/// If GameSparksManager.Instance is absent at the moment this runs, no RT listeners are added
	/// until the component is enabled again.
	/// </summary>
	public void OnEnable()
	{
		if(GameSparksManager.Instance)
		{
			GameSparksManager.Instance.onRTPacket.AddListener(OnRTPacket);
			GameSparksManager.Instance.onRTSessionLeave.AddListener(OnRTSessionLeave);
		}

		EventManager.DeathTrigger += OnDeathTrigger;
		EventManager.StoppedTrigger += OnStoppedTrigger;
		EventManager.AttackedTrigger += OnAttackedTrigger;
	}

	/// <summary>
	/// isPlayer is true when the packet came from this device's own peer. Attack and skill act on
	/// the sender's controller; hit, blind and block act on the side opposite the sender.
	/// </summary>
	void OnRTPacket(RTPacket packet)
	{
		bool isPlayer = packet.Sender == (GameSparksManager.Instance.RTSession.PeerId );
		var luckyOne = isPlayer ? playerInstance : opponentInstance;

		// OpCode 102 is left out of the log so it does not flood it.
		if (packet.OpCode != 102)
		{
			Debug.Log($"OnPacketReceived {packet} / Sender {packet.Sender} / isPlayer {isPlayer}");
		}

		switch (packet.OpCode)
		{
			case 1: // LOADED
				break;
			case 2: // ATTACK
				luckyOne.OnAttackTrigger();
				break;
			case 3: // SKILL
				luckyOne.OnSkillTrigger();

				break;
			case 4: // HIT
				luckyOne = !isPlayer ? playerInstance : opponentInstance;
				luckyOne.UnitClass.OnHit();
				break;
			case 5: // BLIND
				luckyOne = !isPlayer ? playerInstance : opponentInstance;
				luckyOne.UnitClass.OnBlinded();
				break;
			case 6: // BLOCK
				luckyOne = !isPlayer ? playerInstance : opponentInstance;
				luckyOne.UnitClass.OnBlocked();
				break;
			case 7: // UNIT SELECTED

				Debug.Log($"Unit Selected {packet.Data.GetInt(1)} / {packet.Data.GetInt(1).Value}");
				
				// Reads the chosen unit from data key 1. .Value throws if that key is missing from
				// the packet.
				UnitsManager.Instance.SetUserSelection(packet.Data.GetInt(1).Value, isPlayer);

				break;

			default:
				break;
		}
	}

	void OnRTSessionLeave()
	{
		// A rival leaving ends the match before isMultiplayer is cleared under it: no round goes on
		// or begins, and the duel under way, if any, stops.
		StopAllCoroutines();
		RoundEnd();
		// StopGame dereferences playerInstance and, in multiplayer, opponentInstance, so it is
		// skipped if either was never created.
		if (playerInstance != null && opponentInstance != null)
		{
			StopGame();
		}
	}

	 void OnAttackedTrigger(){
		if (GameState == States.RoundBegin) {
			return;
		}
	}

	/// <summary>
	/// Waits one second, announces a draw, and then shows the death panel one second after that.
	/// </summary>
	IEnumerator CheckDrawGame(){
		
		yield return new WaitForSeconds (1f);

		SetGameState (States.Draw);
        CanvasManager.Instance.PlayMessage(2);
        StartCoroutine(ShowDelayedDeathPanel());
        Debug.Log ( "Both has attacked but no deads");
	}

    IEnumerator ShowDelayedDeathPanel(float secs = 1f){
        yield return new WaitForSeconds(secs);
        CanvasManager.Instance.SwitchToPanel((int)CanvasManager.Panels.DeathPanel);
    }

	/// <summary>
	/// Runs when a unit finishes its death motion. SetSpawnPoints goes first so the new spawn
	/// points are built around where the winner stands, using PlayerWon from OnDeathTrigger. The
	/// losing side leaves a corpse and is respawned, and then the next round starts after 1.5 s.
	/// </summary>
	void OnStoppedTrigger(UnitBaseClass unit){
			SetSpawnPoints ();
			if (unit.tag == "Player") //Player has Died
		    {
			    CreateCorpse ( playerInstance.Go); //create Player Corpse
                playerInstance.Go.SetActive(false);
                TryAgain();
			}
			else //An enemy has died
			{
                if(isMultiplayer){
                    if(opponentInstance.Go!=null){
					    CreateCorpse(opponentInstance.Go);
                        opponentInstance.Go.SetActive(false);
                    }
					// SpawnOpponent recomputes spawn points and clears waitingForOpponent before
					// placing the rival.
					SpawnOpponent ();

				}else
				{
                    if(enemyInstance.Go!=null){
					    CreateCorpse(enemyInstance.Go);
                        enemyInstance.Go.SetActive(false);
                    }
				    SpawnEnemy();
                }
			}
			//Round restart
			StartCoroutine (RoundAfterStart (1.5f)); // secs = 1.5
	}
	
	/// <summary>
	/// Moves the surviving rival back to its spawn point and respawns the player with the stored
	/// selection.
	/// </summary>
	public void TryAgain(){
			    SetEnemyToSpawnPoint();
				SpawnPlayer();
	}

	IEnumerator DelayedAutoTryAgain(float secs = 1f){
		yield return new WaitForSeconds (secs);
		TryAgain ();
	}

	IEnumerator WaitToSetReadyState(){
		yield return new WaitForSeconds (1.5f);
		SetGameState (States.Ready);
	}


	/// <summary>
	/// Hides both units and clears the AI enemy's queues, then returns to character select in the
	/// Unstarted state.
	/// </summary>
	public void StopGame()
	{
		playerInstance.Go.SetActive(false);
        if(isMultiplayer){ 
            opponentInstance.Go.SetActive(false);
        }else
        {
            enemyInstance.Go.SetActive(false);
            enemyInstance.ClearQueues();
        }
        SetGameState(States.Unstarted);
        CanvasManager.Instance.SwitchToPanel((int)CanvasManager.Panels.CharacterSelect);
	}

	void SetPlayerToSpawnPoint(){
            playerInstance.Go.transform.position = playerSpawnObj.transform.position;
    }
    void SetEnemyToSpawnPoint(){
            if(isMultiplayer){
                opponentInstance.Go.transform.position = enemySpawnObj.transform.position;
            }else{
                enemyInstance.Go.transform.position = enemySpawnObj.transform.position;
            }
    }

    /// <summary>
    /// Places a pooled level-up effect at the player's position and raises the in-memory level.
    /// SaveData persists it later.
    /// </summary>
    public void LevelUpPlayer(){
        playerLevel++;
        GameObject go = UnitsManager.Instance.GetPooledLevelup();
        go.transform.localPosition = playerInstance.Go.transform.position;
    }

    /// <summary>
    /// Copies the dead unit's current sprite frame, position and scale onto a pooled object, which
    /// is drawn on the Background sorting layer at order 10.
    /// </summary>
    void CreateCorpse(GameObject GOcopy){
        GameObject go = UnitsManager.Instance.GetPooledCorpse();
        go.SetActive (true);
        go.transform.position = GOcopy.transform.position;
        go.transform.localScale = GOcopy.transform.localScale;
		SpriteRenderer plyrSprt = go.GetComponent<SpriteRenderer> ();
		plyrSprt.sprite = GOcopy.GetComponent<SpriteRenderer> ().sprite;
		plyrSprt.sortingLayerName = "Background";
		plyrSprt.sortingOrder = 10;
	
    }

    /// <summary>
    /// Scores a finished duel, with the branch chosen by whether the player is still alive.
    /// </summary>
    private void OnDeathTrigger(){
			
			if (playerInstance.UnitClass.IsDead == false) {
                PlayerWon = true;
                var enemyClass = isMultiplayer ? opponentInstance.UnitClass : enemyInstance.UnitClass;
                var enemyGO = isMultiplayer ? opponentInstance.Go : enemyInstance.Go;
                // Base reward is 20 XP and 5 coins, or 30 XP and 10 coins if the rival used its
                // ability.
                float xpReward = enemyClass.UsedAbility ? 30 : 20;
                int coinReward = enemyClass.UsedAbility ? 10 : 5;
                // Moves the loser to z = 0.1.
                Vector3 endPosition = enemyGO.transform.position;
                endPosition.z = 0.1f;
                enemyGO.transform.position = endPosition;

                // Below level 10, XP is scaled by 1.5. For example, at level 3 against a rival
                // that used its ability, the reward is 45 XP and 10 coins.
                xpReward = playerLevel < 10 ? xpReward * 1.5f : xpReward;
                XPManager.Instance.GrantXp(xpReward);
				GiveCoins(coinReward);
				ShowCoins();
				currentStreak++;
				ScoreManager.UpdateScore();
				StreakManager.UpdateStreak();
				if(Social.localUser.authenticated){
					PlayGamesPlatform.Instance.Events.IncrementEvent ("YOUR_EVENT_ID_SURVIVOR_WARRIOR", 1);
					// The thresholds are cumulative, so at a streak of 12 the 5 and 10
					// achievements are reported again on every win.
					if(currentStreak >= 5){
						PlayGamesPlatform.Instance.ReportProgress ("YOUR_ACHIEVEMENT_ID_STREAK_5", 100.0f, (bool success) => {
						});
					}
					if(currentStreak >= 10){
						PlayGamesPlatform.Instance.ReportProgress ("YOUR_ACHIEVEMENT_ID_STREAK_10", 100.0f, (bool success) => {
						});
					}
					if(currentStreak >= 20){
						PlayGamesPlatform.Instance.ReportProgress ("YOUR_ACHIEVEMENT_ID_STREAK_20", 100.0f, (bool success) => {
						});
					}
					if(currentStreak >= 30){
						PlayGamesPlatform.Instance.ReportProgress ("YOUR_ACHIEVEMENT_ID_STREAK_30", 100.0f, (bool success) => {
						});
					}
					// The leaderboard gets the current streak on every win, not just a new best.
					PlayGamesPlatform.Instance.ReportScore (currentStreak, "YOUR_LEADERBOARD_ID_SURVIVAL", (bool success) => {
					});
				}
				
				if(currentStreak > bestStreak){
					bestStreak = currentStreak;
				}
					
                

                CanvasManager.Instance.PlayMessage(0);
                playerInstance.UnitClass.HasAttacked = false;
                // The referee is placed 2 units right of the rival at a fixed height of -0.15.
                referee.gameObject.SetActive(true);

                Vector3 pos = isMultiplayer ? opponentInstance.Go.transform.position : enemyInstance.Go.transform.position;
				pos.x += 2f;
                pos.y = -0.15f;
                referee.ShowWinner(-1, pos);
            }
			else{
				// A loss resets the streak, both here and in StreakManager, before the rival plays
				// its win.
				currentStreak = 0;
				StreakManager.ResetStreak();

                PlayerWon = false;

                CanvasManager.Instance.PlayMessage(1);
                playerInstance.UnitClass.HasAttacked = false;
				if(isMultiplayer){
					opponentInstance.UnitClass.Win();
				}else
				{
					enemyInstance.UnitClass.Win();
				}
                referee.gameObject.SetActive(true);

                Vector3 pos = isMultiplayer ? opponentInstance.Go.transform.position : enemyInstance.Go.transform.position;
				// On a loss the referee stands 2 units left of the rival instead.
				pos.x -= 2f;
				pos.y = -0.15f;
				referee.ShowWinner((int)Winner.Enemy, pos);

                // take self to death line //
                Vector3 plyrPos = playerInstance.Go.transform.position;
                plyrPos.z = 0.1f;
                playerInstance.Go.transform.position = plyrPos;
                
           }
            // Listeners are updated before RoundEnd changes the state, so they see the rewards
            // already applied.
            if (OnUpdateGame != null)
            {
                OnUpdateGame();
            }
            RoundEnd();
	}

    /// <summary>
    /// Shows a pooled coin effect half a unit to the right of the player.
    /// </summary>
    void ShowCoins()
    {
        GameObject go = UnitsManager.Instance.GetPooledCoins();
        go.transform.position = playerInstance.Go.transform.position + new Vector3(0.5f, 0f, 0f);
    }

	#region Timer
	void HitPause()
	{
    }
    IEnumerator ResumeTime()
    {
        yield break;
    }

	#endregion

	#region Singleton Constructor
	/// <summary>
	/// Each GameManager that awakes takes over _instance. Earlier instances are not destroyed.
	/// </summary>
	private void Awake()
	{
		_instance = this;
	}
    #endregion

    public PlayerController PlayerInstance
    {
        get
        {
            return playerInstance;
        }
    }
    public EnemyController EnemyInstance
    {
        get
        {
            return enemyInstance;
        }
    }
    public PlayerController OpponentInstance
    {
        get
        {
            return opponentInstance;
        }
    }
    /// <summary>
    /// SetSpawnPoints creates the spawn objects only while this is true, so they are made once and
    /// moved afterwards.
    /// </summary>
    bool FirstLoad = true;
   
    /// <summary>
    /// The order matters: ZPlayerPrefs must be initialised before any read or write below, and the
    /// optional wipe happens before that.
    /// </summary>
    void Start()
    {
        PlayGamesPlatform.Activate();
		Debug.Log ("Start GameManager");
        if (forceClear == ForceClearPrefs.yes)
        {
            Debug.Log("********************************* CLEARING ALL PREFS *************************************");
            ZPlayerPrefs.DeleteAll();
        }
        
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

		// First launch, judged by the plain PlayerPrefs "played" flag. It seeds zeroed progress,
		// unlocks only Ninja, and saves right away.
		if (PlayerPrefs.GetString ("played") == string.Empty) {
			PlayerPrefs.SetString ("played", "yes");
			ZPlayerPrefs.SetInt ("playerLevel",0);
			ZPlayerPrefs.SetFloat ("currentXp", 0f);
			ZPlayerPrefs.SetFloat ("maxXp", 0f);
			ZPlayerPrefs.SetInt ("coins", 0);
			ZPlayerPrefs.SetInt ("bestStreak", 0);
			ZPlayerPrefs.SetString ("Ninja_unlocked", "yes");
			ZPlayerPrefs.SetString ("Samurai_unlocked","no");
			ZPlayerPrefs.SetString ("Assassin_unlocked","no");
			ZPlayerPrefs.SetString ("Spartan_unlocked","no");
			ZPlayerPrefs.SetString ("Pirate_unlocked","no");
			ZPlayerPrefs.SetString ("Maiden_unlocked","no");
            ZPlayerPrefs.SetInt("ShowRatingDialog", 1);
            ZPlayerPrefs.SetInt("TimesPlayed", 0);
            ZPlayerPrefs.Save ();
			Debug.Log ("saving new data");
		}
        // The instructions show until SaveData first writes "showInstructions".
        if (PlayerPrefs.GetString("showInstructions") == string.Empty)
        {
            showInstructions = true;
        }

        coins = ZPlayerPrefs.GetInt("coins");
        playerLevel = ZPlayerPrefs.GetInt("playerLevel");
        bestStreak = ZPlayerPrefs.GetInt("bestStreak");
        freeCharacter = ZPlayerPrefs.GetString("Samurai_unlocked");
        showRatingDialog = ZPlayerPrefs.GetInt("ShowRatingDialog");
        // The +1 counts this session. SaveData stores the increased value.
        timesPlayed = ZPlayerPrefs.GetInt("TimesPlayed")+1;
		currentStreak = 0;
		XPManager.Instance.CurrentXp = ZPlayerPrefs.GetFloat("currentXp");

        // Units are generated before OnUpdateGame so listeners see loaded values and ready units.
        // The camera is enabled last.
        UnitsManager.Instance.GenerateUnits ();
        if (OnUpdateGame != null)
        {
            OnUpdateGame();
        }
        mainCam.gameObject.SetActive(true);
    }
		
	/// <summary>
	/// Persists progress in one ZPlayerPrefs save. XP values are read from XPManager at the moment
	/// of the call.
	/// </summary>
	public void SaveData(){
        Debug.Log("save data..");
        ZPlayerPrefs.SetInt("playerLevel", playerLevel);
        ZPlayerPrefs.SetInt("coins", coins);
		ZPlayerPrefs.SetFloat("currentXp",XPManager.Instance.CurrentXp);
		ZPlayerPrefs.SetFloat("maxXp",XPManager.Instance.MaxXp);
        ZPlayerPrefs.SetInt("bestStreak", bestStreak);       
		PlayerPrefs.SetString ("showInstructions", "no");
        ZPlayerPrefs.SetInt("ShowRatingDialog", showRatingDialog);
        ZPlayerPrefs.SetInt("TimesPlayed", timesPlayed);
        ZPlayerPrefs.Save ();
    }

    /// <summary>
    /// With timeScale at 0, WaitForSeconds in the round coroutines stops advancing until UnPause.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0f;
        SetGameState(States.Paused);
        CanvasManager.Instance.SwitchToPanel((int)CanvasManager.Panels.PausePanel);
    }

    public void UnPause()
    {
        Time.timeScale = 1f;
        SetGameState(States.Playing);
        CanvasManager.Instance.SwitchToPanel((int)CanvasManager.Panels.InGamePanel);
    }

	/// <summary>
	/// If the game is paused, spawning happens first and UnPause follows, so RoundAfterStart's 0.5
	/// s wait can elapse.
	/// </summary>
	public void StartGame(){
		Debug.Log ("Starting Game");

        Debug.Log("spawned units " + Time.timeScale);
        if (Time.timeScale == 0f)
        {
            SetSpawnPoints();
            SpawnUnits();
            UnPause();
        }
        else
        {
            SetSpawnPoints();
            SpawnUnits();

        }
	}


	/// <summary>
	/// In multiplayer only the local player is spawned here. The rival comes through SpawnOpponent,
	/// and RoundAfterStart waits for it.
	/// </summary>
	void SpawnUnits(){
        SpawnPlayer();

        if (!isMultiplayer)
        {
            SpawnEnemy();
        }
        StartCoroutine(RoundAfterStart(.5f));
	}

    /// <summary>
    /// In multiplayer this polls every frame until opponentInstance exists. onOpponentWait fires
    /// once, guarded by waitingForOpponent, and onOpponentReady fires after. Once created,
    /// opponentInstance stays set, so later rounds skip the wait but still raise onOpponentReady.
    /// Then it waits secs, optionally resets positions, and starts the round.
    /// </summary>
    IEnumerator RoundAfterStart(float secs, bool resetPositions = false)
    {
        if(isMultiplayer){
            Debug.Log($"||| Opponent Selected {UnitsManager.Instance.OpponentSelectedUnit} / {opponentInstance}");
            while (opponentInstance == null)
            {
                if (!waitingForOpponent)
                {
                    if (onOpponentWait != null)
                    {
                        onOpponentWait.Invoke();
                    }
                    waitingForOpponent = true;
                }
                yield return new WaitForEndOfFrame();
            }
            if (onOpponentReady != null)
            {
                onOpponentReady.Invoke();
            }
        }

        yield return new WaitForSeconds(secs);
        if(resetPositions)
        {
            SetEnemyToSpawnPoint();
            SetPlayerToSpawnPoint();
        }
        RoundStart();
    }

    public UnityEvent onOpponentWait;
    public UnityEvent onOpponentReady;
    bool waitingForOpponent;


    /// <summary>
    /// Reactivates and resets both units. The AI enemy also gets its action queues reset.
    /// </summary>
    void RoundStart()
    {
        roundStarted = true;
        SetGameState(States.RoundBegin);
        playerInstance.Go.SetActive(true);
        playerInstance.UnitClass.ResetValues();
        if(isMultiplayer)
        {
            opponentInstance.Go.SetActive(true);
            opponentInstance.UnitClass.ResetValues();
        }else{
            enemyInstance.Go.SetActive(true);
            enemyInstance.UnitClass.ResetValues();
            enemyInstance.ResetQueues();
        }

        if (OnRoundStart != null)
        {
            OnRoundStart();
        }
    }

    /// <summary>
    /// Grace period in seconds after both sides attack. RoundEnd refills it.
    /// </summary>
    float drawTimer = 1.5f;

    void RoundEnd()
    {
        SetGameState(States.RoundEnd);
        roundStarted = false;
        drawTimer = 1.5f;
        if (OnRoundEnd != null)
        {
            OnRoundEnd();
        }
    }

    /// <summary>
    /// The controller is a ScriptableObject created once and reinitialised each spawn. It picks a
    /// random unit unless lastSelected asks for the previous choice.
    /// </summary>
    void SpawnEnemy(bool lastSelected = false)
    {
        if (enemyInstance == null)
        {
            enemyInstance = ((EnemyController)ScriptableObject.CreateInstance(typeof(EnemyController)));
        }
        
        Units enemySelected = lastSelected ? UnitsManager.Instance.GetLastSelected() : UnitsManager.Instance.GetRandomUnit();
        Vector3 enemySpawn = GetEnemySpawnPoint();

        enemyInstance.Initialize(enemySelected, enemySpawn, "Enemy");
        SetGameState(States.EnemySpawned);
       
    }

    /// <summary>
    /// Uses the user's stored selection at the current player spawn point.
    /// </summary>
    void SpawnPlayer()
    {
        if (playerInstance == null)
        {
            playerInstance = ((PlayerController)ScriptableObject.CreateInstance(typeof(PlayerController)));
        }
        Units playerSelected = UnitsManager.Instance.UserSelectedUnit;

        Vector3 playerSpawn = GetPlayerSpawnPoint();
        playerInstance.isPlayer = true;
        playerInstance.Initialize(playerSelected, playerSpawn, "Player");
        SetGameState(States.PlayerSpawned);
    }

    public void SpawnOpponent()
    {
        SetSpawnPoints();
        waitingForOpponent = false;
		if(opponentInstance == null)
		{
			opponentInstance = ((PlayerController)ScriptableObject.CreateInstance(typeof(PlayerController)));
		}
        Units opponentSelected = UnitsManager.Instance.OpponentSelectedUnit;
        Vector3 opponentSpawn = GetEnemySpawnPoint();
        opponentInstance.isPlayer = false;
        opponentInstance.Initialize(opponentSelected, opponentSpawn, "Enemy");
        SetGameState(States.EnemySpawned);
    }

    /// <summary>
    /// Setting the current state again does nothing. The event fires before GameState is updated,
    /// so listeners that read GameState still see the old value.
    /// </summary>
    public void SetGameState(States state)
    {
		if (state != GameState) {
			EventManager.OnGameEventTrigger (state);
			GameState = state;
		}
    }

    /// <summary>
    /// The first call creates spawn points at x = ±3, y = -0.4 and shows either the instructions or
    /// the start counter. Later calls anchor on the last winner, with the other side 6 units away:
    /// a player win at x = 1.2 gives player 1.2 and rival 7.2. With no units yet, the points sit at
    /// camera x ± 3.
    /// </summary>
    void SetSpawnPoints()
    {
        if (FirstLoad)
        {
            playerSpawnObj = new GameObject("PlayerSpawn");
            playerSpawnObj.transform.position = new Vector3(-3f, -0.4f, 0);
            enemySpawnObj = new GameObject("EnemySpawn");
            enemySpawnObj.transform.position = new Vector3(3f, -0.4f, 0);

            if (showInstructions)
            {
                instructions.SetActive(true);
                showInstructions = false;
            }
            else
            {
                startCounter.SetActive(true);
            }
            FirstLoad = false;
        }
        else
        {
            if(isMultiplayer && playerInstance!=null && opponentInstance != null){
                if (PlayerWon)
                {
                    // Setting localPosition from a world position matches only while the spawn
                    // object has no parent, as when it is created above.
                    playerSpawnObj.transform.localPosition = playerInstance.Go.transform.position;
                    enemySpawnObj.transform.position = playerInstance.Go.transform.position + new Vector3(6f, 0, 0);
                }
                else
                {
                    enemySpawnObj.transform.localPosition = opponentInstance.Go.transform.position;
                    playerSpawnObj.transform.position = opponentInstance.Go.transform.position - new Vector3(6f, 0, 0);
                }

            }else if (playerInstance != null && enemyInstance!=null)
            {

                if (PlayerWon)
                {
                    playerSpawnObj.transform.localPosition = playerInstance.Go.transform.position;
                    enemySpawnObj.transform.position = playerInstance.Go.transform.position + new Vector3(6f, 0, 0);
                }
                else
                {
                    enemySpawnObj.transform.localPosition = enemyInstance.Go.transform.position;
                    playerSpawnObj.transform.position = enemyInstance.Go.transform.position - new Vector3(6f, 0, 0);
                }
            }
            else
            {
                playerSpawnObj.transform.position = new Vector3(Camera.main.transform.position.x - 3, -0.4f, 0);
                enemySpawnObj.transform.position = new Vector3(Camera.main.transform.position.x + 3, -0.4f, 0);
            }
        }



    }

    /// <summary>
    /// Both getters need SetSpawnPoints to have run, or the spawn objects are null.
    /// </summary>
    Vector3 GetPlayerSpawnPoint()
    {
        return playerSpawnObj.transform.position;
    }
    Vector3 GetEnemySpawnPoint()
    {
        return enemySpawnObj.transform.position;
    }

    void InitPlayerPrefs()
    {
       
    }

    void setUserAttr()
    {
        Analytics.SetUserGender(Gender.Female);
        Analytics.SetUserBirthYear(2014);

    }

    void testPurchase()
    {
        Analytics.Transaction("12345abcde", 0.99m, "USD");
    }

    void testCommunication()
    {
        Debug.Log("------------------------------------------------------------test communication");
        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
            {
                { "potions", 5 },
                { "coins", 100 },
                { "activeWeapon", "Weapon_102" }
            });

    }

    public int PlayerLevel
    {
        get
        {
            return playerLevel;
        }
    }
    void ClearBackground()
    {
		BackgroundManager.Instance.ClearBackgrounds ();
    }

    void ClearUnits()
    {
    }


    #region Properties
    public void ShowInputSelect(){
	}

    public Vector3 EnemyObjSpawn
    {
        get {
            return enemySpawnObj.transform.position;        }
    }
    public Vector3 PlayerObjSpawn
    {
        get
        {
            return playerSpawnObj.transform.position;
        }
    }

    /// <summary>
    /// A replaced object becomes the one that SetSpawnPoints moves and the spawn getters read.
    /// </summary>
    public GameObject EnemySpawnObj
    {
        get
        {
            return enemySpawnObj;
        }
        set
        {
            enemySpawnObj = value;
        }
    }

    public GameObject PlayerSpawnObj
    {
        get
        {
            return playerSpawnObj;
        }
        set
        {
            playerSpawnObj = value;
        }
    }

    /// <summary>
    /// Unlike GiveCoins and UseCoins, this setter does not save. The value is stored on the next
    /// SaveData.
    /// </summary>
    public int Coins
    {
		get {
			return coins;
		}
		set{
			coins = value;
		}
    }
    public int BestStreak
    {
        get
        {
            return bestStreak;
        }
        set
        {
            bestStreak = value;
        }
    }
    public int CurrentStreak
    {
		get{
			return currentStreak;
		}
		set
		{
			currentStreak = value;
		}
    }

	bool googleConnected ;
	public bool GoogleConnected
	{
		get{
			return googleConnected;
		}
		private set{
			googleConnected = value;
		}
	}


    /// <summary>
    /// Stored by SaveData under "ShowRatingDialog".
    /// </summary>
    public int ShowRatingDialog
    {
        get
        {
            return showRatingDialog;
        }
        set
        {
            showRatingDialog = value;
        }
    }
    /// <summary>
    /// Loaded from "Samurai_unlocked" in Start. SaveData does not write it back.
    /// </summary>
    public string FreeCharacter
    {

        get
        {
            return freeCharacter;
        }
        set
        {
            freeCharacter = value;
        }
    }

    public int TimesPlayed
    {
        get
        {
            return timesPlayed;
        }
        set
        {
            timesPlayed = value;
        }
    }
    #endregion


}
