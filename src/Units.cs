using UnityEngine;

/// <summary>
/// Serializable so lists of units can be edited in the inspector.
/// </summary>
[System.Serializable]
public class Units{
    public string Name;
    public string Description;
    public GameObject Prefab;
    public float AttackDistance;
    public float AbilityDistance;
    public float RunSpeed;
    public Sprite Avatar;   //Stand in for player portrait
    public bool PlayerSelectable = true;       //Can the player select this unit?
    public bool Selectable;                     //Is this unit active?
    /// <summary>
    /// Stored as text, defaulting to "no".
    /// </summary>
    public string unlocked = "no";
    public float price;
}
