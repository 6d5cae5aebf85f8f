/*
 * Records one placed background stage: its pooled object, prefab name, centre x position, width,
 * and its index in the row, where 0 is the first stage and negative indexes lie left.
 */
using UnityEngine;

[System.Serializable]
public class Stages {
    public string PrefabName;
    public float Xpos;
    public float Size;
    public int Index;
    public GameObject StageRef;
    public bool isActive;

    public Stages(GameObject stageRef, string pname, float pos, float size, int index)
    {
        StageRef = stageRef;
        PrefabName = pname;
        Xpos = pos;
        Size = size;
        Index = index;
    }
}
