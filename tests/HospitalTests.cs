/*
 * Plays the hospital level by host commands, such as entering triggers, going to objects, clicking
 * buttons, holding keys, joystick and swipe input, and waiting, and then checks the results. The
 * checks cover where the player stands and faces, which floor mesh renders, door states,
 * checkpoints and the save file they write, HUD messages and the sounds logged meanwhile. Most
 * tests begin with StartHospital, so their clock starts just past the first HUD message. Waits are
 * either Game.Wait calls or "wait" commands.
 */
using System.IO;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HospitalTests : GameTest
    {
        /// <summary>
        /// Floors run 0 to 3, and each test expects exactly one of them rendered at a time.
        /// </summary>
        static bool FloorShown(int floor) => Obj($"Floor{floor}Mesh").GetComponent<MeshRenderer>().enabled;

        static float Yaw => Player.transform.eulerAngles.y;
        /// <summary>
        /// Euler angles come back in 0 to 360, so a tilt of −41° reads as 319.
        /// </summary>
        static float Pitch => Player.Camera.localRotation.eulerAngles.x;

        static SingleDoor Door(string name) => Obj(name).GetComponent<SingleDoor>();

        [Fact]
        public void ANewGameSpawnsOnTheThirdFloorAndFadesIn()
        {
            Game.Start("hospital");
            // Only 0.1 s, so the fade is still almost opaque when checked.
            Game.Wait(0.1f);
            // A new game starts on floor 3 at height 8.
            Assert.Equal(new Vector3(0f, 8f, 0f), Player.transform.position);
            Assert.True(FloorShown(3));
            Assert.False(FloorShown(0) || FloorShown(1) || FloorShown(2));
            Assert.InRange(Obj("FadeImage").GetComponent<Image>().color.a, 0.9f, 1f);
            Assert.Contains("playing AmbientSource: ambient_02", Game.Show());

            // At 1.95 s from start the HUD is still empty; by 2.25 s the fade image is gone and
            // the first message shows.
            Game.Wait(1.85f);
            Assert.Equal("", Message);
            Game.Wait(0.3f);
            Assert.False(Active("FadeImage"));
            Assert.Equal(Localized("new_game_1"), Message);
        }

        /// <summary>
        /// Each row gives the saved checkpoint, the one floor expected shown, spawn x and y (z is
        /// always 2) and the onload message id; index 2 spawns at (0, 4, 2) on floor 2, with
        /// AutoSave1 and AutoSave2 gone and only AutoSave3 left.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 0f, 0f, "autosave_1_onload")]
        [InlineData(2, 2, 0f, 4f, "autosave_2_1_onload")]
        [InlineData(3, 2, 4f, 4f, "autosave_3_onLoad")]
        public void ContinueSpawnsAtTheCheckpointWithTheEarlierOnesCleared(int index, int floor, float x, float y, string message)
        {
            Save(index);
            StartHospital();
            Assert.Equal(new Vector3(x, y, 2f), Player.transform.position);
            for (int f = 0; f <= 3; f++) Assert.Equal(f == floor, FloorShown(f));
            for (int i = 1; i <= 3; i++) Assert.Equal(i > index, Active("AutoSave" + i));
            Assert.False(Active("CloseDoorActionTrigger"));
            // Only checkpoint 1 leaves the morgue locked, and only checkpoint 3 starts with the
            // key taken.
            Assert.Equal(index == 1, Door("MorgueDoor").IsLocked);
            Assert.Equal(index == 3, Player.IsGotKey);
            Assert.Equal(index < 3, Active("Key"));
            Assert.Equal(Localized(message), Message);

            // The reminder to go to the exit appears within 20 s only when the key is held.
            Game.Wait(20f);
            Assert.Equal(index == 3, Message == Localized("have_key_go_to_exit_1"));
        }

        [Fact]
        public void CheckpointOneSavesSpinsItsIconTurnsToTheExitAndTells()
        {
            StartHospital();
            Run("enter AutoSave1");
            // The save is written on entering, before the icon and the turn.
            Assert.Equal("{\"autoSaveIndex\":1,\"isGameFinished\":false}", File.ReadAllText(SavePath));
            Assert.Equal(Localized("autosaving"), Text("AutoSaveText"));

            Game.Wait(2.1f);
            // 2.1 s after entering, the player has been turned to yaw 315.
            AssertNear(315f, Yaw, 0.5f);
            Game.Wait(1.2f);
            // At 3.3 s the icon and message show; by 3.7 s the icon, text and trigger are gone.
            Assert.True(Active("AutoSaveIcon"));
            Assert.Equal(Localized("autosave_1_trigger"), Message);
            Game.Wait(0.4f);
            Assert.False(Active("AutoSaveIcon"));
            Assert.False(Active("AutoSaveText"));
            Assert.False(Active("AutoSave1"));
        }

        [Fact]
        public void LaterCheckpointsWaitForTheirEventAndLowerOnesAreIgnored()
        {
            StartHospital();
            // Set in memory only, so no file exists yet; AutoSave1 is not above index 1 and the
            // other two are not yet armed, so none of the three entries writes.
            SaveLoadManager.Instance.savedData.autoSaveIndex = 1;
            Run("enter AutoSave1", "enter AutoSave2", "enter AutoSave3");
            Assert.False(File.Exists(SavePath));

            // The door unlock arms AutoSave2, which then saves and tells the first of its two
            // messages.
            Run("enter DoorUnlockTrigger", "enter AutoSave2");
            Assert.Contains("\"autoSaveIndex\":2", File.ReadAllText(SavePath));
            Assert.Equal(Localized("autosave_2_1_onload"), Message);
            // The second AutoSave2 message follows after 4.5 s.
            Game.Wait(4.5f);
            Assert.Equal(Localized("autosave_2_2_onload"), Message);

            // AutoSave3 still waits for the key, so the file keeps index 2.
            Run("enter AutoSave3");
            Assert.Contains("\"autoSaveIndex\":2", File.ReadAllText(SavePath));
            Run("goto Key", "click Interaction", "enter AutoSave3");
            Assert.Contains("\"autoSaveIndex\":3", File.ReadAllText(SavePath));
        }

        [Fact]
        public void FloorTriggersShowTheFloorEnteredAndReArmTheWaysOut()
        {
            StartHospital();
            // The player is already on floor 3, so entering this trigger shows nothing new.
            Run("enter FloorTrigger2to3");
            Assert.False(FloorShown(2));

            // Going down shows floor 2, hides 3, switches this trigger off and switches on the
            // trigger toward floor 1.
            Run("enter FloorTrigger3to2");
            Assert.True(FloorShown(2));
            Assert.False(FloorShown(3));
            Assert.True(Obj("FloorTrigger2to1").GetComponent<FloorRenderersTrigger>().enabled);
            Assert.False(Obj("FloorTrigger3to2").GetComponent<FloorRenderersTrigger>().enabled);

            Run("enter FloorTrigger2to1");
            Assert.True(FloorShown(1));
            Assert.False(FloorShown(2));
        }

        [Fact]
        public void KeysMoveTurnAndTiltWithStepsOnTheBob()
        {
            StartHospital();
            // Clears the start-up output so Sounds holds only the walk.
            Printed();
            // Holding W 1 s moves 3 along z, so walking speed is 3 per second; D moves the same
            // along x.
            Run("key W 1");
            AssertNear(3f, Player.transform.position.z);
            Assert.Contains("footstep", Sounds());
            Run("key D 1");
            AssertNear(3f, Player.transform.position.x);
            // E for 0.5 s turns to 40, i.e. 80° per second; Q for 1 s then goes to 40 − 80 = −40,
            // read as 320.
            Run("key E 0.5");
            AssertNear(40f, Yaw, 0.5f);
            Run("key Q 1");
            AssertNear(320f, Yaw, 0.5f);

            // Held at a limit, the tilt stays there.
            Run("key R 14");
            AssertNear(41f, Pitch, 1f);
            // T tilts the other way, from the +41 limit through 0 to −41, read as 319.
            Run("key T 14");
            AssertNear(319f, Pitch, 1f);
        }

        [Fact]
        public void TouchMovesByJoystickAndTurnsBySwipeWhileInputIsOn()
        {
            // Android gives touch controls instead of keys.
            StartHospital(RuntimePlatform.Android);
            // A diagonal push for 1 s moves 3 units along the diagonal, 3/√2 ≈ 2.12 on each of x
            // and z.
            Run("joystick 150 150 1");
            AssertNear(2.12f, Player.transform.position.x);
            AssertNear(2.12f, Player.transform.position.z);

            Run("swipe 10 0 0.5");
            Assert.InRange(Yaw, 20f, 180f);
            Run("swipe 0 10 0.5");
            // Reads the quaternion, not Euler angles; the negative x component is a negative turn
            // about the camera's x axis.
            Assert.InRange(Player.Camera.localRotation.x, -0.35f, -0.01f);

            Run("enter AutoSave1");
            // By 0.6 s after the checkpoint, touch input is off: the joystick is invisible, takes
            // no raycasts and moves nothing.
            Game.Wait(0.6f);
            var joystick = Obj("Joystick").GetComponent<Image>();
            Assert.False(joystick.raycastTarget);
            Assert.Equal(0f, joystick.color.a);
            Vector3 before = Player.transform.position;
            Run("joystick 150 0 1");
            Assert.Equal(before, Player.transform.position);
        }

        [Fact]
        public void DoorsOpenCloseUnlockAndSlam()
        {
            StartHospital();
            Run("goto SequenceDoor1");
            Printed();
            Run("click Interaction");
            // Sounds cleared the buffer, so each later Sounds call sees only the sounds since the
            // one before.
            Assert.Equal(new[] { "sound_door_opening" }, Sounds());
            Game.Wait(1.1f);
            Assert.Equal(SingleDoor.STATE.Opened, Door("SequenceDoor1").State);
            // The open door's pivot sits at local yaw 270, i.e. −90.
            AssertNear(270f, Obj("SequenceDoor1 pivot").transform.localRotation.eulerAngles.y, 1f);
            Run("click Interaction", "wait 1.1");
            Assert.Equal(SingleDoor.STATE.Closed, Door("SequenceDoor1").State);

            // A double door is read through its right pivot's state.
            var ward = Obj("WardDoubleDoor").GetComponent<DoubleDoor>();
            Run("goto WardDoubleDoor", "click Interaction", "wait 1.1");
            Assert.Equal(SingleDoor.STATE.Opened, ward.RightDoorPivot.State);
            Run("click Interaction", "wait 1.1");
            Assert.Equal(SingleDoor.STATE.Closed, ward.RightDoorPivot.State);

            Run("enter DoorUnlockTrigger");
            Assert.False(Door("MorgueDoor").IsLocked);

            Printed();
            Run("enter CloseDoorActionTrigger");
            // The slam plays the fast close and a claw sound at once, and the door is shut and
            // locked within 0.3 s.
            Assert.Equal(new[] { "sound_door_fastClose", "slayclaw_1" }, Sounds());
            Game.Wait(0.3f);
            Assert.Equal(SingleDoor.STATE.Closed, Door("SlamDoor").State);
            Assert.True(Door("SlamDoor").IsLocked);
        }

        [Fact]
        public void ALockedDoorTellsItsMessageAtMostOnceEveryTwoSeconds()
        {
            StartHospital();
            Run("goto StorageDoor");
            Printed();
            Run("click Interaction");
            // The first click plays the need-key sound and tells the locked message.
            Assert.Equal(new[] { "sound_door_needKey" }, Sounds());
            Assert.Equal(Localized("locked_default_door"), Message);
            // A second click 1.9 s later, inside the two seconds, stays silent.
            Run("wait 1.9", "click Interaction");
            Assert.Empty(Sounds());

            // The morgue door gives its own message id.
            Run("goto MorgueDoor", "click Interaction");
            Assert.Equal(new[] { "sound_door_needKey" }, Sounds());
            Assert.Equal(Localized("locked_morgue_door"), Message);
        }

        [Fact]
        public void TheKeyArmsCheckpointThreeRemindsAndUnlocksTheExit()
        {
            StartHospital();
            Run("goto Key");
            // Standing by the key offers the Interaction button.
            Assert.True(Active("Interaction"));
            Printed();
            Run("click Interaction", "wait 0.1");
            Assert.Equal(new[] { "sound_pickup" }, Sounds());
            Assert.Equal(Localized("exit_door_key_took"), Message);
            Assert.False(Active("Key"));
            // Taking the key arms AutoSave3.
            Assert.True(Obj("AutoSave3").GetComponent<AutoSaveTrigger>().IsWorks);

            Game.Wait(20f);
            Assert.Equal(Localized("have_key_go_to_exit_1"), Message);

            // The locked exit offers Unlock instead of Interaction.
            Run("goto wall_ark_1 (final door)");
            Assert.False(Active("Interaction"));
            Printed();
            Run("click Unlock", "wait 0.3");
            Assert.Equal(new[] { "sound_door_key_unlock" }, Sounds());
            // Once unlocked, Interaction opens the exit like any other door.
            Run("click Interaction");
            Assert.Equal(new[] { "sound_door_opening" }, Sounds());
        }

        [Fact]
        public void HudMessagesFadeInOrderAndANewCallReplacesTheWholeQueue()
        {
            StartHospital();
            var canvasGroup = Obj("Message").GetComponent<CanvasGroup>();
            // Shows the first message now and the second after it.
            Player.UICanvas.ShowMessages("first message", "second message");
            Game.Wait(0.3f);
            Assert.Equal("first message", Message);
            // At 0.3 s the first message is still fading in; at 1.3 s it is fully shown.
            Assert.InRange(canvasGroup.alpha, 0.6f, 0.8f);
            Game.Wait(1f);
            Assert.Equal(1f, canvasGroup.alpha);

            Game.Wait(2f);
            // The second message shows by 3.3 s.
            Assert.Equal("second message", Message);
            Game.Wait(1f);
            // The new call drops the second message's queue; "third message" shows by 6.7 s, and
            // by 7.4 s the HUD is empty and transparent.
            Player.UICanvas.ShowMessages("third message");
            Game.Wait(2.4f);
            Assert.Equal("third message", Message);
            Game.Wait(0.7f);
            Assert.Equal("", Message);
            Assert.Equal(0f, canvasGroup.alpha);
        }

        [Fact]
        public void PauseStopsTimeShowsAnAdAndReturnsOrGoesToTheMenu()
        {
            // Stored before boot so the pause panel comes up in Russian.
            PlayerPrefs.SetString("language", "Ru");
            StartHospital();
            Printed();
            Run("click Pause");
            // Pause stops time, turns the volume down to 0.1 and logs an interstitial ad.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0.1f, AudioListener.volume);
            Assert.Equal("Продолжить", Text("Back"));
            Assert.Equal("В меню", Text("ToMenu"));
            Assert.Contains("ad: interstitial", Printed());
            // The wait runs while time is stopped, and closead then removes the ad.
            Run("wait 1", "closead");
            Assert.Null(InterstitialAd.OnScreen);

            Run("click Back");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Active("PausePanel"));
            Run("click Pause");
            // The ad shows again on the next pause.
            Assert.NotNull(InterstitialAd.OnScreen);
            // Going to the menu restores time scale and volume.
            Run("click ToMenu", "wait 0.1");
            Assert.Equal("main-menu", SceneManager.activeScene);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void TheFpsCounterShowsTheFrameRate()
        {
            StartHospital();
            // Anchored at both ends, so the label is exactly "FPS: 49" or "FPS: 50".
            Assert.Matches(new Regex("^FPS: (49|50)$"), Text("FPSCounter"));
        }

        [Fact]
        public void FadeInBlackensTheScreenAndCallsBack()
        {
            StartHospital();
            bool called = false;
            Find<PlayerCamera>().FadeIn(() => called = true);
            // The fade is halfway (0.48 to 0.52) at 1 s; by 2.05 s it is opaque and the callback
            // has run.
            Game.Wait(1f);
            AssertNear(0.5f, Obj("FadeImage").GetComponent<Image>().color.a, 0.02f);
            Assert.False(called);
            Game.Wait(1.05f);
            Assert.Equal(1f, Obj("FadeImage").GetComponent<Image>().color.a);
            Assert.True(called);
        }
    }
}
