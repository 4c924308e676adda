/*
 * Sets up the world map. Awake seeds the first level's progress, can unlock everything, and walks
 * the level graph from firstLevel to fill each LevelManager's levelsToShow. Start numbers the
 * areas and hands the level to open and the pending next level to GameManager. NextArea and
 * PrevArea switch to full view and set traveling, and Update selects the new area once the camera
 * has no target. levelManagers and areaList share indices, and GameManager's current area ID
 * indexes both.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaManager : MonoBehaviour
{
    public Area[] areaList;
    public GameObject fullViewButton;

    private ZoomableCamera zoomCam;
    private bool traveling;

    public GameObject frame;
    public GameObject startLevelButton;

    public Level firstLevel;
    public bool openAllLevels;

    /// <summary>
    /// Compared against each node's levelFilePath during the walk to find levelToOpenNode.
    /// </summary>
    string levelToOpen = string.Empty;

    private LevelManager[] levelManagers;
    private Dictionary<string, Level> levelDict = new Dictionary<string, Level>();
    private Dictionary<string, int> areaIdDict = new Dictionary<string, int>();
    /// <summary>
    /// The node whose saved string is "o". If several nodes have it, the last one reached in the
    /// walk wins.
    /// </summary>
    private Level nextLevel;
    private DBManager db;
    private Slugify.SlugHelper sh;
    private Level levelToOpenNode;

    public AreaZoomManager azm;

    public Animator UICanvasAnimator;

    public bool deleteUserPrefs;

    void Awake()
    {
        db = GameManager.manager.db;
        levelToOpen = GameManager.manager.GetLevelToOpen();
        sh = new Slugify.SlugHelper();

        // levelManagers[i] is the LevelManager of areaList[i]; every later lookup relies on this
        // shared index.
        levelManagers = new LevelManager[areaList.Length];
        for (int i = 0; i < levelManagers.Length; i++)
        {
            levelManagers[i] = areaList[i].GetComponent<LevelManager>();
        }

        // An empty path is built as areaID/slug of fileName. Value 1 marks the level opened only
        // when nothing is saved yet, so existing progress stays.
        if (firstLevel.levelFilePath == string.Empty)
        {
            firstLevel.levelFilePath = firstLevel.areaID + "/" + sh.GenerateSlug(firstLevel.fileName);

            if (db.GetInt(firstLevel.levelFilePath) == 0)
            {
                db.SetInt(firstLevel.levelFilePath, 1);
            }
        }

        // These unlock flags are written again on every Awake while openAllLevels is set.
        if (openAllLevels)
        {
            //Open some initial game modes
            db.SetInt("Drillax", 1);
            db.SetInt("Minimizer", 1);
            db.SetInt("Deja Vu", 1);
            db.SetInt("Mystic", 1);
            db.SetInt("Bouncer", 1);

            //used for animation switches
            db.SetInt("LizardsOpened", 1);

            //Open all areas
            db.SetInt("AREA_ENABLED_1", 1);
            db.SetInt("AREA_ENABLED_2", 1);
            db.SetInt("AREA_ENABLED_3", 1);
        }

        // Runs in Awake, before InitAreas in Start, so areaIdDict is still empty during the walk;
        // the walk does not read it.
        InitializeLevels();
    }

    void Start()
    {
        InitAreas();
        zoomCam = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<ZoomableCamera>();

        // InitAreas runs first because areaIdDict is passed to GameManager here. Clearing the
        // saved string removes the "o" marker, so a later load does not pick this node again.
        if (nextLevel)
        {
            db.SetString(nextLevel.levelFilePath, string.Empty);
            GameManager.manager.LevelsInitializedCallback(levelToOpenNode, areaIdDict, nextLevel);
            nextLevel.InitializeManagerLevelData();
        }
    }

    void Update()
    {
        // DeleteAll runs on every frame while the flag stays on.
        if (deleteUserPrefs)
        {
            db.DeleteAll();
        }

        if (traveling)
        {
            // Polls until the camera's target is cleared, then selects the stored current area
            // once.
            if (!zoomCam.target)
            {
                SelectArea(GameManager.manager.GetCurrentAreaID());
                traveling = false;
            }
        }
    }

    void InitAreas()
    {
        for (int i = 0; i < areaList.Length; i++)
        {
            // id is overwritten with the array position, and areaIdDict maps idText to that same
            // index.
            areaList[i].id = i;
            areaIdDict[areaList[i].idText] = i;
        }
    }

    bool IsValidID(int id)
    {
        if (id >= 0 && id < areaList.Length)
            return true;
        return false;
        
    }

    /// <summary>
    /// Same steps as SelectArea, except that the area's selection does not set the cursor.
    /// </summary>
    public bool SelectAreaNoCursor(int id)
    {

        if (IsValidID(id))
        { 
            levelManagers[id].areaCollisionButton.gameObject.SetActive(false);
            areaList[id].gameObject.SetActive(true);

            // The area at position 3 also hides the frame; UnSelectArea shows it again.
            if (areaList[id].id == 3)
            {
                frame.SetActive(false);
            }

            areaList[id].OnSelectDontSetCursor();

            // The UI animation and the start button are skipped while a next level is loading.
            if (!GameManager.manager.IsLoadingNextLevel())
            {
                UICanvasAnimator.SetTrigger("Start"); 
                startLevelButton.SetActive(true);
            }

            return true;
        }
        return false;
    }
    public bool SelectArea(int id)
    {

        if (IsValidID(id))
        {
            levelManagers[id].areaCollisionButton.gameObject.SetActive(false);
            areaList[id].gameObject.SetActive(true);

            if (areaList[id].id == 3)
            {
                frame.SetActive(false);
            }

            areaList[id].OnSelect();

            if (!GameManager.manager.IsLoadingNextLevel())
            {
                UICanvasAnimator.SetTrigger("Start");
                startLevelButton.SetActive(true); 
            }

            return true;
        }
        return false;
    }

    public void UnSelectArea(int id)
    {
        if (IsValidID(id))
        {
            frame.SetActive(true);
            
            areaList[id].transform.GetComponent<LevelManager>().DeSelectLevels();
            areaList[id].StartFaydeAnimation();

            // The Start trigger is reset so that one still pending does not fire after the fade.
            UICanvasAnimator.ResetTrigger("Start");
            UICanvasAnimator.SetTrigger("Fade");
            
        }
    }

    /// <summary>
    /// Acts on the current area only; an invalid current ID does nothing.
    /// </summary>
    public void RefreshSound()
    {
        if (IsValidID(GameManager.manager.GetCurrentAreaID()))
        {
            //Set music levels off.
            if (GameManager.manager.db.GetInt("OPTIONS_SoundOff") == 1)
            {
                areaList[GameManager.manager.GetCurrentAreaID()].GetComponent<MusicLooper>().Pause();
            }
            else
            {
                areaList[GameManager.manager.GetCurrentAreaID()].GetComponent<MusicLooper>().Continue();
            }
        }
    }

    /// <summary>
    /// With current 1 and index 2 valid: unselect 1, show full view, store 2 as current and set
    /// traveling; SelectArea(2) then happens later in Update. At the last area this does nothing.
    /// </summary>
    public void NextArea()
    {
        int currId = GameManager.manager.GetCurrentAreaID();
        currId++;
        if (IsValidID(currId))
        {
            zoomCam.DisableButtons();
            zoomCam.currentAreaID = currId;

            UnSelectArea(currId - 1);
            zoomCam.ShowFullView();

            GameManager.manager.SetCurrentAreaID(currId);

            traveling = true;
            azm.TurnOthersOff(currId);
        }
    }

    public void PrevArea()
    {
        int currId = GameManager.manager.GetCurrentAreaID();
        currId--;
        if (IsValidID(currId))
        {
            zoomCam.DisableButtons();
            zoomCam.currentAreaID = currId;
            UnSelectArea(currId + 1);
            zoomCam.ShowFullView();

            GameManager.manager.SetCurrentAreaID(currId);

            traveling = true;
            azm.TurnOthersOff(currId);
        }
    }



    /// <summary>
    /// There is no bounds check, so the current area ID must be a valid index.
    /// </summary>
    public LevelManager GetCurrentlySelectedLevelManager()
    {
        return levelManagers[GameManager.manager.GetCurrentAreaID()];
    }

    public void ActivateAreaCollisionButtons(bool value)
    {
        for (int i = 0; i < levelManagers.Length; i++)
        {
            levelManagers[i].areaCollisionButton.gameObject.SetActive(value);
        }
    }

    public void ActivateAreaObjects(bool value)
    {
        for (int i = 0; i < areaList.Length; i++)
        {
            areaList[i].gameObject.SetActive(value);
        }
    }

    void InitializeLevels()
    {

        InitAllNodes(firstLevel);

        //initial database values for all levels
        if (!openAllLevels)
        {
            SendOpenNodesToLevelmanagers(firstLevel);
        }

    }

    /// <summary>
    /// Depth-first walk that visits side areas before nextLevel. With openAllLevels, every node
    /// gets path areaID/fileName and value 2, and is listed.
    /// </summary>
    void InitAllNodes(Level node)
    {
        node.Initialize();

        if (node.levelFilePath == levelToOpen)
            levelToOpenNode = node;

        //save the nextlevel 
        if (db.GetString(node.levelFilePath) == "o")
        {
            nextLevel = node;
            
        }

        if (openAllLevels)
        {
            node.levelFilePath = node.areaID + "/" + node.fileName;
            db.SetInt(node.levelFilePath, 2);

            SendNodeToCorrectLevelManager(node);
        }

        //if level has side area options
        if (node.sideAreaFirstLevels.Length > 0)
        {

            for (int i = 0; i < node.sideAreaFirstLevels.Length; i++)
            {
                InitAllNodes(node.sideAreaFirstLevels[i]);
            }
        }

        //if level has continuation level
        if (node.nextLevel)
        {
            InitAllNodes(node.nextLevel);
        }
    }

    /// <summary>
    /// A saved value above 0 counts as opened, and 2 also reveals side branches. Regular nodes are
    /// listed and their chain followed whatever their value; other types only when opened.
    /// </summary>
    void SendOpenNodesToLevelmanagers(Level node)
    {
        int nodeValue = db.GetInt(node.levelFilePath);

        node.DeSelect();

        //if level is regular level
        if (node.type == Level.LevelType.Casual)
        {
            SendNodeToCorrectLevelManager(node);

            //if level has continuation level
            if (node.nextLevel)
            {
                SendOpenNodesToLevelmanagers(node.nextLevel);
            }
        }

        //if this level is opened level
        else if (nodeValue > 0)
        {
            //send all open nodes to levelManagers
            SendNodeToCorrectLevelManager(node);

            //if level has continuation level
            if (node.nextLevel)
            {
                SendOpenNodesToLevelmanagers(node.nextLevel);
            }
        }

        //if level has side area options and next level is opened, we need to display the next level from side area
        if (node.sideAreaFirstLevels.Length > 0 && nodeValue == 2)
        {
            // For example, a node with value 2 and two side areas lists itself, both side first
            // levels whatever their own values, and each side chain from its second level onward.
            SendNodeToCorrectLevelManager(node);

            for (int i = 0; i < node.sideAreaFirstLevels.Length; i++)
            {
                Level nextNode = node.sideAreaFirstLevels[i];

                SendNodeToCorrectLevelManager(nextNode);

                if (nextNode.nextLevel)
                {
                    SendOpenNodesToLevelmanagers(nextNode.nextLevel);
                }
            }
        }
    }

    void SendNodeToCorrectLevelManager(Level node)
    {
        for (int i = 0; i < levelManagers.Length; i++)
        {
            LevelManager current = levelManagers[i];
            // Contains keeps a node listed once even when several paths reach it.
            if (current.areaID == node.areaID && !current.levelsToShow.Contains(node))
            {
                current.levelsToShow.Add(node);
            }
        }
    }

    public void StartSelectedLevel()
    {
        GameManager.manager.OpenSelectedLevel();
    }

    /// <summary>
    /// The levelsToShow lists are not emptied here, so entries from before the wipe stay listed.
    /// </summary>
    public void ClearMemory()
    {
        db.DeleteAll();
        PlayerPrefs.DeleteAll();
        firstLevel.levelFilePath = firstLevel.areaID + "/" + firstLevel.fileName;

        if (db.GetInt(firstLevel.levelFilePath) == 0)
        {
            db.SetInt(firstLevel.levelFilePath, 1);
        }

        InitializeLevels();
    }
}
