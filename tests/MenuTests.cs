/*
 * Exercises the menu scene end to end through Harness: splash to menu, the quit, help and rate
 * dialogs, options and the sound switch kept across a restart, the scrolling rank list, and
 * achievement rewards. Button checks whether Show's dump lists a path as clickable. Music finds
 * the menu track's AudioSource by name under the Music channel's player, or gives null. Each test
 * ends by asserting that no error or exception was logged.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    // The menu's screens through the player's scenes and commands.
    public class MenuTests
    {
        /// <summary>
        /// A button that cannot be clicked at the moment, such as MainMenu/play while QuitDlg is
        /// open, is not listed with "[button]".
        /// </summary>
        static bool Button(Harness h, string path)
        {
            return h.Show().Contains(path + "  [button]");
        }

        static AudioSource Music()
        {
            // The name joins the Music player with Global.AU_MENU; null while no menu track
            // exists, as after starting with sound off.
            GameObject go = GameObject.Find("[AudioPlayer:Music]/Audio:" + Global.AU_MENU);
            return go == null ? null : go.GetComponent<AudioSource>();
        }

        [Fact]
        public void SplashThenMenu()
        {
            // At 60 frames the splash is up; by 300 it is gone and all six menu buttons are
            // clickable, play at local y 120 with a scale other than one.
            Harness h = new Harness().Run("wait 60");
            Assert.NotNull(GameObject.Find("Splash"));
            h.Run("wait 240");
            Assert.Null(GameObject.Find("Splash"));
            foreach (string name in new[] { "play", "help", "more", "rank", "option", "achievement" })
            {
                Assert.True(Button(h, "MainMenu/" + name), name);
            }
            Assert.Equal(new Vector3(0, 120, 0), h.Find("MainMenu/play").transform.localPosition);
            Assert.NotEqual(Vector3.one, h.Find("MainMenu/play").transform.localScale);
            // The menu requests a bottom banner ad and shows the achievements hint.
            Assert.Contains("[ad] BANNER at BOTTOM_CENTER", h.Output);
            Assert.Contains("HandDlg/content  \"See all the achievements\\n you can be got.\"", h.Show());
            Assert.True(Music().isPlaying);
            Assert.Empty(h.Errors);
        }

        [Fact]
        public void QuitDialog()
        {
            // Escape opens QuitDlg, which takes clicks away from MainMenu until noBtn closes it.
            Harness h = new Harness().ToMenu().Run("key Escape", "wait 30");
            Assert.True(Button(h, "QuitDlg/noBtn"));
            Assert.False(Button(h, "MainMenu/play"));
            h.Run("click noBtn", "wait 30");
            Assert.True(Button(h, "MainMenu/play"));
            Assert.False(Button(h, "QuitDlg/noBtn"));
            // Home leads, through more and confirm, to both the more-games ad and the rate URL.
            h.Run("wait 60", "key Home", "wait 30", "click moreBtn", "click confirmBtn", "wait 30");
            Assert.Contains("[ad] more games", h.Output);
            Assert.Contains("[url] " + Global.RATE_URL, h.Output);
            // A second Escape and yesBtn ask the host to quit.
            h.Run("wait 60", "key Escape", "wait 30", "click yesBtn");
            Assert.True(Host.QuitRequested);
            Assert.Empty(h.Errors);
        }

        [Fact]
        public void HelpAndRate()
        {
            // Help covers the main menu; rate opens RateDlg over help, whose confirm opens the
            // rate URL; back returns to the menu.
            Harness h = new Harness().ToMenu().Run("click help");
            Assert.True(Button(h, "HelpDlg/backBtn"));
            Assert.False(Button(h, "MainMenu/play"));
            h.Run("click rate", "wait 30");
            Assert.False(Button(h, "HelpDlg/backBtn"));
            h.Run("click RateDlg/confirmBtn", "wait 30");
            Assert.Contains("[url] " + Global.RATE_URL, h.Output);
            h.Run("click backBtn", "wait 30");
            Assert.True(Button(h, "MainMenu/play"));
            h.Run("click more");
            Assert.Contains("[ad] more games", h.Output);
            Assert.Empty(h.Errors);
        }

        [Fact]
        public void OptionsAndSound()
        {
            // The GravitySensor checkbox and the DragPanel button exclude each other: checking
            // Button turns the sensor off and clears the checkbox.
            Harness h = new Harness().ToMenu().Run("click option", "check Checkbox");
            Assert.True(LocalDB.isGravitySensor);
            Assert.Contains("DragPanel/Button  [ ]", h.Show());
            h.Run("check Button", "slide MusicVolume 0.3", "slide SoundVolume 0.6", "slide GravitySensor 0.8");
            Assert.False(LocalDB.isGravitySensor);
            Assert.Contains("GravitySensor/Checkbox  [ ]", h.Show());
            Assert.Equal(0.3f, LocalDB.musicVolume);
            Assert.Equal(0.6f, LocalDB.soundVolume);
            Assert.Equal(0.8f, LocalDB.gravitySensor);
            // The music slider applies at once to the track already playing, 0.3.
            Assert.Equal(0.3f, Music().volume);
            // Reopening options shows the slider still at 0.3.
            h.Run("click backBtn", "click option");
            Assert.Contains("ItemLayer/MusicVolume  slider 0.3", h.Show());
            // SoundOn switches sound off and stops the music. A new Harness on the same dataPath
            // reloads soundOff, so no menu track exists until SoundOff restarts it.
            h.Run("click backBtn", "click SoundOn", "wait 2");
            Assert.False(Music().isPlaying);
            Assert.True(Button(h, "Sound/SoundOff"));
            h = new Harness(h.dataPath).ToMenu();
            Assert.True(LocalDB.soundOff);
            Assert.Null(Music());
            h.Run("click SoundOff", "wait 2");
            Assert.True(Music().isPlaying);
            Assert.Empty(h.Errors);
        }

        [Fact]
        public void RankList()
        {
            Harness h = new Harness();
            string[] names = { "ann", "bob", "cid", "dan", "eve", "fay", "gus", "hal" };
            for (int i = 0; i < names.Length; i++)
            {
                // Scores 100 to 800 are added before the menu opens; the list is sorted high
                // first, so hal with 800 is item0.
                LocalDB.addScore(names[i], 100 * (i + 1), "");
            }
            h.ToMenu().Run("click rank");
            string screen = h.Show();
            Assert.Contains("ItemLayer/item0/idx  \"1\"", screen);
            Assert.Contains("ItemLayer/item0/namefield  \"hal\"", screen);
            Assert.Contains("ItemLayer/item0/score  \"800\"", screen);
            Assert.DoesNotContain("item5/", screen);
            // item5 onward is not shown, and item8 exists but is inactive.
            Assert.False(h.Find("ItemLayer").transform.Find("item8").gameObject.activeSelf);
            // drag up and let go: it flies on, then springs back to its end (three items up)
            h.Run("hold DragPanel", "wait 5", "touch 240 500", "wait 5", "release", "wait 15");
            // Released mid-drag, the list overshoots above 300, then settles at 300 to two
            // decimals; three items up gives an item height of 100. item7 (ann, 100) comes into
            // view and item2 leaves it.
            Assert.True(h.Find("ItemLayer").transform.localPosition.y > 300f);
            h.Run("wait 60");
            Assert.Equal(300f, h.Find("ItemLayer").transform.localPosition.y, 2);
            screen = h.Show();
            Assert.Contains("item7/namefield  \"ann\"", screen);
            Assert.DoesNotContain("item2/", screen);
            h.Run("click backBtn");
            Assert.True(Button(h, "MainMenu/rank"));
            Assert.Empty(h.Errors);
        }

        [Fact]
        public void Achievements()
        {
            Harness h = new Harness();
            // Achievements 0 and 5 are finished but not received, and 2 was received: the sign
            // counts 2 to collect, and 3 of 20 are finished.
            LocalDB.saveAchievement(0, AchievementDlg.STATUS_NO_RECEIVED);
            LocalDB.saveAchievement(5, AchievementDlg.STATUS_NO_RECEIVED);
            LocalDB.saveAchievement(2, AchievementDlg.STATUS_HAD_RECEIVED);
            h.ToMenu();
            Assert.Contains("achievement/sign/Number  \"2\"", h.Show());
            h.Run("click achievement");
            string screen = h.Show();
            Assert.Contains("Num/FinishedNum  \"3\"", screen);
            Assert.Contains("Num/TotalityNum  \"20\"", screen);
            Assert.Contains("item0/name  \"First Blood\"", screen);
            Assert.Contains("item0/receiveBtn/Label  \"100\"", screen);
            Assert.Contains("HandDlg/content  \"Click to get the\\n achievement rewards.\"", screen);
            Assert.DoesNotContain("item1/receiveBtn", screen);
            int gold = LocalDB.gold;
            // Receiving item0 adds its 100 gold and stores status 2 under achievement0. Its button
            // and the hint go, the finished count stays 3, and the sign drops to 1.
            h.Run("click item0/receiveBtn");
            Assert.Equal(gold + 100, LocalDB.gold);
            Assert.Equal(2, PlayerPrefs.GetInt("achievement0"));
            screen = h.Show();
            Assert.DoesNotContain("item0/receiveBtn/Label", screen);
            Assert.DoesNotContain("HandDlg/content", screen);
            Assert.Contains("Num/FinishedNum  \"3\"", screen);
            h.Run("click backBtn");
            Assert.Contains("achievement/sign/Number  \"1\"", h.Show());
            Assert.Empty(h.Errors);
        }
    }
}
