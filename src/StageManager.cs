using System.Collections.Generic;
using UnityEngine;

public class StageManager : MonoBehaviour {
    public GameObject[] BgPrefabs;
    public List<GameObject> bgList;

    [SerializeField]
    public Dictionary<int, Stages> StageList = new Dictionary<int, Stages>();

    [SerializeField]
    private Stages currentStage;
    private int poolSize = 3;
    bool firstLoad = true;    

    // Use this for initialization
    void Start () {
        // Each prefab gets poolSize inactive copies; for example, 4 prefabs give 12 objects.
        for (int i = 0; i < BgPrefabs.Length; i++)
        {                                               //Put each asset in the asset array into a list of objects
            for (int j = 0; j < poolSize; j++)
            {
                GameObject stage = Instantiate(BgPrefabs[i], Vector3.zero, Quaternion.identity);    //Make the stage objects
                stage.name = BgPrefabs[i].name;                                                     //Give that stage object the same name as the prefab in question (for searching later in a pool)
                stage.SetActive(false);                                                             //Set that object to not active, object pool to reduce bottleneck
                bgList.Add(stage);                                                                  //Add said object to a list for iteration
            }            
        }
        SetStage();                                                                                 //Go to setstage
    }

    /// <summary>
    /// Returns the first inactive copy of the named prefab, or null when all copies are in use.
    /// </summary>
    GameObject GetStageFromPool(string name)
    {
        for (int i = 0; i < bgList.Count; i++)
        {
            if (!bgList[i].activeInHierarchy && (bgList[i].name == name))
            {
                bgList[i].SetActive(true);
                return bgList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Random.Range's upper bound is exclusive, so any free object can be picked. At least one must
    /// be free or indexing the empty list throws.
    /// </summary>
    GameObject GetStageRandomPool()
    {
        List<GameObject> freeStages = bgList.FindAll(s => ! s.activeInHierarchy);
        GameObject stage = freeStages[UnityEngine.Random.Range(0, freeStages.Count)];
        stage.SetActive(true);
        return stage;
    }

    private static System.Predicate<GameObject> adm;

    /// <summary>
    /// The base stage is key 0 at x 0, matching the zero position every copy was instantiated at.
    /// </summary>
    void SetStage()
    {
        if (firstLoad)                              //run once
        {
            GameObject stage = GetStageRandomPool();  //get a random object we haven't used
            float size = stage.GetComponent<StageAsset>().size;                //make sure that random object gets loaded to the correct position (base stage)
            Stages backyardLevel = new Stages(stage, stage.name, 0, size, 0);    //put that stage into the dictionary stage list, starting position is always from 0,0,0
            StageList.Add(0, backyardLevel);            
            firstLoad = false;
            currentStage = backyardLevel;
        }
    }

    // Update is called once per frame
    void Update () {
        
        float camPositionToNav = Camera.main.transform.position.x;              //Testing to see if we've crossed into the next stage with camera pos

        
        Stages left, right;
        GameObject stage;
        // Neighbours are keyed by Index plus or minus one, and TryGetValue leaves them null when
        // absent. They are looked up once, so a neighbour added this frame only counts next frame.
        StageList.TryGetValue(currentStage.Index + 1, out right);

        StageList.TryGetValue(currentStage.Index - 1, out left);



        // Once past the current centre, make sure the right neighbour exists and is shown.
        if (camPositionToNav > currentStage.Xpos)
        {            
            if (right == null)                                                  //If right object doesn't exist, means current stage is the only loaded stage, so load next stage and look right
            {
                stage = GetStageRandomPool();                                    // go to right of current Stage, get what the size would be to line up left corner of next level
                float size = stage.GetComponent<StageAsset>().size;
                // Xpos is a centre, so the offset is half of each width: centre 0, width 20 and
                // next width 10 give 15.
                stage.transform.position = new Vector3(currentStage.Xpos + currentStage.Size / 2 + size/2, stage.transform.position.y, stage.transform.position.z);
                Stages next = new Stages(stage, stage.name, stage.transform.position.x, size, currentStage.Index + 1);
                next.isActive = true;
                StageList.Add(currentStage.Index + 1, next);
            }
            else if (!right.isActive)                                           // if it exists and its not active
            {
                stage = right.StageRef;                               
                float size = stage.GetComponent<StageAsset>().size;
                stage.SetActive(true);
                // It is placed against the current stage again each time it is shown.
                stage.transform.position = new Vector3(currentStage.Xpos + currentStage.Size / 2 + size / 2, stage.transform.position.y, stage.transform.position.z);
            }            
        }
        else if (camPositionToNav < currentStage.Xpos)
        {
            if (left == null) //If left object doesn't exist, means current stage is the only loaded stage, so load next stage and look left
            {
                //Go back a stage
                stage = GetStageRandomPool();
                float size = stage.GetComponent<StageAsset>().size;
                // This mirrors the right side: centre 0, width 20 and next width 10 give -15.
                stage.transform.position = new Vector3(currentStage.Xpos - currentStage.Size / 2 - size / 2, stage.transform.position.y, stage.transform.position.z);
                Stages next = new Stages(stage, stage.name, stage.transform.position.x, size, currentStage.Index - 1);
                next.isActive = true;
                StageList.Add(currentStage.Index - 1, next);
            }
            else if (!left.isActive)
            {
                stage = left.StageRef;
                stage.SetActive(true);
                float size = stage.GetComponent<StageAsset>().size;
                stage.transform.position = new Vector3(currentStage.Xpos - currentStage.Size / 2 - size / 2, stage.transform.position.y, stage.transform.position.z);
            }
        }

        //handling previous stage and setting each level up

        Stages anotherLevel;

        // Reaching the right neighbour's centre makes it current and hides the old left one; the
        // entry stays in StageList for reuse.
        if (right != null && camPositionToNav >= right.Xpos)              //If we've gotten past the right stage, handle the previous stage                                      
        {
            StageList.TryGetValue(currentStage.Index - 1, out anotherLevel);
            if (anotherLevel != null)
            {
                anotherLevel.isActive = false;
                anotherLevel.StageRef.SetActive(false);
                
            }
            currentStage = right;
        }
        else if (left != null && camPositionToNav <= left.Xpos)
        {
            // Moving left hides the old right neighbour instead.
            StageList.TryGetValue(currentStage.Index + 1, out anotherLevel);
            if (anotherLevel != null)
            {
                anotherLevel.isActive = false;
                anotherLevel.StageRef.SetActive(false);                        
            }
            currentStage = left;
        }
    }
}
