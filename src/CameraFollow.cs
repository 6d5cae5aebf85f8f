using UnityEngine;

/// <summary>
/// Keeps the main camera on the fight: it glides along x to the middle of the two spawn points,
/// which move 6 units on with each win.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	#region Fields
	[SerializeField]
	float speed = 5f;
	#endregion

	#region Methods
	void LateUpdate()
	{
		GameObject player = GameManager.Instance.PlayerSpawnObj;
		GameObject enemy = GameManager.Instance.EnemySpawnObj;

		// No spawn points before the first duel.
		if (player == null)
			return;

		Vector3 pos = transform.position;
		pos.x = Mathf.MoveTowards(pos.x, (player.transform.position.x + enemy.transform.position.x) / 2, speed * Time.deltaTime);
		transform.position = pos;
	}
	#endregion
}
