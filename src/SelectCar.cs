/*
 * Drives the car-select screen by the name of the pressed trigger: onClick sends it to browsing,
 * buying, painting, upgrading, choosing a scene or mode, or leaving. Each purchase goes through
 * pay, which compares real coin amounts and deducts through PlayerData; the change is then saved,
 * and showCar redraws the platform model and every label. showCar also hands the decal to
 * ChangeTexture through the static pair curCarDecal and changingDecal. curSceneIdx and curGameMode
 * are static, so the choice stays set when the menu scene is replaced.
 */
using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Car selection and the shop: browse the cars on the platform, buy cars, colours, decals, upgrades
/// and scenes with coins, pick the game mode and start the race. Prices and coins are kept offset by
/// PlayerData.SALT, so each real amount is the stored one minus SALT.
/// </summary>
public class SelectCar : BaseUI
{
    public static int curSceneIdx = 0;
    public static Global.GameMode curGameMode = Global.GameMode.OneWay;

    /// <summary>
    /// Set with curCarDecal to have the shown model's ChangeTexture put that decal on.
    /// </summary>
    public static bool changingDecal = false;
    public static int curCarDecal = 0;

    private Transform trans;
    private Transform platform;
    private int showIdx = 0;

    void Awake()
    {
        trans = transform;
        // Needs a root object named CarPlatform holding the car models Car0 upward.
        platform = GameObject.Find("/CarPlatform").transform;
    }

    public override void show(System.Action hideEvent = null)
    {
        base.show(hideEvent);

        // Opens on the current car, then asks for the login-reward popup if one is due.
        showCar(PlayerData.curCarIdx);

        if (PlayerData.hasLoginReward)
        {
            Facade.Instance.SendNotification(Global.LOGIN_REWARD);
        }
    }

    /// <summary>
    /// The platform stays hidden while a popup covers it.
    /// </summary>
    public void updateCarPlatformState(bool state)
    {
        platform.gameObject.SetActive(state && !BasePopupUI.hasPopupShow());
    }

    public void updateCoinNum()
    {
        // Coins are stored with SALT added, so SALT is taken off before display.
        setLabel("CoinNum", (PlayerData.coin - PlayerData.SALT).ToString());
    }

    private void setLabel(string labelName, string text)
    {
        trans.Find(labelName).GetComponent<UILabel>().text = text;
    }

    /// <summary>
    /// Gives the shown car's stat value followed by its level, as in "value Lv2".
    /// </summary>
    private string statText(int[] baseStat, int[] upgradeLevel)
    {
        return Global.getCarStat(baseStat, upgradeLevel, showIdx) + " Lv" + upgradeLevel[showIdx];
    }

    /// <summary>
    /// Shows one car on the platform in its colour and decal; an owned car becomes the current car.
    /// </summary>
    private void showCar(int idx)
    {
        // Wraps the index both ways: if TOTAL_CAR were 4, Prev from car 0 gives (-1 + 4) % 4 = 3
        // and Next from 3 gives 0. This holds for any idx down to -TOTAL_CAR, which Prev and Next
        // never go below.
        showIdx = (idx + Global.TOTAL_CAR) % Global.TOTAL_CAR;
        PlayerData.updateCurCar(showIdx);

        for (int i = 0; i < Global.TOTAL_CAR; i++)
        {
            // Only the shown model stays active on the platform.
            platform.Find("Car" + i).gameObject.SetActive(i == showIdx);
        }
        Transform model = platform.Find("Car" + showIdx);
        // The paint goes on the first material, which paint in the host reads back as the colour.
        model.GetComponent<MeshRenderer>().materials[0].color = Global.COLOR_VALUE[PlayerData.curColorIdx[showIdx]];
        curCarDecal = PlayerData.curDecalIdx[showIdx];
        changingDecal = true;

        bool owned = PlayerData.carUnlocked[showIdx];
        setLabel("CarName", Global.PLAYER_CAR_NAME + showIdx);
        // An unowned car shows its real price, with SALT taken off.
        setLabel("Price", owned ? "Owned" : (Global.CAR_PRICE[showIdx] - PlayerData.SALT).ToString());
        setLabel("Speed", statText(Global.BASE_SPEED, PlayerData.speedUpgradeLevel));
        setLabel("Acc", statText(Global.BASE_ACC, PlayerData.accUpgradeLevel));
        setLabel("Handle", statText(Global.BASE_HANDLE, PlayerData.handleUpgradeLevel));
        setLabel("Brake", statText(Global.BASE_BRAKE, PlayerData.brakeUpgradeLevel));
        setLabel("Life", Global.CAR_LIFE[showIdx].ToString());
        setLabel("Color", Global.COLOR_NAME[PlayerData.curColorIdx[showIdx]]);
        setLabel("Decal", "Decal" + PlayerData.curDecalIdx[showIdx]);
        setLabel("SceneName", Global.SCENE_NAME[curSceneIdx]);
        setLabel("Mode", curGameMode.ToString());
        updateCoinNum();
    }

    /// <summary>
    /// Pays a stored price, or opens the CoinNotEnough popup and pays nothing when short of coins.
    /// </summary>
    private bool pay(int price)
    {
        // Both sides are compared as real amounts. For example, a stored price of SALT + 500
        // against stored coins of SALT + 300 compares 300 with 500, so the popup opens and nothing
        // is paid. updateCoin is given the real change.
        int realPrice = price - PlayerData.SALT;
        if (PlayerData.coin - PlayerData.SALT < realPrice)
        {
            Facade.Instance.SendNotification(Global.BUY_CAR_NOT_ENOUGH);
            return false;
        }
        PlayerData.updateCoin(-realPrice);
        return true;
    }

    private void buyCar()
    {
        // An owned car is never charged, because the check on ownership comes before pay.
        if (PlayerData.carUnlocked[showIdx] || !pay(Global.CAR_PRICE[showIdx]))
        {
            return;
        }
        PlayerData.updateCarUnlocked(showIdx, true);
        PlayerData.save();
        showCar(showIdx);
    }

    private void paint(int idx, bool decal)
    {
        if (!PlayerData.carUnlocked[showIdx])
        {
            return;
        }
        // A colour or decal already unlocked for this car is free to reapply; otherwise its price
        // depends only on its index and not on the car.
        bool owned = decal ? PlayerData.decalUnlocked[showIdx, idx] : PlayerData.colorUnlocked[showIdx, idx];
        if (!owned && !pay(decal ? Global.DECAL_PRICE[idx] : Global.COLOR_PRICE[idx]))
        {
            return;
        }
        if (decal)
        {
            PlayerData.updateDecalUnlocked(showIdx, idx, true);
            PlayerData.updateCurDecal(showIdx, idx);
        }
        else
        {
            PlayerData.updateColorUnlocked(showIdx, idx, true);
            PlayerData.updateCurColor(showIdx, idx);
        }
        PlayerData.save();
        showCar(showIdx);
    }

    private void upgrade(int[] upgradeLevel, System.Action<int, int> updateLevel)
    {
        int level = upgradeLevel[showIdx];
        // The next level's cost is UPGRADE_PRICE at the current level, so level 0 pays
        // UPGRADE_PRICE[0] and becomes 1. Nothing is bought once TOTAL_UPGRADE_LEVEL is reached or
        // if the car is locked.
        if (!PlayerData.carUnlocked[showIdx] || level >= Global.TOTAL_UPGRADE_LEVEL || !pay(Global.UPGRADE_PRICE[level]))
        {
            return;
        }
        updateLevel(showIdx, level + 1);
        PlayerData.save();
        showCar(showIdx);
    }

    /// <summary>
    /// A locked scene is bought first; one whose real price is negative is never for sale.
    /// </summary>
    private void chooseScene(int idx)
    {
        if (!PlayerData.sceneUnlocked[idx])
        {
            // The negative-price test comes first, so such a scene never reaches pay and no popup
            // opens.
            if (Global.SCENE_UNLOCK_COIN[idx] - PlayerData.SALT < 0 || !pay(Global.SCENE_UNLOCK_COIN[idx]))
            {
                return;
            }
            PlayerData.updateSceneUnlocked(idx, true);
            PlayerData.save();
        }
        // An already unlocked scene is simply chosen, with no charge.
        curSceneIdx = idx;
        showCar(showIdx);
    }

    public void onClick()
    {
        // Clicks are ignored while any popup is open, so buttons under the popup do nothing.
        if (BasePopupUI.hasPopupShow() || null == UIEventTrigger.current) return;

        AudioPlayer.instance.playSound(Global.MenuSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch (name)
        {
            case "Back":
                Facade.Instance.SendNotification(Global.GAME_TO_MENU);
                break;
            case "Prev":
                showCar(showIdx - 1);
                break;
            case "Next":
                showCar(showIdx + 1);
                break;
            case "Buy":
                buyCar();
                break;
            case "SpeedUp":
                upgrade(PlayerData.speedUpgradeLevel, PlayerData.updateSpeedUpgradeLevel);
                break;
            case "AccUp":
                upgrade(PlayerData.accUpgradeLevel, PlayerData.updateAccUpgradeLevel);
                break;
            case "HandleUp":
                upgrade(PlayerData.handleUpgradeLevel, PlayerData.updateHandleUpgradeLevel);
                break;
            case "BrakeUp":
                upgrade(PlayerData.brakeUpgradeLevel, PlayerData.updateBrakeUpgradeLevel);
                break;
            case "OneWay":
            case "TwoWay":
            case "Time":
                // The three mode buttons are named exactly after GameMode values, so parsing the
                // name gives the mode.
                curGameMode = (Global.GameMode)System.Enum.Parse(typeof(Global.GameMode), name);
                showCar(showIdx);
                break;
            case "Start":
                // Saves before leaving, so the choices made here are stored when the game starts.
                PlayerData.save();
                Facade.Instance.SendNotification(Global.MENU_TO_GAME);
                break;
            default:
                // Colour buttons are named after COLOR_NAME, decal buttons Decal0 to Decal7 and scene
                // buttons after SCENE_NAME.
                if (System.Array.IndexOf(Global.COLOR_NAME, name) >= 0)
                {
                    paint(System.Array.IndexOf(Global.COLOR_NAME, name), false);
                }
                else if (name.StartsWith("Decal"))
                {
                    // Substring(5) drops the "Decal" prefix, so "Decal3" gives index 3; colour
                    // names are checked before this prefix.
                    paint(int.Parse(name.Substring(5)), true);
                }
                else if (System.Array.IndexOf(Global.SCENE_NAME, name) >= 0)
                {
                    // Scene names are checked last, after colours and decals.
                    chooseScene(System.Array.IndexOf(Global.SCENE_NAME, name));
                }
                break;
        }
    }
}
