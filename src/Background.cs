/*
 * Wraps one background tile object, caching its transform and world position; Update moves the
 * tile and re-reads that position.
 */
using UnityEngine;

public class Background
{
    public int Id;
    public GameObject Go;
    public Transform GoT;
    public Vector3 Pos;

    public Background(int id, GameObject go)
    {
        Id = id;
        Go = go;
        GoT = Go.transform;
        Pos = GoT.position;
    }

    public void Update(Vector3 pos)
    {
        GoT.position = pos;
        Pos = GoT.position;
    }
}
