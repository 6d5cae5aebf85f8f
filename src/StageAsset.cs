using UnityEngine;

/// <summary>
/// Base class for all Stage Assets
/// provides the size needed to occupy one screen tile
/// </summary>
public class StageAsset : MonoBehaviour
{
	/// <summary>
	/// World size of one screen tile.
	/// </summary>
	public float size;

	public StageAsset() {}
}
