using System.Collections;
using UnityEngine;

/// <summary>
/// The computer's fighter: it strikes by itself, a reaction time after the player comes within its
/// attack distance or attacks.
/// </summary>
public class EnemyController : PlayerController
{
	#region Methods
	/// <summary>
	/// Drops the planned strike and the watch for the player.
	/// </summary>
	public void ClearQueues()
	{
		UnitClass.StopAllCoroutines();
	}

	/// <summary>
	/// Plans the next round's strike.
	/// </summary>
	public void ResetQueues()
	{
		ClearQueues();
		UnitClass.StartCoroutine(WatchPlayer());
	}

	/// <summary>
	/// Waits while staggered; each win of the player's streak takes one increment off the reaction time.
	/// </summary>
	IEnumerator WatchPlayer()
	{
		UnitBaseClass player = GameManager.Instance.PlayerInstance.UnitClass;

		while (UnitClass.IsStaggered || !player.HasAttacked && Mathf.Abs(player.transform.position.x - Go.transform.position.x) > selected.AttackDistance)
			yield return null;

		UnitClass.AutoAttack(Mathf.Max(0f, UnitBaseClass.BaseReactionTime - UnitBaseClass.ReactionTimeIncrement * GameManager.Instance.CurrentStreak));
	}
	#endregion
}
