/*
 * Start stores the local start time in the static CurrentDate; Update rewrites the static Now
 * every frame as DateTime.ToBinary text.
 */
using UnityEngine;
using System;

public class GiftCoins : MonoBehaviour
{
	#region Fields
	public static DateTime CurrentDate;
	public static String Now;

	DateTime currentDate;
	DateTime oldDate;

	[SerializeField]
	GameObject Chest;
	#endregion

	#region Methods

	void Start()
	{
		currentDate = System.DateTime.Now;

		CurrentDate = currentDate;
	}
	
	void Update()
	{
		Now = System.DateTime.Now.ToBinary().ToString();
	}
	
	#endregion
}
