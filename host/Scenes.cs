/*
 * Registers the scene and prefab builders and the layer names, and builds the boot and main-menu
 * scenes with small helpers shared with the hospital builders. The helpers create named objects
 * under a parent with their components, UI panels with a RectTransform, labels, images, and
 * buttons wired to an action. They can also set private fields by reflection. BuildMainMenu
 * creates panels that mostly start inactive and cross-links the menu, settings, credits and
 * loading controller, with most buttons playing one shared click sound.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scenes boot and main-menu as the engine would load them: every field that the
    /// scripts read is set and every button wired.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("boot", BuildBoot);
            SceneManager.Register("main-menu", BuildMainMenu);
            SceneManager.Register("hospital", BuildHospital);
            Resources.RegisterPrefab("Player", BuildPlayer);
            Resources.RegisterPrefab("Horror Monster", BuildMonster);
            // Layers are numbered from 8 in array order: Player 8, Door 9, Key 10, CommodeDoor 11,
            // up to FinalRoomCorridor at 14. BuildPlayer's masks depend on this order.
            string[] layers = { "Player", "Door", "Key", "CommodeDoor", "FloorRenderersTrigger", "LinearMonsterTrigger", "FinalRoomCorridor" };
            for (int i = 0; i < layers.Length; i++) LayerMask.SetLayerName(8 + i, layers[i]);
        }

        #region Helpers
        static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
        {
            var go = new GameObject(name, components);
            // The parent is set before the local position, so the position is measured from that
            // parent. With a null parent it is a world position.
            go.transform.parent = parent;
            go.transform.localPosition = localPosition;
            return go;
        }

        static T Add<T>(string name, Transform parent, Vector3 localPosition) where T : Component
        {
            return Obj(name, parent, localPosition, typeof(T)).GetComponent<T>();
        }

        static GameObject Panel(string name, Transform parent, bool active, params Type[] components)
        {
            // RectTransform is listed ahead of any requested components, and the panel keeps its
            // default position.
            var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
            go.transform.parent = parent;
            go.SetActive(active);
            return go;
        }

        static Text Label(string name, Transform parent, params Type[] more)
        {
            return Panel(name, parent, true, more.Prepend(typeof(Text)).ToArray()).GetComponent<Text>();
        }

        static Image Picture(string name, Transform parent, bool active = true)
        {
            return Panel(name, parent, active, typeof(Image)).GetComponent<Image>();
        }

        /// <summary>
        /// The button is anchored at height y. An optional Check image is added before the Text
        /// child, and when onClick is given it is attached through a wrapping listener.
        /// </summary>
        static Button Button(string name, Transform parent, float y = 0f, Action onClick = null, bool check = false)
        {
            var go = Panel(name, parent, true, typeof(Button));
            ((RectTransform)go.transform).anchoredPosition3D = new Vector3(0f, y, 0f);
            if (check) Picture("Check", go.transform);
            Label("Text", go.transform);
            var button = go.GetComponent<Button>();
            if (onClick != null) button.onClick.AddListener(() => onClick());
            return button;
        }

        /// <summary>
        /// Runs an action on a value and returns that same value, so a setup step fits inside an
        /// assignment.
        /// </summary>
        static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }

        /// <summary>Sets a private serialized field, as the inspector does.</summary>
        static void SetField(object target, string field, object value)
        {
            // The field must be a non-public instance field declared on the object's runtime type.
            // GetField called this way does not find a private field declared on a base class.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
        #endregion

        /// <summary>
        /// The boot scene holds only the three manager objects.
        /// </summary>
        static void BuildBoot()
        {
            new GameObject("GeneralInitializer", typeof(GeneralInitializer));
            new GameObject("SaveLoadManager", typeof(SaveLoadManager));
            new GameObject("LocalizatonManager", typeof(LocalizatonManager));
        }

        static void BuildMainMenu()
        {
            new GameObject("EditorInitializer", typeof(EditorInitializer));
            var sounds = new GameObject("MainMenuUISoundsAudioSource", typeof(AudioSource), typeof(MainMenuUISoundsAudioSource))
                .GetComponent<MainMenuUISoundsAudioSource>();
            // One click-sound action shared by every menu button except the two language buttons.
            Action click = sounds.PlayButtonClickSound;
            Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;

            var slides = Panel("SlideShow", canvas, true).AddComponent<SlideShowController>();
            slides.BlackBack = Picture("BlackBack", slides.transform, false).gameObject;
            slides.Image = Picture("Image", slides.transform);
            slides.Text = Label("Text", slides.transform, typeof(CanvasGroup));
            slides.SkipButton = Button("Skip", slides.transform, 0f, click);
            // The skip button starts hidden.
            slides.SkipButton.gameObject.SetActive(false);

            var controllerObject = new GameObject("MainMenuController", typeof(AudioSource));
            // The controller's own audio source loops.
            controllerObject.GetComponent<AudioSource>().loop = true;
            var controller = controllerObject.AddComponent<MainMenuController>();

            var menu = Panel("MainMenu", canvas, false).AddComponent<MainMenu>();
            // Menu buttons are spaced 100 apart, from 100 down to -300. The menu panel starts
            // inactive, so Game.Show lists none of them until it is shown.
            menu.Continue = Button("Continue", menu.transform, 100f, click);
            menu.NewGame = Button("NewGame", menu.transform, 0f, click);
            menu.OpenSettingsButton = Button("Settings", menu.transform, -100f, click);
            menu.OpenCreditsButton = Button("Credits", menu.transform, -200f, click);
            menu.Quit = Button("Quit", menu.transform, -300f, click);
            menu.Controller = controller;

            var settings = Panel("SettingsPanel", canvas, false).AddComponent<Settings>();
            settings.LanguageHeader = Label("Header", settings.transform);
            // The language buttons have a Check image and no listener, and their captions are set
            // directly.
            settings.EnglishLanguage = Button("English", settings.transform, 0f, null, true);
            settings.RussianLanguage = Button("Russian", settings.transform, -100f, null, true);
            settings.EnglishLanguage.GetComponentInChildren<Text>().text = "English";
            settings.RussianLanguage.GetComponentInChildren<Text>().text = "Русский";
            settings.Back = Button("Back", settings.transform, -200f, click);
            // Settings and credits link back to the menu, and the menu links to them.
            settings.MainMenu = menu.gameObject;
            menu.Settings = settings.gameObject;

            var credits = Panel("CreditsPanel", canvas, false).AddComponent<Credits>();
            credits.Back = Button("Back", credits.transform, -400f, click);
            credits.EnTitles = Titles("EnTitles", credits.transform, "Credits\nGame by the developers");
            credits.RuTitles = Titles("RuTitles", credits.transform, "Титры\nИгра разработчиков");
            credits.MainMenu = menu.gameObject;
            credits.Controller = controller;
            menu.Credits = credits.gameObject;

            var loading = Panel("Loading", canvas, false);
            // The loading bar starts empty, fill 0.
            controller.FilledImage = Picture("FilledImage", loading.transform).Also(i => i.fillAmount = 0f);
            controller.loadingText = Label("LoadingText", loading.transform);
            controller.AutosavingWarningText = Label("AutosavingWarningText", loading.transform);
            controller.Loading = loading;
            controller.SlideShowController = slides;
            controller.MainMenu = menu.gameObject;
            controller.Credits = credits.gameObject;
            controller.MenuTheme = new AudioClip("menu_theme");
            controller.StartSlideShowTheme = new AudioClip("start_slideshow_theme");
            controller.EndSlideShowTheme = new AudioClip("end_slideshow_theme");
        }

        /// <summary>
        /// Titles sit at -545 and start hidden; the RectTransform is returned for the credits to
        /// hold.
        /// </summary>
        static RectTransform Titles(string name, Transform parent, string text)
        {
            var titles = Label(name, parent);
            titles.text = text;
            titles.rectTransform.anchoredPosition3D = new Vector3(0f, -545f, 0f);
            titles.gameObject.SetActive(false);
            return titles.rectTransform;
        }
    }
}
