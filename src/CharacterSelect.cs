using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.RT;

/// <summary>
/// One button per fighter of the roster: an unlocked one is chosen, a locked one bought with coins.
/// </summary>
public class CharacterSelect : MonoBehaviour
{
	#region Fields
	[SerializeField]
	SelectableItem itemPrefab;
	[SerializeField]
	Transform content;
	[SerializeField]
	Text info;

	List<SelectableItem> items = new List<SelectableItem>();
	#endregion

	#region Events
	public event System.Action OnCharSelected;
	#endregion

	#region Custom Methods
	void OnEnable()
	{
		// The roster is filled in GameManager.Start, so the buttons are made on the first showing after it.
		if (items.Count == 0)
		{
			foreach (Units unit in UnitsManager.Instance.Units)
			{
				if (!unit.PlayerSelectable)
					continue;
				SelectableItem item = Instantiate(itemPrefab, content);
				item.name = unit.Name;
				item.Unit = unit;
				item.GetComponent<Button>().onClick.AddListener(() => { HandleClick(item.Unit); });
				items.Add(item);
			}
		}
		Refresh();
	}

	void Refresh()
	{
		info.text = "coins: " + GameManager.Instance.Coins;
		foreach (SelectableItem item in items)
		{
			Units unit = item.Unit;
			item.GetComponent<Image>().sprite = unit.Avatar;
			item.GetComponentInChildren<Text>().text = unit.unlocked == "yes" ? unit.Name : unit.Name + " (locked, " + unit.price + " coins)";
		}
	}

	void HandleClick(Units unit)
	{
		if (unit.unlocked == "yes")
		{
			if (OnCharSelected != null)
				OnCharSelected();
			SoundManager.Instance.PlaySound(SoundManager.SoundType.Decision);
			int index = UnitsManager.Instance.Units.IndexOf(unit);
			// In a match the choice goes through the relay, whose echo selects it (GameManager.OnRTPacket).
			if (GameManager.Instance.isMultiplayer)
				GameSparksManager.Instance.RTSession.SendData(7, GameSparksRT.DeliveryIntent.RELIABLE, new RTData().SetInt(1, index));
			else
				UnitsManager.Instance.SetUserSelection(index, true);
		}
		else if (GameManager.Instance.Coins >= unit.price)
		{
			GameManager.Instance.UseCoins(unit.price);
			GameManager.Instance.UnlockCharacter(unit.Name);
			unit.unlocked = "yes";
			Refresh();
		}
		else
		{
			info.text = "coins: " + GameManager.Instance.Coins + ", " + unit.Name + " costs " + unit.price;
		}
	}
	#endregion
}
