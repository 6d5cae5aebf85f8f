/*
 * Tags a scene object with the Units value it stands for.
 */
using UnityEngine;

public class SelectableItem : MonoBehaviour
{
    public Units Unit { get; internal set; }
}
