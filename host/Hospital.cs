/*
 * Assembles the hospital level and the player and monster prefabs in code. Small helpers create
 * objects with colliders on named layers, door leaves that swing on a pivot, drawers, animation
 * clips and meshes. The builders then set every field the game scripts read. BuildHospital lays
 * out four floors with triggers that switch floor renderers, places doors, triggers and monsters
 * floor by floor, and finally ties the checkpoints to what they unlock or destroy. Layer names
 * resolve only once Scenes.Register has given them numbers.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scene hospital and the prefabs "Player" and "Horror Monster". Floor f stands at
    /// height (f - 1) * 4; interactive objects sit at eye height, 1.6 above their floor.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Camera height above the feet. Doors, keys and drawers sit this far above their floor,
        /// and Game.GoTo lowers the player by it.
        /// </summary>
        public const float EyeHeight = 1.6f;

        static int Layer(string name) => LayerMask.NameToLayer(name);

        /// <summary>
        /// Adds one box collider of the given size, either solid or a trigger.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// A trigger box 2 by 2 by 2, centred on the position with no parent. For the hospital's
        /// triggers that position is at floor level.
        /// </summary>
        static GameObject Trigger(string name, Vector3 position, string layer = "Default")
        {
            var go = Obj(name, null, position);
            go.layer = Layer(layer);
            Box(go, new Vector3(2f, 2f, 2f), true);
            return go;
        }

        /// <summary>
        /// The pivot sits 0.6 left of the door object and the leaf 0.6 right of the pivot, so the
        /// leaf mesh stays at the door's origin while turning the pivot swings it about a point 0.6
        /// to its left. The events and an empty message list are created so none of these fields is
        /// null.
        /// </summary>
        static SingleDoor Leaf(string name, Transform parent, Vector3 localPosition, SingleDoor.INITIAL_STATE initial)
        {
            var go = Obj(name, parent, localPosition, typeof(AudioSource));
            var pivot = Obj(name + " pivot", go.transform, new Vector3(-0.6f, 0f, 0f));
            Obj(name + " leaf", pivot.transform, new Vector3(0.6f, 0f, 0f), typeof(MeshRenderer));
            var door = go.AddComponent<SingleDoor>();
            door.DoorPivot = pivot.transform;
            door.InitialState = initial;
            door.Direction = SingleDoor.DIRECTION.LEFT;
            door.LockedMessagesIDs = new string[0];
            door.Opened = new UnityEngine.Events.UnityEvent();
            door.Closed = new UnityEngine.Events.UnityEvent();
            return door;
        }

        /// <summary>
        /// A standalone solid door on the Door layer, 1.2 wide, 2.2 high and 0.2 deep. The params
        /// array replaces the message list, so a call with no IDs leaves it empty.
        /// </summary>
        static SingleDoor Door(string name, Vector3 position, bool locked = false,
            SingleDoor.INITIAL_STATE initial = SingleDoor.INITIAL_STATE.Closed, params string[] lockedMessagesIDs)
        {
            var door = Leaf(name, null, position, initial);
            door.gameObject.layer = Layer("Door");
            Box(door.gameObject, new Vector3(1.2f, 2.2f, 0.2f), false);
            door.IsLocked = locked;
            door.LockedMessagesIDs = lockedMessagesIDs;
            return door;
        }

        /// <summary>
        /// The opened position is 0.4 toward -z from the drawer. It equals the drawer's local
        /// position offset only because the drawer has no parent.
        /// </summary>
        static CommodeDoor Drawer(string name, Vector3 position, bool worksOnce)
        {
            var go = Obj(name, null, position);
            go.layer = Layer("CommodeDoor");
            Box(go, new Vector3(0.6f, 0.3f, 0.4f), false);
            var drawer = go.AddComponent<CommodeDoor>();
            drawer.WorksOnce = worksOnce;
            drawer.openedLocalPositionOfDoor = position + new Vector3(0f, 0f, -0.4f);
            return drawer;
        }

        /// <summary>
        /// Registers a clip under its own name, so the animation can be asked for it by that name.
        /// </summary>
        static AnimationClip Clip(Animation animation, string name, float length, WrapMode wrapMode)
        {
            var clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
            animation.AddClip(clip, name);
            return clip;
        }

        /// <summary>
        /// Gives the mesh a triangle list of the given length with every index zero: 6 entries make
        /// two triangles, 3 make one.
        /// </summary>
        static MeshRenderer Mesh(string name, Transform parent, Vector3 localPosition, int triangleIndices)
        {
            var go = Obj(name, parent, localPosition, typeof(MeshRenderer), typeof(MeshFilter));
            go.GetComponent<MeshFilter>().mesh.triangles = new int[triangleIndices];
            return go.GetComponent<MeshRenderer>();
        }

        static void BuildHospital()
        {
            new GameObject("EditorInitializer", typeof(EditorInitializer));
            new GameObject("AdmobController", typeof(AdmobController));

            // Floors and the triggers between them.
            var floors = new GameObject("FloorRenderersController");
            var floorsController = floors.AddComponent<FloorRenderersController>();
            // FloorRenderersData index f holds Floor f, and each floor's only renderer parent is
            // its own object.
            floorsController.FloorRenderersData = new FloorRenderersController.FloorRenderers[4];
            for (int f = 0; f <= 3; f++)
            {
                var floor = Obj("Floor" + f, null, new Vector3(0f, (f - 1) * 4f, 0f));
                Mesh("Floor" + f + "Mesh", floor.transform, Vector3.zero, 6);
                floorsController.FloorRenderersData[f] = new FloorRenderersController.FloorRenderers { RenderersParents = new[] { floor.transform } };
            }
            var floorTriggers = new FloorRenderersTrigger[6];
            // Each row holds a from-floor and a to-floor, covering every adjacent pair in both
            // directions. Trigger i sits at x = 10 + i at its from-floor's height, so
            // FloorTrigger3to2 is at (10, 8, 0) and disables floor 3 and enables floor 2.
            int[,] passages = { { 3, 2 }, { 2, 3 }, { 2, 1 }, { 1, 2 }, { 1, 0 }, { 0, 1 } };
            for (int i = 0; i < 6; i++)
            {
                int from = passages[i, 0], to = passages[i, 1];
                var trigger = Trigger($"FloorTrigger{from}to{to}", new Vector3(10f + i, (from - 1) * 4f, 0f), "FloorRenderersTrigger")
                    .AddComponent<FloorRenderersTrigger>();
                trigger.FloorToDisable = from;
                trigger.FloorToEnable = to;
                floorTriggers[i] = trigger;
            }
            floorsController.FloorTriggers = floorTriggers;

            // Third floor: the start, a slamming door, a locked store, a sequence, the axe.
            var newGamePoint = Obj("NewGamePoint", null, new Vector3(0f, 8f, 0f));
            // SlamDoor starts open, and the trigger 3 units in front of it holds it as the door to
            // close.
            var slamDoor = Door("SlamDoor", new Vector3(4f, 8f + EyeHeight, 6f), false, SingleDoor.INITIAL_STATE.Opened);
            var slamTrigger = Trigger("CloseDoorActionTrigger", new Vector3(4f, 8f, 3f));
            slamTrigger.AddComponent<CloseDoorActionTrigger>().DoorToClose = slamDoor;
            // Locked with no message IDs.
            Door("StorageDoor", new Vector3(-4f, 8f + EyeHeight, 6f), true);

            var sequence = Trigger("SequentActionTrigger", new Vector3(-10f, 8f, 0f)).AddComponent<SequentActionTrigger>();
            var sequenceDoor1 = Door("SequenceDoor1", new Vector3(-10f, 8f + EyeHeight, 6f));
            var sequenceDoor2 = Door("SequenceDoor2", new Vector3(-14f, 8f + EyeHeight, 6f));
            sequence.TimeBetweenActions = 1f;
            sequence.ActionsList = new System.Collections.Generic.List<UnityEngine.Events.UnityEvent>();
            // Each action gets its own event, in order: open the first door, open the second,
            // raise the screamer request, spaced 1 s apart. The foreach variable is new on every
            // pass, so each listener calls its own action.
            foreach (Action action in new Action[] { sequenceDoor1.Open, sequenceDoor2.Open, EventManager.RaiseScreamerOneShotRequest })
            {
                var step = new UnityEngine.Events.UnityEvent();
                step.AddListener(() => action());
                sequence.ActionsList.Add(step);
            }

            var axe = Obj("Axe", null, new Vector3(2f, 8f + EyeHeight, -12f), typeof(MeshRenderer));
            // The axe starts hidden. Both triggers share it and each refers to the other.
            axe.SetActive(false);
            var axeTrigger1 = Trigger("AxeTrigger1", new Vector3(0f, 8f, -10f)).AddComponent<AxeTrigger>();
            var axeTrigger2 = Trigger("AxeTrigger2", new Vector3(4f, 8f, -10f)).AddComponent<AxeTrigger>();
            axeTrigger1.Axe = axeTrigger2.Axe = axe;
            axeTrigger1.otherAxeTrigger = axeTrigger2.gameObject;
            axeTrigger2.otherAxeTrigger = axeTrigger1.gameObject;

            var physicsMaterials = new GameObject("PhysicsMaterials").AddComponent<PhysicsMaterials>();
            physicsMaterials.EnvironmentMaterial = new PhysicMaterial { name = "Environment" };
            // One trigger sets the physics materials and then enables prop renderers by distance.
            var optimizeTrigger = Trigger("SimpleActionTrigger", new Vector3(-20f, 8f, 0f));
            var props = Obj("Props", null, new Vector3(-20f, 8f, 0f));
            Mesh("PropNear", props.transform, new Vector3(0f, 0f, 5f), 6);
            Mesh("PropFar", props.transform, new Vector3(0f, 0f, 30f), 6);
            Mesh("PropFlat", props.transform, new Vector3(0f, 0f, 40f), 3);
            var optimizer = new GameObject("RenderOptimizer").AddComponent<RenderOptimizer>();
            optimizer.RenderersParent = props.transform;
            // The optimizer measures from this trigger, which coincides with Props, so the child
            // meshes lie 5, 30 and 40 units away.
            optimizer.Player = optimizeTrigger.transform;
            var simple = optimizeTrigger.AddComponent<SimpleActionTrigger>();
            simple.Action = new UnityEngine.Events.UnityEvent();
            simple.Action.AddListener(physicsMaterials.SetMaterials);
            simple.Action.AddListener(optimizer.EnableRenderersDependingOnDistance);

            // First floor: checkpoint 1, the morgue door, the monster's call triggers, the linear monster.
            var morgueDoor = Door("MorgueDoor", new Vector3(6f, EyeHeight, 6f), true, SingleDoor.INITIAL_STATE.Closed, "locked_morgue_door");
            // The morgue door is locked with the message ID locked_morgue_door, and this trigger
            // in front of it lists it for unlocking.
            var unlockTrigger = Trigger("DoorUnlockTrigger", new Vector3(6f, 0f, 3f)).AddComponent<DoorUnlockTrigger>();
            unlockTrigger.doorsToUnlock = new BaseDoor[] { morgueDoor };
            // The event is created now because checkpoint 2's Activate can only be attached near
            // the end, once the checkpoints exist.
            unlockTrigger.OnUnlock = new UnityEngine.Events.UnityEvent();

            var activation = Trigger("ActivationMonsterCallTrigger", new Vector3(-6f, 0f, 0f)).AddComponent<ActivationMonsterCallTrigger>();
            var callTriggers = Obj("MonsterCallTriggers", null, Vector3.zero);
            for (int i = 1; i <= 2; i++)
            {
                // Call triggers at (-10, 0, 0) and (-10, 0, -10) are moved under a container at
                // the origin. Each has two spawn points 8 units along z, one of them 4 units
                // further toward -x.
                var call = Trigger("MonsterCallTrigger" + i, new Vector3(-10f, 0f, -10f * (i - 1)));
                call.transform.parent = callTriggers.transform;
                call.AddComponent<MonsterCallTrigger>();
                Obj($"MonsterSpawnPoint{i}a", call.transform, new Vector3(0f, 0f, 8f));
                Obj($"MonsterSpawnPoint{i}b", call.transform, new Vector3(-4f, 0f, 8f));
            }
            activation.triggersContainer = callTriggers;
            var spawner = new GameObject("MonsterSpawner").AddComponent<MonsterSpawner>();
            // monsterHidePoint is a private field, so it is set by reflection. The hide point is
            // 16 units below the ground floor.
            SetField(spawner, "monsterHidePoint", Obj("MonsterHidePoint", null, new Vector3(0f, -20f, 0f)).transform);

            var linear = Obj("LinearMonster", null, new Vector3(20f, 0f, 20f), typeof(AudioSource), typeof(Animation));
            linear.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Sounds/monster-step");
            Clip(linear.GetComponent<Animation>(), "Walk", 1f, WrapMode.Loop);
            var linearMonster = linear.AddComponent<LinearMonster>();
            linearMonster.Transform = linear.transform;
            // Both triggers drive the same monster along the line from (10, 0, 10) to (20, 0, 10)
            // and list each other as relative triggers.
            var linearTriggers = new LinearMonsterTrigger[2];
            for (int i = 0; i < 2; i++)
            {
                linearTriggers[i] = Trigger("LinearMonsterTrigger" + (i + 1), new Vector3(15f, 0f, 4f * i), "LinearMonsterTrigger")
                    .AddComponent<LinearMonsterTrigger>();
                linearTriggers[i].LinearMonster = linearMonster;
                linearTriggers[i].StartPoint = new Vector3(10f, 0f, 10f);
                linearTriggers[i].TargetPoint = new Vector3(20f, 0f, 10f);
            }
            linearTriggers[0].RelativeTriggers = new[] { linearTriggers[1] };
            linearTriggers[1].RelativeTriggers = new[] { linearTriggers[0] };

            // Ground floor: the key and a double door.
            var key = Obj("Key", null, new Vector3(0f, -4f + EyeHeight, 10f));
            // The key is solid on the Key layer, which matches Player.KeyMask.
            key.layer = Layer("Key");
            Box(key, new Vector3(0.3f, 0.3f, 0.3f), false);
            var doubleDoor = Obj("WardDoubleDoor", null, new Vector3(6f, -4f + EyeHeight, 10f));
            doubleDoor.layer = Layer("Door");
            // One collider 2.4 wide covers both leaves, which are built with Leaf at ±0.6 and have
            // no colliders of their own.
            Box(doubleDoor, new Vector3(2.4f, 2.2f, 0.2f), false);
            var ward = doubleDoor.AddComponent<DoubleDoor>();
            ward.LeftDoorPivot = Leaf("WardDoorLeft", doubleDoor.transform, new Vector3(-0.6f, 0f, 0f), SingleDoor.INITIAL_STATE.Closed);
            ward.RightDoorPivot = Leaf("WardDoorRight", doubleDoor.transform, new Vector3(0.6f, 0f, 0f), SingleDoor.INITIAL_STATE.Closed);

            // Second floor: checkpoints 2 and 3, the exit, the final corridor and room.
            var exitDoor = Door("wall_ark_1 (final door)", new Vector3(-12f, 4f + EyeHeight, 12f), true);
            // The exit door starts locked and is tagged FinalDoor.
            exitDoor.gameObject.tag = "FinalDoor";
            // The corridor door and the final room door start open, and each is held by the
            // trigger 2 units beyond it.
            var corridorDoor = Door("CorridorDoor", new Vector3(8f, 4f + EyeHeight, 12f), false, SingleDoor.INITIAL_STATE.Opened);
            Trigger("FinalRoomCorridorTrigger", new Vector3(8f, 4f, 14f), "FinalRoomCorridor")
                .AddComponent<FinalRoomCorridorTrigger>().doorToCorridor = corridorDoor;
            var finalRoomDoor = Door("FinalRoomDoor", new Vector3(8f, 4f + EyeHeight, 20f), false, SingleDoor.INITIAL_STATE.Opened);
            Trigger("FinalRoomTrigger", new Vector3(8f, 4f, 22f)).AddComponent<FinalRoomTrigger>().FinalDoor = finalRoomDoor;
            // Drawer1 works repeatedly, while Drawer2 and FinalDrawer work once. Only FinalDrawer
            // carries FinalCommodeDoor.
            Drawer("Drawer1", new Vector3(6f, 4f + EyeHeight, 26f), false);
            Drawer("Drawer2", new Vector3(8f, 4f + EyeHeight, 26f), true);
            Drawer("FinalDrawer", new Vector3(10f, 4f + EyeHeight, 26f), true).gameObject.AddComponent<FinalCommodeDoor>();

            var cutScene = new GameObject("FinalCutScene").AddComponent<FinalCutScene>();
            cutScene.Door = Door("CutSceneDoor", new Vector3(14f, 4f + EyeHeight, 24f), true);
            var finalMonster = Obj("FinalMonster", null, new Vector3(16f, 4f, 24f), typeof(Animation));
            var scream = Clip(finalMonster.GetComponent<Animation>(), "Scream", 2f, WrapMode.Once);
            // Scream plays once, lasts 2 s and is the default clip. The body starts hidden, and
            // the look-at point is 1.8 above the monster's base.
            finalMonster.GetComponent<Animation>().clip = scream;
            cutScene.Monster = Obj("FinalMonsterBody", finalMonster.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            cutScene.Monster.enabled = false;
            cutScene.ObjectToLookAtFinal = Obj("FinalMonsterHead", finalMonster.transform, new Vector3(0f, 1.8f, 0f)).transform;

            // Checkpoints, and the data handler that spawns the player at the saved one.
            var autoSaves = new AutoSaveTrigger[3];
            // Checkpoint i + 1 stands at places[i]: checkpoint 1 at the first floor's origin,
            // checkpoints 2 and 3 on the second floor. Each spawn point is 2 units along z from
            // its trigger.
            Vector3[] places = { new Vector3(0f, 0f, 0f), new Vector3(0f, 4f, 0f), new Vector3(4f, 4f, 0f) };
            for (int i = 0; i < 3; i++)
            {
                var save = Trigger("AutoSave" + (i + 1), places[i]).AddComponent<AutoSaveTrigger>();
                save.Index = i + 1;
                save.TransformForPlayerSpawn = Obj($"AutoSave{i + 1}Spawn", save.transform, new Vector3(0f, 0f, 2f)).transform;
                // Empty arrays go in first, so a checkpoint with nothing to unlock or destroy
                // never holds null. The lines below then fill three of them.
                save.DoorsToUnlock = new BaseDoor[0];
                save.ObjectsToDestroy = new GameObject[0];
                autoSaves[i] = save;
            }
            // Checkpoint 1 removes the slam trigger. Checkpoint 2 unlocks the morgue door and
            // removes its unlock trigger. Checkpoint 3 removes the key.
            autoSaves[0].ObjectsToDestroy = new[] { slamTrigger };
            autoSaves[1].DoorsToUnlock = new BaseDoor[] { morgueDoor };
            autoSaves[1].ObjectsToDestroy = new[] { unlockTrigger.gameObject };
            autoSaves[2].ObjectsToDestroy = new[] { key };
            // Unlocking the morgue door through its trigger also activates checkpoint 2.
            unlockTrigger.OnUnlock.AddListener(autoSaves[1].Activate);

            new GameObject("RuntimeDataHandler").AddComponent<RuntimeDataHandler>().AutoSaveTriggers = autoSaves;
            // A new game spawns at NewGamePoint on the third floor.
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().newGameTransformToSpawn = newGamePoint.transform;
        }

        static GameObject BuildPlayer()
        {
            // The root carries the physics body and both input components. Its collider is 1.8
            // tall and raised 0.9, so its base sits at the root, which is the feet.
            var root = new GameObject("Player", typeof(Rigidbody), typeof(KeyboardInput), typeof(TouchScreenInput));
            root.layer = Layer("Player");
            Box(root, new Vector3(0.6f, 1.8f, 0.6f), false).center = new Vector3(0f, 0.9f, 0f);
            var player = root.AddComponent<Player>();
            var movement = root.AddComponent<PlayerMovement>();
            var audio = root.AddComponent<PlayerAudioSystem>();

            // The camera sits EyeHeight above the feet. Player and PlayerMovement share its
            // transform, and CameraShaking reads the movement component.
            var camera = Obj("Camera", root.transform, new Vector3(0f, EyeHeight, 0f), typeof(Camera));
            var playerCamera = camera.AddComponent<PlayerCamera>();
            camera.AddComponent<CameraShaking>().Movement = movement;
            player.Camera = movement.cameraTransform = camera.transform;
            // Each mask is one bit for a layer named in Register. Door is layer 9, so DoorMask is
            // 512, KeyMask 1024 and CommodeDoorMask 2048.
            player.DoorMask = 1 << Layer("Door");
            player.KeyMask = 1 << Layer("Key");
            player.CommodeDoorMask = 1 << Layer("CommodeDoor");
            movement.MovementSpeed = 3f;
            movement.HorizontalRotationSpeed = 40f;
            movement.CameraVerticalRotationSpeed = 20f;

            // Three child audio sources, of which only the ambient one loops.
            audio.AmbientSource = Add<AudioSource>("AmbientSource", root.transform, Vector3.zero);
            audio.AmbientSource.loop = true;
            audio.MonsterThemeSource = Add<AudioSource>("MonsterThemeSource", root.transform, Vector3.zero);
            audio.OneShotesSource = Add<AudioSource>("OneShotesSource", root.transform, Vector3.zero);
            audio.BehindPlayerSoundsFrequency = new Vector2(20f, 40f);
            audio.DistancePlayBehindPlayerSounds = 2f;

            var canvas = Panel("UICanvas", root.transform, true).AddComponent<UICanvas>();
            Transform ui = canvas.transform;
            player.UICanvas = canvas;
            // The fade image is opaque black. The Unlock and Interaction buttons get no listener
            // here.
            playerCamera.FadeImage = Picture("FadeImage", ui).Also(i => i.color = new Color(0f, 0f, 0f, 1f));
            canvas.Unlock = Button("Unlock", ui);
            canvas.Interaction = Button("Interaction", ui);
            canvas.PauseButton = Button("Pause", ui, 0f, player.Pause);
            canvas.AutoSaveTransform = Picture("AutoSaveIcon", ui).rectTransform;
            canvas.AutoSaveText = Label("AutoSaveText", ui);
            canvas.Message = Label("Message", ui, typeof(CanvasGroup));

            // The death and pause panels start inactive. Both have a ToMenu button, so Game.Click
            // reaches whichever of them is found among active objects.
            canvas.DeathPanel = Panel("DeathPanel", ui, false);
            canvas.RestartButtonText = Button("Restart", canvas.DeathPanel.transform, 0f, player.RestartGame).GetComponentInChildren<Text>();
            canvas.MenuButtonText = Button("ToMenu", canvas.DeathPanel.transform, -100f, player.ToMenu).GetComponentInChildren<Text>();
            canvas.PausePanel = Panel("PausePanel", ui, false);
            canvas.BackButtonText = Button("Back", canvas.PausePanel.transform, 0f, player.Unpause).GetComponentInChildren<Text>();
            canvas.ToMenuButtonText = Button("ToMenu", canvas.PausePanel.transform, -100f, player.ToMenu).GetComponentInChildren<Text>();
            canvas.damageSplashes = new Image[4];
            // The four blood splashes and the black cover start hidden.
            for (int i = 0; i < 4; i++) canvas.damageSplashes[i] = Picture("BloodSplash" + (i + 1), ui, false);
            canvas.BlackImage = Picture("BlackImage", ui, false).Also(i => i.color = new Color(0f, 0f, 0f, 1f)).gameObject;

            var joystickImage = Picture("Joystick", ui);
            // The joystick sits at local (250, 250), 300 units across, with a pad image as its
            // child. TouchScreenInput is handed the same joystick.
            joystickImage.rectTransform.localPosition = new Vector3(250f, 250f, 0f);
            joystickImage.rectTransform.sizeDelta = new Vector2(300f, 300f);
            var joystick = joystickImage.gameObject.AddComponent<VirtualJoystick>();
            joystick.joystickImage = Picture("JoystickPad", joystickImage.transform);
            root.GetComponent<TouchScreenInput>().joystick = joystick;
            Label("FPSCounter", ui).gameObject.AddComponent<FPSCounter>();
            return root;
        }

        static GameObject BuildMonster()
        {
            // Monster prefab: a NavMeshAgent at speed 2 and four looping clips. Attack lasts 2 s
            // and the rest 1 s.
            var root = new GameObject("Horror Monster", typeof(NavMeshAgent), typeof(Animation), typeof(AudioSource));
            root.GetComponent<NavMeshAgent>().speed = 2f;
            var animation = root.GetComponent<Animation>();
            Clip(animation, "Stand_NO_MOVE", 1f, WrapMode.Loop);
            Clip(animation, "Idle", 1f, WrapMode.Loop);
            Clip(animation, "Walk", 1f, WrapMode.Loop);
            Clip(animation, "Attack", 2f, WrapMode.Loop);
            // Two trigger zones centred on the root: a vision zone 10 by 3 by 10 and a damage zone
            // 2 by 3 by 2.
            Box(Obj("VisionZone", root.transform, Vector3.zero, typeof(MonsterVisionZone)), new Vector3(10f, 3f, 10f), true);
            Box(Obj("DamageZone", root.transform, Vector3.zero, typeof(PlayerDamageZone)), new Vector3(2f, 3f, 2f), true);
            root.AddComponent<Monster>().timeToDisable = 5f;
            return root;
        }
    }
}
