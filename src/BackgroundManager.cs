/*
 * Scrolls an endless row of background tiles along x after the main camera. Start pools inactive
 * copies of each prefab and places three tiles. Update tracks the tile nearest the camera, and
 * when that tile changes, RearrangeFloors makes sure both of its neighbours exist and are active,
 * then hides farther tiles. A tile's index times bgWidth gives its x. BgList and Positions only
 * grow, so a hidden tile keeps its index for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    #region Fields
    
    /// <summary>
    /// Tile spacing in x; HideFarObjects also uses it as the distance beyond which a tile is
    /// hidden.
    /// </summary>
    int bgWidth = 10;
    int bgPoolSize = 20;
    
    private static BackgroundManager _instance;
    
    public GameObject[] BgPrefabs;
    
    public List<Background> BgList = new List<Background>();
    /// <summary>
    /// One tile per index. Entries are never removed, so TryGetValue in RearrangeFloors decides
    /// between reusing and creating a tile, and Add never meets a duplicate key.
    /// </summary>
    public Dictionary<int, Background> Positions = new Dictionary<int, Background>();
    
    Vector3 currCamPosition;
    
    public Background currentBg;
    
    /// <summary>
    /// Index of the leftmost starting tile. With -1 and bgWidth 10, CreateFloors builds indices -1,
    /// 0 and 1 at x -10, 0 and 10.
    /// </summary>
    int firstPosX = -1;

    public List<GameObject> BgPool;
    #endregion

    #region Properties
    public static BackgroundManager Instance
    {
        get
        {
            // AddComponent runs Awake at once on the new active object, and Awake assigns
            // _instance before it is returned.
            if (_instance == null)
            {
                GameObject gObj = new GameObject("BackgroundManager");
                gObj.AddComponent<BackgroundManager>();
            }

            return _instance;
        }
    }
    #endregion

    #region Methods
    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        CreateFloorPool();
    }

    void CreateFloorPool()
    {
        // The pool is ordered by prefab, so with two prefabs the first 20 entries are copies of
        // BgPrefabs[0] and are handed out first.
        for(int i=0;i<BgPrefabs.Length;i++)
        {
            for(int j=0;j<bgPoolSize;j++ )
            {
                GameObject tempBg = Instantiate(BgPrefabs[i], Vector3.zero, Quaternion.identity);
                tempBg.hideFlags = HideFlags.HideInHierarchy;
                tempBg.SetActive(false);
                BgPool.Add(tempBg);
            }
        }

        CreateFloors();
    }

    /// <summary>
    /// Returns the first inactive pooled tile that no index holds yet (a hidden tile keeps its
    /// index, to be shown again there); when all are in use it builds a new one from the first
    /// prefab and adds it to the pool.
    /// </summary>
    GameObject GetPooledBg()
    {
        for(int i=0;i<BgPool.Count;i++)
        {
            if(!BgPool[i].activeInHierarchy && !BgList.Exists(b => b.Go == BgPool[i]))
            {
                BgPool[i].SetActive(true);
                return BgPool[i];
            }
        }

        //No Activa Go Found in The Bg Pool, make another one
        GameObject tempBg = Instantiate(BgPrefabs[0], Vector3.zero, Quaternion.identity);
        BgPool.Add(tempBg);
        return tempBg;
    }

    void CreateFloors()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject bg = GetPooledBg();

            bg.transform.parent = transform;

            bg.transform.localPosition = new Vector3((i + firstPosX) * bgWidth, 0, 0);

            Background floor = new Background(i + firstPosX, bg);
         
            BgList.Add(floor);

            Positions.Add(floor.Id, floor);
        }
    }

    void Update()
    {
        currCamPosition = Camera.main.transform.position;

        // The nearest tile is compared by reference; while BgList is empty both sides are null and
        // nothing is rearranged.
        if(currentBg != GetClosestFloor())
        {
            currentBg = GetClosestFloor();
            RearrangeFloors();
        }
    }

    void RearrangeFloors()
    {
        Background floor;
        // Example: a camera at x 12 makes tile 1 current. Tile 0 exists and is shown, tile 2 is
        // missing and is built at x 20, and then HideFarObjects hides tile -1, which is 20 away.
        Positions.TryGetValue(currentBg.Id - 1, out floor);

        if (floor == null)
        {
            //Floor doent exists, we must create it
            GameObject bg = GetPooledBg(); 
            bg.transform.parent = transform;
            bg.transform.localPosition = new Vector3((currentBg.Id - 1) * bgWidth, 0, 0);

            Background newFloor = new Background(currentBg.Id - 1, bg);

            BgList.Add(newFloor);

            Positions.Add(newFloor.Id, newFloor);

        }
        else
        {
            //Control visibility
            floor.Go.SetActive(true);
        }

        Background floor2;
        Positions.TryGetValue(currentBg.Id + 1, out floor2);

        if (floor2 == null)
        {
            //Floor doent exists, we must create it
            GameObject bg = GetPooledBg();
            bg.transform.parent = transform;
            bg.transform.localPosition = new Vector3((currentBg.Id + 1) * bgWidth, 0, 0);

            Background newFloor = new Background(currentBg.Id + 1, bg);

            BgList.Add(newFloor);

            Positions.Add(newFloor.Id, newFloor);
        }
        else
        {
            floor2.Go.SetActive(true);
        }

        HideFarObjects();
    }

    void HideFarObjects()
    {
        List<Background> activeBgs = BgList.FindAll(i => i.Go.activeSelf);

        foreach (Background bg in activeBgs)
        {
            // Tiles more than one tile width away are hidden, so only the current tile and its two
            // neighbours stay visible.
            float dist = Vector3.Distance(currentBg.Pos, bg.Pos);

            if (dist > bgWidth)
            {
                bg.Go.SetActive(false);
            }
        }
    }

    void OnDrawGizmos()
    {
        // Shades the current tile's renderer bounds in half-transparent red in the Scene view.
        if(currentBg != null)
        {
            Color color = Color.red;
            color.a = .5f;
            Gizmos.color = color;
            Renderer[] renderers = currentBg.Go.GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
                Gizmos.DrawCube(rend.transform.position, rend.bounds.size);
        }
        
    }

    Background GetClosestFloor()
    {
        Background closestFloor = null;
        float currmin = Mathf.Infinity;
        // Hidden tiles are scanned too, since they keep their last position. The strict comparison
        // keeps the earlier tile on a tie, and an empty list gives null.
        foreach (Background floor in BgList)
        {
            float dist = Vector3.Distance(floor.Pos, currCamPosition);

            if (dist < currmin)
            {
                closestFloor = floor;
                currmin = dist;
            }
        }

        return closestFloor;
    }

    public void ClearBackgrounds()
    {
        // Hides every child tile but keeps BgList, Positions and currentBg, so tiles come back
        // only through RearrangeFloors after the nearest tile changes.
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    #endregion
}
