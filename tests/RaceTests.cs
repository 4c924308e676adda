// Tests: the race: driving, powerups, the six special skills, hazards, restart, finish, secrets, tutorial.
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Drives races through the player's commands and checks what results in the car, camera, HUD,
    /// saved data and screen dumps. Most tests start a race on the first level. The skill tests
    /// call Ready and then Use, in that order. Ready gets the chosen car one collected powerup and
    /// a known pose. Use spends that powerup and checks that a second tap is refused. Until polls
    /// in 0.1-second waits so that checks which depend on timing get some slack. A test that needs
    /// progress writes it with Saved before the race, which relaunches the game on the same data
    /// folder.
    /// </summary>
    public class RaceTests : GameTest
    {
        /// <summary>
        /// The sound played when the skill button is tapped with no use left. Ready and Use read
        /// its isPlaying to tell a refused tap from one that was taken.
        /// </summary>
        static AudioSource ErrorSound
        {
            get { return GameObject.FindGameObjectWithTag("MusicEffectPlayer").GetComponent<EffectSoundManager>().specialSkillError; }
        }

        // Waits (at most the seconds given) until the condition holds.
        static bool Until(System.Func<bool> done, float seconds = 5)
        {
            // The condition is checked before each 0.1-second step, so one that already holds
            // costs no wait. With the default 5 seconds there are about 50 steps.
            for (float t = 0; t < seconds && !done(); t += 0.1f) Run("wait 0.1");
            // Checking once more after the loop lets a condition that turns true on the last step
            // still pass.
            return done();
        }

        [Fact]
        public void JoystickSteersAndDrivesTheCarAndTheCameraFollows()
        {
            // Race waits 7 seconds on this level because the tutorial plays before the countdown.
            Race("Savannalpha");
            // A full drag to the east held for 1.16 seconds turns the car in place by a quarter.
            // It ends facing 270 degrees on z and is still on its start tile at (7, 2).
            Run("drag 150 0", "wait 1.16");
            Assert.InRange(Car.transform.eulerAngles.z, 265f, 275f);
            Assert.Equal(new Vector3(7, 2, 0), Car.transform.position);
            // Braking from a standstill keeps the car where it is (and the push below still drives it).
            Run("drag 0 -100", "wait 0.5");
            // Braking from a standstill may leave the car at most a tenth behind 7 and a hundredth
            // ahead of it.
            Assert.InRange(Car.transform.position.x, 6.9f, 7.01f);
            // Two seconds of forward push take the car east past x 10, with y staying within 0.5
            // of 2, so the turn held.
            Run("drag 0 150", "wait 2");
            Vector3 p = Car.transform.position;
            Assert.True(p.x > 10 && Mathf.Abs(p.y - 2) < 0.5f, p.ToString());
            // The camera leads the car by three units along the car's up vector. Only x and y are
            // compared, to two decimals, and the camera's z is left out.
            Vector3 cam = Camera.main.transform.position, ahead = p + Car.transform.up * 3;
            Assert.Equal(ahead.x, cam.x, 2);
            Assert.Equal(ahead.y, cam.y, 2);
            // After release the car coasts to under 0.1 within three seconds, and the Menu button
            // is still on screen.
            Run("release", "wait 3");
            Assert.True(Car.GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f);
            Assert.Contains("[Menu]", Screen());
            NoErrors();
        }

        [Fact]
        public void JoystickWigglesRollTheCarAsideAndTurboGivesControlBack()
        {
            Race("Savannalpha");
            Run("drag 0 100", "wait 1");
            float x = Car.transform.position.x;
            // Left, right, left flicks of 0.1 seconds, then driving on, roll the car more than 2
            // units west within 0.3 seconds.
            Run("drag -50 0", "wait 0.1", "drag 50 0", "wait 0.1", "drag -50 0", "wait 0.1", "drag 0 100", "wait 0.3");
            Assert.True(Car.transform.position.x < x - 2, "left roll: " + Car.transform.position);
            Run("wait 0.5");
            // Half a second after the roll the speed is back under 10 and forward driving is
            // allowed again.
            Assert.True(Car.GetCurrentMoveSpeed() < 10f && Car.permissionToMoveForward);
            // Four flicks ending on the right give the turbo, shown by a speed above 9.
            Run("drag -50 0", "wait 0.1", "drag 50 0", "wait 0.1", "drag -50 0", "wait 0.1", "drag 50 0", "wait 0.1");
            Assert.True(Car.GetCurrentMoveSpeed() > 9f, "turbo: " + Car.GetCurrentMoveSpeed());
            // After a second of driving on, the turbo has worn off and forward control is back.
            Run("drag 0 100", "wait 1");
            Assert.True(Car.GetCurrentMoveSpeed() < 10f && Car.permissionToMoveForward, "after turbo: " + Car.GetCurrentMoveSpeed());
            NoErrors();
        }

        [Fact]
        public void DrivingOverPowerupsCountsThem()
        {
            // The level's key set to 1 lets it be picked on the map. The finish test shows the key
            // rising to 2 once the level is won.
            Saved("Savannah/savannah-highway", 1);
            Race("Savannah Highway");
            // Three powerups lie on the track. Driving north past y 6 takes the first one, which
            // shows as one skill use, a 1 on the HUD and one fewer tagged object.
            Assert.Equal(3, GameObject.FindGameObjectsWithTag("Powerup").Length);
            Run("drag 0 150");
            Assert.True(Until(() => Car.transform.position.y > 6));
            Assert.Equal(1, Skill.skillUsesLeft);
            Assert.Equal("1", GameManager.manager.hudManager.powerupCount.text);
            Assert.Equal(2, GameObject.FindGameObjectsWithTag("Powerup").Length);
            // Four more seconds collect the other two. The dump then shows 3 / 3 collected and
            // none used, and the skill holds three uses.
            string s = Run("wait 4", "screen");
            Assert.Contains("PowerupsCollected: \"3 / 3\"", s);
            Assert.Contains("PowerupsUsed: \"0\"", s);
            Assert.Equal(3, Skill.skillUsesLeft);
            NoErrors();
        }

        // On the first level with the vehicle (unlocked by the DB): collects the one powerup, then brakes and turns
        // to face east, or (ahead) drives on for a second.
        static void Ready(string vehicle, bool ahead = false)
        {
            // Any vehicle other than Dasha is picked on the vehicle menu, so the test must have
            // saved it as unlocked first.
            Race("Savannalpha", vehicle);
            Assert.Equal(vehicle, Car.vehicleName);
            Run("drag 0 150");
            // Driving north until the level's single powerup is taken.
            Assert.True(Until(() => Skill.skillUsesLeft == 1));
            // With ahead, the car simply drives on for a second. Otherwise it brakes for 0.6
            // seconds, turns a quarter to face east and is released, so the skill starts from a
            // car standing still facing east.
            if (ahead) Run("wait 1");
            else Run("drag 0 -150", "wait 0.6", "drag 150 0", "wait 1.16", "release");
            // No refused tap has happened yet, so the error-sound check in Use can only be caused
            // by Use's own second tap.
            Assert.False(ErrorSound.isPlaying);
        }

        // Uses the skill from the HUD button; a second tap, with no use left, gets the error sound.
        static SpecialSkill Use()
        {
            // The first tap spends the only use: the count drops to 0, the cooldown starts and the
            // HUD shows 0.
            Run("tap Skill");
            Assert.Equal(0, Skill.skillUsesLeft);
            Assert.True(Skill.cooldownRunning);
            Assert.Equal("0", GameManager.manager.hudManager.powerupCount.text);
            // The second tap, with nothing left, must be refused with the error sound.
            Run("tap Skill");
            Assert.True(ErrorSound.isPlaying);
            // The car's SpecialSkill is returned so a test can cast it to its own skill type, as
            // the Bouncer test does.
            return Skill;
        }

        /// <summary>
        /// The speed of the physics body, unlike GetCurrentMoveSpeed on the vehicle, which the
        /// wiggle test reads.
        /// </summary>
        static float Speed { get { return Car.GetComponent<Rigidbody2D>().velocity.magnitude; } }

        [Fact]
        public void DashRunsFasterForItsTimeThenCoolsDown()
        {
            Ready("Dasha");
            SpecialSkill dash = Use();
            // Half a second into the dash, the car that faced east from x 7 is past x 9 and moving
            // faster than 5.
            Run("wait 0.5");
            Assert.True(Speed > 5f && Car.transform.position.x > 9f, Speed + " " + Car.transform.position);
            // A second later the dash is over and the speed is under 3.6. The cooldown then ends
            // within three seconds.
            Run("wait 1");
            Assert.True(Speed < 3.6f, Speed.ToString());
            Assert.True(Until(() => !dash.cooldownRunning, 3));
            NoErrors();
        }

        [Fact]
        public void WallShooterFiresAShotAhead()
        {
            // Drillax has to be unlocked in the data before it can be chosen.
            Saved("Drillax", 1);
            Ready("Drillax");
            Use();
            // The shot is found by its tag, and the one just fired is expected.
            GameObject shot = GameObject.FindGameObjectWithTag("Drill");
            float x = shot.transform.position.x;
            // In a quarter second the shot moves more than 1.5 east of where it spawned and more
            // than 1.5 ahead of the car, so it flies on its own.
            Run("wait 0.25");
            Assert.True(shot.transform.position.x > x + 1.5f && shot.transform.position.x > Car.transform.position.x + 1.5f);
            // A second of the shot inside the wall puts it back in the pool; fired again, it gets a second in the wall too.
            Assert.True(Until(() => !shot.activeSelf, 3));
            // A use is given back by hand instead of driving over another powerup. The test then
            // waits out the cooldown so that the next tap fires.
            Skill.skillUsesLeft = 1;
            Assert.True(Until(() => !Skill.cooldownRunning, 3));
            // Checking the same GameObject shows that the pool handed back the first shot instead
            // of making a new one.
            Run("tap Skill", "wait 1.5");
            Assert.True(shot.activeSelf);
            NoErrors();
        }

        [Fact]
        public void MinimizeStopsTimeShrinksTheViewAndComesBack()
        {
            Saved("Minimizer", 1);
            Ready("Minimizer");
            SpecialSkill skill = Use();
            // Time is frozen right after the tap.
            Assert.Equal(0f, Time.timeScale);
            // One wait later time runs again and the camera has come nearer than z -7.
            Run("wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Camera.main.transform.position.z > -7f);
            // After 3.5 more seconds the camera is back out beyond z -9.9 and the full-cooldown
            // display is off. The cooldown then ends within four seconds.
            Run("wait 3.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Camera.main.transform.position.z < -9.9f);
            Assert.False(skill.showFullCooldown);
            Assert.True(Until(() => !skill.cooldownRunning, 4));
            NoErrors();
        }

        [Fact]
        public void SecondChanceTakesTheCarAndTheClockBack()
        {
            Saved("Deja Vu", 1);
            // With ahead, the car has driven north for a second first, so there is ground covered
            // and clock time to take back.
            Ready("Deja Vu", true);
            // The height and race clock are read before the skill, to compare against afterwards.
            float y0 = Car.transform.position.y, clock = GameManager.manager.GetTimeCounter();
            Use();
            // Right after the tap the clock has dropped by more than 900.
            Assert.True(GameManager.manager.GetTimeCounter() < clock - 900);
            // A curtain image is shown while the rewind runs. Once the time scale is back to 1,
            // the car is more than 1.5 below where it was and the curtain is off.
            UnityEngine.UI.Image curtain = GameObject.FindGameObjectWithTag("TimeCurtain").GetComponent<UnityEngine.UI.Image>();
            Assert.True(curtain.enabled);
            Assert.True(Until(() => Time.timeScale == 1f, 3));
            Assert.True(Car.transform.position.y < y0 - 1.5f, Car.transform.position.ToString());
            Assert.False(curtain.enabled);
            NoErrors();
        }

        [Fact]
        public void TeleportJumpsTheCarAhead()
        {
            Saved("Mystic", 1);
            Ready("Mystic");
            float x0 = Car.transform.position.x;
            Use();
            // Time stops for the jump and restarts within three seconds, with the car three units
            // further east, checked to one decimal.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Until(() => Time.timeScale == 1f, 3));
            Assert.Equal(x0 + 3, Car.transform.position.x, 1);
            // A second after landing the dying menu has not come up, so the jump does not end the
            // race.
            Run("wait 1");
            Assert.DoesNotContain("<DyingMenu>", Screen());
            NoErrors();
        }

        [Fact]
        public void BouncerRollsAwayFast()
        {
            Saved("Bouncer", 1);
            Ready("Bouncer");
            // The cast needs the car's skill component to be a Bouncer. A plain cast throws
            // otherwise.
            Bouncer skill = (Bouncer)Use();
            // The bounce collider is on. A tenth of a second later the car rolls east at about 6
            // with its driver object hidden.
            Assert.True(skill.bouncingCollider.enabled);
            Run("wait 0.1");
            Assert.Equal(6f, Speed, 1);
            Assert.True(Car.GetComponent<Rigidbody2D>().velocity.x > 5.9f);
            Assert.False(Car.GetDriver().activeSelf);
            NoErrors();
        }

        [Theory]
        [InlineData("Jungle/crossing", 1, "Crossing", -1, "WaterSplash")]
        [InlineData("Holeyland/farewell-to-the-jungle", 2, "Farewell to the Jungle", 1, "BurnShell")]
        [InlineData("Holeyland/ravine", 2, "Ravine", 1, null)]
        [InlineData("ChillyNorth/the-eye", 3, "The Eye", -1, null)]
        public void HazardsEndTheRaceInTheDyingMenu(string path, int area, string level, int turn, string shell)
        {
            // Each row saves its level as open, makes the area named by the path's first part
            // current (Jungle for Jungle/crossing) and enables that area's number.
            Saved(path, 1, "LoadCurrentArea", path.Split('/')[0], "AREA_ENABLED_" + area, 1);
            Race(level);
            // The car turns as the row says (west -1, east 1), drives four seconds into the
            // hazard, then waits a second for the menu.
            string s = Drive(turn, 4) + Run("wait 1", "screen");
            Assert.Contains("<DyingMenu>", s);
            Assert.Contains("You died", s);
            Assert.DoesNotContain("[Menu]", s);
            // Dying freezes time and leaves the clock under 50.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(GameManager.manager.GetTimeCounter() < 50);
            // A row with a shell name expects an object spawned from that prefab, found by the
            // "(Clone)" suffix Unity gives it.
            if (shell != null) Assert.NotNull(GameObject.Find(shell + "(Clone)"));
            // Death records nothing: the level key stays at 1 and no time is saved.
            Assert.Equal((1, 0), (Db.GetInt(path), Db.GetInt(path + "TIME")));
            NoErrors();
        }

        [Fact]
        public void RestartFromDyingMenuAndVictoryRunsTheSameMapFromZero()
        {
            Saved("Jungle/crossing", 1, "LoadCurrentArea", "Jungle");
            Race("Crossing");
            Drive(-1, 4);
            // Restart from the dying menu unfreezes time and reloads the same map. The car is back
            // at (7, 2) and the player time at 0.
            Run("tap Restart", "wait 0.1");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("Jungle/crossing", GameManager.manager.levelToOpen);
            Assert.Equal("Crossing", GameManager.manager.mapGen.mapTitle);
            Assert.Equal(new Vector3(7, 2, 0), Car.transform.position);
            Assert.Equal(0, GameManager.manager.GetPlayerTime());
            // After four seconds (the countdown, then about a second of racing) the player time is
            // between 500 and 1500.
            Run("wait 4");
            Assert.InRange(GameManager.manager.GetPlayerTime(), 500, 1500);
            // Five seconds straight ahead reach the finish.
            string s = Drive(0, 5);
            Assert.Contains("<VictoryScreen>", Screen());
            // Restart on the victory screen goes through the vehicle menu first. Start then runs
            // the map from zero, the same as the dying-menu restart.
            s = Run("tap Restart", "screen");
            Assert.Contains("VehicleSelectionMenu1", s);
            Run("tap Start", "wait 0.1");
            Assert.Equal("Crossing", GameManager.manager.mapGen.mapTitle);
            Assert.Equal(new Vector3(7, 2, 0), Car.transform.position);
            Assert.Equal(0, GameManager.manager.GetPlayerTime());
            Run("wait 4");
            Assert.InRange(GameManager.manager.GetPlayerTime(), 500, 1500);
            NoErrors();
        }

        [Fact]
        public void FinishShowsVictoryAndRecordsProgress()
        {
            Saved("Savannah/crossroads", 1);
            Race("Crossroads");
            // Five seconds straight ahead from the start reach the end, in a time between 4 and 8
            // seconds.
            string s = Drive(0, 5) + Screen();
            int t = GameManager.manager.GetPlayerTime();
            Assert.InRange(t, 4000, 8000);
            // A second later the time is unchanged, so the finish stopped the timer.
            Run("wait 1");
            Assert.Equal(t, GameManager.manager.GetPlayerTime());
            // The dump shows the formatted time, Gold, no powerups, the vehicle this finish
            // unlocks and the title, and no running timer.
            Assert.Contains("TrackTime: \"" + HudManager.FormatTrackTime(t) + "\"", s);
            Assert.Contains("Trophy: \"Gold\"", s);
            Assert.Contains("TrophyImage (gold)", s);
            Assert.Contains("PowerupsCollected: \"0 / 0\"", s);
            Assert.Contains("VehicleName: \"Drillax unlocked!\"", s);
            Assert.Contains("Title: \"Crossroads <size", s);
            Assert.DoesNotContain("Timer:", s);
            // The level's key goes from 1 to 2, one level counts as finished, trophy 4 (Gold) is
            // stored and one gold time is counted.
            Assert.Equal((2, 1, 4, 1), (Db.GetInt("Savannah/crossroads"), Db.GetInt("FinishedLevels"), (int)Db.GetTrackTrophy("Savannah/crossroads"), Db.GetInt("GoldTimes")));
            // The best time and the vehicle that made it are stored under the level path with TIME
            // or VEHICLENAME appended.
            Assert.Equal((t, "Dasha"), (Db.GetInt("Savannah/crossroadsTIME"), Db.GetString("Savannah/crossroadsVEHICLENAME")));
            // The next level opens. Of the locked vehicles only Drillax is unlocked.
            Assert.Equal((1, 1, 0), (Db.GetInt("Jungle/crossing"), Db.GetInt("Drillax"), Db.GetInt("Minimizer")));
            // OK closes the unlock popup.
            s = Run("tap OK", "wait 1", "screen");
            Assert.DoesNotContain("UnlockedVehiclePopup", s);
            NoErrors();
        }

        [Fact]
        public void TriggerOpensTheGateAndSecretAreaCountsOnce()
        {
            Saved("Savannah/savannah-highway", 1);
            Race("Savannah Highway");
            // The gate is three tagged objects, each with its collider on.
            GameObject[] gate = GameObject.FindGameObjectsWithTag("TriggeredObject");
            Assert.Equal(3, gate.Length);
            Assert.True(gate.All(g => g.GetComponent<BoxCollider2D>().enabled));
            // Two seconds north cross the trigger. Each gate object starts its animation and drops
            // its collider, and 2.5 seconds later all three are destroyed.
            Drive(0, 2);
            Assert.True(gate.All(g => g.GetComponent<TriggeredObject>().animate && !g.GetComponent<BoxCollider2D>().enabled));
            Run("release", "wait 2.5");
            Assert.True(gate.All(g => g == null));

            // The key joins the level title and a number. Both it and the running total must count
            // the area only once.
            string key = "SECRET_AREA_Savannah Highway_1";
            // Menu then Restart replays the level from its start. Driving west for 2.5 seconds
            // enters the secret area.
            Run("release", "tap Menu", "tap Restart", "wait 4");
            string s = Drive(-1, 2.5f);
            Assert.Contains("Secret area found!", s + Screen());
            Assert.Equal((1, 1), (Db.GetInt(key), Db.GetInt("SECRET_AREAS_TOTAL")));
            // A second visit shows another message and leaves both counts at 1.
            Run("release", "tap Menu", "tap Restart", "wait 4");
            s = Drive(-1, 2.5f) + Screen();
            Assert.Contains("Secret area already found", s);
            Assert.Equal((1, 1), (Db.GetInt(key), Db.GetInt("SECRET_AREAS_TOTAL")));
            NoErrors();
        }

        [Fact]
        public void TriggerIndicatorFliesToItsTargetBeforeTheObjectsFire()
        {
            Race("Savannalpha");
            // A trigger is made from its prefab at (5, 0, 0) and given id 9 by Init.
            Trigger trigger = ((GameObject)Object.Instantiate(Resources.Load("Objects/Trigger"), new Vector3(5, 0, 0), Quaternion.identity)).GetComponent<Trigger>();
            trigger.Init(9, true, Vector3.one);
            // The target is as far from the origin as the indicator (4.5, 0.5, 1), but 9 away from it.
            TriggeredObject[] objects = new[] { new Vector3(-4.5f, 0.5f, 1), new Vector3(-6, 0, 0) }.Select(p =>
            {
                // A bare GameObject carrying the tag the level's gates carry, with a
                // TriggeredObject added.
                GameObject go = new GameObject("Gate") { tag = "TriggeredObject" };
                go.transform.position = p;
                return go.AddComponent<TriggeredObject>();
            }).ToArray();
            // Both objects share the trigger's id, and only the first is the indicator's target.
            objects[0].triggerId = objects[1].triggerId = 9;
            objects[0].isIndicatorTarget = true;
            // Fires the trigger as the car entering it would.
            trigger.PlayerTriggerEnter();
            // After 0.2 seconds the indicator has moved from x 5 below x 4 towards the target at
            // -4.5. The other object is not animating yet.
            Run("wait 0.2");
            Assert.False(objects[1].animate);
            Assert.True(trigger.indicator != null && trigger.indicator.transform.position.x < 4);
            // Unity's == null is true once the trigger is destroyed. By then the other object is
            // animating or already gone, so it fired after the flight.
            Assert.True(Until(() => trigger == null));
            Assert.True(objects[1] == null || objects[1].animate);
            NoErrors();
        }

        [Fact]
        public void FirstLevelTeachesTheJoystickBeforeTheCountdown()
        {
            // The first level is played without Race so the tutorial can be watched step by step.
            // At 0.5 seconds the joystick area shows, with no Menu button and no countdown.
            string s = Run("tap NewGame", "wait 2", "tap Savannalpha", "tap StartLevel", "tap Start", "wait 0.5", "screen");
            Assert.Contains("Joystickarea (joystick area)", s);
            Assert.DoesNotContain("[Menu]", s);
            Assert.DoesNotContain("countdown running", s);
            // Next come the skill button, then the paw and the up arrow.
            s = Run("wait 1", "screen");
            Assert.Contains("SpecialSkillButton", s);
            s = Run("wait 1", "screen");
            Assert.Contains("PawTutorial", s);
            Assert.Contains("UpIndicator", s);
            // The test does not fix when the tutorial ends, so it polls for up to four seconds
            // until the countdown starts.
            for (int i = 0; i < 40 && !s.Contains("countdown running"); i++) s = Run("wait 0.1", "screen");
            Assert.Contains("countdown running", s);
            // With the countdown, the Menu button and the map title appear and the tutorial parts
            // are gone.
            Assert.Contains("[Menu]", s);
            Assert.Contains("MapTitleText: \"Savannalpha\"", s);
            Assert.DoesNotContain("Joystickarea", s);
            Assert.DoesNotContain("PawTutorial", s);
            // 3.5 seconds later the countdown is off, the title is hidden and the player time has
            // started.
            s = Run("wait 3.5", "screen");
            Assert.Contains("countdown off", s);
            Assert.False(GameManager.manager.gameMenu.mapTitle.activeSelf);
            Assert.True(GameManager.manager.GetPlayerTime() > 0);
            NoErrors();
        }
    }
}
