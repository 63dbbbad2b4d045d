/*
 * Daily login reward dialog. Each row DayN shows a claim button, a collected icon or nothing,
 * based on PlayerData's login day and pending-reward flag. Claiming credits coins, marks the
 * reward as taken and asks the menu to refresh its coin label. It also hides the car platform
 * while open, like CoinNotEnough.
 */
using UnityEngine;
using IceEngine.Patterns;

public class LoginRewardDlg : BasePopupUI
{
    private const int LOGIN_DAY_OFFSET = 879216;

    void Awake()
    {
        enabled = false;
    }

    public override void show(System.Action hideEvent = null)
    {
        base.show(hideEvent);

        Facade.Instance.SendNotification(Global.UPDATE_PLATFORM_STATE, false);

        Transform root = this.transform;

        Transform tf = null;

        // When no reward is pending, the count is lowered by one. As a result the claim button
        // cannot appear, and rows up to day show the collected icon.
        int day = PlayerData.loginDay + LOGIN_DAY_OFFSET;
		
		if (!PlayerData.hasLoginReward) day--;

        for (int i = 0; i < Global.MAX_LOGIN_DAY; i++)
        {
            tf = root.Find("Day" + (i + 1));

            // For example, with day 3 and a reward pending, Day1 and Day2 show the collected icon,
            // Day3 shows the claim button, and later rows show neither.
            if (day == i + 1 && PlayerData.hasLoginReward)
            {
                tf.Find("GetBtn").gameObject.SetActive(true);
                tf.Find("GotIcon").gameObject.SetActive(false);
            }
            else if (day < i + 1)
            {
                tf.Find("GetBtn").gameObject.SetActive(false);
                tf.Find("GotIcon").gameObject.SetActive(false);
            }
            else
            {
                tf.Find("GetBtn").gameObject.SetActive(false);
                tf.Find("GotIcon").gameObject.SetActive(true);
            }
        }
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
            case "Close":
                hide();
                break;

            case "GetBtn":
                hide();

                // The day comes from the button's parent row. Only its last character is parsed,
                // so row names must end in a single digit.
                name = UIEventTrigger.current.transform.parent.name;

                int day = int.Parse(name.Substring(name.Length - 1));
				
                // Coins are credited only when the clicked row matches the current login day. A
                // click on any other row just closes the dialog.
                if (day == PlayerData.loginDay + LOGIN_DAY_OFFSET)
                {
                    PlayerData.updateCoin(Global.LOGIN_REWARD_COIN[day - 1] + LOGIN_DAY_OFFSET);
                    PlayerData.updateLoginReward(true);
                    Facade.Instance.SendNotification(Global.UPDATE_COIN_LABEL);
                }


                break;


        }
    }



}
