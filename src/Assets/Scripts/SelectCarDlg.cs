/*
 * Runs the vehicle selection screen, where the player steps through a carousel of cars, buys
 * locked ones and buys coin, nitrogen and score upgrades with gold kept in LocalDB. OnEnable
 * caches the UI nodes and builds a ShowCars carousel, and Show then restores the saved car through
 * the selectIcon setter. That setter is the central refresh: it moves the carousel, redraws the
 * price, name, upgrade bars and lock markers, and stores an unlocked pick as the selected car.
 * OnClick routes taps by the hit object's name; upgrade taps only validate and record
 * reinforcedKind, and ReinforceCar spends the gold. Hand hints are shown or hidden from several
 * places depending on LocalDB.hasUpgradeMoto and LocalDB.hasBuyingMoto.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class SelectCarDlg : BaseUI
{
    /// <summary>
    /// Which upgrade the confirmation refers to; OnClick sets it and ReinforceCar reads it.
    /// </summary>
    public enum REINFORCED_KIND
    {
        COIN = 0,
        SCORE = 1,
        NITROGEN = 2
    }

    /// <summary>
    /// Car models in carousel order; the same index selects entries in the Global price tables,
    /// bits in LocalDB.unlockCar and children of lockPan.
    /// </summary>
    public List<GameObject> carList;
    public List<GameObject> lifes;

    UILabel price;
    UILabel gold;
    /// <summary>
    /// Direction of the last arrow tap, passed to ShowCars.Show to choose the slide side; starts
    /// true, so the first car enters as if moving right.
    /// </summary>
    bool hitRightBtn = true;
    UILabel motoName;

    GameObject lockPan;
    GameObject buy;
    GameObject coinContainer;

    /// <summary>
    /// Car index before the latest selectIcon assignment; it is -1 only on the first assignment,
    /// which makes the setter redraw every lock marker.
    /// </summary>
    int lastIndex = -1;

    /// <summary>
    /// Gold missing in the last purchase or upgrade that failed the gold check, read through
    /// ShortGold; stays -1 until the first shortfall and is not reset by a later success.
    /// </summary>
    int shortGold = -1;

    /// <summary>
    /// Each container has one child per bar slot, up to Global.MAX_CAR_REINFORCED, and each slot
    /// has green and gray children for filled and open states.
    /// </summary>
    Transform coinItemContainer;
    Transform nitrogenItemContainer;
    Transform scoreItemContainer;

    /// <summary>
    /// Next-upgrade price labels; they and the coin icons below are hidden once a bar is full.
    /// </summary>
    Transform coinItemCoinNum;
    Transform nitrogenItemCoinNum;
    Transform scoreItemCoinNum;

    Transform coinItemCoinFlag;
    Transform nitrogenItemCoinFlag;
    Transform scoreItemCoinFlag;

    ShowCars cars;

    REINFORCED_KIND reinforcedKind;
    /// <summary>
    /// Caches UI nodes by hierarchy path and builds a new ShowCars each time the object is enabled;
    /// the carousel constructor hides the car container until the first car is shown. The label
    /// texts set here are placeholders that Show and the selectIcon setter overwrite.
    /// </summary>
    void OnEnable()
    {
        Transform trans = transform;
        price = trans.Find("coin/coinNum").GetComponent<UILabel>();
        price.text = "2000";

        gold = trans.Find("Title/coinNum").GetComponent<UILabel>();
        gold.text = "0";

        motoName = trans.Find("selectCarBtn/name").GetComponent<UILabel>();
        lockPan = trans.Find("lock/lockPan").gameObject;
        buy = trans.Find("Title/buyBtn").gameObject;
        coinContainer = trans.Find("coin").gameObject;

        // The leading slash makes GameObject.Find look only for a root object named ShowMotos.
        var carContainer = GameObject.Find("/ShowMotos").transform.Find("ShowMotosContainer");
        cars = new ShowCars(carContainer, carList);

        coinItemContainer = trans.Find("play/Pan/coinItemContainer");
        nitrogenItemContainer = trans.Find("play/Pan/nitrogenItemContainer");
        scoreItemContainer = trans.Find("play/Pan/scoreItemContainer");

        coinItemCoinNum = trans.Find("play/Pan/coinItem/coinNum");
        nitrogenItemCoinNum = trans.Find("play/Pan/nitrogenItem/coinNum");
        scoreItemCoinNum = trans.Find("play/Pan/scoreItem/coinNum");

        coinItemCoinFlag = trans.Find("play/Pan/coinItem/coinFlag");
        nitrogenItemCoinFlag = trans.Find("play/Pan/nitrogenItem/coinFlag");
        scoreItemCoinFlag = trans.Find("play/Pan/scoreItem/coinFlag");
    }

    Transform leftBtn;
    Transform rightBtn;

    /// <summary>
    /// Caches the arrow containers that Update pulses.
    /// </summary>
    public void Start()
    {
        leftBtn = transform.Find("selectCarBtn/leftButtonContainer");
        rightBtn = transform.Find("selectCarBtn/rightButtonContainer");
    }

    int frameCounter = 0;
    bool hasReachEnd = false;

    /// <summary>
    /// Every 25 frames tweens both arrows over 0.5 seconds toward scale 1.05 or 100/105 (about
    /// 0.952), alternating; hasReachEnd holds which end comes next, so the first pulse at frame 25
    /// shrinks them.
    /// </summary>
    public void Update()
    {
        this.frameCounter++;
        if (frameCounter % 25 == 0)
        {
            if (hasReachEnd)
            {
                Go.to(leftBtn, 0.5f, new GoTweenConfig().scale(105 / 100f, false));
                Go.to(rightBtn, 0.5f, new GoTweenConfig().scale(105 / 100f, false));
                hasReachEnd = false;
            }
            else
            {
                Go.to(leftBtn, 0.5f, new GoTweenConfig().scale(100 / 105f, false));
                Go.to(rightBtn, 0.5f, new GoTweenConfig().scale(100 / 105f, false));
                hasReachEnd = true;
            }
        }
    }
    /// <summary>
    /// Handles each tapped button by the name of the collider NGUI last hit. idx is read before any
    /// branch changes the selection, so buy and upgrade actions apply to the car shown at the time
    /// of the tap.
    /// </summary>
    void OnClick()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification("playSound", "click");

        GameObject go = UICamera.lastHit.collider.gameObject;
        int idx = cars.idx;
        switch (go.name)
        {
            case "backBtn":
                facade.SendNotification("showMain");
                Hide();
                break;
            case "rate":
                facade.SendNotification("showRate", gameObject);
                break;
            case "buyBtn":
                // The first buy tap sets hasBuyingMoto and removes the hand hint, whether or not
                // the purchase then succeeds.
                if (!LocalDB.hasBuyingMoto)
                {
                    LocalDB.hasBuyingMoto = true;
                    Facade.Instance.SendNotification("hideHand");
                }
                // Example: a price of 2000 with 1500 gold stores a shortfall of 500 before the
                // not-enough-gold dialog opens.
                if (LocalDB.gold < Global.CAR_PRICE[idx])
                {
                    shortGold = Global.CAR_PRICE[idx] - LocalDB.gold;
                    facade.SendNotification("showNotEnoughGold", gameObject);
                }
                else
                {
                    LocalDB.gold -= Global.CAR_PRICE[idx];
                    // Achievement ids for cars are the car index plus 12, so car 2 records
                    // achievement 14.
                    LocalDB.saveAchievement(idx + 12, 1);
                    // Sets bit idx of the unlock mask that isLocked reads; car 2 sets 0b100.
                    LocalDB.unlockCar |= (byte)(1 << idx);
                    LocalDB.save();
                    gold.text = LocalDB.gold.ToString();

                    // ShowCars.Show returns early for the current index, so this does not animate;
                    // it reruns the setter, which hides the buy button, marks the car selected and
                    // unlocked, and stores it in LocalDB.selectCar.
                    selectIcon = idx;
                    LocalDB.selectCar = idx;
                }
                break;
            case "play":
                // Tests the car in the carousel, which differs from LocalDB.selectCar when the
                // player has browsed onto a locked car.
                if (isLocked(selectIcon))
                {
                    facade.SendNotification("showNotPurchased", gameObject);
                }
                else
                {
                    facade.SendNotification("loadGame", "Game");
                }

                break;
            case "leftButtonContainer":
                {
                    // The setter wraps the decremented index, so from car 0 this goes to the last
                    // car.
                    hitRightBtn = false;
                    selectIcon--;
                    break;
                }
            case "rightButtonContainer":
                {
                    // From the last car the increment wraps to car 0 inside ShowCars.Show.
                    hitRightBtn = true;
                    selectIcon++;
                    break;
                }
            case "addIconCoin":
                {
                    // The first upgrade tap sets hasUpgradeMoto and hides the hand; the buying
                    // hint then appears only if hasBuyingMoto is still false and the shown car is
                    // locked.
                    if (!LocalDB.hasUpgradeMoto)
                    {
                        LocalDB.hasUpgradeMoto = true;
                        Facade.Instance.SendNotification("hideHand");
                        if (!LocalDB.hasBuyingMoto && isLocked(selectIcon))
                        {
                            HandDlg.Positions[HandDlg.BUYING_MOTO] = new Vector3(50.2f, 412.8f, 0f);
                            Facade.Instance.SendNotification("showHand", HandDlg.BUYING_MOTO);
                        }
                    }
                    if (isLocked(idx))
                    {
                        facade.SendNotification("showNotPurchased", gameObject);
                    }
                    else
                    {
                        // j counts the coin upgrades bought for this car and is also the index of
                        // the next price. Example: prices 100, 200, 300 with j at 1 and 150 gold
                        // give a shortfall of 50; j at 3 means the bar is full.
                        int j = LocalDB.getReinforcedCoinRank(idx);
                        if (j >= Global.CAR_RENIFORCE_COIN_PRICE[idx].Length)
                        {
                            facade.SendNotification("showHavedReinforced", gameObject);
                        }
                        else if (LocalDB.gold < Global.CAR_RENIFORCE_COIN_PRICE[idx][j])
                        {
                            shortGold = Global.CAR_RENIFORCE_COIN_PRICE[idx][j] - LocalDB.gold;
                            facade.SendNotification("showNotEnoughGold", gameObject);
                        }
                        else
                        {
                            // Only records the choice; the gold is deducted in ReinforceCar, which
                            // reads this field.
                            reinforcedKind = REINFORCED_KIND.COIN;
                            facade.SendNotification("showReinforcedConfirmed", gameObject);
                        }
                    }
                    break;
                }
            // Same flow as the coin upgrade, with the nitrogen rank and price table.
            case "addIconNitrogen":
                {
                    if (!LocalDB.hasUpgradeMoto)
                    {
                        LocalDB.hasUpgradeMoto = true;
                        Facade.Instance.SendNotification("hideHand");
                        if (!LocalDB.hasBuyingMoto && isLocked(selectIcon))
                        {
                            HandDlg.Positions[HandDlg.BUYING_MOTO] = new Vector3(50.2f, 412.8f, 0f);
                            Facade.Instance.SendNotification("showHand", HandDlg.BUYING_MOTO);
                        }
                    }
                    if (isLocked(idx))
                    {
                        facade.SendNotification("showNotPurchased", gameObject);
                    }
                    else
                    {
                        int j = LocalDB.getReinforcedNitrogenRank(idx);
                        if (j >= Global.CAR_RENIFORCE_NITROGEN_PRICE[idx].Length)
                        {
                            facade.SendNotification("showHavedReinforced", gameObject);
                        }
                        else if (LocalDB.gold < Global.CAR_RENIFORCE_NITROGEN_PRICE[idx][j])
                        {
                            shortGold = Global.CAR_RENIFORCE_NITROGEN_PRICE[idx][j] - LocalDB.gold;
                            facade.SendNotification("showNotEnoughGold", gameObject);
                        }
                        else
                        {
                            reinforcedKind = REINFORCED_KIND.NITROGEN;
                            facade.SendNotification("showReinforcedConfirmed", gameObject);
                        }
                    }
                    break;
                }
            // Same flow as the coin upgrade, with the score rank and price table.
            case "addIconScore":
                {
                    if (!LocalDB.hasUpgradeMoto)
                    {
                        LocalDB.hasUpgradeMoto = true;
                        Facade.Instance.SendNotification("hideHand");
                        if (!LocalDB.hasBuyingMoto && isLocked(selectIcon))
                        {
                            HandDlg.Positions[HandDlg.BUYING_MOTO] = new Vector3(50.2f, 412.8f, 0f);
                            Facade.Instance.SendNotification("showHand", HandDlg.BUYING_MOTO);
                        }
                    }
                    if (isLocked(idx))
                    {
                        facade.SendNotification("showNotPurchased", gameObject);
                    }
                    else
                    {
                        int j = LocalDB.getReinforcedScoreRank(idx);
                        if (j >= Global.CAR_RENIFORCE_SCORE_PRICE[idx].Length)
                        {
                            facade.SendNotification("showHavedReinforced", gameObject);
                        }
                        else if (LocalDB.gold < Global.CAR_RENIFORCE_SCORE_PRICE[idx][j])
                        {
                            shortGold = Global.CAR_RENIFORCE_SCORE_PRICE[idx][j] - LocalDB.gold;
                            facade.SendNotification("showNotEnoughGold", gameObject);
                        }
                        else
                        {
                            reinforcedKind = REINFORCED_KIND.SCORE;
                            facade.SendNotification("showReinforcedConfirmed", gameObject);
                        }
                    }
                    break;
                }
            case "Box":
                {
                    TaltetixFacade.Instance.ShowAd(AD_MODE.AD_MODE_INTERSTITIAL, AD_POS.TOP_LEFT);
                    break;
                }
        }
    }

    /// <summary>
    /// Applies the upgrade kind recorded by the last addIcon tap to the car shown now: it charges
    /// the price at the car's current rank, raises that rank, saves and refreshes the gold label.
    /// The gold check ran in OnClick when reinforcedKind was set, so this expects that check to
    /// have passed for the same car. Assigning selectIcon the same index skips the carousel
    /// animation but redraws the bars and next price.
    /// </summary>
    public void ReinforceCar()
    {
        int i = cars.idx;
        switch (reinforcedKind)
        {
            case REINFORCED_KIND.COIN:
                {
                    LocalDB.gold -= Global.CAR_RENIFORCE_COIN_PRICE[i][LocalDB.getReinforcedCoinRank(i)];
                    LocalDB.addReinforcedCoin(i);
                    LocalDB.save();
                    gold.text = LocalDB.gold.ToString();
                    selectIcon = i;
                    break;
                }
            case REINFORCED_KIND.NITROGEN:
                {
                    LocalDB.gold -= Global.CAR_RENIFORCE_NITROGEN_PRICE[i][LocalDB.getReinforcedNitrogenRank(i)];
                    LocalDB.addReinforcedNitrogen(i);
                    LocalDB.save();
                    gold.text = LocalDB.gold.ToString();
                    selectIcon = i;
                    break;
                }
            case REINFORCED_KIND.SCORE:
                {
                    LocalDB.gold -= Global.CAR_RENIFORCE_SCORE_PRICE[i][LocalDB.getReinforcedScoreRank(i)];
                    LocalDB.addReinforcedScore(i);
                    LocalDB.save();
                    gold.text = LocalDB.gold.ToString();
                    selectIcon = i;
                    break;
                }
        }
    }

    /// <summary>
    /// The two checks together send hideHand unless both hasUpgradeMoto and hasBuyingMoto are set;
    /// the carousel is hidden before the dialog itself.
    /// </summary>
    public override void Hide()
    {
        if (!LocalDB.hasUpgradeMoto)
        {
            Facade.Instance.SendNotification("hideHand");
        }
        if (LocalDB.hasUpgradeMoto && !LocalDB.hasBuyingMoto)
        {
            Facade.Instance.SendNotification("hideHand");
        }
        cars.Hide();
        base.Hide();
    }
    /// <summary>
    /// Restoring LocalDB.selectCar through the setter shows that car and draws every marker; right
    /// after OnEnable the carousel has no previous car, so nothing slides out. The upgrade hint
    /// shows while hasUpgradeMoto is false, and after that the buying hint while the selected car
    /// is locked.
    /// </summary>
    public override void Show()
    {
        base.Show();
        gold.text = LocalDB.gold.ToString();

        selectIcon = LocalDB.selectCar;

        if (!LocalDB.hasUpgradeMoto)
        {
            HandDlg.Positions[HandDlg.UPGRADE_MOTO] = new Vector3(-161.1941f, -12.94f, 0f);
            Facade.Instance.SendNotification("showHand", HandDlg.UPGRADE_MOTO);
        }
        if (LocalDB.hasUpgradeMoto && !LocalDB.hasBuyingMoto && isLocked(selectIcon))
        {
            HandDlg.Positions[HandDlg.BUYING_MOTO] = new Vector3(50.2f, 412.8f, 0f);
            Facade.Instance.SendNotification("showHand", HandDlg.BUYING_MOTO);
        }
    }
    /// <summary>
    /// Shortfall from the most recent failed gold check, or -1 if none has failed yet.
    /// </summary>
    public int ShortGold
    {
        get { return shortGold; }
    }

    /// <summary>
    /// Reading returns the carousel index; assigning moves the carousel and redraws everything that
    /// depends on the car.
    /// </summary>
    public int selectIcon
    {
        get
        {
            return cars.idx;
        }
        set
        {
            // Taken before the move so the previous car's marker can be reset below.
            lastIndex = selectIcon;
            cars.Show(value, hitRightBtn);
            // Replaces the requested value with the wrapped index, so -1 or Count are valid before
            // any table lookup.
            value = cars.idx;

            price.text = Global.CAR_PRICE[value] + "";
            motoName.text = Global.MOTO_NAME[value];

            // Slots below base rank plus bought upgrades are green, the rest up to base plus price
            // count are gray, and later slots are hidden. Example: base 2, three prices and one
            // bought give green 0 to 2, gray 3 and 4, hidden from 5.
            int baseCoinRank = Global.CAR_COIN_RANK[value];
            int baseCoinTotal = baseCoinRank + Global.CAR_RENIFORCE_COIN_PRICE[value].Length;
            int reinforcedCoinRank = LocalDB.getReinforcedCoinRank(value);
            baseCoinRank += reinforcedCoinRank;
            for (int i = 0; i < Global.MAX_CAR_REINFORCED; i++)
            {
                if (i < baseCoinRank)
                {
                    coinItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(true);
                    coinItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(false);
                }
                else if (i < baseCoinTotal)
                {
                    coinItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(false);
                    coinItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(true);
                }
                else
                {
                    coinItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(false);
                    coinItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(false);
                }
            }
            // While gray slots remain, shows the price at index reinforcedCoinRank, which is the
            // next upgrade; in the example above, the second price.
            if (baseCoinRank < baseCoinTotal)
            {
                coinItemCoinNum.gameObject.active = true;
                coinItemCoinFlag.gameObject.active = true;
                UILabel coinItemCoinNumText = coinItemCoinNum.GetComponent<UILabel>();
                coinItemCoinNumText.text = Global.CAR_RENIFORCE_COIN_PRICE[value][reinforcedCoinRank] + "";
            }
            else
            {
                coinItemCoinNum.gameObject.active = false;
                coinItemCoinFlag.gameObject.active = false;
            }

            // After the first assignment only the previous car's marker needs resetting, to the
            // plain lock or unlock state.
            if (lastIndex >= 0)
            {
                if (isLocked(lastIndex))
                {
                    lockPan.transform.GetChild(lastIndex).FindChild("lock").gameObject.SetActiveRecursively(true);
                    lockPan.transform.GetChild(lastIndex).FindChild("unlock").gameObject.SetActiveRecursively(false);
                    lockPan.transform.GetChild(lastIndex).FindChild("selectedLocked").gameObject.SetActiveRecursively(false);
                    lockPan.transform.GetChild(lastIndex).FindChild("selectedUnlocked").gameObject.SetActiveRecursively(false);
                }
                else
                {
                    lockPan.transform.GetChild(lastIndex).FindChild("selectedLocked").gameObject.SetActiveRecursively(false);
                    lockPan.transform.GetChild(lastIndex).FindChild("selectedUnlocked").gameObject.SetActiveRecursively(false);
                    lockPan.transform.GetChild(lastIndex).FindChild("lock").gameObject.SetActiveRecursively(false);
                    lockPan.transform.GetChild(lastIndex).FindChild("unlock").gameObject.SetActiveRecursively(true);
                }
            }
            else
            {
                // First assignment: draws the plain marker for every car except the current one.
                for (int i = 0; i < lockPan.transform.GetChildCount(); i++)
                {
                    if (cars.idx == i)
                        continue;
                    if (isLocked(i))
                    {
                        lockPan.transform.GetChild(i).FindChild("selectedLocked").gameObject.SetActiveRecursively(false);
                        lockPan.transform.GetChild(i).FindChild("unlock").gameObject.SetActiveRecursively(false);
                        lockPan.transform.GetChild(i).FindChild("selectedUnlocked").gameObject.SetActiveRecursively(false);
                        lockPan.transform.GetChild(i).FindChild("lock").gameObject.SetActiveRecursively(true);
                    }
                    else
                    {
                        lockPan.transform.GetChild(i).FindChild("selectedLocked").gameObject.SetActiveRecursively(false);
                        lockPan.transform.GetChild(i).FindChild("unlock").gameObject.SetActiveRecursively(true);
                        lockPan.transform.GetChild(i).FindChild("selectedUnlocked").gameObject.SetActiveRecursively(false);
                        lockPan.transform.GetChild(i).FindChild("lock").gameObject.SetActiveRecursively(false);
                    }
                }
            }
            // Runs after the reset above, so when the previous and new index match, as after a
            // purchase, the selected marker is what remains.
            if (isLocked(value))
            {
                lockPan.transform.GetChild(cars.idx).FindChild("selectedLocked").gameObject.SetActiveRecursively(true);
                lockPan.transform.GetChild(cars.idx).FindChild("unlock").gameObject.SetActiveRecursively(false);
                lockPan.transform.GetChild(cars.idx).FindChild("selectedUnlocked").gameObject.SetActiveRecursively(false);
                lockPan.transform.GetChild(cars.idx).FindChild("lock").gameObject.SetActiveRecursively(false);

            }
            else
            {
                lockPan.transform.GetChild(cars.idx).FindChild("selectedLocked").gameObject.SetActiveRecursively(false);
                lockPan.transform.GetChild(cars.idx).FindChild("unlock").gameObject.SetActiveRecursively(false);
                lockPan.transform.GetChild(cars.idx).FindChild("selectedUnlocked").gameObject.SetActiveRecursively(true);
                lockPan.transform.GetChild(cars.idx).FindChild("lock").gameObject.SetActiveRecursively(false);
            }

            // Same bar and price logic as the coin bar, for nitrogen.
            int baseNitrogenRank = Global.CAR_NITROGEN_RANK[value];
            int baseNitrogenTotal = baseNitrogenRank + Global.CAR_RENIFORCE_NITROGEN_PRICE[value].Length;
            int reinforcedNitrogenRank = LocalDB.getReinforcedNitrogenRank(value);
            baseNitrogenRank += reinforcedNitrogenRank;
            for (int i = 0; i < Global.MAX_CAR_REINFORCED; i++)
            {
                if (i < baseNitrogenRank)
                {
                    nitrogenItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(true);
                    nitrogenItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(false);
                }
                else if (i < baseNitrogenTotal)
                {
                    nitrogenItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(false);
                    nitrogenItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(true);
                }
                else
                {
                    nitrogenItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(false);
                    nitrogenItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(false);
                }
            }
            if (baseNitrogenRank < baseNitrogenTotal)
            {
                nitrogenItemCoinNum.gameObject.active = true;
                nitrogenItemCoinFlag.gameObject.active = true;
                UILabel nitrogenItemCoinNumText = nitrogenItemCoinNum.GetComponent<UILabel>();
                nitrogenItemCoinNumText.text = Global.CAR_RENIFORCE_NITROGEN_PRICE[value][reinforcedNitrogenRank] + "";
            }
            else
            {
                nitrogenItemCoinNum.gameObject.active = false;
                nitrogenItemCoinFlag.gameObject.active = false;
            }

            // Same bar and price logic as the coin bar, for score.
            int baseScoreRank = Global.CAR_SCORE_RANK[value];
            int baseScoreTotal = Global.CAR_RENIFORCE_SCORE_PRICE[value].Length + baseScoreRank;
            int reinforcedScoreRank = LocalDB.getReinforcedScoreRank(value);
            baseScoreRank += reinforcedScoreRank;
            for (int i = 0; i < Global.MAX_CAR_REINFORCED; i++)
            {
                if (i < baseScoreRank)
                {
                    scoreItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(true);
                    scoreItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(false);
                }
                else if (i < baseScoreTotal)
                {
                    scoreItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(false);
                    scoreItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(true);
                }
                else
                {
                    scoreItemContainer.GetChild(i).Find("green").gameObject.SetActiveRecursively(false);
                    scoreItemContainer.GetChild(i).Find("gray").gameObject.SetActiveRecursively(false);
                }
            }
            if (baseScoreRank < baseScoreTotal)
            {
                scoreItemCoinNum.gameObject.active = true;
                scoreItemCoinFlag.gameObject.active = true;
                UILabel scoreItemCoinNumText = scoreItemCoinNum.GetComponent<UILabel>();
                scoreItemCoinNumText.text = Global.CAR_RENIFORCE_SCORE_PRICE[value][reinforcedScoreRank] + "";
            }
            else
            {
                scoreItemCoinNum.gameObject.active = false;
                scoreItemCoinFlag.gameObject.active = false;
            }
            // The buy button and price show only for locked cars, and only an unlocked car is
            // saved, so browsing onto a locked car keeps the last unlocked pick in
            // LocalDB.selectCar.
            bool locked = isLocked(value);
            buy.SetActiveRecursively(locked);
            coinContainer.SetActiveRecursively(locked);
            if (!locked)
            {
                LocalDB.selectCar = value;
            }

            if (LocalDB.hasUpgradeMoto && !LocalDB.hasBuyingMoto && locked)
            {
                HandDlg.Positions[HandDlg.BUYING_MOTO] = new Vector3(50.2f, 412.8f, 0f);
                Facade.Instance.SendNotification("showHand", HandDlg.BUYING_MOTO);
            }
        }
    }
    /// <summary>
    /// A car is locked when its bit in the unlock mask is clear; with mask 0b101, cars 0 and 2 are
    /// unlocked and car 1 is locked.
    /// </summary>
    public bool isLocked(int idx)
    {
        return ((1 << idx) & LocalDB.unlockCar) == 0;
    }

    /// <summary>
    /// This and the next two checks test bit rank in the car's per-kind upgrade mask; rank 2 tests
    /// 0b100.
    /// </summary>
    public bool isReinforcedCoin(int idx, int rank)
    {
        return ((1 << rank) & LocalDB.reinforcedCoinList[idx]) != 0;
    }

    public bool isReinforcedScore(int idx, int rank)
    {
        return ((1 << rank) & LocalDB.reinforcedScoreList[idx]) != 0;
    }

    public bool isReinforcedNitrogen(int idx, int rank)
    {
        return ((1 << rank) & LocalDB.reinforcedNitrogenList[idx]) != 0;
    }
}


/// <summary>
/// Carousel that shows one car model at a time, sliding the old car out and the new one in with Go
/// tweens. Cars sit under panel while animating and move back under the container when their entry
/// tween ends.
/// </summary>
class ShowCars
{
    /// <summary>
    /// Local x where an entering car comes to rest.
    /// </summary>
    static float carOriginalPosX = 0f;

    static bool hasSetCarOriginalPosX = false;

    Transform panel;

    Transform leftBtn;

    Transform rightBtn;

    Transform parent;

    GameObject activeCar;
    GameObject floor;

    public int Count;

    List<GameObject> cars;

    /// <summary>
    /// Index of the shown car, -1 before the first Show.
    /// </summary>
    int _idx = -1;

    /// <summary>
    /// panel is a sibling of the container, which starts hidden. The arrow buttons are looked up by
    /// global path, so they must exist when the carousel is built.
    /// </summary>
    public ShowCars(Transform trans, List<GameObject> cars)
    {
        this.parent = trans;
        this.floor = parent.Find("Floor").gameObject;
        this.panel = trans.parent.Find("Panel");
        parent.gameObject.SetActiveRecursively(false);
        Count = cars.Count;
        this.cars = cars;
        this.leftBtn = GameObject.Find("selectCarBtn/leftButtonContainer").transform;
        this.rightBtn = GameObject.Find("selectCarBtn/rightButtonContainer").transform;
    }

    static float ANIMATION_TIME = 1f;

    /// <summary>
    /// Wraps index into range and slides any current car out and the chosen car in, each over one
    /// second. Example with five cars: -1 shows car 4 and 5 shows car 0.
    /// </summary>
    public void Show(int index, bool hitRightButton)
    {
        // Same index does nothing, so assigning the current index elsewhere refreshes only the
        // dialog's UI. The comparison uses the unwrapped index.
        if (this._idx == index)
            return;

        parent.gameObject.active = true;
        panel.gameObject.active = true;

        floor.SetActiveRecursively(true);
        int newIndex = index < 0 ? Count - 1 : index >= Count ? 0 : index;
        if (this._idx >= 0)
        {
            var lastCar = cars[this._idx];
            lastCar.transform.parent = panel;
            // Stops tweens on the outgoing car so an unfinished entry tween cannot keep moving it.
            Go.killAllTweensWithTarget(lastCar.transform);

            // The arrows stay hidden until the outgoing car finishes its slide, so no new switch
            // starts meanwhile.
            leftBtn.gameObject.active = false;
            rightBtn.gameObject.active = false;

            // Moving right sends the old car to the negative side and brings the new one in from
            // the positive side; moving left mirrors both.
            if (hitRightButton)
            {
                Vector3 lastCarTargetPos = new Vector3(-Global.SELECTEDCAR_CAR_ORIGINAL_POSITION, lastCar.transform.localPosition.y, lastCar.transform.localPosition.z);

                Go.to(lastCar.transform, ANIMATION_TIME, new GoTweenConfig().localPosition(lastCarTargetPos, false)
                                                                                    .setEaseType(GoEaseType.CubicIn)
                                                                                    .onComplete(c =>
                                                                                    {
                                                                                        lastCar.SetActiveRecursively(false);

                                                                                        leftBtn.gameObject.active = true;
                                                                                        rightBtn.gameObject.active = true;


                                                                                    }));
            }
            else
            {
                Vector3 lastCarTargetPos = new Vector3(Global.SELECTEDCAR_CAR_ORIGINAL_POSITION, lastCar.transform.localPosition.y, lastCar.transform.localPosition.z);

                Go.to(lastCar.transform, ANIMATION_TIME, new GoTweenConfig().localPosition(lastCarTargetPos, false)
                                                                                    .setEaseType(GoEaseType.CubicIn)
                                                                                    .onComplete(c =>
                                                                                    {
                                                                                        lastCar.SetActiveRecursively(false);
                                                                                        leftBtn.gameObject.active = true;
                                                                                        rightBtn.gameObject.active = true;
                                                                                    }));
            }
        }

        this._idx = newIndex;

        activeCar = cars[this._idx];
        activeCar.SetActiveRecursively(true);
        // The car is animated under panel and goes back under the container when its tween
        // completes.
        if (activeCar.transform.parent != this.panel)
        {
            activeCar.transform.parent = this.panel;
        }
        Vector3 targetPos = new Vector3(carOriginalPosX, activeCar.transform.localPosition.y, activeCar.transform.localPosition.z);
        if (hitRightButton)
        {
            Vector3 newPos = new Vector3(Global.SELECTEDCAR_CAR_ORIGINAL_POSITION, activeCar.transform.localPosition.y, activeCar.transform.localPosition.z);

            activeCar.transform.localPosition = newPos;
            Go.to(activeCar.transform, ANIMATION_TIME, new GoTweenConfig().localPosition(targetPos, false)
                                                                                .setEaseType(GoEaseType.CubicOut)
                                                                                .onComplete(c =>
                                                                                { activeCar.transform.parent = this.parent; }));
        }
        else
        {
            Vector3 newPos = new Vector3(-Global.SELECTEDCAR_CAR_ORIGINAL_POSITION, activeCar.transform.localPosition.y, activeCar.transform.localPosition.z);

            activeCar.transform.localPosition = newPos;
            Go.to(activeCar.transform, ANIMATION_TIME, new GoTweenConfig().localPosition(targetPos, false)
                                                                                .setEaseType(GoEaseType.CubicOut)
                                                                                .onComplete(c =>
                                                                                { activeCar.transform.parent = this.parent; }));

        }
    }

    /// <summary>
    /// Hides the container and panel; the next Show reactivates both.
    /// </summary>
    public void Hide()
    {
        this.parent.gameObject.SetActiveRecursively(false);
        this.panel.gameObject.SetActiveRecursively(false);
    }
    public int idx { get { return _idx; } }
}
