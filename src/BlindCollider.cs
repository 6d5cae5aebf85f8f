using UnityEngine;

/// <summary>
/// Marks the fighter's blinding box, shown while its blind skill plays; a rival's HitCollider reacts to it.
/// </summary>
public class BlindCollider : MonoBehaviour
{
}
