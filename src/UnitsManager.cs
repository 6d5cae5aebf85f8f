using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The roster of fighters, who fights whom, and the pools of corpses and effects.
/// </summary>
public class UnitsManager : MonoBehaviour
{
	#region Fields
	public List<Units> Units;

	[SerializeField]
	GameObject corpsePrefab;

	[SerializeField]
	GameObject coinsPrefab;

	[SerializeField]
	GameObject levelupPrefab;

	/// <summary>
	/// Seconds a handed-out corpse or effect stays before it is free again.
	/// </summary>
	[SerializeField]
	float corpseLife = 5f;

	[SerializeField]
	float effectLife = 1f;

	List<GameObject> corpses = new List<GameObject>();
	List<GameObject> coins = new List<GameObject>();
	List<GameObject> levelups = new List<GameObject>();

	Units userSelectedUnit;
	Units opponentSelectedUnit;
	Units lastSelected;

	private static UnitsManager _instance;
	#endregion

	#region Properties
	public static UnitsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject gObj = new GameObject("UnitsManager");
				gObj.AddComponent<UnitsManager>();
			}

			return _instance;
		}
	}

	public Units UserSelectedUnit
	{
		get{ return userSelectedUnit;}
	}

	public Units OpponentSelectedUnit
	{
		get{ return opponentSelectedUnit;}
	}
	#endregion

	#region Methods
	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Reads each fighter's saved "&lt;Name&gt;_unlocked" ("yes" or "no").
	/// </summary>
	public void GenerateUnits()
	{
		foreach (Units unit in Units)
		{
			unit.unlocked = ZPlayerPrefs.GetString(unit.Name + "_unlocked");
		}
	}

	/// <summary>
	/// The computer's next fighter, any active one of the roster.
	/// </summary>
	public Units GetRandomUnit()
	{
		List<Units> active = Units.FindAll(u => u.Selectable);
		lastSelected = active[Random.Range(0, active.Count)];
		return lastSelected;
	}

	public Units GetLastSelected()
	{
		return lastSelected;
	}

	/// <summary>
	/// The player's choice starts the duel; the rival's choice (in a match) brings in the rival.
	/// </summary>
	public void SetUserSelection(int index, bool isPlayer)
	{
		if (isPlayer)
		{
			userSelectedUnit = Units[index];
			GameManager.Instance.StartGame();
			CanvasManager.Instance.SwitchToPanel((int)CanvasManager.Panels.InGamePanel);
		}
		else
		{
			opponentSelectedUnit = Units[index];
			GameManager.Instance.SpawnOpponent();
		}
	}

	public GameObject GetPooledCorpse()
	{
		return GetPooled(corpses, corpsePrefab, corpseLife);
	}

	public GameObject GetPooledCoins()
	{
		return GetPooled(coins, coinsPrefab, effectLife);
	}

	public GameObject GetPooledLevelup()
	{
		return GetPooled(levelups, levelupPrefab, effectLife);
	}

	/// <summary>
	/// Hands out an inactive object of the pool, shown, or a new one when all are in use; it is put
	/// away again after life seconds.
	/// </summary>
	GameObject GetPooled(List<GameObject> pool, GameObject prefab, float life)
	{
		GameObject go = pool.Find(p => !p.activeSelf);

		if (go == null)
		{
			go = Instantiate(prefab);
			pool.Add(go);
		}

		go.SetActive(true);
		StartCoroutine(PutAway(go, life));
		return go;
	}

	IEnumerator PutAway(GameObject go, float life)
	{
		yield return new WaitForSeconds(life);
		go.SetActive(false);
	}
	#endregion
}
