/*
 * Drives the game from text commands. The static constructor registers the scenes and turns scene
 * loads, sounds, interstitial ads and quitting into lines on Out. Start resets time and builds a
 * scene. Run parses each line into a call that holds keys or touches, sends trigger messages,
 * moves the player or prints the screen. Every timed action advances the game through Wait or
 * Time.Step in frames of FrameTime. Ended is set by the quitting event or the quit command, and it
 * stops both the waiting loop and the command loop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the engine's part: starts a scene, steps frames of 0.02 s and passes the player's
    /// typed commands in. What happens is written to Out.
    /// </summary>
    public static class Game
    {
        public const float FrameTime = 0.02f;

        /// <summary>
        /// The event handlers read this field each time they fire, not when they are attached, so
        /// assigning a new writer sends all later output there.
        /// </summary>
        public static TextWriter Out = Console.Out;
        public static bool Ended { get; private set; }

        /// <summary>
        /// Runs once before Game is first used, so the scene builders are registered before Start
        /// asks for a scene.
        /// </summary>
        static Game()
        {
            Scenes.Register();
            SceneManager.sceneLoaded += scene => Out.WriteLine($"scene: {scene}");
            AudioSource.SoundStarted += (clip, position) => Out.WriteLine($"sound: {clip}");
            InterstitialAd.Shown += ad => Out.WriteLine($"ad: interstitial {ad.UnitId} on screen");
            Application.quitting += () => Ended = true;
        }

        /// <summary>Starts the game afresh at a scene on a platform.</summary>
        public static void Start(string scene = "boot", RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
        {
            // An ad left open from the previous run is closed before time is reset and the scene
            // is rebuilt.
            InterstitialAd.OnScreen?.Close();
            Time.Reset();
            Ended = false;
            // The platform is set before the scene is built, so anything that reads it while
            // building sees the new value.
            Application.platform = platform;
            SceneManager.Build(scene);
        }

        public static void Wait(float seconds)
        {
            // Rounds to whole frames: 1 s gives 50 steps and 0.3 s gives 15. A quit during the
            // wait skips the remaining steps.
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Ended; i++) Time.Step(FrameTime);
        }

        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException($"no active object {name}");

        /// <summary>Runs one command line; false once the game has ended.</summary>
        public static bool Run(string line)
        {
            // Runs of spaces count as one separator. A blank line does nothing and only reports
            // whether the game still runs.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return !Ended;
            try
            {
                // A missing argument raises IndexOutOfRangeException and a malformed number raises
                // FormatException. Both are caught below and reported, so the command loop keeps
                // going.
                switch (words[0])
                {
                    case "wait": Wait(Number(words[1])); break;
                    case "click": Click(words[1]); break;
                    case "key": Keys(words[1], Number(words[2])); break;
                    case "joystick": Joystick(Number(words[1]), Number(words[2]), Number(words[3])); break;
                    case "swipe": Swipe(Number(words[1]), Number(words[2]), Number(words[3])); break;
                    // For enter, exit and goto, the name is the rest of the line rejoined with
                    // single spaces, so an object such as "wall_ark_1 (final door)" can be named.
                    case "enter": Touch(string.Join(" ", words.Skip(1)), "OnTriggerEnter"); break;
                    case "exit": Touch(string.Join(" ", words.Skip(1)), "OnTriggerExit"); break;
                    case "goto": GoTo(string.Join(" ", words.Skip(1))); break;
                    case "closead": InterstitialAd.OnScreen?.Close(); break;
                    case "show": Out.Write(Show()); break;
                    case "quit": Ended = true; break;
                    default: Out.WriteLine($"unknown command: {words[0]}"); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                // Only these three kinds, which come from bad input, are reported here. Any other
                // exception propagates to the caller.
                Out.WriteLine($"cannot {line.Trim()}: {e.Message}");
            }
            return !Ended;
        }

        static void Click(string name)
        {
            // Takes the first active Button with exactly this name, so when two active buttons
            // share a name only one can be reached.
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name)
                ?? throw new ArgumentException($"no active button {name}");
            // Exceptions thrown by the click listeners are logged rather than passed up, so a
            // failing handler does not end the command loop.
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError($"Exception in the click of {name}: {e}");
            }
        }

        static void Keys(string names, float seconds)
        {
            // Every name is parsed, ignoring case, before any key goes down, so one unknown name
            // presses none of them. All keys are held together for the wait and then released.
            var keys = names.Split(',').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
            foreach (var key in keys) Input.SetKey(key, true);
            Wait(seconds);
            foreach (var key in keys) Input.SetKey(key, false);
        }

        static void Joystick(float x, float y, float seconds)
        {
            var joystick = UnityEngine.Object.FindObjectOfType<VirtualJoystick>() ?? throw new ArgumentException("no joystick");
            // A joystick whose image ignores raycasts refuses the command, since a real touch
            // would not reach it.
            if (!joystick.GetComponent<Image>().raycastTarget) throw new ArgumentException("the joystick takes no touches now");
            Vector3 centre = joystick.transform.position;
            // The press point is the joystick's centre offset by x and y. The same event object is
            // used for the press and, after the wait, for the release.
            var press = new PointerEventData { position = new Vector2(centre.x + x, centre.y + y) };
            joystick.OnPointerDown(press);
            Wait(seconds);
            joystick.OnPointerUp(press);
        }

        static void Swipe(float dx, float dy, float seconds)
        {
            // The finger starts at three quarters of the screen width and half its height.
            var touch = new UnityEngine.Touch { position = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f), phase = TouchPhase.Began };
            // At least one frame, and the loop takes frames + 1 steps. For 0.06 s, frames is 3 and
            // the touch goes Began, Moved, Moved, Ended, ending 3 × (dx, dy) from where it
            // started. The Began touch carries no delta.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i <= frames; i++)
            {
                Input.SetTouches(touch);
                Time.Step(FrameTime);
                touch.deltaPosition = new Vector2(dx, dy);
                touch.position += touch.deltaPosition;
                touch.phase = i + 1 < frames ? TouchPhase.Moved : TouchPhase.Ended;
            }
            // Clearing the touches after the Ended frame lifts the finger.
            Input.SetTouches();
        }

        static Player ThePlayer() => UnityEngine.Object.FindObjectOfType<Player>() ?? throw new ArgumentException("no player");

        /// <summary>The player's collider and the trigger's tell each other, as the physics engine does.</summary>
        static void Touch(string name, string message)
        {
            // The trigger receives the player's collider first, then the player receives the
            // trigger's. Objects without a matching method are skipped without error.
            var trigger = Find(name);
            var player = ThePlayer();
            trigger.SendMessage(message, player.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
            player.gameObject.SendMessage(message, trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Comes up from 3 units away, so that what the player aimed at before is let go, and stands
        /// 1.5 units in front of the object (along its forward axis, on the player's side), facing it.
        /// </summary>
        static void GoTo(string name)
        {
            Transform target = Find(name).transform;
            var player = ThePlayer();
            // Only the horizontal part of the target's forward axis is kept, so the approach stays
            // level.
            Vector3 away = target.forward;
            away.y = 0f;
            away = away.normalized;
            // The direction flips when the player is on the far side of the forward axis. Example:
            // a target at (6, 1.6, 6) facing (0, 0, -1) with the player at the origin gives a dot
            // of 6, so no flip. The stands are then (6, 0, 3) and (6, 0, 4.5), facing +z.
            if (Vector3.Dot(away, player.transform.position - target.position) < 0f) away = -away;
            player.transform.rotation = Quaternion.LookRotation(-away);
            // Pitch is reset so the camera looks straight ahead.
            player.Camera.localRotation = Quaternion.identity;
            foreach (float distance in new[] { 3f, 1.5f })
            {
                Vector3 stand = target.position + away * distance;
                // The feet go EyeHeight below the target, which puts the camera, EyeHeight above
                // the feet, level with the target.
                player.transform.position = new Vector3(stand.x, target.position.y - Scenes.EyeHeight, stand.z);
                // Each stand lasts 0.3 s, 15 frames, before the next one.
                Wait(0.3f);
            }
        }

        /// <summary>
        /// Maps 0..360 degrees onto -180..180, so 350 prints as -10. Adding 0 turns a negative zero
        /// into zero, so it never prints as -0.0.
        /// </summary>
        static float Angle(float degrees) => degrees > 180f ? degrees - 360f : degrees + 0f;

        /// <summary>The screen: scene, active buttons, texts, images, sounds playing and the player.</summary>
        public static string Show()
        {
            var screen = new StringWriter();
            screen.WriteLine($"scene: {SceneManager.activeScene}");
            // Only objects returned by FindObjectsOfType are listed, so buttons on inactive panels
            // are left out.
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name);
            screen.WriteLine($"buttons: {string.Join(", ", buttons)}");
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            {
                Transform parent = text.transform.parent;
                // Text inside a button is labelled with the button's name, so a caption shows
                // under its button.
                string label = parent != null && parent.GetComponent<Button>() != null ? parent.name : text.name;
                screen.WriteLine($"text {label}: {text.text.Replace("\n", " / ")}");
            }
            // Images are listed only while enabled and partly filled, for example a loading bar
            // below 1.
            foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.fillAmount < 1f))
            {
                screen.WriteLine($"image {image.name}: fill {image.fillAmount:F2}");
            }
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            {
                // Invariant formatting keeps a dot as the decimal separator whatever the current
                // culture.
                screen.WriteLine(FormattableString.Invariant($"playing {source.name}: {source.clip.name} volume {source.volume:F2}"));
            }
            if (UnityEngine.Object.FindObjectOfType<Player>() is Player player)
            {
                Vector3 p = player.transform.position;
                screen.WriteLine(FormattableString.Invariant(
                    $"player: position ({p.x:F2}, {p.y:F2}, {p.z:F2}) yaw {Angle(player.transform.eulerAngles.y):F1} pitch {Angle(player.Camera.localRotation.eulerAngles.x):F1} health {player.healthPoints}"));
            }
            return screen.ToString();
        }
    }
}
