/*
 * Empty marker PropertyAttribute, applied to UIScreen.id, with no data.
 */
using UnityEngine;

public class ScreenIDAttribute : PropertyAttribute 
{

}
