// Tests: the shared start of every test. Each test gets a fresh data folder, the engine is reset, and the game is
// started and played through the player's own setup, scenes and commands.
using System;
using System.IO;
using GamePlayer;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "gekko-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Launch();
        }

        public void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        protected void Launch()
        {
            Host.Reset();
            PlayGamesPlatform.Instance.SignOut();
            Game.Setup(Game.FindDataPath(), dir);
            Game.Start();
        }

        // Quits as the player does (OnApplicationQuit writes the DB) and starts again with the same data folder.
        protected void Relaunch()
        {
            Host.Quit();
            Launch();
        }

        protected static DBManager Db { get { return GameManager.manager.db; } }
        protected static Vehicle Car { get { return GameManager.manager.vehicleInstance; } }
        protected static SpecialSkill Skill { get { return Car.GetComponent<SpecialSkill>(); } }

        // Runs player commands; returns what they print.
        protected static string Run(params string[] commands)
        {
            StringWriter o = new StringWriter();
            foreach (string c in commands) Commands.Execute(c, o);
            return o.ToString();
        }

        protected static string Screen() { return Run("screen"); }

        // Progress as an earlier run left it ("key", value pairs: ints or strings), then a new start.
        protected void Saved(params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
                if (pairs[i + 1] is int) Db.SetInt((string)pairs[i], (int)pairs[i + 1]);
                else Db.SetString((string)pairs[i], (string)pairs[i + 1]);
            Relaunch();
        }

        // From the title menu into a running race: New game, the level's marker, the vehicle, Start, the countdown.
        protected static string Race(string level, string vehicle = "Dasha")
        {
            string o = Run("tap NewGame", "wait 2", "tap " + level, "tap StartLevel");
            if (vehicle != "Dasha") o += Run("tap " + vehicle);
            o += Run("tap Start");
            Assert.Equal(1, Application.loadedLevel);
            // The countdown (and on the first level the tutorial before it), then a second of the race.
            return o + Run(level == "Savannalpha" ? "wait 7" : "wait 4");
        }

        // Turns in place to the east (+1) or west (-1), then drives ahead for the seconds given.
        protected static string Drive(int turn, float seconds)
        {
            string o = turn == 0 ? "" : Run("drag " + 150 * turn + " 0", "wait 1.16");
            return o + Run("drag 0 150", "wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        protected static void NoErrors()
        {
            Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
        }
    }
}
