/*
 * Mediator for the game scene. It owns the pause, game-over, rate and loading dialogs and reacts
 * to game-flow notifications. When leaving for the menu it shows the loading dialog, saves the
 * player data, unregisters itself and loads MainMenu. Before that it records in a static flag
 * whether the menu should open on car selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IceEngine.Patterns;
using IceEngine.Interfaces;

public class GameUIMediator : Mediator
{
    /// <summary>
    /// Survives the scene change and is read by MainMenuMediator.OnRegister to pick the first
    /// screen.
    /// </summary>
    public static bool showSelectCar = false;

    private PauseDlg pause;

    private GameOverDlg gameOver;

    private RateDlg rate;

    private Loading loading;
    
    public override void OnRegister()
    {
        // Reset so a new game session starts with the flag off until a leave request sets it.
        showSelectCar = false;

        Transform root = GameObject.Find("/PopupUI/Camera/Anchor").transform;

        pause = root.Find("PauseDlg").GetComponent<PauseDlg>();
        
        gameOver = root.Find("GameOverDlg").GetComponent<GameOverDlg>();

        rate = root.Find("RateDlg").GetComponent<RateDlg>();
        
		loading = root.Find("Loading").GetComponent<Loading>();

        // Every dialog starts hidden, whatever state it was saved with in the scene.
        pause.hide();
        gameOver.hide();
        rate.hide();
        loading.hide();
    }

    public override IList<int> ListNotificationInterests()
    {
        List<int> list = new List<int>();

        list.Add(Global.GAME_TO_MENU);
        list.Add(Global.GAME_TO_PAUSE);
        list.Add(Global.GAME_TO_GAMEOVER);
        list.Add(Global.GAME_TO_SELECTCAR);
        list.Add(Global.START_LOADING);
        list.Add(Global.LOADING_OVER);

        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        int type = notification.Name;

        switch (type)
        {
            case Global.GAME_TO_MENU:
            case Global.GAME_TO_SELECTCAR:
                // True only for GAME_TO_SELECTCAR.
                showSelectCar = type != Global.GAME_TO_MENU;
                
                loading.show(null);

                PlayerData.save();

                // Unregistered before the scene change so it no longer gets notifications aimed at
                // dialogs that belong to the scene being unloaded.
                Facade.Instance.RemoveMediator(MediatorName);
                Application.LoadLevel("MainMenu");
                break;
            case Global.GAME_TO_PAUSE:
                pause.show();
                break;
            case Global.GAME_TO_GAMEOVER:
                gameOver.show();
                break;

            case Global.START_LOADING:
                loading.show(null);
                break;

            case Global.LOADING_OVER:
                loading.hide();
                break;
        }
    }


}
