/*
 * A static hub of game events. Each raise method invokes its event only when it has subscribers,
 * so raising with none does nothing. Any class can subscribe or raise without holding a reference
 * to another.
 */
using UnityEngine;

public class EventManager
{
	#region Event handling

	public delegate void DeathEventHandler();
	public static event DeathEventHandler DeathTrigger;

	public delegate void StoppedHandler(UnitBaseClass unit);
	public static event StoppedHandler StoppedTrigger;
	
	public delegate void AttackedHandler();
	public static event AttackedHandler AttackedTrigger;

	public static void OnDeathTrigger()
	{
		if (DeathTrigger != null)
			DeathTrigger();
	}
	
	public static void OnAttackedTrigger()
	{
		if(AttackedTrigger != null)
			AttackedTrigger();
	}

	/// <summary>
	/// Passes the unit that stopped, for example after the one-second death delay in UnitBaseClass.
	/// </summary>
	public static void OnStoppedTrigger(UnitBaseClass unit)
	{
		if(StoppedTrigger != null)
			StoppedTrigger(unit);
	}

	//========BATTLE STATES============
	public delegate void GameEventHandler(GameManager.States state);
	public static event GameEventHandler GameEventTrigger;

	/// <summary>
	/// Broadcasts a GameManager state change to every subscriber.
	/// </summary>
	public static void OnGameEventTrigger(GameManager.States state)
	{
		if(GameEventTrigger != null)
			GameEventTrigger(state);
	}

	//========INPUT==================
	public delegate void InputEventHandler();
	public static event InputEventHandler InputAttackTrigger;
	public static event InputEventHandler InputSkillTrigger;

	public static void OnInputAttackTrigger()
	{
		if(InputAttackTrigger != null)
			InputAttackTrigger();
	}

	public static void OnInputSkillTrigger()
	{
		if(InputSkillTrigger != null)
			InputSkillTrigger();
	}
	#endregion
}
