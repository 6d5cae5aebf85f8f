using UnityEngine;
using GameSparks.RT;

/// <summary>
/// The fighter's body box: tells its fighter when a rival's strike, blind or block reaches it.
/// </summary>
public class HitCollider : MonoBehaviour
{
	#region Events
	public event System.Action OnBlocked;
	public event System.Action OnBlinded;
	public event System.Action OnHit;
	#endregion

	#region Methods
	void OnTriggerEnter2D(Collider2D other)
	{
		UnitBaseClass rival = other.GetComponentInParent<UnitBaseClass>();

		// Boxes of this same fighter never count, nor a strike still swinging after its striker fell.
		if (rival == null || rival == GetComponentInParent<UnitBaseClass>() || rival.IsDead)
			return;

		if (other.GetComponent<AttackCollider>())
			Land(4, OnHit, rival);
		else if (other.GetComponent<BlindCollider>())
			Land(5, OnBlinded, rival);
		else if (other.GetComponent<BlockCollider>())
			Land(6, OnBlocked, rival);
	}

	/// <summary>
	/// In a match only the local player's fighter reports what it does to its rival, as packet 4, 5 or
	/// 6; the echo lands it on both phones (GameManager.OnRTPacket).
	/// </summary>
	void Land(int opCode, System.Action raise, UnitBaseClass rival)
	{
		if (!GameManager.Instance.isMultiplayer)
		{
			if (raise != null)
				raise();
		}
		else if (rival.CompareTag("Player"))
		{
			GameSparksManager.Instance.RTSession.SendData(opCode, GameSparksRT.DeliveryIntent.RELIABLE, new RTData());
		}
	}
	#endregion
}
