/*
 * Covers the boot scene and the main menu. Boot waits for the save and texts, then opens the menu
 * in the stored language, or else in the system culture's. Each test writes the save it needs
 * before StartMenu, or writes none. It then clicks through Settings, Credits, New game and Quit,
 * checking texts, button layout, sounds, the save file and the active scene. Click wraps a click
 * so only its sounds come back. The finished-game test shows the ending that MonsterTests reaches
 * by the final note.
 */
using System.Globalization;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void BootWaitsForSaveAndTextsThenOpensTheMenuInTheSystemLanguage()
        {
            Save(2);
            CultureInfo.CurrentUICulture = new CultureInfo("uk-UA");
            Game.Start();
            // Right after Start the boot scene is still active; the menu is up by 0.1 s.
            Assert.Equal("boot", SceneManager.activeScene);
            Game.Wait(0.1f);

            Assert.Equal("main-menu", SceneManager.activeScene);
            // Index 2 was loaded from the file.
            Assert.Equal(2, SaveLoadManager.Instance.savedData.autoSaveIndex);
            // A uk-UA system culture gets the Russian texts.
            Assert.Equal("Новая игра", Text("NewGame"));

            // A stored language wins over the culture at the next boot.
            PlayerPrefs.SetString("language", "En");
            StartMenu();
            Assert.Equal("New game", Text("NewGame"));
        }

        [Fact]
        public void AMalformedSaveGivesFreshData()
        {
            // Not valid JSON, so loading falls back to new data with index 0.
            File.WriteAllText(SavePath, "{autoSaveIndex: oops");
            StartMenu();

            Assert.Equal(0, SaveLoadManager.Instance.savedData.autoSaveIndex);
            // Index 0 means no checkpoint, so no Continue button.
            Assert.False(Active("Continue"));
        }

        [Fact]
        public void TheMenuShowsContinueOnlyWithACheckpointAndEachButtonClicks()
        {
            StartMenu();
            string screen = Game.Show();
            // Without a save there are four buttons, with Quit at y −200.
            Assert.Contains("buttons: NewGame, Settings, Credits, Quit", screen);
            Assert.Contains("playing MainMenuController: menu_theme", screen);
            Assert.Equal(-200f, Obj("Quit").transform.localPosition.y);
            Assert.Equal(new[] { "button-click" }, Click("Settings"));

            Save(1);
            StartMenu();
            Assert.Equal("Continue", Text("Continue"));
            // A checkpoint adds Continue and pushes Quit down by 100, to −300.
            Assert.Equal(-300f, Obj("Quit").transform.localPosition.y);
        }

        string[] Click(string button)
        {
            // Clears earlier output so only the click's sounds come back.
            Printed();
            Run("click " + button);
            return Sounds();
        }

        [Fact]
        public void SettingsSwitchTheLanguageOnceAndKeepIt()
        {
            StartMenu();
            Run("click Settings");
            Assert.Equal("Language:", Text("Header"));
            // English is already selected, so clicking it plays nothing.
            Assert.Equal(new string[0], Click("English"));

            // Switching plays select, relabels the panel and stores "Ru".
            Assert.Equal(new[] { "select" }, Click("Russian"));
            Assert.Equal("Язык:", Text("Header"));
            Assert.Equal("Назад", Text("Back"));
            Assert.Equal("Ru", PlayerPrefs.GetString("language"));
            // Clicking the selected language again plays nothing.
            Assert.Equal(new string[0], Click("Russian"));

            Run("click Back");
            Assert.Equal("Титры", Text("Credits"));
            // A fresh boot keeps the stored Russian.
            StartMenu();
            Assert.Equal("Настройки", Text("Settings"));
        }

        [Fact]
        public void CreditsScrollTheirTitlesAndGiveTheMenuThemeBack()
        {
            StartMenu();
            Assert.Equal(new[] { "button-click", "piano_sad_theme" }, Click("Credits"));
            Game.Wait(1f);
            var titles = Obj("EnTitles").GetComponent<RectTransform>();
            // The titles start at −545 (see the reset below) and are between −450 and −440 after 1
            // s, about 100 units per second.
            Assert.InRange(titles.anchoredPosition3D.y, -450f, -440f);

            // Back restores the menu theme, hides the titles and resets them to −545.
            Assert.Equal(new[] { "button-click", "menu_theme" }, Click("Back"));
            Assert.True(Active("NewGame"));
            Assert.False(titles.gameObject.activeSelf);
            Assert.Equal(-545f, titles.anchoredPosition3D.y);
            Run("click Credits");
            // Left alone, the credits run between 30.5 s and 32.5 s, then hand back the menu and
            // its theme.
            Game.Wait(30.5f);
            Assert.True(Active("EnTitles"));
            Game.Wait(2f);
            Assert.False(Active("EnTitles"));
            Assert.Contains("playing MainMenuController: menu_theme", Game.Show());
            Assert.True(Active("NewGame"));
        }

        [Fact]
        public void NewGameResetsTheSavePlaysTheSlidesAndLoadsTheHospital()
        {
            Save(2);
            StartMenu();
            Assert.Contains("start_slideshow_theme", Click("NewGame"));
            // Starting a new game deletes the save file.
            Assert.False(File.Exists(SavePath));
            Game.Wait(1.5f);
            // Slide texts change on a schedule: first at 1.5 s, second at 6.5 s, slideshow_4_1 by
            // 31.5 s.
            Assert.Equal(Localized("slideshow_1_1"), Text("Text"));
            Game.Wait(5f);
            Assert.Equal(Localized("slideshow_1_2"), Text("Text"));
            Game.Wait(25f);
            Assert.Equal(Localized("slideshow_4_1"), Text("Text"));

            Run("click Skip");
            // Skip opens the loading screen with its autosave warning.
            Assert.Equal(Localized("loading"), Text("LoadingText"));
            Assert.Equal(Localized("autosaving_warning"), Text("AutosavingWarningText"));
            Game.Wait(0.1f);
            // Loading is part way at 0.1 s, and the hospital is active by 0.3 s.
            Assert.InRange(Find<MainMenuController>().FilledImage.fillAmount, 0.2f, 0.9f);
            Game.Wait(0.2f);
            Assert.Equal("hospital", SceneManager.activeScene);
        }

        [Fact]
        public void AFinishedGamePlaysTheFinalSlidesThenResetsAndShowsTheCredits()
        {
            // A finished save makes boot go straight to the ending slides.
            Save(3, true);
            StartMenu();
            // No Printed call since boot, so this sees the boot's sounds.
            Assert.Contains("end_slideshow_theme", Sounds());
            Game.Wait(1.2f);
            Assert.Equal(Localized("slideshow_5"), Text("Text"));
            Game.Wait(36f);
            Assert.Equal(Localized("slideshow_10"), Text("Text"));
            // The last slide shows by 37.3 s with the save still on disk.
            Assert.True(File.Exists(SavePath));
            Game.Wait(4f);

            // By 41.3 s the save is deleted, the finished flag is false and the credits run.
            Assert.False(File.Exists(SavePath));
            Assert.False(SaveLoadManager.Instance.savedData.isGameFinished);
            Assert.True(Active("EnTitles"));
            Assert.Contains("piano_sad_theme", Sounds());
        }

        [Fact]
        public void QuitEndsTheGame()
        {
            StartMenu();
            // Game.Run gives false for this command, and Game.Ended is set.
            Assert.False(Game.Run("click Quit"));
            Assert.True(Game.Ended);
        }
    }
}
