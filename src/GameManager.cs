/*
 * Keeps one persistent manager that carries play state between the menu scene (index 0) and the
 * gameplay scene (index 1). On the menu a level, vehicle and area are chosen, and
 * OpenSelectedLevel saves progress in db and loads gameplay. OnLevelWasLoaded then finds the scene
 * objects and generates the map from a cached Tiled file, and MapGenerationCallBack places the
 * vehicle on the matching start spot. When the run is finished, ShowVictoryScreen records
 * completion, unlocks and best times, and the end type decides whether a side level or the next
 * level opens. Most other methods forward calls to the HUD, the menu, the area manager or the
 * sound objects.
 */
using UnityEngine;
using System;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using TiledSharp;
using Slugify;

public class GameManager : MonoBehaviour
{
        /// <summary>
        /// Set only on the branch of Awake that keeps this instance; the other branch destroys its
        /// object and leaves it untouched.
        /// </summary>
        public static GameManager manager;
        public HudManager hudManager;
        public Logger logger;
        [HideInInspector]
        public MapGenerator mapGen;
        public string levelToOpenSlug;
        public string nextLevelSlug;
        /// <summary>
        /// Prefab used for the next run. It is set through SetVehicle or, if still null when
        /// gameplay is entered from the menu, loaded from Resources by the db key "Next Vehicle".
        /// </summary>
        private Vehicle vehiclePrefabReal = null;
        public Vehicle vehicleInstance = null;
        public GameMenu gameMenu;
        [HideInInspector]
        public CountDown countDown;
        private AreaManager areaManager;
        /// <summary>
        /// Index into areaManager.areaList. UnSelectCurrentArea sets it to -1.
        /// </summary>
        private int currentAreaID = 0;
        /// <summary>
        /// Side level paths and their slugs, both indexed by endType. An endType past their end
        /// makes the code fall back to the next level instead.
        /// </summary>
        private List<string> sideLevels;
        private List<string> sideLevelSlugs;
        private string nextLevel;
        public Sprite[] vehicleIcons;
        public string[] vehicleNames;
        public DBManager db;
        public Material[] dashedLineMaterials;
        /// <summary>
        /// True while a finished run goes back to the menu to zoom to the next level before
        /// gameplay loads again. It defers the gameplay load to ZoomInFinishedCallback and
        /// suppresses the automatic area zoom when the menu loads.
        /// </summary>
        private bool loadingNextLevel = false;
        private Level zoomToThisLevel;
        private int trackCount = 0;
        private int powerupsUsed = 0;
        private int powerupsCollected = 0;
        public LogMessager log;
        private TipSystem tipSystem;
        private LoadingScreen loadingScreen;
        
        private ZoomableCamera zoomableCamera;
        public Options optionsMenu;
        private bool isMainManager = false;

		public int currentlySelectedGekko;

		private SlugHelper sh;
        
        public EffectSoundManager effectSoundManager;

        //Area names array for parsing levels
        private string[] AreaNames = new string[] {"Savannah", "Jungle", "Holeyland", "ChillyNorth"};
        public string levelToOpen = string.Empty;
        /// <summary>
        /// Caches keyed by level path. A successful parse is stored and reused for as long as the
        /// manager lives, and a failed parse stores nothing.
        /// </summary>
        public Dictionary<string, TmxMap> levelDict = new Dictionary<string, TmxMap>();
        public Dictionary<string, PropertyDict> levelInfoDict = new Dictionary<string, PropertyDict>();
        /// <summary>
        /// A negative value means the run ended at the normal exit. A non-negative value indexes
        /// sideLevels, or, past their end, becomes the start type used in the next level.
        /// </summary>
        private int endType;
        public int previousScene = -1;
        /// <summary>
        /// Type of the start spot the vehicle is placed on, with -1 as the default.
        /// currentMapStartType keeps the type the level was entered with for RestartLevel, because
        /// ShowVictoryScreen can change currentStartType.
        /// </summary>
        public int currentStartType = -1;
		private int currentMapStartType = -1;
        
        void Awake()
        {
            // When no object carries the GameManager tag yet, this instance becomes the shared
            // one: it initializes db, survives scene loads and resets ShowMainMenu to 0.
            GameObject[] gameManagers = GameObject.FindGameObjectsWithTag("GameManager");
            if (gameManagers.Length == 0)
            {
				sh = new SlugHelper();
                manager = this;
                tag = "GameManager";
                db.Init();
                isMainManager = true;
                DontDestroyOnLoad(gameObject);
                tipSystem = GetComponent<TipSystem>();
                db.SetInt("ShowMainMenu", 0);
            }
            else
			{
                Destroy(gameObject);
			}

            // These lookups run on both branches, so every scene holding a manager needs objects
            // tagged MusicEffectPlayer and LoadingScreen.
            effectSoundManager = GameObject.FindGameObjectWithTag("MusicEffectPlayer").GetComponent<EffectSoundManager>();
            loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreen>();
        }

        void Start()
        {
            // Restores and zooms to the area saved under LoadCurrentArea only in the menu scene,
            // only for the kept manager, and only when ShowMainMenu reads -1.
            if (Application.loadedLevel == 0 && isMainManager && db.GetInt("ShowMainMenu") == -1)
            {
                if (areaManager == null)
                {
                    areaManager = GameObject.FindGameObjectWithTag("AreaManager").GetComponent<AreaManager>();
                }
                RefreshCurrentAreaID(db.GetString("LoadCurrentArea"));
                AutomaticZoomToCurrentArea();
            }
            zoomableCamera = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<ZoomableCamera>();
            PlayerPrefs.SetFloat("PlayStarted", Time.time);
        }

        public void Log(string text)
        {
            logger.UpdateText(text);
        }

        public Material GetDashedLineMaterial(string areaID)
        {
            // Returns the material at the position of areaID in AreaNames, so the two arrays must
            // share one order: "Jungle" gives index 1 and dashedLineMaterials[1]. An unknown name
            // gives -1, and the array access throws.
            int index = Array.IndexOf(AreaNames, areaID);
            return dashedLineMaterials[index];
        }

        public void UpdateTrackCount(int tracks)
        {
            trackCount = tracks;
        }

        public int GetTrackCount()
        {
            return trackCount;
        }

        void Update()
        {
        }

        public void PowerupCollected()
        {
            powerupsCollected++;
        }

        public void PowerupUsed()
        {
            powerupsUsed++;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            vehiclePrefabReal = vehicle;
        }

        public void SetCurrentLevel(Level level)
        {
            // Stores the path used to load the map and a slug of the file name. When the level has
            // no successor, both next values become null, and ShowVictoryScreen checks for that
            // before opening it.
            levelToOpen = level.levelFilePath;
            levelToOpenSlug = sh.GenerateSlug(level.fileName);
            if (level.nextLevel)
            {
                nextLevel = level.nextLevel.levelFilePath;
                nextLevelSlug = sh.GenerateSlug(level.nextLevel.fileName);
            }
            else
            {
                nextLevel = null;
                nextLevelSlug = null;
            }
        }

        public void SetSideLevels(List<string> levels, List<string> sideLevelSlugs)
        {
            sideLevels = levels;
            this.sideLevelSlugs = sideLevelSlugs;
        }

        /// <summary>
        /// Parses only the properties element of the map root (titles and medal times) instead of
        /// the whole Tiled map, and caches the result per path. Only XmlException is caught: it
        /// logs a message, and the method returns null without caching anything.
        /// </summary>
        public PropertyDict LoadMapFileLight(string levelToOpen)
        {
            if (levelInfoDict.ContainsKey(levelToOpen))
            {
                return levelInfoDict[levelToOpen];
            }
            else
            {
                // Load the map data
                TextAsset mapFile = Resources.Load("Maps/" + levelToOpen) as TextAsset;
                // The resource path is the level path under Maps, e.g. Maps/Savannah/crossroads.
                try
                {
                    if (levelInfoDict == null)
                    {
                        levelInfoDict = new Dictionary<string, PropertyDict>();
                    }
                    var doc = XDocument.Parse(mapFile.text);
                    var xmlDoc = doc.Element("map");
                    levelInfoDict[levelToOpen] = new PropertyDict(xmlDoc.Element("properties"));
                    return levelInfoDict[levelToOpen];
                }
                catch (System.Xml.XmlException e)
                {
                    UnityEngine.Debug.Log("Map file corrupt. Remove file from /Assets/Resources/Maps/ and save again.");
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same caching as LoadMapFileLight but builds a full TmxMap, which
        /// InitializeLevel hands to the map generator.
        /// </summary>
        public TmxMap LoadMapFile(string levelToOpen)
        {
            if (levelDict.ContainsKey(levelToOpen))
            {
                return levelDict[levelToOpen];
            }
            else
            {
                // Load the map data

                //Add Resources/Maps/
                TextAsset mapFile = Resources.Load("Maps/" + levelToOpen) as TextAsset;
                try
                {
                    if (levelDict == null)
                    {
                        levelDict = new Dictionary<string, TmxMap>();
                    }
                    //Parsare harta folosind Tile Map Reader Script
                    levelDict[levelToOpen] = new TmxMap(mapFile.text, "../Resources/Maps/");
                    return levelDict[levelToOpen];
                }
                catch (System.Xml.XmlException e)
                {
                    UnityEngine.Debug.Log("Map file corrupt. Remove file from /Assets/Resources/Maps/ and save again.");
                }
            }
            return null;

        }

        public LevelInfo LoadMapInfo(string levelToOpen)
        {
            // Reads the medal times and title from db first. If any of them is missing (zero or
            // empty), it parses the map properties and writes all four back, so later calls skip
            // the file. Keys are the level path plus a suffix, e.g. Savannah/crossroads_GOLDTIME.
            int goldtime = db.GetInt(levelToOpen + "_GOLDTIME");
            int silvertime = db.GetInt(levelToOpen + "_SILVERTIME");
            int bronzetime = db.GetInt(levelToOpen + "_BRONZETIME");
            string mapName = db.GetString(levelToOpen + "_TITLE");
            if (goldtime == 0 || silvertime == 0 || bronzetime == 0 || mapName == string.Empty)
            {
                PropertyDict map = LoadMapFileLight(levelToOpen);
                goldtime = IntParseFast(map["Gold"]);
                silvertime = IntParseFast(map["Silver"]);
                bronzetime = IntParseFast(map["Bronze"]);
                mapName = map["Title"];
                db.SetInt(levelToOpen + "_GOLDTIME", goldtime);
                db.SetInt(levelToOpen + "_SILVERTIME", silvertime);
                db.SetInt(levelToOpen + "_BRONZETIME", bronzetime);
                db.SetString(levelToOpen + "_TITLE", mapName);
            }
            return new LevelInfo(mapName, goldtime, silvertime, bronzetime, levelToOpen);
        }
        
        public LoadingScreen GetLoadingScreen()
        {
            if (loadingScreen == null)
            {
                loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreen>();
            }
            return loadingScreen;
        }

        /// <summary>
        /// Only gameplay with a menu manager present has an effect sound manager to refresh; in any
        /// other state the call does nothing.
        /// </summary>
        public void UpdateSoundState()
        {
            // Update sound state
            if (Application.loadedLevel == 1 && gameMenu != null)
            {
                gameMenu.effectSoundManager.UpdateState();
            }
        }

        public void ToggleOptions()
        {
            optionsMenu.Toggle();
        }

        /// <summary>
        /// In gameplay it updates and pauses the current song, and on the menu it pauses the menu
        /// looper through zoomableCamera, which Start and the menu load assign.
        /// </summary>
        public void PauseMusic()
        {
            // Update music state
            if (Application.loadedLevel == 1 && gameMenu != null)
            {
                gameMenu.musicPlayer.UpdateState();
                gameMenu.musicPlayer.PauseCurrentSong();
            }
            else if (Application.loadedLevel == 0)
            {
                zoomableCamera.musicLooper.Pause();
            }
        }

        public void ContinueMusic()
        {
            // Update music state
            if (Application.loadedLevel == 1 && gameMenu != null)
            {
                gameMenu.musicPlayer.UpdateState();
                gameMenu.musicPlayer.ContinueCurrentSong();
            }
            else if (Application.loadedLevel == 0)
            {
                zoomableCamera.musicLooper.Continue();
            }
        }

        public void UpdateHudOptions()
        {
            if (Application.loadedLevel == 1 && gameMenu != null)
            {
                gameMenu.UpdateHudOptions();
            }
        }

        public void SetSceneToLoadAfterLoadingScreen(int sceneNumber)
        {
            if (!loadingScreen)
            {
                loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<LoadingScreen>();
            }
            loadingScreen.sceneToLoad = sceneNumber;
        }

        /// <summary>
        /// A non-negative endType overwrites nextLevelSlug with the side level slug at that index,
        /// and the field keeps the new value. Any exception, such as an index past the list, is
        /// swallowed and leaves the stored slug as it was.
        /// </summary>
        public string GetNextLevelSlug()
        {
            if (endType >= 0)
            {
                try
                {
                    nextLevelSlug = sideLevelSlugs[endType];
                }
                catch {}
            }
            return nextLevelSlug;
        }

        /// <summary>
        /// In the next-level flow it hides the area objects, switches currentAreaID to the area of
        /// the next level and selects it after a second. In every case it enables each area from
        /// currentAreaID down to 0 in db: an ID of 2 sets AREA_ENABLED_2, _1 and _0, and -1 sets
        /// none.
        /// </summary>
        public void LevelsInitializedCallback(Level oldLevel, Dictionary<string, int> areas, Level nextLevel)
        {
            if (loadingNextLevel)
            {
                if (areaManager == null)
                {
                    areaManager = GameObject.FindGameObjectWithTag("AreaManager").GetComponent<AreaManager>();
                }
                zoomToThisLevel = nextLevel;
                areaManager.ActivateAreaObjects(false);
                currentAreaID = areas[zoomToThisLevel.areaID];
                StartCoroutine(WaitThenStart(oldLevel, areas[oldLevel.areaID]));
            }

            for (int i = currentAreaID; i >= 0; i--)
            {
                db.SetInt("AREA_ENABLED_" + i, 1);
            }

        }

        /// <summary>
        /// Waits one second, selects the area without a cursor, and moves the marker to the old
        /// level only if that level is active and in the same area. The break makes the loop run
        /// once.
        /// </summary>
        private IEnumerator WaitThenStart(Level oldLevel, int oldAreaID)
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                areaManager.SelectAreaNoCursor(currentAreaID);
                if (oldLevel.gameObject.activeSelf && oldAreaID == currentAreaID)
                {
                    oldLevel.SetMarkerHere();
                }
                break;
            }
        }

        public string GetLevelToOpen()
		{
			return levelToOpen;
		}
        
        /// <summary>
        /// Second half of the next-level flow. Once the camera has zoomed in, it marks the target
        /// level, clears loadingNextLevel and loads gameplay after two seconds.
        /// </summary>
        public void ZoomInFinishedCallback()
        {
            if (loadingNextLevel)
            {
                zoomToThisLevel.SetMarkerHere();
                loadingNextLevel = false;
                StartCoroutine(WaitThenLoad());
            }
        }

        /// <summary>
        /// Shows a fresh tip and the loading image, then loads the gameplay scene directly.
        /// </summary>
        public void LoadNow()
        {
            loadingScreen = GetLoadingScreen();
            loadingScreen.SetNewTip();
            loadingNextLevel = false;
            loadingScreen.ShowLoadingScreenImage();
            Application.LoadLevel(1);
        }

        IEnumerator WaitThenLoad()
        {
            while (true)
            {
                yield return new WaitForSeconds(2f);
                LoadNow();
                break;
            }
        }

        /// <summary>
        /// Setting the flag first changes OpenSelectedLevel: leaving gameplay skips the ShowLoading
        /// flag, and on the menu the gameplay load waits for the camera zoom.
        /// </summary>
        public void OpenNextLevel()
        {
            loadingNextLevel = true;
            OpenSelectedLevel();
        }

        public bool IsLoadingNextLevel()
        {
            return loadingNextLevel;
        }

		/// <summary>
		/// What happens depends on the current scene. In gameplay it marks the following level in
		/// db with "o", resets the start types and returns to the menu. On the menu, with a level
		/// chosen, it makes sure a vehicle prefab exists and loads gameplay unless loadingNextLevel
		/// defers that. In both cases db is written before the scene switch.
		/// </summary>
		public void OpenSelectedLevel()
		{
            // Saves the area part of levelToOpen (Savannah for Savannah/crossroads) so the menu
            // can return to that area.
            db.SetString("LoadCurrentArea", ParseCurrentAreaID());
			// Ensure the level will be linked after
			if (db.GetInt(levelToOpen) == 0)
			{
				// A value of 0 means the level is unseen, 1 opened and 2 finished (see
				// ShowVictoryScreen), so this never lowers a finished level.
				db.SetInt(levelToOpen, 1);
			}
			if (Application.loadedLevel == 1)
			{
                // Change to main menu scene

				currentStartType = -1;
				currentMapStartType = -1;
				// If the end type is not set, open the next level
				if (endType < 0)
				{
					db.SetString(nextLevel, "o");
				}
				else
				{
					// If the end type is set, open that level while making sure
					// that the level's existance was checked first, because there
					// are two possibilities for the opened level: side level or the
					// next level.
					try
					{
                        // Side level
						db.SetString(sideLevels[endType], "o");
					}
					catch (ArgumentOutOfRangeException)
					{
                        // Next level
						currentStartType = endType;
						// An endType past the side list becomes the start type of the next level.
						// With two side levels, endType 3 starts the next level at the spot of
						// type 3, and RestartLevel reuses it.
						currentMapStartType = endType;
						db.SetString(nextLevel, "o");
					}
				}
				
				// ShowLoading is set only for a plain return; in the next-level flow LoadNow shows
				// the loading image later.
				if (!loadingNextLevel)
				{
					// Show the loading screen
					PlayerPrefs.SetInt("ShowLoading", 1);
				}
                // MainMenu e Scena 0, Gameplay e Scena 1
				previousScene = 1; // Set the previous scene so the camera zooms after loading the scene
				db.WriteAllChanges();
				Application.LoadLevel(0); // Load the main menu scene
			}
			else if (Application.loadedLevel == 0 && levelToOpen != string.Empty && levelToOpen != null)
			{
                // Reading the vehicle for this level from the database
				if (vehiclePrefabReal == null)
				{
					// Reads the queued vehicle name and clears it, so each queued name is used
					// once; the prefab comes from Resources/Vehicles.
					string loadThisVehicle = db.GetString("Next Vehicle");
					db.SetString("Next Vehicle", string.Empty);
					GameObject vehicle = Resources.Load("Vehicles/" + loadThisVehicle) as GameObject;
					SetVehicle(vehicle.GetComponent<Vehicle>());
				}
                // Change to gameplay scene
				previousScene = 0; // Set the previous scene
				db.WriteAllChanges();
				// In the next-level flow ZoomInFinishedCallback performs this load once the zoom
				// finishes.
				if (!loadingNextLevel)
				{
					Application.LoadLevel(1);
				}
            }
        }

        /// <summary>
        /// Entering gameplay builds the level and clears MenuMusicOff. The TimeCurtain object is
        /// deactivated unless the vehicle is Deja Vu, so the gameplay scene needs that tagged
        /// object.
        /// </summary>
        void OnLevelWasLoaded(int level)
        {
            if (level == 1)
            {
                // Ensure we are in the gameplay scene
                InitializeLevel();
                manager.db.SetInt("MenuMusicOff", 0);
                if (this.GetVehicle().vehicleName != "Deja Vu")
                {
                    GameObject.FindGameObjectWithTag("TimeCurtain").SetActive(false);
                }
            }
            // Only the persistent manager handles the menu scene. It refreshes scene references,
            // zooms to the saved area unless the next-level flow will move the camera, and blocks
            // clicks during that flow.
            if (level == 0 && isMainManager)
            {
                // Ensure the manager persists across different scenes
                effectSoundManager = GameObject.FindGameObjectWithTag("MusicEffectPlayer").GetComponent<EffectSoundManager>();
                if (!loadingNextLevel)
                {
                    AutomaticZoomToCurrentArea();
                }
                zoomableCamera = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<ZoomableCamera>();
                if (loadingNextLevel)
                {
                    zoomableCamera.BlockEveryClick();
                }
            }
        }

		/// <summary>
		/// Sets timeScale back to 1 and hides the area objects. It then selects currentAreaID
		/// directly if that area's id already matches the saved LoadCurrentArea; otherwise it looks
		/// up the matching index first.
		/// </summary>
		public void AutomaticZoomToCurrentArea()
		{
            Time.timeScale = 1f;
            if (!areaManager)
            {
                areaManager = GameObject.FindGameObjectWithTag("AreaManager").GetComponent<AreaManager>();
            }
            areaManager.ActivateAreaObjects(false);
			string id = db.GetString("LoadCurrentArea");
            if (areaManager.areaList[currentAreaID].idText == id)
            {
                areaManager.SelectArea(currentAreaID);
            }
            else
            {
                RefreshCurrentAreaID(id);
                areaManager.SelectArea(currentAreaID);
            }
		}

        //Initializing level configures all level specific scripts like map generator.
        private void InitializeLevel()
        {
            // The tagged objects must exist in the gameplay scene. The map is then built from the
            // cached TmxMap, and the powerup counters restart for this run.
            mapGen = GameObject.FindGameObjectWithTag("MapGenerator").GetComponent<MapGenerator>();
            hudManager = GameObject.FindGameObjectWithTag("HudManager").GetComponent<HudManager>();
            gameMenu = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<GameMenu>();

            mapGen.Generate(LoadMapFile(levelToOpen));
            powerupsUsed = 0;
            powerupsCollected = 0;
        }
        
        // Called by the map generator after map was generated
        public void MapGenerationCallBack()
        {
            // Show the vehicle on the start spot
            GameObject[] startSpots = GameObject.FindGameObjectsWithTag("Start");
            // Every start spot whose startType equals currentStartType gets the vehicle, so with
            // several matches the one instance ends at the last of them. The instance is created
            // only when vehicleInstance is null.
            foreach (GameObject startSpot in startSpots)
            {
                StartSpot s = startSpot.GetComponent<StartSpot>();
                if (s.startType == currentStartType)
                {
                    // player vehicle instantiation
                    if (vehicleInstance == null)
                    {
                        vehicleInstance = Instantiate(vehiclePrefabReal) as Vehicle;
                    }
                    // "Down" means 270 degrees about z, and any other non-empty text is read as
                    // degrees, so "90" sets 90. Text that is not a number leaves the rotation as
                    // it was. SyncShadow follows each rotation change.
                    if (s.rotation == "Down")
                    {
                        vehicleInstance.transform.eulerAngles = new Vector3(0f, 0f, 270f);
                        vehicleInstance.SyncShadow();
                    }
                    else if (s.rotation != string.Empty)
                    {
                        try
                        {
                            vehicleInstance.transform.eulerAngles = new Vector3(0f, 0f, int.Parse(s.rotation));
                            vehicleInstance.SyncShadow();
                        }
                        catch (FormatException e) { }
                    }
                    vehicleInstance.gameObject.SetActive(true);

                    vehicleInstance.transform.position = startSpot.transform.position;
                    vehicleInstance.friction = mapGen.friction;
                    hudManager.SetPowerupSprite(vehicleInstance.powerupSprite);
                    gameMenu.victoryScreen.SetPowerupSprite(vehicleInstance.powerupSprite);
                }
            }
            gameMenu.SetMapTitle(mapGen.mapTitle);
            hudManager.StartCountdown();
        }

        public void DisableMapTitle()
        {
            gameMenu.DisableMapTitle();
        }

        public void EnableMapTitle()
        {
            gameMenu.EnableMapTitle();
        }
        
        /// <summary>
        /// When no vehicle exists, it instantiates Resources/Vehicles/Dasha so callers always
        /// receive an object.
        /// </summary>
        public GameObject GetPlayer()
        {
            if (vehicleInstance == null)
            {
                // Instantiate default car for Map Editor usage
                UnityEngine.Object instantiateReference = Resources.Load("Vehicles/Dasha");
                GameObject instantiated = Instantiate(instantiateReference) as GameObject;
                vehicleInstance = instantiated.GetComponent<Vehicle>();
            }
            return vehicleInstance.gameObject;
        }
        
        public Vehicle GetVehicle()
        {
            return vehicleInstance;
        }

        public void UpdateEndType(int value)
		{
			endType = value;
		}

        /// <summary>
        /// Resets both start types and saves the current area; previousScene 1 marks the move as a
        /// return from gameplay.
        /// </summary>
        public void LoadLevelSelectionScene()
        {
            currentStartType = -1;
			currentMapStartType = -1;
            loadingScreen.SetNewTip();
            loadingScreen.ShowLoadingScreenImage();
            db.SetString("LoadCurrentArea", ParseCurrentAreaID());
            previousScene = 1;
            Application.LoadLevel(0); // Load main menu
        }

		/// <summary>
		/// Returns the characters of levelToOpen before the first '/', or the whole string if there
		/// is none: Jungle/crossing gives Jungle.
		/// </summary>
		public string ParseCurrentAreaID()
		{
			string result = string.Empty;
			for (int i = 0; i < levelToOpen.Length; i++)
			{
				char ch = levelToOpen[i];
				if (ch != '/')
				{
					result = result + ch;
					continue;
				}
				break;
			}
			return result;
		}

		public void RestartLevel()
		{
			// Restores the start type the level was entered with, which ShowVictoryScreen may have
			// overwritten.
			currentStartType = currentMapStartType;
            previousScene = 1;
			Application.LoadLevel(1);
		}
        
        public void StopTimer()
        {
            hudManager.StopTimer();
        }

        public void UpdateSpecialSkillText(string value)
        {
            hudManager.UpdateSpecialSkillText(value);
        }

        /// <summary>
        /// A specific scenario goes to the vehicle's death manager; only the Empty default resets
        /// the timer and shows the dying menu directly.
        /// </summary>
        public void ShowDyingMenu(DeathManager.DeathScenario dyingScenario = DeathManager.DeathScenario.Empty)
        {
            if (dyingScenario != DeathManager.DeathScenario.Empty)
            {
                GetVehicle().GetDeathManager().GenerateDeath(dyingScenario);
            }
            else
            {
                // Normal dying
                hudManager.ResetTimer();
                gameMenu.ShowDyingMenu();
            }
        }

        /// <summary>
        /// Once LizardsOpened is 1, nothing more unlocks. Each call unlocks at most one vehicle:
        /// the first matching branch among four fixed level paths, then the 30-finished-levels
        /// rule. Bouncer is the last branch, so it also sets LizardsOpened.
        /// </summary>
        private void UnlockVehicles()
        {
            if (db.GetInt("LizardsOpened") == 1)
            {
                return;
            }
            if (levelToOpen == "Savannah/crossroads" && db.GetInt("Drillax") == 0)
            {
                db.SetInt("Drillax", 1);
                gameMenu.ShowUnlockedVehiclePopup("Drillax");
            }
            else if (levelToOpen == "Jungle/crossing" && db.GetInt("Minimizer") == 0)
            {
                db.SetInt("Minimizer", 1);
                gameMenu.ShowUnlockedVehiclePopup("Minimizer");
            }
            else if (levelToOpen == "Holeyland/farewell-to-the-jungle" && db.GetInt("Deja Vu") == 0)
            {
                db.SetInt("Deja Vu", 1);
                gameMenu.ShowUnlockedVehiclePopup("Deja Vu");
            }
            else if (levelToOpen == "ChillyNorth/the-eye" && db.GetInt("Mystic") == 0)
            {
                db.SetInt("Mystic", 1);
                gameMenu.ShowUnlockedVehiclePopup("Mystic");
            }
            else if (db.GetInt("FinishedLevels") >= 30 && db.GetInt("Bouncer") == 0)
            {
                db.SetInt("Bouncer", 1);
                gameMenu.ShowUnlockedVehiclePopup("Bouncer");
                db.SetInt("LizardsOpened", 1);
            }
        }

        /// <summary>
        /// Completion is counted before UnlockVehicles so the FinishedLevels check already includes
        /// this level. For example, a 30th new finish raises FinishedLevels from 29 to 30 and can
        /// unlock Bouncer in the same call.
        /// </summary>
        public void ShowVictoryScreen()
        {
            // Show victory screen
            GetVehicle().gameObject.SetActive(false);
            GameObject.FindGameObjectWithTag("MapGenerator").SetActive(false);
            hudManager.hudObj.SetActive(false);

            // Mark map finished
            if (db.GetInt(levelToOpen) != 2)
			{
				// A replay of a level already at 2 does not raise FinishedLevels again.
				db.SetInt(levelToOpen, 2);
                int finishedLevels = db.GetInt("FinishedLevels");
                finishedLevels++;
                db.SetInt("FinishedLevels", finishedLevels);
			}

            // Mark next level opened
            UnlockVehicles();
            
            // The next level is opened only for a normal exit; the raise from 0 to 1 leaves an
            // opened or finished level as it is.
            if (endType < 0 && nextLevel != null && nextLevel != string.Empty)
            {
                int nextLevelOpened = db.GetInt(nextLevel);
                if (nextLevelOpened == 0)
                {
                    db.SetInt(nextLevel, 1);
                }
                loadingScreen.SetNewTip();
            }
            
            // Check if this level has a better time already stored in the database
            int lastTime = db.GetInt(levelToOpen + "TIME");
            // A stored time of 0 means there is no record yet. Otherwise the new time and its
            // vehicle name are stored only when the time is lower.
            if (lastTime == 0)
            {
                db.SetInt(levelToOpen + "TIME", hudManager.GetTime());
                db.SetString(levelToOpen + "VEHICLENAME", vehicleInstance.vehicleName);
            }
            else
            {
                if (hudManager.GetTime() < lastTime)
                {
                    db.SetInt(levelToOpen + "TIME", hudManager.GetTime());
                    db.SetString(levelToOpen + "VEHICLENAME", vehicleInstance.vehicleName);
                }
            }
			// Check if level exists
			if (endType >= 0)
			{
				// Set the next level after hitting the side end
				try
				{
                    // Side level
					int sideLevelOpened = db.GetInt(sideLevels[endType]);
					// Only a 0 is lifted to 1, so a finished side level stays at 2. If endType is
					// past the side list, the indexing above has already thrown, and the catch
					// below sets currentStartType instead.
					if (sideLevelOpened == 0)
					{
						db.SetInt(sideLevels[endType], 1);
					}
				}
				catch (IndexOutOfRangeException)
				{
					UnityEngine.Debug.Log("ERROR: Make sure your side area levels are properly set!");
                }
				catch (ArgumentOutOfRangeException)
				{
                    // Next level
					currentStartType = endType;
				}
                loadingScreen.SetNewTip();
			}
			else
			{
                // Next level
				currentStartType = endType;
			}
            // Powerups used are passed as text; collected comes from this run's counter and the
            // total from the generated map.
            gameMenu.ShowVictoryScreen(mapGen.mapTitle, levelToOpen, hudManager.GetTime(), powerupsCollected, mapGen.totalPowerups, string.Empty + powerupsUsed, vehicleInstance.vehicleName);
        }

        public string FormatTrackTime(int time)
        {
            return HudManager.FormatTrackTime(time);
        }
        
        public void TrackScoresCallback(HighScoreResponse response)
        {
            gameMenu.victoryScreen.ShowHighScore(response);
        }

        public void SendScoreCallback(HighScoreResponse response)
        {
            // On success it shows the returned scores and hides the send control; on failure it
            // enables sending again and shows an error.
            if (response.success)
            {
                gameMenu.victoryScreen.ShowHighScore(response);
                gameMenu.victoryScreen.HideSendSCore();
            }
            else
            {
                gameMenu.victoryScreen.EnableSendScore();
                gameMenu.victoryScreen.ErrorSendScore();
            }
        }

        public void ShowCoolDownImage()
        {
            hudManager.ShowCoolDown();
        }

        public void HideCoolDownImage()
        {
            hudManager.HideCoolDown();
        }

        public void ResumeTimer()
        {
            hudManager.ContinueTimer();
        }

        /// <summary>
        /// The map title is shown only for a fresh countdown, not after a pause, and never for the
        /// map titled Savannalpha.
        /// </summary>
        public void ContinueCountDown(bool gameWasPaused = false)
        {
            countDown.gameObject.SetActive(true);
            countDown.StartCountDown(gameWasPaused);
            if (!gameWasPaused && mapGen.mapTitle != "Savannalpha")
            {
                manager.EnableMapTitle();
            }
        }

        public void HideHud()
        {
            hudManager.HideHud();
        }

		public int GetPlayerTime()
        {
            return hudManager.GetTime();
        }

        public float GetTimeCounter()
        {
            return hudManager.GetTimeCounter();
        }

        public void SetTimeCounter(float value)
        {
            hudManager.SetTimeCounter(value);
        }

        public string GetPlayerTimeAsText()
        {
            return hudManager.timer.text;
        }

        public void SelectArea(int id)
        {
            if (!areaManager)
            {
                areaManager = GameObject.FindGameObjectWithTag("AreaManager").GetComponent<AreaManager>();
            }
            currentAreaID = id;
            areaManager.SelectArea(id);
        }

        /// <summary>
        /// Uses the cached areaManager and does not look it up, unlike SelectArea.
        /// </summary>
        public void SelectCurrentArea()
        {
            areaManager.SelectArea(currentAreaID);
        }

        public void UnSelectCurrentArea()
        {
            areaManager.UnSelectArea(currentAreaID);
            // After this, LevelsInitializedCallback enables no areas until an area is selected
            // again.
            currentAreaID = -1;
        }

        public int GetCurrentAreaID()
        {
            return currentAreaID;
        }

        public void SetCurrentAreaID(int newID)
        {
            currentAreaID = newID;
        }

        public void AddLogText(string txt)
        {
            log.AddLogText(txt);
        }

        /// <summary>
        /// Picks a new tip and returns its text.
        /// </summary>
        public string SetNewTip()
        {
            tipSystem.SetNewTip();
            return tipSystem.GetCurrentTip();
        }

        public string GetCurrentTip()
        {
            return tipSystem.GetCurrentTip();
        }

    /// <summary>
    /// Builds the value digit by digit by subtracting 48, the code of '0', from each character:
    /// "125" gives (1*10+2)*10+5 = 125. An empty string gives 0 and null gives -1.
    /// </summary>
    public static int IntParseFast(string value)
    {
        int result = 0;
        try
        {
            for (int i = 0; i < value.Length; i++)
            {
                result = 10 * result + (value[i] - 48);
            }
        }
        catch (NullReferenceException e)
        {
            return -1;
        }
        return result;
    }

    public AreaManager GetAreaManager()
    {
        return areaManager;
    }

    /// <summary>
    /// Finds the area index whose idText equals the given id or, if the argument is empty, the area
    /// part of levelToOpen. With no match, currentAreaID keeps its old value; areaManager must
    /// already be set.
    /// </summary>
    public void RefreshCurrentAreaID(string curArea = "")
    {
        string restoreCurrentArea;
        if (curArea != string.Empty)
        {
            restoreCurrentArea = curArea;
        }
        else
        {
            restoreCurrentArea = ParseCurrentAreaID();
        }
        for (int i = 0; i < areaManager.areaList.Length; i++)
        {
            if (string.Equals(areaManager.areaList[i].idText, restoreCurrentArea))
            {
                currentAreaID = i;
                break;
            }
        }
    }

        void OnApplicationPause(bool pauseStatus)
        {
            // Unity calls this on both pause and resume, so db is flushed at each of those
            // changes.
            db.WriteAllChanges();
        }

        void OnApplicationQuit()
        {
            db.WriteAllChanges();
        }
}
