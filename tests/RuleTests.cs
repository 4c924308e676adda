// Tests: the rules the jobs rest on: map reading and building, trophies, the saved data, the level graph, victory
// bookkeeping, time formats, number parsing, leaderboard scores.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using TiledSharp;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Checks the rules under the game's jobs directly on their methods. These cover map files read
    /// and built into tiles and objects, trophy bands, the save store, the levels each area menu
    /// lists, victory bookkeeping, time text, fast int parsing, leaderboard score encoding and JSON
    /// round trips. Some tests start a race only so that the scene's managers exist. The map test
    /// builds a small TMX map in memory with Prop and Group and opens it as a level. Win puts the
    /// level and end type in place and then shows the victory screen, so its bookkeeping runs
    /// without driving.
    /// </summary>
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Builds one Tiled property element from a name and a value.
        /// </summary>
        static string Prop(string name, string value) { return "<property name=\"" + name + "\" value=\"" + value + "\"/>"; }

        /// <summary>
        /// An object group whose Prefab property picks what is made for each of its objects. The
        /// Deco group below, with Powerup, yields an object tagged Powerup.
        /// </summary>
        static string Group(string name, string prefab, string objects)
        {
            return "<objectgroup name=\"" + name + "\"><properties>" + Prop("Prefab", prefab) + "</properties>" + objects + "</objectgroup>";
        }

        [Fact]
        public void MapIsReadFromEveryLayerEncodingAndBuiltWhereItPutsThings()
        {
            // Loaded maps are cached, so asking twice for the same path gives the same object.
            GameManager gm = GameManager.manager;
            TmxMap csv = gm.LoadMapFile("Savannah/crossroads");
            Assert.Same(csv, gm.LoadMapFile("Savannah/crossroads"));
            // These maps use other layer encodings, yet their first two layers must hold the same
            // gids as the csv map. Their map and layer properties must read the same too.
            foreach (string path in new[] { "Savannah/twin-paths", "ChillyNorth/northarctica" })
            {
                TmxMap m = gm.LoadMapFile(path);
                Assert.Equal("8000", m.Properties["Gold"]);
                Assert.Equal("1", m.Layers["Walls"].Properties["Wall"]);
                for (int l = 0; l < 2; l++)
                    Assert.Equal(csv.Layers[l].Tiles.Select(t => t.Gid), m.Layers[l].Tiles.Select(t => t.Gid));
            }
            // In the csv map the Walls layer has gid 65 at tiles 0, 15 and 31, and nothing at tile
            // 17.
            Assert.Equal(new[] { 65, 65, 0, 65 }, new[] { 0, 15, 17, 31 }.Select(i => csv.Layers["Walls"].Tiles[i].Gid));

            // A 4x4 map: csv ground, a base64 wall layer, one tile on a trigger layer and on a plain one after it, a start
            // turned "Down", an End of type 2 and a tile object.
            string dot = "<data encoding=\"csv\">2" + string.Concat(Enumerable.Repeat(",0", 15)) + "</data></layer>";
            // Base64 TMX data stores four little-endian bytes per tile, so 16 tiles need 64 bytes.
            // Byte 0 sets tile 0 and byte 60 sets tile 15 to gid 65, the first tile of the walls
            // tileset.
            byte[] walls = new byte[64];
            walls[0] = 65;
            walls[60] = 65;
            // Ground gids start at 1 and walls gids at 65, so gid 10 is ground_9 and gid 74 is
            // walls_9.
            string xml = "<map width=\"4\" height=\"4\" tilewidth=\"64\" tileheight=\"64\"><properties>" + Prop("Title", "Ravine")
                + Prop("Gold", "5000") + Prop("Silver", "6000") + Prop("Friction", "3") + Prop("LightLevel", "Low") + "</properties>"
                + "<tileset firstgid=\"1\" name=\"ground\" tilewidth=\"64\" tileheight=\"64\"><image source=\"../Resources/Tiles/ground.png\" width=\"512\" height=\"512\"/></tileset>"
                + "<tileset firstgid=\"65\" name=\"walls\" tilewidth=\"64\" tileheight=\"64\"><image source=\"../Resources/Tiles/walls.png\" width=\"512\" height=\"512\"/></tileset>"
                + "<layer name=\"Ground\" width=\"4\" height=\"4\"><data encoding=\"csv\">1,1,1,1,1,10,1,1,1,1,1,1,1,1,1,1</data></layer>"
                + "<layer name=\"Walls\" width=\"4\" height=\"4\"><properties>" + Prop("Wall", "1") + "</properties><data encoding=\"base64\">"
                + Convert.ToBase64String(walls) + "</data></layer>"
                + "<layer name=\"Gate\" width=\"4\" height=\"4\"><properties>" + Prop("TriggerId", "3") + "</properties>" + dot
                + "<layer name=\"Rug\" width=\"4\" height=\"4\">" + dot
                + Group("Start", "Start", "<object x=\"96\" y=\"160\" width=\"64\" height=\"64\"><properties>" + Prop("Rotation", "Down") + "</properties></object>")
                + Group("End", "End", "<object type=\"2\" x=\"32\" y=\"32\" width=\"64\" height=\"64\"/>")
                + Group("Deco", "Powerup", "<object gid=\"74\" x=\"128\" y=\"192\" width=\"64\" height=\"64\"/>") + "</map>";
            // Put straight into the level cache so that OpenSelectedLevel finds it without a file.
            gm.levelDict["Savannah/test"] = new TmxMap(xml, "../Resources/Maps/");
            gm.levelToOpen = "Savannah/test";
            // Dasha is set as the car the level will spawn.
            gm.SetVehicle(Resources.Load<GameObject>("Vehicles/Dasha").GetComponent<Vehicle>());
            gm.OpenSelectedLevel();
            Run("wait 0.1");
            MapGenerator map = gm.mapGen;
            Assert.Equal("Ravine", map.mapTitle);
            // Each layer gets its own child under its container, in file order. Ground is child 0
            // and Gate and Rug follow as 1 and 2, while Walls goes under the wall container.
            Transform ground = map.TileContainer.transform.GetChild(0), wallLayer = map.WallContainer.transform.GetChild(0);
            Assert.Equal(16, ground.childCount);
            Assert.Equal("walls_0", wallLayer.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
            // Rows count down from the map height of 4. Tile 0 (row 0, column 0) sits at (0, 4)
            // and tile 15 (row 3, column 3) at (3, 1).
            Assert.Equal(new[] { new Vector3(0, 4, 0), new Vector3(3, 1, 0) }, Enumerable.Range(0, 2).Select(i => wallLayer.GetChild(i).position));
            // Only tile 5, gid 10, is not ground_0. It is row 1, column 1, so it sits at (1, 3).
            SpriteRenderer odd = Enumerable.Range(0, 16).Select(i => ground.GetChild(i).GetComponent<SpriteRenderer>()).Single(r => r.sprite.name != "ground_0");
            Assert.Equal(new Vector3(1, 3, 0), odd.transform.position);
            Assert.Equal("ground_9", odd.sprite.name);
            // The plain layer's copy of the tile takes nothing of the trigger layer's setup.
            Transform gate = map.TileContainer.transform.GetChild(1).GetChild(0), rug = map.TileContainer.transform.GetChild(2).GetChild(0);
            // The trigger layer's TriggerId becomes the tile's TriggeredObject id.
            Assert.Equal(3, gate.GetComponent<TriggeredObject>().triggerId);
            Assert.Equal((null, "Untagged"), (rug.GetComponent<TriggeredObject>(), rug.tag));
            // The Start object at pixel (96, 160) and 64 wide has its centre at (128, 192), tile
            // (2, 3). With y counted down from 4 that puts the car at (2, 1), turned Down to 270
            // degrees.
            Assert.Equal(new Vector3(2, 1, 0), Car.transform.position);
            Assert.Equal(270f, Car.transform.eulerAngles.z, 3);
            // Map properties carry over: Friction 3 goes to the car, and LightLevel Low gives a
            // global light of 0.4 plus a light on the car.
            Assert.Equal(3f, Car.friction);
            Assert.Equal(0.4f, map.globalLight.intensity, 3);
            Assert.NotNull(Car.GetComponentInChildren<Light>());
            // The End object at pixel (32, 32) lands at (1, 3) with its type 2.
            EndSpot end = map.ObjectContainer.transform.Find("End").GetChild(0).GetComponent<EndSpot>();
            Assert.Equal(2, end.endType);
            Assert.Equal(new Vector3(1, 3, 0), end.transform.position);
            // The gid-74 tile object comes from the Powerup group, so it is tagged Powerup, drawn
            // as walls_9 and counted as the one powerup.
            GameObject deco = GameObject.FindGameObjectWithTag("Powerup");
            Assert.Equal(new Vector3(2, 2, 0), deco.transform.position);
            Assert.Equal("walls_9", deco.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(1, map.totalPowerups);
            // The map has no Bronze property, so Bronze reads as 0.
            Assert.Equal(new[] { 5000, 6000, 0 }, new[] { "Gold", "Silver", "Bronze" }.Select(map.GetTrophyTime));

            // Without all three trophy times a finish only passes the level.
            gm.gameMenu.victoryScreen.Show("Ravine", "Savannah/test", 1000, 0, 1, "0", "Dasha");
            // A finish that only passes the level is stored as trophy 1.
            Assert.Equal("Level passed", gm.gameMenu.victoryScreen.TrophyText.text);
            Assert.Equal(1, (int)Db.GetTrackTrophy("Savannah/test"));
            NoErrors();
        }

        [Fact]
        public void TrophyBandsUseTimeLessPowerupLossAndKeepTheBest()
        {
            // The race is started only so that the victory screen exists.
            Race("Savannalpha");
            VictoryScreen v = GameManager.manager.gameMenu.victoryScreen;
            (int time, int ups, string trophy, int kept, int golds)[] cases = {
                (12500, 0, "Bronze", 2, 0), (9000, 1, "Silver", 3, 0), (8999, 1, "Gold", 4, 1),
                (16999, 1, "Bronze", 4, 1), (16000, 0, "Passed", 4, 1), (16999, 0, "Passed", 4, 1), (7000, 0, "Gold", 4, 1) };
            // Each row gives the raw time, powerups collected, expected text, stored best trophy
            // and gold count. The final time is the raw time less 1000 per powerup: 9000 with one
            // is 8000, a Silver, while 8999 with one is 7999, a Gold. The stored trophy never
            // drops, since the later Bronze and Passed rows keep 4. A second Gold leaves GoldTimes
            // at 1.
            foreach (var c in cases)
            {
                // The 3 is the level's powerup total, as the "ups / 3" text shows.
                v.Show("Savannalpha", "T/x", c.time, c.ups, 3, "0", "Dasha");
                Assert.Equal(c.trophy, v.TrophyText.text);
                Assert.Equal(c.kept, (int)Db.GetTrackTrophy("T/x"));
                Assert.Equal(c.golds, Db.GetInt("GoldTimes"));
                Assert.Equal(HudManager.FormatTrackTime(c.time), v.trackTimeText.text);
                Assert.Equal(HudManager.FormatTrackTime(c.time - 1000 * c.ups), v.victoryScreenStats.finalTimeText.text);
                Assert.Equal(c.ups + " / 3", v.powerupsCollectedText.text);
            }
            NoErrors();
        }

        [Fact]
        public void DatabaseKeepsOnlyWrittenChangesAndDeletesAll()
        {
            // Each Fresh store reads from disk again, so it shows only values saved with
            // WriteAllChanges.
            DBManager Fresh() { DBManager d = new GameObject("db").AddComponent<DBManager>(); d.Init(); return d; }
            Db.SetInt("k", 1);
            Db.SetString("s", "a");
            Db.SetTrackTrophy("A/b", Trophy.Silver);
            Db.WriteAllChanges();
            // Set after the write, so a new store must not see it.
            Db.SetInt("unwritten", 5);
            DBManager again = Fresh();
            Assert.Equal((1, "a", Trophy.Silver, 0), (again.GetInt("k"), again.GetString("s"), again.GetTrackTrophy("A/b"), again.GetInt("unwritten")));
            // Reading a key as the other type gives the default: 0 for an int, empty for a string.
            Assert.Equal((0, ""), (again.GetInt("s"), again.GetString("k")));
            Db.SetInt("k", 2);
            Db.SetString("s", "b");
            Db.WriteAllChanges();
            again = Fresh();
            Assert.Equal((2, "b"), (again.GetInt("k"), again.GetString("s")));
            // DeleteAll empties the store at once and it stays empty after reload. Writes made
            // after it are kept again.
            again.DeleteAll();
            Assert.Equal((0, ""), (again.GetInt("k"), again.GetString("s")));
            again = Fresh();
            Assert.Equal((0, ""), (again.GetInt("k"), again.GetString("s")));
            again.SetInt("k", 3);
            again.WriteAllChanges();
            Assert.Equal(3, Fresh().GetInt("k"));
        }

        /// <summary>
        /// The level paths that the area at the given index shows in its menu, in order.
        /// </summary>
        static List<string> Listed(int area)
        {
            AreaManager am = GameObject.FindGameObjectWithTag("AreaManager").GetComponent<AreaManager>();
            return am.areaList[area].GetComponent<LevelManager>().levelsToShow.Select(l => l.levelFilePath).ToList();
        }

        [Theory]
        [InlineData(1, 0, false)]
        [InlineData(2, 0, true)]
        [InlineData(1, 1, false)]
        public void SideLevelIsListedOnceItsParentIsFinished(int crossroads, int twinPaths, bool listed)
        {
            // Crossroads at 2 lists its side level twin-paths. Crossroads at 1 does not list it,
            // even with twin-paths at 1.
            Saved("Savannah/crossroads", crossroads, "Savannah/twin-paths", twinPaths);
            Assert.Equal(listed, Listed(0).Contains("Savannah/twin-paths"));
            // The main levels come first in order, and the second area lists its two levels.
            Assert.Equal(new[] { "Savannah/savannalpha", "Savannah/savannah-highway", "Savannah/crossroads" }, Listed(0).Take(3));
            Assert.Equal(new[] { "Jungle/crossing", "Jungle/shoreline" }, Listed(1));
            // Savannalpha reads as 1 even though nothing was saved for it.
            Assert.Equal(1, Db.GetInt("Savannah/savannalpha"));
            NoErrors();
        }

        [Fact]
        public void NextLevelMarkerIsTakenOnceAndSelectsItsLevel()
        {
            // A string stored under a level's key is a one-shot marker. On launch it is removed,
            // its level is selected and the next slug is set.
            Saved("Savannah/savannalpha", 2, "Jungle/crossing", "o");
            Run("wait 0.1");
            Assert.Equal("", Db.GetString("Jungle/crossing"));
            Assert.Equal("Jungle/crossing", GameManager.manager.levelToOpen);
            Assert.Equal("shoreline", GameManager.manager.nextLevelSlug);
            // After a relaunch nothing is selected, because the marker was removed.
            Relaunch();
            Assert.Equal("", GameManager.manager.levelToOpen);
        }

        // Wins the race again as another level with the given end type.
        static void Win(string path, int endType)
        {
            GameManager gm = GameManager.manager;
            gm.levelToOpen = path;
            gm.mapGen.gameObject.SetActive(true);
            // The end type is set before the victory screen so that the screen's bookkeeping uses
            // it.
            gm.UpdateEndType(endType);
            gm.ShowVictoryScreen();
        }

        [Fact]
        public void VictoryUnlocksOneVehicleInOrderUntilLizardsOpened()
        {
            Saved("Savannah/crossroads", 1);
            Race("Crossroads");
            GameMenu menu = GameManager.manager.gameMenu;
            // Starts from 30 finished levels. The count grows only on a level's first finish: the
            // repeat win below leaves it at 32.
            Db.SetInt("FinishedLevels", 30);
            // Each win unlocks the next vehicle in order, Drillax, Minimizer and then Bouncer,
            // even on a repeat. Bouncer also sets LizardsOpened, and after that wins unlock
            // nothing more.
            Win("Savannah/crossroads", -1);
            Assert.Equal((2, 31, 1, 0, 1), (Db.GetInt("Savannah/crossroads"), Db.GetInt("FinishedLevels"), Db.GetInt("Drillax"), Db.GetInt("Bouncer"), Db.GetInt("Jungle/crossing")));
            Assert.Equal("Drillax unlocked!", menu.unlockedVehiclePopup.txtVehicleName.text);
            Win("Jungle/crossing", -1);
            Assert.Equal((1, 0, 32), (Db.GetInt("Minimizer"), Db.GetInt("Bouncer"), Db.GetInt("FinishedLevels")));
            Win("Jungle/crossing", -1);
            Assert.Equal((1, 1, 32), (Db.GetInt("Bouncer"), Db.GetInt("LizardsOpened"), Db.GetInt("FinishedLevels")));
            Assert.Equal("Bouncer unlocked!", menu.unlockedVehiclePopup.txtVehicleName.text);
            Win("Holeyland/farewell-to-the-jungle", -1);
            Win("ChillyNorth/the-eye", -1);
            Assert.Equal((0, 0), (Db.GetInt("Deja Vu"), Db.GetInt("Mystic")));
            NoErrors();
        }

        [Fact]
        public void VictoryKeepsFasterTimeAndFollowsEndType()
        {
            Saved("Savannah/crossroads", 1);
            Race("Crossroads");
            GameManager gm = GameManager.manager;
            // Stopping the timer fixes t, so every Win reports the same time.
            gm.StopTimer();
            int t = gm.GetPlayerTime();
            Win("Savannah/crossroads", -1);
            Assert.Equal((t, "Dasha"), (Db.GetInt("Savannah/crossroadsTIME"), Db.GetString("Savannah/crossroadsVEHICLENAME")));
            // A stored time one lower is faster, so it and its vehicle are kept.
            Db.SetInt("Savannah/crossroadsTIME", t - 1);
            Db.SetString("Savannah/crossroadsVEHICLENAME", "Mystic");
            Win("Savannah/crossroads", -1);
            Assert.Equal((t - 1, "Mystic"), (Db.GetInt("Savannah/crossroadsTIME"), Db.GetString("Savannah/crossroadsVEHICLENAME")));
            // A slower stored time is replaced by t and Dasha.
            Db.SetInt("Savannah/crossroadsTIME", t + 1);
            Win("Savannah/crossroads", -1);
            Assert.Equal((t, "Dasha"), (Db.GetInt("Savannah/crossroadsTIME"), Db.GetString("Savannah/crossroadsVEHICLENAME")));
            // End type -1 leaves the next start type at -1.
            Assert.Equal(-1, gm.currentStartType);

            // End type 0 opens Crossroads' side level, not the next one; a type with no side level is the next level's start.
            Db.SetInt("Jungle/crossing", 0);
            // Jungle/crossing is reset to 0 first, so the check shows that end type 0 did not open
            // it.
            Win("Savannah/crossroads", 0);
            Assert.Equal((1, 0, -1), (Db.GetInt("Savannah/twin-paths"), Db.GetInt("Jungle/crossing"), gm.currentStartType));
            Assert.Equal("twin-paths", gm.GetNextLevelSlug());
            Assert.False(gm.gameMenu.victoryScreen.alternativeStartIndicator.gameObject.activeSelf);
            // End type 1 has no side level here, so it becomes the next level's start type and the
            // screen says so.
            Win("Savannah/crossroads", 1);
            Assert.Equal(1, gm.currentStartType);
            Assert.Equal("Alternative start opened in the next level!", gm.gameMenu.victoryScreen.alternativeStartIndicator.indicatorText.text);
            NoErrors();
        }

        [Theory]
        [InlineData(0, "00.00")]
        [InlineData(9050, "09.05")]
        [InlineData(59999, "59.99")]
        [InlineData(75430, "01:15.43")]
        [InlineData(600000, "10:00.00")]
        public void TrackTimeFormat(int ms, string text)
        {
            // Under a minute the text is two-digit seconds and hundredths, so 9050 becomes 09.05.
            // From a minute up, minutes are added, so 75430 becomes 01:15.43.
            Assert.Equal(text, HudManager.FormatTrackTime(ms));
        }

        [Fact]
        public void RunningTimerShowsTheSameFormat()
        {
            Race("Savannalpha");
            HudManager hud = GameManager.manager.hudManager;
            foreach (int ms in new[] { 0, 9040, 75400, 599980 })
            {
                // Each value set, followed by 20 of waiting, reads back 20 higher and shows in the
                // finish format.
                hud.SetTimeCounter(ms);
                Run("wait 0.02");
                Assert.Equal(ms + 20, hud.GetTime());
                Assert.Equal(HudManager.FormatTrackTime(ms + 20), hud.timer.text);
            }
            // 599980 plus 20 is 600000, and after stopping, another second adds nothing.
            hud.StopTimer();
            Run("wait 1");
            Assert.Equal(600000, hud.GetTime());
            NoErrors();
        }

        [Fact]
        public void FastIntParsing()
        {
            // Both parsers give 0 for an empty string and -1 for null.
            foreach (Func<string, int> parse in new Func<string, int>[] { GameManager.IntParseFast, MapGenerator.IntParseFast })
                Assert.Equal(new[] { 0, 1234, -1 }, new[] { "", "1234", null }.Select(parse));
            // The type parser gives -1 for an empty string, a blank and null.
            Assert.Equal(new[] { -1, -1, -1, 0, 12 }, new[] { "", " ", null, "0", "12" }.Select(MapGenerator.IntParseFastType));
        }

        [Fact]
        public void ScoreIsSentWithVehicleDigitAndDecoded()
        {
            Race("Savannalpha");
            APIManager api = GameManager.manager.GetComponent<APIManager>();
            VictoryScreen v = GameManager.manager.gameMenu.victoryScreen;
            api.GoogleSignIn();
            api.SetVictoryScreen(v);
            // Sends 75430 for bouncer on ravine after signing in.
            api.GoogleSendScore(new UnsentScore(75430, Social.localUser.userName, "bouncer", "ravine"));
            Run("wait 0.1");
            ILeaderboard board = PlayGamesPlatform.Instance.CreateLeaderboard();
            board.id = api.trackIDs["ravine"];
            board.LoadScores(ok => { });
            // The board stores the time times ten plus a vehicle digit: 75430 × 10 + 5 = 754305,
            // where 5 is bouncer's digit.
            Assert.Equal(754305, board.scores.Single().value);
            SingleHighScore row = v.HighScoreViewRT.GetComponentInChildren<SingleHighScore>(true);
            // The high-score row decodes it back into the rank, the formatted time and the bouncer
            // icon, in the player's own color.
            Assert.Equal(("1.", "01:15.43", "bouncer icon"), (row.rankText.text, row.scoreText.text, row.vehicleImage.sprite.name));
            Assert.Equal(row.playerColor, row.scoreText.color);
            // A vehicle with no digit, such as truck, throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => api.GoogleSendScore(new UnsentScore(1000, "p", "truck", "ravine")));
            // A score whose vehicle digit has no picture: the list is still built, and the screen tells of it.
            Social.ReportScore(700009, board.id, ok => { });
            // Reloads ravine's scores after the extra report.
            api.GetScoresAlternative("ravine", true);
            Run("wait 0.1");
            Assert.Equal("Incorrect vehicle: 9", v.txtMessage.text);
            NoErrors();
        }

        [Fact]
        public void StringSerializationRoundTrip()
        {
            Scores s = new Scores();
            s.scores.Add(new Score("01:15.43", "me", 5, "ravine", 1));
            s.scores.Add(new Score("02.00", "you", 0, "ravine", 2));
            // Two scores go to JSON and back with every field kept, and serializing the result
            // again gives the same text.
            string json = StringSerializationAPI.Serialize(typeof(Scores), s);
            Scores back = (Scores)StringSerializationAPI.Deserialize(typeof(Scores), json);
            Assert.Equal(s.scores.Select(x => (x.score, x.player, x.vehicle, x.track, x.rank)), back.scores.Select(x => (x.score, x.player, x.vehicle, x.track, x.rank)));
            Assert.Equal(json, StringSerializationAPI.Serialize(typeof(Scores), back));
            // A JSON string read as an int throws.
            Assert.ThrowsAny<Exception>(() => StringSerializationAPI.Deserialize(typeof(int), "\"abc\""));
        }
    }
}
