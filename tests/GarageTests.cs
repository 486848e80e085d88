/*
 * Drives the garage dialog through whole game runs. Each test builds a Harness, walks it to the
 * main menu, seeds LocalDB, types player commands (click, wait, key) and asserts on the Show()
 * text dump, LocalDB and PlayerPrefs. Waits after each arrow click give the carousel time to
 * finish sliding before the screen is read. Gold changes are checked both in memory and in
 * PlayerPrefs, and the paid paths cover buying, upgrading, ad-granted gold and loading into a
 * race.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The garage through the menu scene and the player's commands.
    public class GarageTests
    {
        /// <summary>
        /// Show lines read as a path, two spaces, then a quoted text or [button]; this prefix picks
        /// the dialog's entries.
        /// </summary>
        const string Dlg = "SelectCarDlg/";

        [Fact]
        public void Browse()
        {
            Harness h = new Harness().ToMenu();
            LocalDB.unlockCar = 5;
            LocalDB.selectCar = 2;
            // The values seeded before clicking play decide the dialog's look two frames later:
            // ALIEN named, Moto2 selected and unlocked, coin upgrade bars one green and two gray.
            string s = h.Run("click play", "wait 2").Show();
            Assert.Contains(Dlg + "selectCarBtn/name  \"ALIEN\"", s);
            Assert.Contains("lockPan/Moto2/selectedUnlocked", s);
            Assert.Contains("lockPan/Moto0/unlock", s);
            Assert.Contains("lockPan/Moto1/lock  ", s);
            Assert.Contains("coinItemContainer/bar1/green", s);
            Assert.Contains("coinItemContainer/bar2/gray", s);
            Assert.DoesNotContain("coinItemContainer/bar4/", s);
            Assert.Contains("coinItem/coinNum  \"1600\"", s);
            Assert.DoesNotContain(Dlg + "Title/buyBtn", s);
            Assert.Contains("HandDlg/content  \"Upgrade the moto\"", s);

            // The arrow hides while sliding; at 30 frames Moto1's local x lies between -99 and -1,
            // still on its way in.
            s = h.Run("click leftButtonContainer", "wait 30").Show();
            Assert.DoesNotContain("leftButtonContainer", s);
            float x = h.Find("ShowMotos/Panel/Moto1").transform.localPosition.x;
            Assert.InRange(x, -99f, -1f);
            // After 30 more frames the slide ends: a locked moto shows its 5000 price and a buy
            // button, and only the shown moto remains under ShowMotos/Panel.
            s = h.Run("wait 30").Show();
            Assert.Contains(Dlg + "selectCarBtn/name  \"BONE COLLECTORT\"", s);
            Assert.Contains(Dlg + "coin/coinNum  \"5000\"", s);
            Assert.Contains(Dlg + "Title/buyBtn  [button]", s);
            Assert.Contains("lockPan/Moto1/selectedLocked", s);
            Assert.NotNull(h.Find("ShowMotosContainer/Moto1"));
            Assert.Null(GameObject.Find("ShowMotos/Panel/Moto2"));

            s = h.Run("click leftButtonContainer", "wait 60", "click leftButtonContainer", "wait 60").Show();
            Assert.Contains(Dlg + "selectCarBtn/name  \"BEAST\"", s);
            // Landing on SKY WALKER0 sets LocalDB.selectCar to 0, so browsing changes the
            // selection.
            s = h.Run("click rightButtonContainer", "wait 60").Show();
            Assert.Contains(Dlg + "selectCarBtn/name  \"SKY WALKER0\"", s);
            Assert.Equal(0, LocalDB.selectCar);

            // backBtn closes the dialog together with its hand hint and brings back the main menu.
            s = h.Run("click backBtn", "wait 30").Show();
            Assert.Contains("MainMenu/play  [button]", s);
            Assert.DoesNotContain(Dlg, s);
            Assert.DoesNotContain("HandDlg", s);
        }

        [Fact]
        public void Buy()
        {
            // the SDK's static event outlives a test's menu (as a Unity run's): drop earlier menus' handlers
            typeof(FacadeListener).GetField("GetFreeGoldSuccessEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Harness h = new Harness().ToMenu();
            LocalDB.gold = 6000;
            // From 6000 gold Moto1 costs 5000, leaving 1000 both in LocalDB and in PlayerPrefs.
            // The bought moto becomes the selected one and achievement 13 turns to status 1.
            string s = h.Run("click play", "wait 2", "click rightButtonContainer", "wait 60", "click buyBtn", "wait 2").Show();
            Assert.Equal(1000, LocalDB.gold);
            Assert.Equal(3, LocalDB.unlockCar);
            Assert.Equal(1, LocalDB.selectCar);
            Assert.Equal(1, LocalDB.achievementsStatusList.Find(a => a.index == 13).status);
            Assert.Equal(1000, PlayerPrefs.GetInt("gold"));
            Assert.Contains(Dlg + "Title/coinNum  \"1000\"", s);
            Assert.Contains("lockPan/Moto1/selectedUnlocked", s);
            Assert.DoesNotContain("buyBtn", s);

            // The next moto leaves a shortfall of 19000 against the remaining 1000, a price of
            // 20000.
            s = h.Run("click rightButtonContainer", "wait 60", "click buyBtn", "wait 30").Show();
            Assert.Contains("NotEnoughGoldDlg/shortGold  \"19000\"", s);
            Assert.DoesNotContain(Dlg + "play  [button]", s);
            // Confirming logs the free coins ad offer and closes the dialog without touching gold.
            s = h.Run("click confirmBtn", "wait 30").Show();
            Assert.Contains("[ad] free coins offer", h.Output);
            Assert.DoesNotContain("NotEnoughGoldDlg", s);
            Assert.Contains(Dlg + "play  [button]", s);
            Assert.Equal(1000, LocalDB.gold);

            // The SDK callback, called directly, grants 500: 1000 becomes 1500, saved and toasted.
            FacadeListener.GetFreeGoldSuccess(500);
            Assert.Equal(1500, LocalDB.gold);
            Assert.Equal(1500, PlayerPrefs.GetInt("gold"));
            Assert.Contains("[toast] You have received 500 free golds.", h.Output);
            // back from a race, the new menu grants the free gold once
            h.Run("click leftButtonContainer", "wait 60", "click SelectCarDlg/play", "wait 60", "key Escape", "wait 30", "click Menu", "wait 90");
            // The total reaches 2000, not 2500 or more, so the 500 was counted by one handler
            // only.
            FacadeListener.GetFreeGoldSuccess(500);
            Assert.Equal(2000, LocalDB.gold);
        }

        [Fact]
        public void Upgrade()
        {
            Harness h = new Harness().ToMenu();
            // The shortfall of 500 equals the upgrade's full price, as shown below where 1200
            // becomes 700.
            string s = h.Run("click play", "wait 2", "click addIconCoin", "wait 30").Show();
            Assert.Contains("NotEnoughGoldDlg/shortGold  \"500\"", s);
            h.Run("click cancelBtn", "wait 30");

            LocalDB.gold = 1200;
            s = h.Run("click addIconCoin", "wait 30").Show();
            Assert.Contains("ReinforcedConfirmedDlg/confirmBtn  [button]", s);
            s = h.Run("click confirmBtn", "wait 30").Show();
            // The coin upgrade of moto 0 goes to rank 1: its first bar turns green and its price
            // label disappears, while the nitrogen upgrade shows 300.
            Assert.Equal(700, LocalDB.gold);
            Assert.Equal(1, LocalDB.getReinforcedCoinRank(0));
            Assert.Equal(700, PlayerPrefs.GetInt("gold"));
            Assert.Contains(Dlg + "Title/coinNum  \"700\"", s);
            Assert.Contains("coinItemContainer/bar1/green", s);
            Assert.DoesNotContain("coinItem/coinNum", s);
            Assert.Contains("nitrogenItem/coinNum  \"300\"", s);

            // Buying the same upgrade again opens HavedReinforcedDlg instead of charging.
            s = h.Run("click addIconCoin", "wait 30").Show();
            Assert.Contains("HavedReinforcedDlg/text", s);
            // On a moto not owned, upgrading opens NotPurchasedDlg and gold stays at 700.
            s = h.Run("click confirmBtn", "wait 30", "click rightButtonContainer", "wait 60", "click addIconScore", "wait 30").Show();
            Assert.Contains("NotPurchasedDlg/text", s);
            Assert.Equal(700, LocalDB.gold);
        }

        [Fact]
        public void Play()
        {
            Harness h = new Harness().ToMenu();
            // Playing a locked moto is refused with NotPurchasedDlg.
            string s = h.Run("click play", "wait 2", "click rightButtonContainer", "wait 60", "click play", "wait 30").Show();
            Assert.Contains("NotPurchasedDlg/text", s);
            h.Run("click confirmBtn", "wait 30", "click leftButtonContainer", "wait 60", "click play");
            List<int> counts = new List<int>();
            // Reads the loading counter once a frame while Popup/Loading/Num exists, up to 60
            // readings; the count must grow before the Game scene takes over.
            for (GameObject num; (num = GameObject.Find("Popup/Loading/Num")) != null && counts.Count < 60; h.Run("wait 1"))
            {
                counts.Add(int.Parse(num.GetComponent<UILabel>().text));
            }
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.True(counts.Count > 1 && counts[counts.Count - 1] > counts[0], string.Join(",", counts));
            Assert.Null(GameObject.Find("SelectCarDlg"));
            Assert.Equal(0, LocalDB.selectCar);
        }
    }
}
