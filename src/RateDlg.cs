/*
 * Rating prompt. Ok closes it and opens rating through the SDK, and No only closes it.
 */
using UnityEngine;
using IceEngine.Patterns;

public class RateDlg : BasePopupUI
{
    public void onClick()
    {
        if (null == UIEventTrigger.current) return;
        AudioPlayer.instance.playSound(Global.MenuSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch(name)
        {
            case "Ok":
                hide();
                RiseSdk.Instance.Rate();
                break;

            case "No":
                hide();
                break;
        }
    }
}
