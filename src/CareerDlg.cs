using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Lists each career goal with its coin reward. No progress is kept for the goals.
/// </summary>
public class CareerDlg : BasePopupUI
{
    public override void show(System.Action hideEvent = null)
    {
        base.show(hideEvent);

        Transform tf = this.transform;
        for (int i = 0; i < Global.CAREER_COIN.Length; i++)
        {
            tf.Find("Goal" + i).GetComponent<UILabel>().text = ((Global.CareerType)i).ToString() + " " + (Global.CAREER_COIN[i] - PlayerData.SALT);
        }
    }

    public void onClick()
    {
        if (null == UIEventTrigger.current) return;
        AudioPlayer.instance.playSound(Global.MenuSound.sfx_menu_click.ToString());

        if (UIEventTrigger.current.name == "Close")
        {
            hide();
        }
    }
}
