// The start: the prefabs, built as assets (Host.Prefab) under the Resources paths that the game's code loads, and
// the scene prefabs that only Inspector fields point at. Animator clips stand in for the animation assets: a
// trigger, a length and the animation events at its end.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static class Prefabs
    {
        /// <summary>
        /// Both arrays are indexed alike, 0 to 5, matching the Vehicles slots. The display names go
        /// into labels and the selection pictures' sprite names. The prefab names go into Resources
        /// paths and the car sprite. Index 3 shows the difference: "Deja Vu" gives the picture
        /// sprite "deja vu", while "Dejavu" gives the path Vehicles/Dejavu and the car sprite
        /// "dejavu".
        /// </summary>
        public static readonly string[] VehicleNames = { "Dasha", "Drillax", "Minimizer", "Deja Vu", "Mystic", "Bouncer" };
        public static readonly string[] VehiclePrefabs = { "Dasha", "Drillax", "Minimizer", "Dejavu", "Mystic", "Bouncer" };
        /// <summary>
        /// Indexed by area number: Register builds one Music/&lt;area&gt; prefab for each, and
        /// Commands.Screen turns the world map's current area number into one of these names.
        /// </summary>
        public static readonly string[] AreaIDs = { "Savannah", "Jungle", "Holeyland", "ChillyNorth" };

        /// <summary>
        /// Filled by Register before the two selection menus are built, because SelectionMenu hands
        /// this same array to each menu.
        /// </summary>
        public static GameObject[] Vehicles;
        public static GameObject MenuScene0, MenuScene1, Container, GroundTile, GroundTileWithShadow, LavaWall;
        public static GameObject[] Walls;
        public static SingleHighScore HighScore;

        /// <summary>
        /// The order of the builds matters wherever one prefab holds a reference to another. The
        /// vehicles come before the menus that list them, the popup before the powerup animation
        /// and the powerup, and the stone before its spawner.
        /// </summary>
        public static void Register()
        {
            Vehicles = new GameObject[6];
            // The lambda adds the skill component, sets its tuning and returns it, so Vehicle can
            // set the shared cooldown on whichever skill it gets.
            Vehicles[0] = Vehicle(0, "Dash", go => { Dash s = go.AddComponent<Dash>(); s.dashTimer = 1f; s.dashTimeMovementSpeed = 7f; s.dashAnimationSpeed = 2f; return s; });
            Vehicles[1] = Vehicle(1, "Gun", go => go.AddComponent<WallShooter>());
            Vehicles[2] = Vehicle(2, "Minimize", go =>
            {
                // Vehicle has already added one AudioSource, so the Minimizer carries two, and
                // Vehicle's final loop sets the length on both.
                go.AddComponent<AudioSource>();
                go.AddComponent<MinimizerCameraMovement>();
                // Each Ui.Animator call adds one clip to the same object: a trigger name, a length
                // in seconds and the event raised at its end. The Minimizer therefore has a 0.5 s
                // "Minimize" clip and a 0.5 s "Stabilize" clip.
                Ui.Animator(go, "Minimize", 0.5f, "MinimizeFinished");
                Ui.Animator(go, "Stabilize", 0.5f, "StabilizeFinished");
                Minimize s = go.AddComponent<Minimize>(); s.minimizedTimer = 3f; s.minimizedMovementSpeed = 2f;
                return s;
            });
            Vehicles[3] = Vehicle(3, "Second chance", go => { SecondChance s = go.AddComponent<SecondChance>(); s.travelingSpeed = 10f; return s; });
            Vehicles[4] = Vehicle(4, "Teleport", go =>
            {
                // Two 0.3 s clips in turn: StartTeleport ends with TransformFinished, and
                // StabilizeTeleport ends with StartWalk.
                Ui.Animator(go, "StartTeleport", 0.3f, "TransformFinished");
                Ui.Animator(go, "StabilizeTeleport", 0.3f, "StartWalk");
                Teleport s = go.AddComponent<Teleport>(); s.teleportDistance = 3f;
                return s;
            });
            Vehicles[5] = Vehicle(5, "Bounce", go =>
            {
                // This is a second circle, wider than the 0.5 radius against the car's 0.4, and it
                // starts disabled. The Bouncer receives it directly as bouncingCollider, so it is
                // never confused with the car's own collider.
                CircleCollider2D bounce = go.AddComponent<CircleCollider2D>();
                bounce.radius = 0.5f;
                bounce.enabled = false;
                Bouncer s = go.AddComponent<Bouncer>();
                s.bounceMs = 6f; s.maxBounces = 3; s.endingBounces = 1; s.bouncingTime = 2f; s.bouncingCollider = bounce;
                return s;
            });
            Ui.Prefab("Riders/RiderGirl", go => { go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("rider"); go.AddComponent<Animator>(); });
            for (int i = 0; i < 6; i++)
            {
                // label is a fresh local on each pass, so the lambda captures that pass's name
                // rather than the shared loop variable i. The path string is built at the call
                // itself.
                string label = VehicleNames[i];
                Ui.Prefab("VehicleSelection/" + VehiclePrefabs[i], go => SelectionPicture(go, label));
            }
            Ui.Prefab("VehicleSelection/Locked Plate", go =>
            {
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 80);
                go.AddComponent<Image>().sprite = Ui.Sprite("locked plate");
                Ui.Text("Text", go.transform, "Locked");
            });
            // Each area gets two AudioSources on one object. The path is built at the call, so the
            // lambda does not capture i.
            for (int i = 0; i < 4; i++)
                Ui.Prefab("Music/" + AreaIDs[i], go => { go.AddComponent<AudioSource>(); go.AddComponent<AudioSource>(); });

            MapPieces();
            MapObjects();
            Deaths();
            Tutorial();
            Ui.Prefab("DashedMeshLine", go => { go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>(); go.AddComponent<DashedMeshLine>(); });
            Ui.Prefab("MeshTileMap", go => go.AddComponent<MeshTileMap>());
            Ui.Prefab("RavineContainer", go => { go.AddComponent<RavineContainer>(); go.AddComponent<Rigidbody2D>(); });
            Ui.Prefab("SpotLight", go => go.AddComponent<Light>());
            Ui.Prefab("WallShooterAmmo", go =>
            {
                go.tag = "Drill";
                go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("drill");
                go.AddComponent<Rigidbody2D>();
                CircleCollider2D c = go.AddComponent<CircleCollider2D>();
                c.radius = 0.2f;
                c.isTrigger = true;
                go.AddComponent<AmmoMovement>().movementSpeed = 8f;
            });
            Ui.Prefab("VictoryScreen/NortharcticaFinish", go =>
            {
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
                go.AddComponent<Image>().sprite = Ui.Sprite("fireworks");
            });
            // The builder's root object is returned, and the SingleHighScore component is taken
            // from it. Rank, player, score and vehicle sit at the offsets -250, -100, 100 and 250
            // inside the 600-wide row.
            HighScore = Ui.Prefab("Scene/SingleHighScore", go =>
            {
                go.AddComponent<RectTransform>().sizeDelta = new Vector2(600, 30);
                SingleHighScore s = go.AddComponent<SingleHighScore>();
                s.rankText = Ui.Text("Rank", go.transform, "", -250);
                s.playerText = Ui.Text("Player", go.transform, "", -100);
                s.scoreText = Ui.Text("Score", go.transform, "", 100);
                s.vehicleImage = Ui.Image("Vehicle", go.transform, null, 250);
            }).GetComponent<SingleHighScore>();
            // These come last because SelectionMenu reads the filled Vehicles array. The number
            // picks the start button's handler.
            MenuScene0 = Ui.Prefab("Scene/VehicleSelectionMenu0", go => SelectionMenu(go, 0));
            MenuScene1 = Ui.Prefab("Scene/VehicleSelectionMenu1", go => SelectionMenu(go, 1));
        }

        // Vehicles/<name>: the car with its rider, shadow, death manager and special skill.
        static GameObject Vehicle(int i, string special, Func<GameObject, SpecialSkill> skill)
        {
            // i selects both the prefab name and the display name. special supplies the label and
            // the powerup sprite, so "Second chance" gives "powerup second chance".
            return Ui.Prefab("Vehicles/" + VehiclePrefabs[i], go =>
            {
                go.tag = "Player";
                SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                sr.sprite = Ui.Sprite(VehiclePrefabs[i].ToLowerInvariant());
                sr.sortingOrder = 350;
                go.AddComponent<Rigidbody2D>();
                // The car has two colliders: a 0.4-radius circle and a 0.3 by 0.3 box.
                go.AddComponent<CircleCollider2D>().radius = 0.4f;
                go.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
                go.AddComponent<Animator>();
                go.AddComponent<AudioSource>();
                // The shadow child gets a renderer with no sprite and is handed to Vehicle as
                // shadowSprite. The stun child starts inactive.
                GameObject shadow = Ui.Go("vehicleShadow", go.transform);
                shadow.AddComponent<SpriteRenderer>();
                GameObject stun = Ui.Go("Stun", go.transform);
                stun.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("stun");
                stun.SetActive(false);
                go.AddComponent<Driver>();
                go.AddComponent<DeathManager>();
                Vehicle v = go.AddComponent<Vehicle>();
                v.vehicleName = VehicleNames[i];
                v.movementSpeed = 3.5f;
                v.special = special;
                v.powerupSprite = Ui.Sprite("powerup " + special.ToLowerInvariant());
                v.shadowSprite = shadow;
                v.stunObj = stun;
                go.AddComponent<FootStepPlayer>();
                // The skill is added only after Vehicle and its helpers exist. The same 3 s
                // cooldown is then set on every vehicle's skill.
                SpecialSkill s = skill(go);
                s.skillCoolDownTimer = 3f;
                // This runs after the skill lambda, so it also covers any AudioSource that the
                // skill added, such as the Minimizer's second one.
                foreach (AudioSource a in go.GetComponents<AudioSource>()) a.length = 1f;
            });
        }

        // VehicleSelection/<name>: the picture of a vehicle in the selection strip.
        static void SelectionPicture(GameObject go, string label)
        {
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
            // The sprite name comes from the display label, so index 3 asks for "deja vu" with its
            // space. The name text sits 80 below the centre of the 200-high picture.
            go.AddComponent<Image>().sprite = Ui.Sprite(label.ToLowerInvariant());
            go.AddComponent<GrayImage>();
            Ui.Text("Name", go.transform, label, 0, -80);
        }

        // The vehicle selection menu that VehicleSelectionInitializer instantiates. Its start button starts the
        // chosen level from the world map (scene 0) or the next or restarted level from the race (scene 1).
        static void SelectionMenu(GameObject go, int scene)
        {
            RectTransform rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(1280, 720);
            go.AddComponent<Image>().sprite = Ui.Sprite("panel");
            go.AddComponent<AudioSource>();
            // The switch is given an empty list, so it has no objects to toggle.
            go.AddComponent<GameObjectSwitch>().objectsToSwitch = new GameObject[0];
            VehicleSelectionMenu m = go.AddComponent<VehicleSelectionMenu>();
            m.vehicles_temp = Vehicles;
            m.maxSliderXPos = 0f;
            m.dragVelocitySlowDownMultiplier = 30f;
            // The 1280 by 300 strip holds the selection items. VehicleCenterizer works on it, and
            // the menu receives it as vehicleContainer.
            GameObject strip = Ui.Rect("Vehicles", go.transform, 0, 0, 1280, 300);
            strip.AddComponent<VehicleCenterizer>().centeringAccuracy = 1f;
            m.vehicleContainer = strip;
            // The item prefab is built inside this method, so each of the two menus registers
            // Scene/VehicleSelectionItem when it is built.
            m.selectionPrefab = Ui.Prefab("Scene/VehicleSelectionItem", item =>
            {
                RectTransform irt = item.AddComponent<RectTransform>();
                irt.sizeDelta = new Vector2(400, 300);
                item.AddComponent<Image>().sprite = Ui.Sprite("selection frame");
                VehicleSelectionItem s = item.AddComponent<VehicleSelectionItem>();
                s.rectTransform = irt;
                s.horizontal_margin = 1.075f;
                s.selectedImage = Ui.Image("Selected", item.transform, null);
                item.AddComponent<Button>();
                // The click is routed by method name: OnClick calls the method "OnClick" on the
                // item's VehicleSelectionItem.
                OnClick click = item.AddComponent<OnClick>();
                click.target = s;
                click.method = "OnClick";
            }).GetComponent<VehicleSelectionItem>();
            m.infoPlate = Ui.Panel("InfoPlate", go.transform, 0, 250, 600, 120);
            m.vehicleName = Ui.Text("VehicleName", m.infoPlate.transform, "", 0, 20);
            m.vehicleSpecial = Ui.Text("VehicleSpecial", m.infoPlate.transform, "", 0, -20);
            m.previewTrackImage = Ui.Image("Preview", go.transform, null, -450, 250, 200, 120);
            // Scene 0 calls StartSelectedLevel on the menu, and any other number calls
            // StartLevelGameScene. The button sits at (450, -250), and Back mirrors it at (-450,
            // -250).
            Button start = Ui.PrefabButton("Start", go.transform, "Start", m, scene == 0 ? "StartSelectedLevel" : "StartLevelGameScene", 450, -250);
            m.startButton = start.gameObject.AddComponent<StartButton>();
            // There are two start pictures, the normal one and the locked one, for the StartButton
            // to choose between.
            m.startButton.startImages = Ui.Sprites("start", "start locked");
            Ui.PrefabButton("Back", go.transform, "Back", m, "Hide", -450, -250);
            // The begin, drag and end handlers are named as strings on the menu. Commands.Drag
            // finds this area when the menu is the active drag target.
            DragArea d = go.AddComponent<DragArea>();
            d.target = m;
            d.beginDrag = "BeginDrag";
            d.drag = "OnDrag";
            d.endDrag = "EndDrag";
        }

        // What MapGenerator builds tiles from (its Inspector fields).
        static void MapPieces()
        {
            Container = Ui.Prefab("Scene/Container", go => { });
            Walls = new GameObject[5];
            // The loop builds Scene/Wall0 through Scene/Wall4, each tagged and layered "Wall",
            // with a renderer and box collider but no sprite.
            for (int i = 0; i < Walls.Length; i++)
                Walls[i] = Ui.Prefab("Scene/Wall" + i, go =>
                {
                    go.tag = "Wall";
                    go.layer = LayerMask.NameToLayer("Wall");
                    go.AddComponent<SpriteRenderer>();
                    go.AddComponent<BoxCollider2D>();
                });
            LavaWall = Ui.Prefab("Scene/LavaWall", go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<BoxCollider2D>(); });
            GroundTile = Ui.Prefab("Scene/GroundTile", go => go.AddComponent<SpriteRenderer>());
            GroundTileWithShadow = Ui.Prefab("Scene/GroundTileWithShadow", go =>
            {
                // The shadow is black at alpha 150/255, about 0.59. It is created before the tile
                // child, so it is the first child.
                Ui.Go("Shadow", go.transform).AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 150f / 255f);
                // sr points at the Tile child's renderer, not at the shadow's renderer.
                go.AddComponent<GroundTileWithShadow>().sr = Ui.Go("Tile", go.transform).AddComponent<SpriteRenderer>();
                go.AddComponent<Animator>();
            });
        }

        // Objects/<Prefab>: the object kinds that the maps' object groups name.
        static void MapObjects()
        {
            Ui.Prefab("Objects/Start", go => { go.tag = "Start"; go.AddComponent<StartSpot>(); });
            Ui.Prefab("Objects/End", go =>
            {
                go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("finish");
                go.AddComponent<BoxCollider2D>();
                go.AddComponent<EndSpot>();
            });
            // Kept in a local so the PowerupAnim prefab below can point at it. Over 1 s it moves
            // towards (0, 100) and towards white at alpha 0.
            GameObject popup = Ui.Prefab("Scene/PowerupPopup", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<Text>().text = "+1";
                PowerupPopup p = go.AddComponent<PowerupPopup>();
                p.duration = 1f;
                p.targetPosition = new Vector2(0, 100);
                p.targetColor = new Color(1, 1, 1, 0);
            });
            PowerupAnim anim = Ui.Prefab("Scene/PowerupAnim", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<Image>().sprite = Ui.Sprite("powerup");
                go.AddComponent<PowerupAnim>().scorePopup = popup;
            }).GetComponent<PowerupAnim>();
            // The powerup gets a 0.4 trigger circle and holds the PowerupAnim component built just
            // above.
            Ui.Prefab("Objects/Powerup", go =>
            {
                go.tag = "Powerup";
                go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("powerup");
                CircleCollider2D c = go.AddComponent<CircleCollider2D>();
                c.radius = 0.4f;
                c.isTrigger = true;
                go.AddComponent<Powerup>().powerUpAnimPrefab = anim;
            });
            Ui.Prefab("Objects/Trigger", go =>
            {
                BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                // The indicator child starts inactive and is handed to the Trigger together with
                // its 0.5 s indicatorTime.
                GameObject indicator = Ui.Go("Indicator", go.transform);
                indicator.AddComponent<SpriteRenderer>();
                indicator.AddComponent<Animator>();
                indicator.SetActive(false);
                Trigger t = go.AddComponent<Trigger>();
                t.boxCollider = box;
                t.indicator = indicator;
                t.indicatorTime = 0.5f;
            });
            Ui.Prefab("Objects/SecretArea", go => { go.AddComponent<BoxCollider2D>().isTrigger = true; go.AddComponent<SecretArea>(); });
            // Built first so the spawner below can take it as ammoPref.
            GameObject stone = Ui.Prefab("Scene/Stone", go =>
            {
                go.tag = "RollingStone";
                go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("stone");
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<CircleCollider2D>().radius = 0.3f;
                // The stone's single clip is triggered by "hitByDrill" and raises "Die" after 0.5
                // s.
                Ui.Animator(go, "hitByDrill", 0.5f, "Die");
                go.AddComponent<RollingStone>();
            });
            Ui.Prefab("Objects/StoneSpawner", go =>
            {
                go.tag = "Enemy";
                go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("stone spawner");
                go.AddComponent<BoxCollider2D>();
                // StoneSpawner sits on the Spawner child rather than on the tagged root, and
                // handObj is that same child. The pool holds two stones, reloading every 2 s.
                GameObject hand = Ui.Go("Spawner", go.transform);
                StoneSpawner s = hand.AddComponent<StoneSpawner>();
                s.poolSize = 2;
                s.ammoPref = stone;
                s.ammoSpeed = 100;
                s.reloadTime = 2f;
                s.handObj = hand;
            });
        }

        // DyingScenarios/*: a death shell plays its clip when it appears and then opens the dying menu.
        static void Deaths()
        {
            // The three death shells are built identically: a renderer, a 1 s clip ending in
            // EndOfAnimation, and a DeathShell.
            foreach (string name in new[] { "BurnShell", "EnemyAmmoShell", "WaterSplash" })
                Ui.Prefab("DyingScenarios/" + name, go =>
                {
                    go.AddComponent<SpriteRenderer>();
                    Ui.Animator(go, "", 1f, "EndOfAnimation");
                    go.AddComponent<DeathShell>();
                });
        }

        // Tutorial/*: the joystick tutorial of the first level, one clip chained to the next by its end event.
        static void Tutorial()
        {
            Ui.Prefab("Tutorial/Joystickarea", go =>
            {
                go.AddComponent<Image>().sprite = Ui.Sprite("joystick area");
                // The joystick area's 1 s clip ends by raising StartSpecialSkillAnim, which leads
                // on to the special skill button.
                Ui.Animator(go, "StartScale", 1f, "StartSpecialSkillAnim");
                go.AddComponent<TutorialJoystickAnim>();
            });
            Ui.Prefab("Tutorial/SpecialSkillButton", go =>
            {
                go.AddComponent<Image>().sprite = Ui.Sprite("special skill button");
                Ui.Animator(go, "StartScale", 1f, "EndOfScale");
                go.AddComponent<SpecialSkillAnim>();
            });
            Ui.Prefab("Tutorial/PawTutorial", go =>
            {
                go.AddComponent<Image>().sprite = Ui.Sprite("paw");
                // No event name is passed, so the paw's clip raises nothing when it ends.
                Ui.Animator(go, "StartMoving", 1f);
                go.AddComponent<MoveUpAnimation>();
            });
            // The up indicator's clip plays twice; its event at each end counts to two.
            Ui.Prefab("Tutorial/UpIndicator", go =>
            {
                go.AddComponent<Image>().sprite = Ui.Sprite("up indicator");
                Ui.Animator(go, "StartMoving", 1f, "EndOfAnimation", "EndOfAnimation");
                go.AddComponent<MoveUpAnimation>();
            });
        }
    }
}
