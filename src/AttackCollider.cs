using UnityEngine;

/// <summary>
/// Marks the fighter's strike box, shown while an attack can land (ActivateHitBox to DeactivateHitBox); a rival's HitCollider reacts to it.
/// </summary>
public class AttackCollider : MonoBehaviour
{
}
