// The start: the game's two scenes as the editor would hold them: the objects, their tags, components and
// Inspector values, and the handlers their buttons call. Scene building runs with Awake deferred (Host.SceneBuilder).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// Builds each scene in code: objects, tags, components and their field values are assigned
    /// directly. Fields left unset are then normalised by Ui.Serialized.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Any index other than 0 builds the race, so 1, 2 and -1 all run Scene1.
        /// </summary>
        public static void Build(int index)
        {
            if (index == 0) Scene0(); else Scene1();
            // This runs after the scene body, so it only touches fields that are still null. On
            // every MonoBehaviour under each root, an unset serialized string becomes "" and an
            // unset array or List becomes empty. Values assigned above are kept because non-null
            // fields are skipped. Moving this call before the scene body would leave those fields
            // null again.
            foreach (GameObject root in Host.Roots()) Ui.Serialized(root);
        }

        // A screen-space canvas: its rect is the screen, centred on the screen's middle.
        static GameObject Canvas(string name, Transform parent)
        {
            // The 640 and 360 offsets are half of the 1280 by 720 size.
            GameObject go = Ui.Rect(name, parent, 640, 360, 1280, 720);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            return go;
        }

        /// <summary>
        /// With the default null parent the object stays at the scene root, at local position zero.
        /// </summary>
        static GameObject Tagged(string name, string tag, Transform parent = null)
        {
            GameObject go = Ui.Go(name, parent);
            go.tag = tag;
            return go;
        }

        // The object tagged MusicEffectPlayer: the effect sounds, those that are switched on when played switched
        // off at start.
        static EffectSoundManager EffectPlayer(MusicPlayer musicPlayer)
        {
            GameObject go = Tagged("MusicEffectPlayer", "MusicEffectPlayer");
            EffectSoundManager e = go.AddComponent<EffectSoundManager>();
            // Scene 0 passes null here; scene 1 passes the race's MusicPlayer, which is created
            // before this call for that reason.
            e.musicPlayer = musicPlayer;
            e.enemyAmmohit = Ui.Audio("EnemyAmmoHit", go.transform);
            e.stoneRolling = Ui.Audio("StoneRolling", go.transform);
            e.holeDropping = Ui.Audio("HoleDropping", go.transform);
            e.drillDestroy = Ui.Audio("DrillDestroy", go.transform);
            e.specialSkillError = Ui.Audio("SpecialSkillError", go.transform);
            e.powerUpCollect = Ui.Audio("PowerUpCollect", go.transform);
            e.secretAreaFound = Ui.Audio("SecretAreaFound", go.transform);
            // The true argument includes sources under inactive children. All seven sources
            // created above get a length of one second.
            foreach (AudioSource a in go.GetComponentsInChildren<AudioSource>(true)) a.length = 1f;
            // Only the first four sources are listed. SpecialSkillError, PowerUpCollect and
            // SecretAreaFound are not in the switch.
            go.AddComponent<GameObjectSwitch>().objectsToSwitch = new GameObject[] {
                e.enemyAmmohit.gameObject, e.stoneRolling.gameObject, e.holeDropping.gameObject, e.drillDestroy.gameObject };
            return e;
        }

        static Camera MainCamera(bool orthographic)
        {
            // z = -10 puts the camera in front of objects placed at z = 0.
            GameObject go = Tagged("Main Camera", "MainCamera");
            go.transform.position = new Vector3(0, 0, -10);
            Camera cam = go.AddComponent<Camera>();
            // Scene 1 asks for an orthographic camera. Scene 0 uses a perspective one and sets its
            // field of view afterwards.
            cam.orthographic = orthographic;
            return cam;
        }

        // ---- scene 0: title menu and world map ----

        class LevelSpec
        {
            /// <summary>
            /// area indexes both areaPositions and Prefabs.AreaIDs, so it must stay within 0 to 3.
            /// x and y become the marker button's position inside that area's object.
            /// </summary>
            public string name;
            public int area;
            public float x, y;
            public Level.LevelType type;
            public LevelSpec(string name, int area, float x, float y, Level.LevelType type = Level.LevelType.Casual)
            {
                this.name = name; this.area = area; this.x = x; this.y = y; this.type = type;
            }
        }

        // The level chain, in order; Twin Paths is Crossroads' side area.
        static readonly LevelSpec[] levels = {
            new LevelSpec("Savannalpha", 0, -3, 0), new LevelSpec("Savannah Highway", 0, -1.5f, 0.5f),
            new LevelSpec("Crossroads", 0, 0, 0), new LevelSpec("Twin Paths", 0, 1.5f, 1.5f, Level.LevelType.Mediocre),
            new LevelSpec("Crossing", 1, -2, 0), new LevelSpec("Shoreline", 1, 0, 1),
            new LevelSpec("Farewell to the Jungle", 2, -2, 0), new LevelSpec("Ravine", 2, 0, -1),
            new LevelSpec("The Eye", 3, -2, 0), new LevelSpec("Northarctica", 3, 0, 1),
        };
        /// <summary>
        /// Indexed by area number: 0 is bottom-left, 1 bottom-right, 2 top-left and 3 top-right.
        /// The full-view area buttons below follow the same quadrant pattern.
        /// </summary>
        static readonly Vector3[] areaPositions = { new Vector3(-6, -3, 0), new Vector3(6, -3, 0), new Vector3(-6, 3, 0), new Vector3(6, 3, 0) };

        public static void Scene0()
        {
            // GameManager first: the other objects' Awake use GameManager.manager and its DB. It tags itself (an
            // object already tagged GameManager means it is a second one).
            GameObject gmObj = Ui.Go("GameManager", null);
            GameManager gm = gmObj.AddComponent<GameManager>();
            gm.db = gmObj.AddComponent<DBManager>();
            gmObj.AddComponent<TipSystem>();
            APIManager api = gmObj.AddComponent<APIManager>();
            // Clone gives GameManager its own array, so writing to its entries leaves
            // Prefabs.VehicleNames unchanged.
            gm.vehicleNames = (string[])Prefabs.VehicleNames.Clone();
            // Ui.Sprite caches sprites by name, so these six icons are the same Sprite objects the
            // victory screen lists later.
            gm.vehicleIcons = Ui.Sprites("dasha icon", "drillax icon", "minimizer icon", "dejavu icon", "mystic icon", "bouncer icon");
            gm.dashedLineMaterials = new Material[] { new Material(), new Material(), new Material(), new Material() };
            // The UI that lives with GameManager (kept across scenes): loading screen, Google Play, options.
            Transform keep = Canvas("GameManagerCanvas", gmObj.transform).transform;
            GameObject loading = Tagged("LoadingScreen", "LoadingScreen", keep);
            LoadingScreen ls = loading.AddComponent<LoadingScreen>();
            // The loading image covers the whole canvas and starts inactive. The Loading text and
            // the tip text sit 40 units above and below its centre.
            ls.loadingImage = Ui.Panel("LoadingImage", loading.transform, 0, 0, 1280, 720, false);
            Ui.Text("Loading", ls.loadingImage.transform, "Loading...", 0, 40);
            ls.tipText = Ui.Text("Tip", ls.loadingImage.transform, "", 0, -40);
            api.googlePlayActive = Ui.Sprite("google play active");
            api.googlePlayInactive = Ui.Sprite("google play inactive");
            Button gp = Ui.Button("GooglePlay", keep, "Google Play", api.GoogleSignIn, 560, 320);
            api.googlePlayButton = gp.gameObject;
            api.googlePlaySr = gp.GetComponent<Image>();
            // The Google Play button starts showing the inactive sprite. The sign-out button below
            // starts hidden.
            api.googlePlaySr.sprite = api.googlePlayInactive;
            api.signOutButton = Ui.Button("SignOut", keep, "Sign out", api.GoogleSignOut, 560, 260, false).gameObject;
            api.optionsButton = Ui.Button("OptionsButton", keep, "Options", gm.ToggleOptions, 380, 320).gameObject;
            GameObject msg = Ui.Rect("Message", keep, 0, 300, 800, 50);
            api.imgMsg = msg.AddComponent<Image>();
            // Both the message image and its button start disabled. The click listener is still
            // attached now, so it is ready once the button is enabled.
            api.imgMsg.enabled = false;
            api.gpgsButton = msg.AddComponent<Button>();
            api.gpgsButton.enabled = false;
            api.gpgsButton.onClick.AddListener(api.OpenGPGSUrl);
            // The message fades out after a while unless told to stay.
            msg.AddComponent<FadeOut>();
            // The fadeAway clip lasts three seconds and ends with the Faded event. FadeOut on the
            // same object handles Faded by turning off the Image and every Text under it,
            // including the MessageText created after this line.
            api.msgAnimator = Ui.Animator(msg, "fadeAway", 3f, "Faded");
            // A zero-length clip with no end events: playing it keeps the message showing because
            // Faded never fires.
            api.msgAnimator.AddClip("stay", 0f);
            api.txtMsg = Ui.Text("MessageText", msg.transform, "");
            api.txtMsg.enabled = false;
            GameObject optionsObj = Ui.Rect("Options", keep);
            Options options = optionsObj.AddComponent<Options>();
            gm.optionsMenu = options;
            options.container = Ui.Panel("OptionsPanel", optionsObj.transform, 0, 0, 500, 400, false);
            Transform oc = options.container.transform;
            options.toggleMusic = Ui.Toggle("Music", oc, "Music", options.ToggleMusic, 0, 120);
            options.toggleSound = Ui.Toggle("Sound", oc, "Sound", options.ToggleSound, 0, 60);
            // The orientation slider ends at 2 and the joystick-side slider at 1. Each handler
            // receives the slider's float value.
            options.sliderOrientation = Ui.Slider("Orientation", oc, "Orientation", 2, options.ToggleOrientation, 0, 0);
            options.joystickSide = Ui.Slider("JoystickSide", oc, "Joystick side", 1, options.ToggleJoystickSide, 0, -60);
            Ui.Button("CloseOptions", oc, "Close", gm.ToggleOptions, 0, -140);

            // Scene 0 has no MusicPlayer, so the effect player gets null.
            EffectPlayer(null);
            Camera cam = MainCamera(false);
            // Sixty degrees matches zoom.maxFov, so the map starts fully zoomed out.
            cam.fieldOfView = 60f;
            Transform fullViewPos = Ui.Go("FullViewPosition", null).transform;
            // FullViewPosition is at the camera's starting point. ZoomableCamera receives it as
            // the position to return to.
            fullViewPos.position = new Vector3(0, 0, -10);

            // The UI canvas; its animator runs the world-map UI's Start and Fade animations.
            GameObject canvas = Canvas("Canvas", null);
            Transform ui = canvas.transform;
            // The same Animator is handed to AreaManager as UICanvasAnimator further down.
            Animator uiAnimator = canvas.AddComponent<Animator>();
            GameObject mainMenuObj = Tagged("MainMenu", "MainMenu");
            ZoomableCamera zoom = mainMenuObj.AddComponent<ZoomableCamera>();
            MainMenu mainMenu = mainMenuObj.AddComponent<MainMenu>();
            mainMenu.waitBeforeZoom = 0.5f;
            mainMenu.mainMenuPanel = Ui.Panel("MainMenuPanel", ui, 0, 0, 1280, 720, false);
            Ui.Text("Title", mainMenu.mainMenuPanel.transform, "Main menu", 0, 150);
            Ui.Button("NewGame", mainMenu.mainMenuPanel.transform, "New game", mainMenu.NewGame, 0, 0);

            zoom.maxFov = 60f;
            // Zooming on the map works between 30 and 60 degrees of field of view.
            zoom.minFov = 30f;
            zoom.originalPosition = fullViewPos;
            zoom.frame = Ui.Image("Frame", ui, "frame", 0, 0, 1280, 720).gameObject;
            GameObject fogObj = Ui.Rect("WorldMapFog", ui, 0, 0, 1280, 720);
            WorldMapFog fog = fogObj.AddComponent<WorldMapFog>();
            fog.imgFog = fogObj.AddComponent<Image>();
            // There is one fog sprite for each count of areas, one to four.
            fog.fogSprites = Ui.Sprites("fog 1 area", "fog 2 areas", "fog 3 areas", "fog 4 areas");
            zoom.worldMapFog = fog;
            // The world-map button starts hidden and is also given to AreaManager as
            // fullViewButton.
            zoom.fullView = Ui.Button("FullView", ui, "World map", zoom.UnselectCurrentArea, -560, 320, false).gameObject;
            zoom.areaNameImage = Ui.Image("AreaName", ui, "area name", 0, 320, 300, 60).gameObject;
            zoom.areaNameImage.SetActive(false);
            // With a null label no Text child is made. The button starts inactive, and its click
            // calls StopNextLevelAnim.
            zoom.blockEveryClickImage = Ui.Button("BlockEveryClick", ui, null, zoom.StopNextLevelAnim, 0, 0, false).gameObject;
            GameObject bg = Ui.Go("BGMusic", ui);
            // BGMusic is a plain object with a transform, not a rect, even though it sits under
            // the canvas.
            bg.AddComponent<AudioSource>();
            zoom.musicLooper = bg.AddComponent<BGMusicPlayer>();

            // The start button (tag StartLevel) opens the vehicle selection for the selected level.
            Button startButton = Ui.Button("StartLevel", ui, "Play", null, 500, -300, false);
            startButton.gameObject.tag = "StartLevel";
            startButton.onClick.AddListener(startButton.gameObject.AddComponent<StartLevel>().OpenLevel);
            zoom.startLevel = startButton.gameObject;
            zoom.startLevelButton = startButton;

            // The level info sheet and the counters.
            GameObject sheetObj = Ui.Panel("LevelInfoSheet", ui, 420, 0, 400, 420);
            LevelInfoSheet sheet = sheetObj.AddComponent<LevelInfoSheet>();
            Transform st = sheetObj.transform;
            sheet.levelName = Ui.Text("LevelName", st, "", 0, 180);
            sheet.areaName = Ui.Text("AreaName", st, "", 0, 150);
            sheet.goldTime = Ui.Text("GoldTime", st, "", 0, 100);
            sheet.silverTime = Ui.Text("SilverTime", st, "", 0, 70);
            sheet.bronzeTime = Ui.Text("BronzeTime", st, "", 0, 40);
            sheet.timeImage = Ui.Image("TimeImage", st, "best time", -120, -20);
            sheet.playerTime = Ui.Text("PlayerTime", st, "", 0, -20);
            sheet.playerVehicle = Ui.Image("PlayerVehicle", st, null, -120, -70);
            sheet.vehicleName = Ui.Text("VehicleName", st, "", 0, -70);
            zoom.levelInfoSheet = sheetObj;
            GameObject counters = Ui.Rect("Counters", ui, -500, -300, 200, 120);
            Text mapsText = Ui.Text("MapsFound", counters.transform, "", 0, 40);
            MapsFound maps = mapsText.gameObject.AddComponent<MapsFound>();
            maps.txtMapsFound = mapsText;
            Text goldText = Ui.Text("GoldTimesPlayed", counters.transform, "", 0, 0);
            GoldTimesPlayed golds = goldText.gameObject.AddComponent<GoldTimesPlayed>();
            golds.txtGoldTimesPlayed = goldText;
            Text secretText = Ui.Text("SecretAreasFound", counters.transform, "", 0, -40);
            // The secret-area counter is only wired to its own text. The sheet keeps references to
            // the maps and gold-time counters alone.
            secretText.gameObject.AddComponent<SecretAreasFound>().secretsFound = secretText;
            sheet.mapsFound = maps;
            sheet.goldTimesPlayed = golds;

            // The four areas with their level markers, and their buttons on the full world view.
            Area[] areas = new Area[4];
            AreaWorkAround[] areaImages = new AreaWorkAround[4];
            Button[] areaButtons = new Button[4];
            // There is one marker per entry in levels, ten in all.
            Level[] markers = new Level[levels.Length];
            // The cursor has no parent yet; it is moved under the first level marker after all
            // markers exist.
            GameObject cursorObj = Ui.Image("Cursor", null, "cursor", 0, 0, 1, 1).gameObject;
            CursorController cursor = cursorObj.AddComponent<CursorController>();
            AreaManager am = Tagged("AreaManager", "AreaManager").AddComponent<AreaManager>();
            // The developer switch of the Inspector: every level, area and vehicle opened.
            am.openAllLevels = Environment.GetEnvironmentVariable("GAME_OPEN_ALL_LEVELS") == "1";
            // This button is created here, not with the main menu, because its handler needs
            // AreaManager.
            Ui.Button("ResetProgress", mainMenu.mainMenuPanel.transform, "Reset progress", am.ClearMemory, 0, -80);
            for (int i = 0; i < 4; i++)
            {
                // A lambda capturing i would share the single loop variable and see 4 after the
                // loop. Copying it gives each button its own area number.
                int id = i;
                // The button positions work out as follows: area 0 at (-300, -150), area 1 at
                // (300, -150), area 2 at (-300, 150) and area 3 at (300, 150). This is the same
                // quadrant order as areaPositions.
                areaButtons[i] = Ui.Button(Prefabs.AreaIDs[i], ui, Prefabs.AreaIDs[i], () => zoom.SelectArea(id), (i % 2 == 0 ? -300 : 300), (i < 2 ? -150 : 150), false);
                areaButtons[i].gameObject.AddComponent<Animator>().enabled = false;
                // The area object is 8 by 5 units at its world position, with no parent.
                GameObject areaObj = Ui.Rect(Prefabs.AreaIDs[i], null, areaPositions[i].x, areaPositions[i].y, 8, 5);
                areas[i] = areaObj.AddComponent<Area>();
                areas[i].id = i;
                areas[i].idText = Prefabs.AreaIDs[i];
                LevelManager lm = areaObj.AddComponent<LevelManager>();
                lm.areaID = Prefabs.AreaIDs[i];
                lm.areaCollisionButton = areaButtons[i];
                lm.levelsToShow = new List<Level>();
                // The last area has no next area and the first has no previous one. Those texts
                // are "".
                lm.nextAreaText = i < 3 ? Prefabs.AreaIDs[i + 1] : "";
                lm.prevAreaText = i > 0 ? Prefabs.AreaIDs[i - 1] : "";
                areaObj.AddComponent<AudioSource>();
                areaObj.AddComponent<MusicLooper>();
                AreaButtonController abc = areaObj.AddComponent<AreaButtonController>();
                // The button labels are the neighbouring area IDs. Even a "" label still creates a
                // Text child, because Ui.Button skips the label only when it is null.
                abc.nextArea = Ui.Button("NextArea", areaObj.transform, lm.nextAreaText, am.NextArea, 0, 0, false);
                // The true argument lets GetComponentInChildren find the label although the button
                // starts inactive.
                abc.nextAreaTextObj = abc.nextArea.GetComponentInChildren<Text>(true);
                abc.prevArea = Ui.Button("PrevArea", areaObj.transform, lm.prevAreaText, am.PrevArea, 0, 0, false);
                abc.prevAreaTextObj = abc.prevArea.GetComponentInChildren<Text>(true);
                // The map image uses the lower-cased area ID as its sprite name and takes the
                // area's position and size.
                GameObject imageObj = Ui.Image(Prefabs.AreaIDs[i] + "Map", null, Prefabs.AreaIDs[i].ToLowerInvariant(), areaPositions[i].x, areaPositions[i].y, 8, 5).gameObject;
                // The Stop clip lasts half a second and ends with the DisableAndInactive event.
                Ui.Animator(imageObj, "Stop", 0.5f, "DisableAndInactive");
                areaImages[i] = imageObj.AddComponent<AreaWorkAround>();
                areaImages[i].area = areas[i];
                areaImages[i].areaId = i;
            }
            for (int i = 0; i < levels.Length; i++)
            {
                LevelSpec spec = levels[i];
                // level is declared before the lambda so the click handler reads it at click time,
                // after it is assigned. It is declared inside the loop body, so each marker's
                // lambda sees its own Level.
                Level level = null;
                // The marker is a child of its area's object, at that LevelSpec's x and y, for
                // example (-1.5, 0.5) for Savannah Highway.
                Button b = Ui.Button(spec.name, areas[spec.area].transform, null, () => level.OnSelect(), spec.x, spec.y);
                ((RectTransform)b.transform).sizeDelta = new Vector2(1, 1);
                // A marker's picture is off until its level manager shows it.
                b.GetComponent<Image>().sprite = null;
                b.GetComponent<Image>().enabled = false;
                level = b.gameObject.AddComponent<Level>();
                level.areaID = Prefabs.AreaIDs[spec.area];
                level.fileName = spec.name;
                level.type = spec.type;
                level.startButton = startButton;
                level.cursor = cursor;
                level.infoSheet = sheet;
                // The trophy image is a 1 by 1 child of the marker and starts disabled.
                level.playerTrophy = Ui.Image("Trophy", b.transform, null, 0, 0, 1, 1);
                level.playerTrophy.enabled = false;
                level.locked = Ui.Sprite("locked");
                // The trophy order here is gold, silver, bronze, passed. The victory screen's list
                // runs the other way and adds "no trophy" first.
                level.trophies = Ui.Sprites("gold", "silver", "bronze", "passed");
                level.levelLayout = Ui.Sprites("casual", "mediocre", "hardcore");
                // Every marker starts with no side areas. Only Crossroads gets one, after the
                // chain is linked.
                level.sideAreaFirstLevels = new Level[0];
                markers[i] = level;
            }
            // Savannalpha -> Savannah Highway -> Crossroads (side: Twin Paths) -> Crossing -> ... -> Northarctica; the side
            // level leads on to Crossing too. Northarctica alone has no next level (its victory screen hides Next).
            for (int i = 0; i + 1 < markers.Length; i++)
                if (i != 2) markers[i].nextLevel = markers[i + 1];
            // Traced: 0 goes to 1, 1 to 2, 2 to 4, 3 to 4, and so on up to 8 to 9. The loop stops
            // at i = 8, so marker 9 never gets a next level. Twin Paths (3) reaches Crossing (4)
            // through the loop itself.
            markers[2].nextLevel = markers[4];
            markers[2].sideAreaFirstLevels = new Level[] { markers[3] };
            // The cursor starts on Savannalpha.
            cursorObj.transform.SetParent(markers[0].transform, false);
            for (int i = 0; i < 4; i++)
            {
                AreaButtonController abc = areas[i].GetComponent<AreaButtonController>();
                // The first and last levels per area are 0–2, 4–5, 6–7 and 8–9. Twin Paths (3)
                // lies outside its area's first-to-last span.
                abc.areaFirstLevel = markers[new[] { 0, 4, 6, 8 }[i]];
                abc.areaLastLevel = markers[new[] { 2, 5, 7, 9 }[i]];
                // Areas are switched off only after their children and controllers are wired.
                areas[i].gameObject.SetActive(false);
            }

            am.areaList = areas;
            am.firstLevel = markers[0];
            am.frame = zoom.frame;
            am.fullViewButton = zoom.fullView;
            am.startLevelButton = startButton.gameObject;
            am.UICanvasAnimator = uiAnimator;
            AreaZoomManager azm = Ui.Go("AreaZoomManager", null).AddComponent<AreaZoomManager>();
            // AreaZoomManager receives the four map images, not the Area objects.
            azm.Areas = areaImages;
            am.azm = azm;
            zoom.colliderButtons = areaButtons;

            // The vehicle selection; VehicleSelectionInitializer instantiates its menu in Awake.
            GameObject vs = Ui.Rect("VehicleSelection", ui, 0, 0, 1280, 720);
            // Scene 0 uses the MenuScene0 prefab; scene 1 uses MenuScene1.
            vs.AddComponent<VehicleSelectionInitializer>().selectionPref = Prefabs.MenuScene0;
        }

        // ---- scene 1: the race ----

        public static void Scene1()
        {
            GameObject musicObj = Ui.Go("MusicPlayer", null);
            // The MusicPlayer is created first because the effect player and the game menu both
            // take it.
            MusicPlayer music = musicObj.AddComponent<MusicPlayer>();
            music.dyingMenu = Ui.Audio("DyingMenu", musicObj.transform);
            music.victorySong = Ui.Audio("VictorySong", musicObj.transform);
            EffectSoundManager effects = EffectPlayer(music);
            Camera cam = MainCamera(true);
            cam.gameObject.AddComponent<CameraMovement>();
            GameObject footSteps = Tagged("FootSteps", "FootSteps");
            // The footsteps object carries three AudioSources on itself, not on children.
            for (int i = 0; i < 3; i++) footSteps.AddComponent<AudioSource>();

            GameObject mapObj = Tagged("MapGenerator", "MapGenerator");
            MapGenerator map = mapObj.AddComponent<MapGenerator>();
            map.TileContainer = Ui.Go("TileContainer", mapObj.transform);
            map.WallContainer = Ui.Go("WallContainer", mapObj.transform);
            map.ObjectContainer = Ui.Go("ObjectContainer", mapObj.transform);
            map.walls = Prefabs.Walls;
            // The lava walls are a one-element array.
            map.lavaWalls = new GameObject[] { Prefabs.LavaWall };
            map.groundTile = Prefabs.GroundTile;
            map.groundTileWithShadow = Prefabs.GroundTileWithShadow;
            map.mapObjectContainer = Prefabs.Container;
            map.noAlphaMaterial = new Material();
            map.diffuseMaterial = new Material();
            map.tileAnim = new RuntimeAnimatorController();
            map.secretAnim = new RuntimeAnimatorController();
            // The light sits on its own root object, not under the map generator.
            map.globalLight = Ui.Go("GlobalLight", null).AddComponent<Light>();

            GameObject canvas = Canvas("Canvas", null);
            Transform ui = canvas.transform;
            GameObject curtain = Ui.Image("TimeCurtain", ui, "time curtain", 0, 0, 1280, 720).gameObject;
            // The curtain covers the whole canvas and is tagged TimeCurtain.
            curtain.tag = "TimeCurtain";
            curtain.AddComponent<TimeCurtain>();

            // The HUD: timer, power-up count, skill button, joystick, menu button.
            GameObject hudMgrObj = Tagged("HudManager", "HudManager", ui);
            // HudManager lives on its own tagged object. The visible HUD is the separate Hud rect
            // it is given as hudObj.
            HudManager hud = hudMgrObj.AddComponent<HudManager>();
            GameObject hudObj = Ui.Rect("Hud", ui, 0, 0, 1280, 720);
            Transform h = hudObj.transform;
            hud.hudObj = hudObj;
            hud.timer = Ui.Text("Timer", h, "00.00", 0, 320);
            hud.powerupCountIcon = Ui.Image("PowerupCountIcon", h, "powerup", 500, 320);
            hud.powerupCount = Ui.Text("PowerupCount", h, "0", 560, 320);
            GameObject skillObj = Ui.Rect("Skill", h, 500, -220, 120, 120);
            HudButtonManager hbm = skillObj.AddComponent<HudButtonManager>();
            // The skill object's Image is stored as powerupButton. Its Button sends clicks to
            // HudButtonManager.UseSpecial on the same object.
            hud.powerupButton = skillObj.AddComponent<Image>();
            skillObj.AddComponent<Button>().onClick.AddListener(hbm.UseSpecial);
            hud.specialSkillIcon = skillObj;
            // The cooldown image has the same 120 by 120 size as the skill button and sits on top
            // of it. The joystick also keeps it as cooldownCurtain.
            hud.powerupCooldown = Ui.Image("Cooldown", skillObj.transform, null, 0, 0, 120, 120);
            hud.powerupCooldown.gameObject.AddComponent<HudCooldownIcon>();
            hud.coolDownPanel = Ui.Image("CooldownPanel", h, "cooldown", 500, -120).gameObject;
            // The cooldown panel starts hidden.
            hud.coolDownPanel.SetActive(false);

            GameObject container = Ui.Rect("JoystickContainer", h, -440, -200, 240, 240);
            // The joystick fills its 240 by 240 container.
            GameObject joyObj = Ui.Rect("Joystick", container.transform, 0, 0, 240, 240);
            joyObj.tag = "JoystickColorHandler";
            joyObj.AddComponent<Image>().sprite = Ui.Sprite("joystick");
            Joystick joystick = joyObj.AddComponent<Joystick>();
            JoystickColorHandler colors = joyObj.AddComponent<JoystickColorHandler>();
            joyObj.AddComponent<SequenceManager>();
            DragArea drag = joyObj.AddComponent<DragArea>();
            // DragArea reflects on the joystick by method name. beginDrag is left null, so
            // Ui.Serialized later sets it to "" and DragArea.Call skips it. On a Began touch only
            // drag is called, then drag again each frame until Ended calls EndDrag.
            drag.target = joystick;
            drag.drag = "OnDrag";
            drag.endDrag = "EndDrag";
            GameObject paw = Ui.Image("Paw", joyObj.transform, "paw", 0, 0, 80, 80).gameObject;
            joystick.pawController = paw.AddComponent<PawController>();
            joystick.myCanvas = canvas.GetComponent<Canvas>();
            joystick.cooldownCurtain = hud.powerupCooldown.gameObject;
            // The vertical arrows sit 100 units above and below the joystick's centre.
            colors.upArrow = Arrow("Up", joyObj.transform, 0, 100);
            colors.downArrow = Arrow("Down", joyObj.transform, 0, -100);
            colors.leftArrows = new HorizontalArrow[3];
            colors.rightArrows = new HorizontalArrow[3];
            for (int i = 0; i < 3; i++)
            {
                // Traced for i = 0, 1, 2: the left arrows sit at x = -60, -80 and -100 with codes
                // 0, 1 and 2. The right arrows sit at 60, 80 and 100 with codes 3, 4 and 5.
                colors.leftArrows[i] = Ui.Image("L" + (i + 1), joyObj.transform, "arrow", -60 - 20 * i, 0, 20, 40).gameObject.AddComponent<HorizontalArrow>();
                colors.leftArrows[i].code = (HorizontalArrow.Code)i;
                colors.rightArrows[i] = Ui.Image("R" + (i + 1), joyObj.transform, "arrow", 60 + 20 * i, 0, 20, 40).gameObject.AddComponent<HorizontalArrow>();
                colors.rightArrows[i].code = (HorizontalArrow.Code)(3 + i);
            }
            hud.joystickObj = joyObj;

            GameObject cdObj = Ui.Rect("CountDown", ui, 0, 100, 400, 150);
            Ui.Text("CountDownText", cdObj.transform, "3 2 1 GO!");
            CountDown countDown = cdObj.AddComponent<CountDown>();
            countDown.hudManager = hud;
            // "3 2 1" then "GO!": the start boost is open from GO until the countdown's end.
            countDown.animator = Ui.Animator(cdObj, "StartCountDown", 2.5f, "StartBoostEnabled", "CountDownIsNotBetween3AndGoAnymore", "Then");
            // Ui.Animator reuses the Animator already on this object, so Go is a second clip on
            // the same Animator that countDown.animator holds. Its half-second end fires
            // CountDownFinished, for three seconds in total.
            Ui.Animator(cdObj, "Go", 0.5f, "CountDownFinished");
            cdObj.AddComponent<ClipChain>().next = "Go";
            hud.countDown = countDown;

            // The race menus.
            GameObject menuObj = Tagged("GameMenu", "MenuManager", ui);
            GameMenu menu = menuObj.AddComponent<GameMenu>();
            menu.musicPlayer = music;
            menu.effectSoundManager = effects;
            menu.joystickContainer = (RectTransform)container.transform;
            menu.joystick = joystick;
            // The menu button is placed on the HUD, not under the menu object.
            menu.showMenuButton = Ui.Button("Menu", h, "Menu", menu.ShowPauseMenu, -560, 320).gameObject;
            Transform m = menuObj.transform;
            // Every race menu and popup under the menu object starts inactive.
            menu.mapTitle = Ui.Panel("MapTitle", m, 0, 200, 600, 80, false);
            menu.mapTitleText = Ui.Text("MapTitleText", menu.mapTitle.transform, "");
            menu.pauseMenu = Ui.Panel("PauseMenu", m, 0, 0, 500, 400, false);
            Ui.Text("Title", menu.pauseMenu.transform, "Paused", 0, 150);
            Ui.Button("Resume", menu.pauseMenu.transform, "Resume", menu.Resume, 0, 60);
            Ui.Button("Restart", menu.pauseMenu.transform, "Restart", menu.RestartLevel, 0, 0);
            Ui.Button("Map", menu.pauseMenu.transform, "World map", menu.BackToMap, 0, -60);
            menu.dyingMenu = Ui.Panel("DyingMenu", m, 0, 0, 500, 400, false);
            Ui.Text("Title", menu.dyingMenu.transform, "You died", 0, 150);
            Ui.Button("Restart", menu.dyingMenu.transform, "Restart", menu.RestartLevel, 0, 0);
            Ui.Button("Map", menu.dyingMenu.transform, "World map", menu.BackToMap, 0, -60);
            menu.secretAreaPopup = Ui.Panel("SecretAreaPopup", m, 0, 200, 500, 80, false);
            menu.secretAreaText = Ui.Text("SecretAreaText", menu.secretAreaPopup.transform, "");
            GameObject unlockObj = Ui.Panel("UnlockedVehiclePopup", m, 0, 0, 500, 300, false);
            UnlockedVehiclePopup unlock = unlockObj.AddComponent<UnlockedVehiclePopup>();
            unlock.txtVehicleName = Ui.Text("VehicleName", unlockObj.transform, "", 0, 80);
            unlock.imgVehicleImage = Ui.Image("VehicleImage", unlockObj.transform, null, 0, 0);
            // Hide lasts half a second and ends with Disable. The OK button starts that clip
            // through AnimateHide.
            unlock.animator = Ui.Animator(unlockObj, "Hide", 0.5f, "Disable");
            Ui.Button("OK", unlockObj.transform, "OK", unlock.AnimateHide, 0, -100);
            menu.unlockedVehiclePopup = unlock;
            // The victory screen is built under the menu object and is also stored on the menu.
            menu.victoryScreen = Victory(m, menu);

            GameObject vs = Ui.Rect("VehicleSelection", ui, 0, 0, 1280, 720);
            menu.vehicleSelectionInitializer = vs.AddComponent<VehicleSelectionInitializer>();
            menu.vehicleSelectionInitializer.selectionPref = Prefabs.MenuScene1;
        }

        static JoystickArrowcolorVertical Arrow(string name, Transform parent, float x, float y)
        {
            // The vertical arrows are 40 by 20, the horizontal ones 20 by 40. An active arrow
            // turns green, otherwise it is white.
            JoystickArrowcolorVertical a = Ui.Image(name, parent, "arrow", x, y, 40, 20).gameObject.AddComponent<JoystickArrowcolorVertical>();
            a.activeColor = new Color(0, 1, 0, 1);
            a.originalColor = Color.white;
            return a;
        }

        static VictoryScreen Victory(Transform parent, GameMenu menu)
        {
            // The victory panel is 1200 by 680 and starts inactive.
            GameObject go = Ui.Panel("VictoryScreen", parent, 0, 0, 1200, 680, false);
            Transform t = go.transform;
            VictoryScreen v = go.AddComponent<VictoryScreen>();
            v.titleText = Ui.Text("Title", t, "", 0, 300);
            v.trackTimeText = Ui.Text("TrackTime", t, "", -300, 220);
            v.TrophyText = Ui.Text("Trophy", t, "", -300, 180);
            v.trophyImage = Ui.Image("TrophyImage", t, null, -450, 200);
            v.motivationalText = Ui.Text("Motivation", t, "", -300, 140);
            v.vehicleNameText = Ui.Text("VehicleName", t, "", -300, 100);
            v.vehicleImage = Ui.Image("VehicleImage", t, null, -450, 100);
            v.powerupImage = Ui.Image("PowerupImage", t, null, -450, 40);
            v.powerupsCollectedText = Ui.Text("PowerupsCollected", t, "", -300, 40);
            v.powerupsUsedText = Ui.Text("PowerupsUsed", t, "", -300, 0);
            v.playedTime = Ui.Text("Played", t, "", -300, -40);
            v.mapImage = Ui.Image("MapImage", t, null, -450, -120, 200, 120);
            v.nextMapImage = Ui.Image("NextMapImage", t, null, -200, -120, 200, 120);
            GameObject stats = Ui.Rect("Stats", t, 0, 200, 300, 120);
            VictoryScreenStats vst = stats.AddComponent<VictoryScreenStats>();
            vst.powerupsText = Ui.Text("PowerupBonus", stats.transform, "", 0, 40);
            vst.timeBonusText = Ui.Text("TimeBonus", stats.transform, "", 0, 0);
            vst.finalTimeText = Ui.Text("FinalTime", stats.transform, "", 0, -40);
            v.victoryScreenStats = vst;
            GameObject alt = Ui.Rect("AlternativeStart", t, 0, 100, 400, 40, false);
            AlternativeStartIndicator asi = alt.AddComponent<AlternativeStartIndicator>();
            asi.indicatorText = Ui.Text("Text", alt.transform, "");
            v.alternativeStartIndicator = asi;
            v.HighScoreViewRT = (RectTransform)Ui.Rect("HighScores", t, 350, 100, 600, 300).transform;
            // Each score view and its Verts field point at the same RectTransform.
            v.HighScoreVerts = v.HighScoreViewRT;
            v.LowScoreViewRT = (RectTransform)Ui.Rect("LowScores", t, 350, -150, 600, 150).transform;
            v.LowScoreVerts = v.LowScoreViewRT;
            v.HighScorePrefab = Prefabs.HighScore;
            // The message display starts inactive; its text is a child of it.
            v.messageDisplay = Ui.Rect("MessageDisplay", t, 350, -250, 600, 40, false);
            v.txtMessage = Ui.Text("Message", v.messageDisplay.transform, "");
            Button send = Ui.Button("SendScore", t, "Send score", v.SendScore, 350, -300);
            send.gameObject.AddComponent<Animator>();
            // The send-score button carries its own Animator and SendScoreButton. Its click calls
            // VictoryScreen.SendScore.
            send.gameObject.AddComponent<SendScoreButton>();
            v.SendScoreButton = send.gameObject;
            GameObject clock = Ui.Rect("AjaxClock", t, 200, -300, 40, 40);
            clock.AddComponent<Animator>();
            AjaxClock ajax = clock.AddComponent<AjaxClock>();
            // Both clock hands use the same pointer sprite and the default 64 by 64 size.
            ajax.bigPointer = Ui.Image("BigPointer", clock.transform, "pointer");
            ajax.smallPointer = Ui.Image("SmallPointer", clock.transform, "pointer");
            v.AjaxClock = clock;
            // The next-level button is stored so the victory screen can reach it. The restart
            // button here calls RestartFromVictory, not the RestartLevel used by the pause and
            // dying menus.
            v.nextLevelButton = Ui.Button("Next", t, "Next level", menu.NextLevel, 450, -300).gameObject;
            Ui.Button("Restart", t, "Restart", menu.RestartFromVictory, 0, -300);
            Ui.Button("Map", t, "World map", menu.BackToMap, -200, -300);
            // Keys and sprites are matched by position, six of each. For example "deja-vu" pairs
            // with the "dejavu icon" sprite at index 3.
            v._vehicleSprite_keys = new List<string> { "dasha", "drillax", "minimizer", "deja-vu", "mystic", "bouncer" };
            v._vehicleSprite_values = new List<Sprite>(Ui.Sprites("dasha icon", "drillax icon", "minimizer icon", "dejavu icon", "mystic icon", "bouncer icon"));
            // The victory trophy list runs from no trophy up to gold, so index 4 is gold.
            // Level.trophies has gold at index 0.
            v.TrophySprites = new List<Sprite>(Ui.Sprites("no trophy", "passed", "bronze", "silver", "gold"));
            return v;
        }
    }
}
