// Tests: around the race: next, side and alternative levels, back to the map, pause, options, leaderboards,
// progress across runs and its reset.
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Each test plays the game through the string commands of Run and reads stored progress
    /// through Db; the world map is loaded level 0 and a race is loaded level 1, as Next asserts.
    /// </summary>
    public class AroundRaceTests : GameTest
    {
        // From the victory screen: next level, a vehicle, Start; the world map marks the level to go to with "o",
        // zooms and then loads it by itself.
        static void Next(string path, int area)
        {
            Assert.Contains("VehicleSelectionMenu1", Run("tap Next", "screen"));
            Run("tap Start");
            Assert.Equal(0, Application.loadedLevel);
            Assert.Equal("o", Db.GetString(path));
            Run("wait 0.1");
            // The mark is gone before the first 0.1 s wait on the map ends.
            Assert.Equal("", Db.GetString(path));
            Assert.Equal(1, Db.GetInt("AREA_ENABLED_" + area));
            Assert.Equal(area, GameManager.manager.GetCurrentAreaID());
            // Polls in 0.1 s steps, at most 150 times (15 s of game time), for the map to load the
            // race by itself; the assert after the loop fails if that never happens.
            for (int i = 0; i < 150 && Application.loadedLevel == 0; i++) Run("wait 0.1");
            Assert.Equal(1, Application.loadedLevel);
            Assert.Equal(path, GameManager.manager.levelToOpen);
        }

        [Fact]
        public void NextLevelIsReachedThroughTheWorldMap()
        {
            Saved("Savannah/crossroads", 1);
            Race("Crossroads");
            Drive(0, 5);
            Next("Jungle/crossing", 1);
            Assert.Equal("Crossing", GameManager.manager.mapGen.mapTitle);
            // Four seconds cover the start countdown, so by then the countdown must be off and the
            // race clock already counting.
            Run("wait 4");
            Assert.Contains("countdown off", Screen());
            Assert.True(GameManager.manager.GetPlayerTime() > 0);
            NoErrors();
        }

        [Fact]
        public void SideEndOpensTheSideLevel()
        {
            Saved("Savannah/crossroads", 1);
            Race("Crossroads");
            Drive(1, 3);
            // The side end opens only Twin Paths (1); Crossing, the next level of the first test,
            // stays at 0.
            Assert.Equal(1, Db.GetInt("Savannah/twin-paths"));
            Assert.Equal(0, Db.GetInt("Jungle/crossing"));
            Next("Savannah/twin-paths", 0);
            Assert.Equal("Twin Paths", GameManager.manager.mapGen.mapTitle);
            Assert.Equal(new Vector3(7, 2, 0), Car.transform.position);
            NoErrors();
        }

        [Fact]
        public void LevelWithNoNextLevelOpensNoOther()
        {
            // Crossroads (next: Crossing) is selected first, then Northarctica, which has no next level.
            Saved("Savannah/crossroads", 1, "ChillyNorth/northarctica", 1, "AREA_ENABLED_1", 1, "AREA_ENABLED_2", 1, "AREA_ENABLED_3", 1);
            Run("tap NewGame", "wait 2", "tap Crossroads", "wait 12");
            // Three NextArea taps, one for each area enabled above, each followed by a 14 s wait,
            // bring the map to the area that holds Northarctica.
            for (int i = 0; i < 3; i++) Run("tap NextArea", "wait 14");
            Run("tap Northarctica", "tap StartLevel", "tap Start", "wait 4");
            // The finish text may show up in Drive's output or on the screen, so both are searched
            // together.
            Assert.Contains("finished!", Drive(0, 7) + Screen());
            // Northarctica is stored as finished (2), while Crossing, the next level of the
            // Crossroads selection made first, stays at 0.
            Assert.Equal((2, 0), (Db.GetInt("ChillyNorth/northarctica"), Db.GetInt("Jungle/crossing")));
            NoErrors();
        }

        [Fact]
        public void AlternativeEndOpensTheNextLevelsOtherStart()
        {
            Saved("Jungle/crossing", 1, "LoadCurrentArea", "Jungle");
            Race("Crossing");
            string s = Drive(1, 3) + Screen();
            Assert.Contains("Alternative start opened in the next level!", s);
            Next("Jungle/shoreline", 1);
            Assert.Equal(0, GameManager.manager.currentStartType);
            Assert.Equal(new Vector3(2, 14, 0), Car.transform.position);
            // Compared to 3 decimal places, since eulerAngles is worked out from the rotation
            // quaternion as floats.
            Assert.Equal(270f, Car.transform.eulerAngles.z, 3);
            Run("wait 4");
            s = Drive(0, 4) + Screen();
            Assert.Contains("Title: \"Shoreline <size", s);
            // Finishing Shoreline after arriving through the alternative end stores it as finished
            // (2), as for any other level.
            Assert.Equal(2, Db.GetInt("Jungle/shoreline"));
            NoErrors();
        }

        [Fact]
        public void BackToTheMapShowsTheFinishedLevel()
        {
            Race("Savannalpha");
            Drive(0, 5);
            // Taken on the victory screen, this time is checked later against the level panel on
            // the map.
            int t = GameManager.manager.GetPlayerTime();
            string s = Run("tap Map", "wait 5", "screen");
            Assert.Equal(0, Application.loadedLevel);
            Assert.Equal(0, GameManager.manager.GetCurrentAreaID());
            // The map marks Savannalpha gold, puts the cursor on the next level and keeps the one
            // after it locked; the counters show one of ten maps found and one gold time.
            Assert.Contains("[Savannalpha] (casual, gold)", s);
            Assert.Contains("[Savannah Highway] (casual, cursor)", s);
            Assert.Contains("[Crossroads] (casual, locked)", s);
            Assert.Contains("MapsFound: \"1/10\"", s);
            Assert.Contains("GoldTimesPlayed: \"1/10\"", s);
            s = Run("tap Savannalpha", "screen");
            Assert.Contains("PlayerTime: \"" + HudManager.FormatTrackTime(t) + "\"", s);
            Assert.Contains("VehicleName: \"Dasha\"", s);
            NoErrors();
        }

        /// <summary>
        /// Throws NullReferenceException when MusicPlayer has no Savannah(Clone) child, as happens
        /// with music off in the options test, so it is called only where music is on.
        /// </summary>
        static bool MusicPlaying()
        {
            return GameObject.Find("MusicPlayer").transform.Find("Savannah(Clone)").GetComponents<AudioSource>().Any(a => a.isPlaying);
        }

        [Fact]
        public void PauseStopsTimeAndMusicAndResumeCountsDownFirst()
        {
            Race("Savannalpha");
            Drive(0, 1);
            Assert.True(MusicPlaying());
            string s = Run("release", "tap Menu", "screen");
            Assert.Contains("<PauseMenu>", s);
            // While paused the time scale is 0, so the one-second wait below must leave both the
            // race clock and the car where they were.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(MusicPlaying());
            int t = GameManager.manager.GetPlayerTime();
            Vector3 p = Car.transform.position;
            Run("wait 1");
            Assert.Equal(t, GameManager.manager.GetPlayerTime());
            Assert.Equal(p, Car.transform.position);
            s = Run("tap Resume", "wait 1", "screen");
            Assert.DoesNotContain("<PauseMenu>", s);
            Assert.Contains("countdown running", s);
            // After Resume the countdown runs with time still stopped and the clock frozen, while
            // the music starts again at once.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(MusicPlaying());
            Assert.Equal(t, GameManager.manager.GetPlayerTime());
            Run("wait 2.5");
            // After another 2.5 s the countdown has ended and the normal time scale is back.
            Assert.Equal(1f, Time.timeScale);
            Run("drag 0 150", "wait 1");
            // Across the drag and the one-second wait, the clock must move on by 1000 to 2000 and
            // the car by more than 1 up the y axis.
            Assert.InRange(GameManager.manager.GetPlayerTime() - t, 1000, 2000);
            Assert.True(Car.transform.position.y > p.y + 1);
            NoErrors();
        }

        [Fact]
        public void OptionsAreStoredAppliedAndShownAgain()
        {
            string s = Run("tap OptionsButton", "screen");
            Assert.Contains("Music: on", s);
            Run("tap Music", "tap Sound", "tap Orientation 2", "tap JoystickSide 1");
            // Music and sound off are stored as 1, and orientation and joystick side as the option
            // numbers tapped.
            Assert.Equal((1, 1, 2, 1), (Db.GetInt("OPTIONS_MusicOff"), Db.GetInt("OPTIONS_SoundOff"), Db.GetInt("OPTIONS_Orientation"), Db.GetInt("OPTIONS_Joystick")));
            // Orientation option 2 is applied to the screen at once as LandscapeRight, before any
            // relaunch.
            Assert.Equal(ScreenOrientation.LandscapeRight, UnityEngine.Screen.orientation);
            // After Relaunch the options screen must show each stored choice again.
            Relaunch();
            s = Run("tap OptionsButton", "screen");
            foreach (string w in new[] { "Music: off", "Sound: off", "Orientation: 2", "JoystickSide: 1" }) Assert.Contains(w, s);
            Run("tap OptionsButton");
            Race("Savannalpha");
            // Joystick side 1 places the joystick container at a positive anchored x in the race.
            Assert.True(GameManager.manager.gameMenu.joystickContainer.anchoredPosition.x > 0);
            // With music off, no Savannah(Clone) track is created under MusicPlayer at all.
            Assert.Null(GameObject.Find("MusicPlayer").transform.Find("Savannah(Clone)"));
            Run("tap Skill");
            // With sound off, tapping Skill must not start the skill error sound.
            Assert.False(GameObject.FindGameObjectWithTag("MusicEffectPlayer").GetComponent<EffectSoundManager>().specialSkillError.isPlaying);
            NoErrors();
        }

        /// <summary>
        /// Reads scores straight after LoadScores without waiting on its callback, so it needs the
        /// load to fill scores before returning; Single fails the test unless the local user has
        /// exactly one entry.
        /// </summary>
        static long Best(string track)
        {
            ILeaderboard board = PlayGamesPlatform.Instance.CreateLeaderboard();
            board.id = GameManager.manager.GetComponent<APIManager>().trackIDs[track];
            board.LoadScores(ok => { });
            return board.scores.Single(x => x.userID == Social.localUser.id).value;
        }

        [Fact]
        public void LeaderboardSignInSendScoreAndSlowerScore()
        {
            APIManager api = GameManager.manager.GetComponent<APIManager>();
            Run("tap GooglePlay");
            // Signing in shows the success text and switches the button sprite to the active one;
            // a second tap then offers SignOut.
            Assert.Equal(("SIGN-IN: SUCCESS!", "google play active"), (api.txtMsg.text, api.googlePlaySr.sprite.name));
            Assert.Contains("[SignOut]", Run("tap GooglePlay", "screen"));
            string name = Social.localUser.userName;
            Run("tap SignOut");
            Assert.Equal(("SIGN OUT: " + name, "google play inactive"), (api.txtMsg.text, api.googlePlaySr.sprite.name));
            Assert.False(Social.localUser.authenticated);

            Race("Savannalpha");
            Drive(0, 5);
            // The expected score is the race clock less 1000, and the leaderboard holds ten times
            // it: a clock of 25000 gives 24000 on the victory screen and 240000 on the board.
            int t = GameManager.manager.GetPlayerTime() - 1000;
            // This first SendScore tap is made while signed out and leaves the user signed in; the
            // score itself is checked after the second tap.
            Run("tap SendScore");
            Assert.True(Social.localUser.authenticated);
            string s = Run("tap SendScore", "wait 0.5", "screen");
            Assert.Equal(t * 10L, Best("savannalpha"));
            Assert.Contains("Player: \"" + name + "\"", s);
            Assert.Contains("Score: \"" + HudManager.FormatTrackTime(t) + "\"", s);
            SingleHighScore row = GameManager.manager.gameMenu.victoryScreen.HighScoreViewRT.GetComponentInChildren<SingleHighScore>();
            // The local player's own row is drawn in the player color.
            Assert.Equal(row.playerColor, row.playerText.color);
            // Once the score is sent, the SendScore button is no longer on the victory screen.
            Assert.DoesNotContain("[SendScore]", s);

            Run("tap Restart", "tap Start", "wait 9");
            Drive(0, 5);
            // The second run must be slower, so its score must not replace the best one.
            Assert.True(GameManager.manager.GetPlayerTime() - 1000 > t);
            s = Run("tap SendScore", "wait 0.5", "screen");
            Assert.Contains("YOUR OLD SCORE WAS FASTER!", s);
            Assert.Equal(t * 10L, Best("savannalpha"));
            NoErrors();
        }

        [Fact]
        public void ProgressIsKeptAcrossRunsUntilCleared()
        {
            Race("Savannalpha");
            Drive(0, 5);
            int t = GameManager.manager.GetPlayerTime();
            Relaunch();
            // After a finish and a relaunch the level holds 2, the next level 1 and the level key
            // with TIME appended holds the finish time.
            Assert.Equal((2, 1, t), (Db.GetInt("Savannah/savannalpha"), Db.GetInt("Savannah/savannah-highway"), Db.GetInt("Savannah/savannalphaTIME")));
            string s = Run("tap NewGame", "wait 5", "tap Savannalpha", "screen");
            Assert.Contains("[Savannah Highway] (casual", s);
            Assert.DoesNotContain("[Savannah Highway] (casual, locked)", s);
            Assert.Contains("PlayerTime: \"" + HudManager.FormatTrackTime(t) + "\"", s);

            GameObject.FindGameObjectWithTag("AreaManager").GetComponent<AreaManager>().ClearMemory();
            // ClearMemory puts the first level back to 1 and zeroes the next level, the stored
            // time and FinishedLevels.
            Assert.Equal((1, 0, 0, 0), (Db.GetInt("Savannah/savannalpha"), Db.GetInt("Savannah/savannah-highway"), Db.GetInt("Savannah/savannalphaTIME"), Db.GetInt("FinishedLevels")));
            // GetFloat gives 0 both for a stored 0 and for a missing key, so this holds either
            // way.
            Assert.Equal(0f, PlayerPrefs.GetFloat("PlayStarted"));
            Relaunch();
            // A second relaunch shows that the cleared values, not the old progress, are what
            // stays stored.
            Assert.Equal((1, 0, 0), (Db.GetInt("Savannah/savannalpha"), Db.GetInt("Savannah/savannah-highway"), Db.GetInt("Savannah/savannalphaTIME")));
            Assert.Contains("[Savannah Highway] (casual, locked)", Run("tap NewGame", "wait 5", "screen"));
            NoErrors();
        }
    }
}
