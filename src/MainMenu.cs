/*
 * Main menu screen. Escape or Home calls PlayerData.gotoGame(0) and then the SDK exit call. Button
 * clicks send notifications that MainMenuMediator turns into car selection, the career dialog or
 * the settings dialog.
 */
using UnityEngine;
using IceEngine.Patterns;

public class MainMenu : BaseUI
{
    void Start()
    {
        enabled = true;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            PlayerData.gotoGame(0);

            RiseSdk.Instance.OnExit();
        }
    }

    public void onClick()
    {
        // Clicks are ignored while any popup is open, so buttons behind a dialog do nothing.
        if (BasePopupUI.hasPopupShow() || null == UIEventTrigger.current) return;

        AudioPlayer.instance.playSound(Global.MenuSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch(name)
        {
            case "StartGame":
                // The ad request comes before the notification that switches to car selection.
                RiseSdk.Instance.ShowAd("passlevel");
                Facade.Instance.SendNotification(Global.GAME_TO_SELECTCAR);
                break;
            case "CareerBtn":
                Facade.Instance.SendNotification(Global.CAREER_DLG);
                break;
            case "SettingBtn":
                Facade.Instance.SendNotification(Global.SETTING_DLG);
                break;
        }
    }
}
