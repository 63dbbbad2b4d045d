/*
 * Mediator for the menu scene. It finds the popup dialogs, hides them, and then picks the first
 * screen from GameUIMediator.showSelectCar. Notifications from the menu's buttons and dialogs are
 * routed to those dialogs or to MenuUI. MENU_TO_GAME saves the player data, unregisters the
 * mediator and loads the Game scene. It has to be registered after MenuUI.Awake, because its
 * handlers call MenuUI methods that use the children MenuUI looks up there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Interfaces;

public class MainMenuMediator : Mediator
{
    MenuUI menuUi;

    LoginRewardDlg loginRewardDlg;

    CoinNotEnough coinNotEnough;

    RateDlg rateDlg;

    GameOverDlg rewardDlg;

    SettingDlg setting;

    CareerDlg careerDlg;

    /// <summary>
    /// The MenuUI given here receives the screen switches, the platform state and the coin label
    /// updates.
    /// </summary>
    public MainMenuMediator(MenuUI main)
    {
        menuUi = main;
    }

    public override void OnRegister()
    {
        Transform root = GameObject.Find("/PopupUI/Camera/Anchor").transform;
        loginRewardDlg = root.Find("LoginRewardDlg").GetComponent<LoginRewardDlg>();
        coinNotEnough = root.Find("CoinNotEnough").GetComponent<CoinNotEnough>();
        rateDlg = root.Find("RateDlg").GetComponent<RateDlg>();
        setting = root.Find("SettingDlg").GetComponent<SettingDlg>();
        careerDlg = root.Find("CareerDlg").GetComponent<CareerDlg>();

        // All popups start hidden before the first screen is chosen.
        loginRewardDlg.hide();
        coinNotEnough.hide();
        rateDlg.hide();
        setting.hide();
        careerDlg.hide();

        // Both notifications are in this mediator's interest list, and HandleNotification turns
        // them into showSelectCar or showMainMenu.
        if (GameUIMediator.showSelectCar)
        {
            SendNotification(Global.GAME_TO_SELECTCAR);
        }
        else
        {
            SendNotification(Global.GAME_TO_MENU);
        }
    }

    public override IList<int> ListNotificationInterests()
    {
        List<int> list = new List<int>();

        list.Add(Global.CAREER_DLG);
        list.Add(Global.BUY_CAR_NOT_ENOUGH);
        list.Add(Global.LOGIN_REWARD);
        list.Add(Global.GAME_TO_MENU);
        list.Add(Global.SHOW_RATE);
        list.Add(Global.SHOW_REWARD);
        list.Add(Global.GAME_TO_SELECTCAR);
        list.Add(Global.SETTING_DLG);
        list.Add(Global.UPDATE_PLATFORM_STATE);
        list.Add(Global.UPDATE_COIN_LABEL);
        list.Add(Global.MENU_TO_GAME);

        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        object body = notification.Body;
        int type = notification.Name;

        switch (type)
        {
            case Global.CAREER_DLG:
                careerDlg.show();
                break;
            case Global.BUY_CAR_NOT_ENOUGH:
                coinNotEnough.show();
                break;
            case Global.LOGIN_REWARD:
                loginRewardDlg.show();
                break;
            case Global.GAME_TO_MENU:
                menuUi.showMainMenu();
                break;
            case Global.SHOW_RATE:
                rateDlg.show();
                break;
            case Global.SHOW_REWARD:
                break;
            case Global.GAME_TO_SELECTCAR:
                menuUi.showSelectCar();
                break;
            case Global.SETTING_DLG:
                setting.show();
                break;
            case Global.UPDATE_PLATFORM_STATE:
                // The body has to be a boxed bool. A null or other type throws on this cast.
                menuUi.updateCarPlatformState((bool)body);
                break;
            case Global.UPDATE_COIN_LABEL:
                menuUi.updateCoinLabel();
                break;
            case Global.MENU_TO_GAME:
                PlayerData.save();
                // Unregistered before the scene change, as GameUIMediator does when leaving the
                // game scene.
                Facade.Instance.RemoveMediator(MediatorName);
                Application.LoadLevel("Game");
                break;
        }
    }
}
