/*
 * Each frame, moves this object onto the player's position while the player object exists.
 */
using UnityEngine;

public class LevelupPrefab : MonoBehaviour
{
	#region Methods

	void Update()
	{
		if(GameManager.Instance.PlayerInstance.Go != null)
			transform.position = GameManager.Instance.PlayerInstance.Go.transform.position;
	}

	#endregion
}
