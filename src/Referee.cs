using UnityEngine;

/// <summary>
/// Shows who won a round: stands beside the fighters facing the winner, until the next round begins.
/// </summary>
public class Referee : MonoBehaviour
{
	#region Methods
	void Awake()
	{
		GameManager.Instance.OnRoundStart += () => { gameObject.SetActive(false); };
	}

	/// <summary>
	/// side is -1 when the player (on the left) won and 1 when the enemy (on the right) won; the sprite
	/// faces right at a positive x scale.
	/// </summary>
	public void ShowWinner(int side, Vector3 pos)
	{
		gameObject.SetActive(true);
		transform.position = pos;
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * side;
		transform.localScale = scale;
	}
	#endregion
}
