using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// The duel's input buttons and progress texts, and the rewarded ad behind "more coins".
/// </summary>
public class InGamePanel : MonoBehaviour
{
	#region Fields
	[SerializeField]
	Button Attack;
	[SerializeField]
	Button Skill;
	[SerializeField]
	Button Pause;
	[SerializeField]
	Text Coins;
	[SerializeField]
	Text Level;
	[SerializeField]
	Text Xp;
	[SerializeField]
	Text Streak;
	[SerializeField]
	GameObject failedAd;
	[SerializeField]
	int RewardCoins = 35;

	GameManager gameManager;
	#endregion

	#region Methods
	void Awake()
	{
		Attack.onClick.AddListener(() => { EventManager.OnInputAttackTrigger(); });
		Skill.onClick.AddListener(() => { EventManager.OnInputSkillTrigger(); });
		Pause.onClick.AddListener(() => { GameManager.Instance.PauseGame(); });
	}

	/// <summary>
	/// Subscribing here and leaving in OnDisable keeps one handler per showing. The refresh at once
	/// catches changes made while the panel was hidden.
	/// </summary>
	void OnEnable()
	{
		gameManager = GameManager.Instance;
		gameManager.OnUpdateGame += UpdateTexts;
		UpdateTexts();
	}

	void OnDisable()
	{
		gameManager.OnUpdateGame -= UpdateTexts;
	}

	void UpdateTexts()
	{
		Coins.text = "coins: " + gameManager.Coins;
		Level.text = "level: " + gameManager.PlayerLevel;
		Xp.text = "xp: " + XPManager.Instance.CurrentXp + "/" + XPManager.Instance.MaxXp;
		Streak.text = "streak: " + gameManager.CurrentStreak;
	}

	public void HandleMoreCoins()
	{
		Advertisement.Show(new ShowOptions { resultCallback = HandleAdResult });
	}

	void HandleAdResult(ShowResult result)
	{
		// A skipped ad gives no coins and no failure pop-up, yet every result still unpauses.
		switch (result)
		{
			case ShowResult.Finished:
				GameManager.Instance.GiveCoins(RewardCoins);
				AdTimer.Instance.RestartChest();
				UpdateTexts();
				break;
			case ShowResult.Failed:
				failedAd.SetActive(true);
				break;
		}
		// The ad is over: the duel goes on from the pause menu it was asked from.
		GameManager.Instance.UnPause();
	}
	#endregion
}
