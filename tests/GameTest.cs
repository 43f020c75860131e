/*
 * Base class for the game's xunit tests. The constructor points the save folder, UI culture,
 * console and Game.Out at per-test values, and Dispose puts them back. Helpers boot the menu or
 * the hospital level, feed host commands, and read back printed lines, sound names and object
 * state by name. All of these are process-wide, so the assembly runs its tests one at a time.
 * Captured output is checked for the word Exception both when it is read and when the test ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the game through the host with a fresh save folder; an exception that the engine
    /// logged fails the test.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        /// <summary>
        /// A new GUID folder for each instance; xunit builds one instance per test, so a test sees
        /// no save file unless it writes one.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Application.persistentDataPath = DataPath;
            // Fixes the culture that the menu takes its language from when none is stored;
            // MenuTests switches it to uk-UA and gets the Russian texts.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Console.SetOut(output);
            // The host's output goes to the same buffer, so Printed and Sounds see both.
            Game.Out = output;
        }

        public void Dispose()
        {
            // Time, Console.Out and Game.Out outlive the test, so each is put back before the next
            // test starts.
            Time.Reset();
            Console.SetOut(console);
            Game.Out = console;
            Directory.Delete(DataPath, true);
            // Checked last, so the folder is removed and the console restored even when this
            // assertion fails.
            Assert.DoesNotContain("Exception", output.ToString());
        }

        protected string SavePath => Path.Combine(Application.persistentDataPath, "saveddata.data");

        protected void Save(int index, bool finished = false)
        {
            // Braces are doubled for the interpolated string; Save(2) writes
            // {"autoSaveIndex":2,"isGameFinished":false}.
            File.WriteAllText(SavePath, $"{{\"autoSaveIndex\":{index},\"isGameFinished\":{(finished ? "true" : "false")}}}");
        }

        /// <summary>Boots the game and waits for the menu.</summary>
        protected void StartMenu()
        {
            Game.Start();
            Game.Wait(0.1f);
        }

        /// <summary>Starts the level as Continue or New game reaches it, and waits for the HUD's first message.</summary>
        protected void StartHospital(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
        {
            Game.Start("hospital", platform);
            // In ANewGameSpawnsOnTheThirdFloorAndFadesIn the message is still empty at 1.95 s and
            // shown at 2.25 s, so 2.1 s lands after it appears.
            Game.Wait(2.1f);
        }

        protected static void Run(params string[] commands)
        {
            foreach (var command in commands) Game.Run(command);
        }

        /// <summary>Everything printed since the last call.</summary>
        protected string Printed()
        {
            string text = output.ToString();
            // Emptied so the next call, and Sounds, see only what was printed after this one.
            output.GetStringBuilder().Clear();
            Assert.DoesNotContain("Exception", text);
            return text;
        }

        /// <summary>
        /// Goes through Printed, so it also clears the buffer; "sound: footstep" gives "footstep".
        /// </summary>
        protected string[] Sounds() => Printed().Split('\n').Where(l => l.StartsWith("sound: ")).Select(l => l.Substring(7).Trim()).ToArray();

        protected static GameObject Obj(string name) => GameObject.Find(name);

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static string Text(string name) => Obj(name).GetComponentInChildren<Text>().text;

        protected static string Localized(string id) => LocalizatonManager.Instance.LocalizedTexts[id];

        protected static string Message => Obj("Message").GetComponent<Text>().text;

        /// <summary>
        /// An object counts as active when GameObject.Find returns it.
        /// </summary>
        protected static bool Active(string name) => Obj(name) != null;

        protected static Player Player => Find<Player>();

        protected static void AssertNear(float expected, float actual, float tolerance = 0.05f)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }
    }
}
