using UnityEngine;
using System;

/// <summary>
/// The coins chest behind "more coins": ready once its wait has passed since the last reward.
/// </summary>
public class AdTimer : MonoBehaviour
{
	#region Fields
	[SerializeField]
	float waitMinutes = 30f;

	// The time of the last reward, kept across launches as DateTime.ToBinary text like GiftCoins keeps it.
	const string RewardTimeKey = "chestRewardTime";

	private static AdTimer _instance;
	#endregion

	#region Properties
	public static AdTimer Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject gObj = new GameObject("AdTimer");
				gObj.AddComponent<AdTimer>();
			}
			return _instance;
		}
	}
	#endregion

	#region Methods
	void Awake()
	{
		_instance = this;
	}

	public bool isChestReady()
	{
		string saved = PlayerPrefs.GetString(RewardTimeKey);
		if (saved == string.Empty)
			return true;
		DateTime lastReward = DateTime.FromBinary(Convert.ToInt64(saved));
		return (DateTime.Now - lastReward).TotalMinutes >= waitMinutes;
	}

	public void RestartChest()
	{
		PlayerPrefs.SetString(RewardTimeKey, DateTime.Now.ToBinary().ToString());
		PlayerPrefs.Save();
	}
	#endregion
}
