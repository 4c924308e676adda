// Tests: starting the game: title menu, world map, level info, vehicle choice, the race built from its map.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void NewGameLeadsFromTitleMenuToRunningRace()
        {
            Assert.True(File.Exists(Path.Combine(dir, "gekkorace.db")));
            string s = Screen();
            Assert.Contains("<MainMenuPanel>", s);
            Assert.Contains("[NewGame] \"New game\"", s);

            // New game: the camera zooms to Savannah and shows its levels; the first one has the cursor and the sheet.
            s = Run("tap NewGame", "wait 5", "screen");
            Assert.DoesNotContain("<MainMenuPanel>", s);
            Assert.Equal(0, GameManager.manager.GetCurrentAreaID());
            Assert.True(Camera.main.transform.position.x < -5f && Camera.main.transform.position.y < -2f);
            Assert.True(Camera.main.fieldOfView < 35f);
            Assert.Contains("[Savannalpha] (casual, cursor)", s);
            Assert.Contains("[Savannah Highway] (casual, locked)", s);
            Assert.Contains("[Crossroads] (casual, locked)", s);
            Assert.DoesNotContain("[Twin Paths]", s);
            Assert.Matches("LevelName: \"Savannalpha\"\\s+GoldTime: \"08.00\"\\s+SilverTime: \"12.00\"\\s+BronzeTime: \"16.00\"", s);
            Assert.Equal(8000, Db.GetInt("Savannah/savannalpha_GOLDTIME"));

            // A locked level takes no tap; the open one opens the vehicle selection: six vehicles, five locked.
            s = Run("tap Savannah Highway", "screen");
            Assert.DoesNotContain("VehicleSelectionMenu0", s);
            Assert.Contains("LevelName: \"Savannalpha\"", s);
            s = Run("tap Savannalpha", "tap StartLevel", "screen");
            Assert.Equal(6, Regex.Matches(s, "\\[VehicleSelectionItem\\]").Count);
            Assert.Equal(5, Regex.Matches(s, "\\[VehicleSelectionItem\\] \"\\w+( \\w+)?\" \"Locked\"").Count);
            Assert.Contains("[VehicleSelectionItem] \"Dasha\" (", s);
            Assert.Contains("VehicleName: \"Dasha\"", s);

            // A locked vehicle does not start; Dasha does.
            s = Run("tap Drillax", "screen");
            Assert.Contains("VehicleName: \"Drillax\"", s);
            Assert.Contains("(start locked)", s);
            Run("tap Start");
            Assert.Equal(0, Application.loadedLevel);
            Run("tap Dasha", "tap Start");
            Assert.Equal(1, Application.loadedLevel);
            Assert.Equal("Savannah/savannalpha", GameManager.manager.levelToOpen);
            Assert.Equal(1, Db.GetInt("Savannah/savannalpha"));
            Assert.Equal("Savannah", Db.GetString("LoadCurrentArea"));

            // The race is built from the map: its title, the car on the map's start; the countdown runs, then the timer.
            Assert.Equal("Savannalpha", GameManager.manager.mapGen.mapTitle);
            Assert.Equal(new Vector3(7, 2, 0), Car.transform.position);
            Assert.Equal(256, GameManager.manager.mapGen.TileContainer.transform.GetChild(0).childCount);
            bool countdown = false;
            for (int i = 0; i < 80 && !countdown; i++) countdown = Run("wait 0.1", "screen").Contains("countdown running");
            Assert.True(countdown);
            Assert.Contains("timer 00.00", Screen());
            Run("wait 5");
            int t = GameManager.manager.GetPlayerTime();
            Assert.InRange(t, 100, 5000);
            Run("wait 1");
            Assert.InRange(GameManager.manager.GetPlayerTime() - t, 990, 1010);
            Assert.Equal(HudManager.FormatTrackTime(GameManager.manager.GetPlayerTime()), GameManager.manager.GetPlayerTimeAsText());
            NoErrors();
        }
    }
}
