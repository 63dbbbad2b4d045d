/*
 * Pause dialog for the game scene. Showing it requests an ad, sets GameUI.paused, pauses music and
 * stops the last sounds. Hiding clears the flag and resumes music. Its buttons go back to the
 * menu, restart the game or continue.
 */
using UnityEngine;
using IceEngine.Patterns;

public class PauseDlg : BasePopupUI
{
    public override void show(System.Action hideEvent = null)
    {
		RiseSdk.Instance.ShowAd("pause");
        base.show(hideEvent);

        GameUI.paused = true;

        AudioPlayer.instance.pauseMusic();

        AudioPlayer.instance.stopLastSounds();
    }

    public override void hide()
    {
        base.hide();
        // Any button that closes the dialog runs this, so the game is never left paused after the
        // dialog goes away.
        GameUI.paused = false;
        AudioPlayer.instance.resumeMusic();
    }
    
    public void onClick()
    {
        if (null == UIEventTrigger.current) return;
        AudioPlayer.instance.playSound(Global.GameSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch(name)
        {
            // Hidden first so the paused flag is cleared before leaving for the menu.
            case "Main":
                hide();
                Facade.Instance.SendNotification(Global.GAME_TO_SELECTCAR);
                break;

            case "Restart":
                // Hiding first means the game restarts with the paused flag already cleared.
                hide();
                Game.instance.restart();
                break;

            case "Continue":
                hide();
                break;
        }
    }
}
