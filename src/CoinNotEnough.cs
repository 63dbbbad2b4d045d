/*
 * Popup shown when the player cannot pay for something. While it is open it tells the menu to turn
 * off the car platform, and it turns the platform back on when closed.
 */
using UnityEngine;
using IceEngine.Patterns;

public class CoinNotEnough : BasePopupUI
{
    void Awake()
    {
        // Turns off Update for this component; showing and hiding go through the BasePopupUI
        // overrides.
        enabled = false;
    }
    
    public override void show(System.Action hideEvent = null)
    {
        base.show(hideEvent);

		// MainMenuMediator passes this bool to MenuUI.updateCarPlatformState.
		Facade.Instance.SendNotification(Global.UPDATE_PLATFORM_STATE, false);
    }
	
	public override void hide()
    {
        base.hide();
		
		Facade.Instance.SendNotification(Global.UPDATE_PLATFORM_STATE, true);
    }
    
    public void onClick()
    {
        if (null == UIEventTrigger.current) return;
        AudioPlayer.instance.playSound(Global.MenuSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch(name)
        {
            case "NoBtn":
                hide();
                break;
			
			// The dialog closes before the reward ad starts. Any coins from the ad are credited by
			// MenuUI's reward-ad listener.
			case "YesBtn":
                hide();
			    RiseSdk.Instance.ShowRewardAd();
                break;
        }
    }
}
