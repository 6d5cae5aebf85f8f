using UnityEngine;

/// <summary>
/// The player's experience: XP from wins fills a bar whose size follows the level; a full bar levels up.
/// </summary>
public class XPManager : MonoBehaviour
{
	#region Fields
	[SerializeField]
	float currentXp;

	/// <summary>
	/// XP a level needs per level reached: 50 at level 0, 100 at level 1, 150 at level 2.
	/// </summary>
	[SerializeField]
	float xpPerLevel = 50f;

	private static XPManager _instance;
	#endregion

	#region Properties
	public static XPManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject gObj = new GameObject("XPManager");
				gObj.AddComponent<XPManager>();
			}

			return _instance;
		}
	}

	public float CurrentXp
	{
		get{ return currentXp;}
		set{ currentXp = value;}
	}

	public float MaxXp
	{
		get{ return xpPerLevel * (GameManager.Instance.PlayerLevel + 1);}
	}
	#endregion

	#region Methods
	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Reaching MaxXp levels up once; what is left over carries into the new level.
	/// </summary>
	public void GrantXp(float amount)
	{
		currentXp += amount;

		if (currentXp >= MaxXp)
		{
			currentXp -= MaxXp;
			GameManager.Instance.LevelUpPlayer();
			SoundManager.Instance.PlaySound(SoundManager.SoundType.LevelUp);
		}
	}
	#endregion
}
