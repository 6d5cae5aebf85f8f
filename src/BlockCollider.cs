using UnityEngine;

/// <summary>
/// Marks the fighter's block box, shown while its block skill plays; a rival's HitCollider reacts to it.
/// </summary>
public class BlockCollider : MonoBehaviour
{
}
