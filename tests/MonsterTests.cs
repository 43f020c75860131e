/*
 * Covers the monsters and scripted events of the hospital level. These include the hunting
 * monster's call, chase, hiding and attacks, the linear monster's path, the action triggers, the
 * axe, the final corridor and room, the drawers and final note, and a voice behind the player.
 * Most tests start the level, drive it by host commands and check positions, health, active
 * objects and sounds. Heard listens on AudioSource.SoundStarted to record each clip with where it
 * plays, for checks on position and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MonsterTests : GameTest
    {
        /// <summary>
        /// Found by type, so it is null once the final corridor removes the monster.
        /// </summary>
        static Monster Monster => Find<Monster>();

        void CallMonster()
        {
            StartHospital();
            // The activation trigger arms call trigger 1, which then brings the monster out.
            Run("enter ActivationMonsterCallTrigger", "enter MonsterCallTrigger1");
        }

        /// <summary>Each sound that starts while the action runs, with where it sounds.</summary>
        static List<(string clip, Vector3 position)> Heard(Action action)
        {
            // Records clips in the order they start.
            var heard = new List<(string, Vector3)>();
            Action<string, Vector3> listen = (clip, position) => heard.Add((clip, position));
            AudioSource.SoundStarted += listen;
            try
            {
                action();
            }
            finally
            {
                // Unhooked in finally, so the static event keeps no listener after a failing
                // action.
                AudioSource.SoundStarted -= listen;
            }
            return heard;
        }

        [Fact]
        public void ACallTriggerWorksOnceArmedAndTheMonsterHunts()
        {
            StartHospital();
            // Without the activation trigger, call trigger 1 does nothing.
            Run("goto SequenceDoor1", "click Interaction", "wait 1.1", "enter MonsterCallTrigger1");
            Assert.False(MonsterSpawner.IsMonsterEnabled());

            Printed();
            Run("enter ActivationMonsterCallTrigger", "enter MonsterCallTrigger1");
            Assert.True(MonsterSpawner.IsMonsterEnabled());
            // The monster appears at one of two spots, x −10 or −14.
            Assert.Contains(Monster.transform.position.x, new[] { -10f, -14f });
            Assert.Equal(new[] { "monster_intro", "woman_laught_1" }, Sounds());
            Game.Wait(1.3f);
            Assert.Contains("playing MonsterThemeSource: monster_track", Game.Show());
            Assert.Contains("monster-step", Sounds());
            float distance = (Monster.transform.position - Player.transform.position).magnitude;
            Game.Wait(1f);
            // In 1 s the monster closes 2 units on the player.
            AssertNear(distance - 2f, (Monster.transform.position - Player.transform.position).magnitude);

            // While it hunts, these clicks and triggers leave SequenceDoor1 open and
            // LinearMonsterTrigger1 in place, and play nothing but steps.
            Run("click Interaction", "wait 1.1", "enter LinearMonsterTrigger1", "enter MonsterCallTrigger2");
            Assert.Equal(SingleDoor.STATE.Opened, Obj("SequenceDoor1").GetComponent<SingleDoor>().State);
            Assert.True(Active("LinearMonsterTrigger1"));
            Assert.DoesNotContain(Sounds(), s => s != "monster-step");
        }

        [Fact]
        public void TheMonsterHidesOnlyAfterStayingOutOfSight()
        {
            CallMonster();
            // 3 s out of sight, then back in view, does not hide it; 4 s in view does not either.
            Run("exit VisionZone", "wait 3", "enter VisionZone", "wait 4");
            Assert.True(MonsterSpawner.IsMonsterEnabled());

            Printed();
            // Still out at 4.9 s out of sight, gone by 5.1 s.
            Run("exit VisionZone", "wait 4.9");
            Assert.True(MonsterSpawner.IsMonsterEnabled());
            Game.Wait(0.2f);
            Assert.False(MonsterSpawner.IsMonsterEnabled());
            // Hidden, it is parked at (0, −20, 0) and the ambient track returns.
            Assert.Equal(new Vector3(0f, -20f, 0f), Monster.transform.position);
            Assert.Contains("ambient_02", Sounds());
            Assert.Contains("playing AmbientSource: ambient_02", Game.Show());

            // Call trigger 2 brings it back, with the monster theme at volume 0.85.
            Run("wait 1", "enter MonsterCallTrigger2", "wait 3");
            Assert.Contains("playing MonsterThemeSource: monster_track volume 0.85", Game.Show());
        }

        [Fact]
        public void AttacksHitTheHealthComesBackAndAtZeroThePlayerDies()
        {
            // Checkpoint 1 is where the restart below spawns the player.
            Save(1);
            CallMonster();
            Printed();
            Run("enter DamageZone", "wait 1.1");
            // Still full at 1.1 s in the zone; the hit lands by 1.3 s.
            Assert.Equal(5, Player.healthPoints);
            Game.Wait(0.2f);
            Assert.Equal(4, Player.healthPoints);
            Assert.Contains("monster_hit_1", Sounds());
            Assert.True(Active("BloodSplash1"));

            Game.Wait(5f);
            // Down to 3 by 6.3 s; half a second later the first splash is fading and the second is
            // fully shown.
            Assert.Equal(3, Player.healthPoints);
            Game.Wait(0.5f);
            Assert.InRange(Obj("BloodSplash1").GetComponent<Image>().color.a, 0.3f, 0.7f);
            Assert.Equal(1f, Obj("BloodSplash2").GetComponent<Image>().color.a);

            Game.Wait(7f);
            // At zero the death screen offers Restart and menu, movement stops and the monster
            // stands still.
            Assert.Equal(0, Player.healthPoints);
            Assert.Equal(Localized("restart"), Text("Restart"));
            Assert.Equal(Localized("to_menu"), Text("ToMenu"));
            Assert.Contains("death", Sounds());
            Assert.False(Player.GetComponent<PlayerMovement>().enabled);
            Assert.Equal("Stand_NO_MOVE", Monster.GetComponent<Animation>().playing.name);

            Run("click Restart", "wait 0.1");
            // Restart respawns at checkpoint 1's (0, 0, 2) with health back at 5.
            Assert.Equal(new Vector3(0f, 0f, 2f), Player.transform.position);
            Assert.Equal(5, Player.healthPoints);
        }

        [Fact]
        public void TheLinearMonsterWalksItsPathOnceThenParks()
        {
            StartHospital();
            var heard = Heard(() => Run("enter LinearMonsterTrigger2"));
            Assert.Equal(new[] { "slayclaw_1", "dark_whispers" }, heard.Select(h => h.clip));
            // The whisper plays at (15, 0, 10).
            Assert.Equal(new Vector3(15f, 0f, 10f), heard[1].position);

            heard = Heard(() => Game.Wait(5f));
            Assert.False(Active("LinearMonsterTrigger1") || Active("LinearMonsterTrigger2"));
            // Within 5 s both linear triggers are gone and the monster is near x 15, after four
            // steps.
            AssertNear(15f, Obj("LinearMonster").transform.position.x, 0.1f);
            Assert.Equal(4, heard.Count(h => h.clip == "monster-step"));
            Game.Wait(5f);
            // After 10 s it is parked at (20, 0, 20).
            Assert.Equal(new Vector3(20f, 0f, 20f), Obj("LinearMonster").transform.position);
        }

        [Fact]
        public void ActionTriggersRunTheirActionsOnceAndInOrder()
        {
            StartHospital();
            Run("enter SimpleActionTrigger");
            var material = Find<PhysicsMaterials>().EnvironmentMaterial;
            // The trigger's actions set every collider's material, enable PropNear and PropFlat
            // and disable PropFar.
            Assert.All(UnityEngine.Object.FindObjectsOfType<Collider>(), c => Assert.Same(material, c.sharedMaterial));
            Assert.True(Obj("PropNear").GetComponent<MeshRenderer>().enabled);
            Assert.False(Obj("PropFar").GetComponent<MeshRenderer>().enabled);
            Assert.True(Obj("PropFlat").GetComponent<MeshRenderer>().enabled);
            // PropFar is re-enabled by hand; entering again leaves it on, so the actions ran once.
            Obj("PropFar").GetComponent<MeshRenderer>().enabled = true;
            Run("enter SimpleActionTrigger");
            Assert.True(Obj("PropFar").GetComponent<MeshRenderer>().enabled);

            Printed();
            Run("enter SequentActionTrigger");
            // The first action plays at once, none plays at 0.9 s, the second by 1.1 s and the
            // third by 2.1 s.
            Assert.Equal(new[] { "sound_door_opening" }, Sounds());
            Run("wait 0.9");
            Assert.Empty(Sounds());
            Run("wait 0.2");
            Assert.Equal(new[] { "sound_door_opening" }, Sounds());
            Run("wait 1");
            Assert.Equal(new[] { "slayclaw_1" }, Sounds());
        }

        [Fact]
        public void TheAxeFallsOnlyWhileThePlayerFacesItsYawWindow()
        {
            StartHospital();
            Run("enter AxeTrigger1");
            // Facing the start yaw, the axe does not fall.
            Assert.False(Active("Axe"));

            // The yaw starts at 0; Q for 1 s turns −80, to 280.
            Run("key Q 1");
            AssertNear(280f, Player.transform.eulerAngles.y, 0.5f);
            Printed();
            // The same trigger works now, so the failed entry did not use it up.
            Run("enter AxeTrigger1", "wait 0.1");
            Assert.True(Active("Axe"));
            Assert.False(Active("AxeTrigger2"));
            Assert.Empty(Sounds());
            // Falling, the axe's sound comes between 0.1 s and 0.52 s after entering.
            Game.Wait(0.42f);
            Assert.Equal(new[] { "slayclaw_1" }, Sounds());
        }

        [Fact]
        public void TheFinalCorridorShutsBehindAndTheFinalRoomTurnsThePlayer()
        {
            // Checkpoint 3 holds the key, so the exit reminder would otherwise come.
            Save(3);
            StartHospital();
            Printed();
            Run("enter FinalRoomCorridorTrigger", "wait 0.1");
            Assert.Equal(new[] { "sound_door_closing", "final_theme" }, Sounds());
            // The corridor door shuts and can't be used, and the monster and its spawner are
            // removed.
            Assert.False(Obj("CorridorDoor").GetComponent<SingleDoor>().isInteractable);
            Assert.Equal(Localized("final_corridor"), Message);
            Assert.Null(Find<Monster>());
            Assert.Null(Find<MonsterSpawner>());
            Game.Wait(20f);
            // The exit reminder stays away after the corridor.
            Assert.NotEqual(Localized("have_key_go_to_exit_1"), Message);

            Run("enter FinalRoomTrigger", "wait 1.5");
            Assert.True(Obj("FinalRoomDoor").GetComponent<SingleDoor>().IsLocked);
            // Within 1.5 s the final room locks its door and turns the player to yaw 90.
            AssertNear(90f, Player.transform.eulerAngles.y, 1f);
            Assert.Equal(Localized("final_door_closed"), Message);
            Run("goto Drawer1");
            Assert.True(Active("Interaction"));
        }

        [Fact]
        public void DrawersSlideAndTheFinalNoteStartsTheEnd()
        {
            StartHospital();
            // No save is needed; the room's trigger is entered directly.
            Run("enter FinalRoomTrigger", "wait 1.5", "goto Drawer1");
            Printed();
            Run("click Interaction", "wait 1.5", "click Interaction", "wait 1.5");
            Assert.Equal(new[] { "commode-door-open", "commode-door-close" }, Sounds());
            // After opening and closing, Drawer1 stands at z 26.
            AssertNear(26f, Obj("Drawer1").transform.position.z);

            Run("goto Drawer2", "click Interaction", "wait 1.5");
            // Once Drawer2 is open, no Interaction button is offered.
            Assert.False(Active("Interaction"));

            Run("goto FinalDrawer", "click Interaction", "wait 1.5");
            // The note stops movement, hides Pause and starts a heartbeat.
            Assert.Equal(Localized("final_note_found"), Message);
            Assert.False(Active("Pause"));
            Assert.False(Player.GetComponent<PlayerMovement>().enabled);
            Assert.Contains("heartbeat", Sounds());

            Game.Wait(2.5f);
            // By 2.5 s the monster's body shows and the door and final sounds play.
            Assert.True(Obj("FinalMonsterBody").GetComponent<MeshRenderer>().enabled);
            Assert.Equal(new[] { "sound_door_opening", "final_sound" }, Sounds().Where(s => s != "heartbeat"));
            Game.Wait(0.5f);
            // By 3 s the screen is black and the game is marked finished.
            Assert.True(Active("BlackImage"));
            Assert.True(SaveLoadManager.Instance.savedData.isGameFinished);
            Game.Wait(2f);
            // By 5 s the menu has loaded and begins the ending slides, as MenuTests checks.
            Assert.Equal("main-menu", SceneManager.activeScene);
            Assert.Contains("end_slideshow_theme", Sounds());
        }

        [Fact]
        public void AVoiceSoundsBehindThePlayerOnceInEachRangeUntilTheFinalCorridor()
        {
            StartHospital();
            var heard = Heard(() => Game.Wait(17.8f));
            // The level starts 2.1 s in, so no voice comes in the first 19.9 s.
            Assert.DoesNotContain(heard, h => h.clip == "voice_back_1");
            heard = Heard(() => Game.Wait(20f));
            var voices = heard.Where(h => h.clip == "voice_back_1").ToList();
            Assert.InRange(voices.Count, 1, 2);
            // The first voice plays 2 behind the spawn at (0, 8, 0): yaw 0 faces +z, so behind is
            // z −2.
            Assert.Equal(new Vector3(0f, 8f, -2f), voices[0].position);

            Run("enter FinalRoomCorridorTrigger");
            // After the final corridor no voice comes in 41 s.
            heard = Heard(() => Game.Wait(41f));
            Assert.DoesNotContain(heard, h => h.clip == "voice_back_1");
        }
    }
}
