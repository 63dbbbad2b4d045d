/*
 * Game-over dialog. When shown it pauses the game and converts the run's score, distance and
 * high-speed time into coins. It saves the coins and the high score to PlayerData and shows the
 * figures in its labels. Continue sends GAME_TO_SELECTCAR, which GameUIMediator handles by going
 * back to the main menu scene.
 */
using UnityEngine;
using IceEngine.Patterns;

public class GameOverDlg : BasePopupUI
{
    /// <summary>
    /// Label references are looked up on the first show and kept after that.
    /// </summary>
    private UILabel scoreNum, scoreCoinNum;
    
    private UILabel distanceNum, distanceCoinNum;
    
    private UILabel highSpeedNum, highSpeedCoinNum;
    
    private UILabel totalCoinNum;
    
    private int scoreCoin, distanceCoin, highSpeedCoin, totalCoin;
    
    public override void show(System.Action hideEvent = null)
    {
        RiseSdk.Instance.ShowAd("passlevel");
        // scoreNum stands for all seven labels, because they are all assigned in the same block.
        if (null == scoreNum)
        {
            Transform tf = this.transform;

            scoreNum = tf.Find("Score/ScoreNum").GetComponent<UILabel>();
            scoreCoinNum = tf.Find("Score/MoneyNum").GetComponent<UILabel>();
            
            distanceNum = tf.Find("Distance/ScoreNum").GetComponent<UILabel>();
            distanceCoinNum = tf.Find("Distance/MoneyNum").GetComponent<UILabel>();

            highSpeedNum = tf.Find("HighSpeed/ScoreNum").GetComponent<UILabel>();
            highSpeedCoinNum = tf.Find("HighSpeed/MoneyNum").GetComponent<UILabel>();

            totalCoinNum = tf.Find("Total/MoneyNum").GetComponent<UILabel>();
        }

        base.show(hideEvent);

        GameUI.paused = true;

        // Each cast applies to the value before the division or multiplication. For example, score
        // 1234.9 gives 1234/100 = 12, distance 260 gives 5, and highSpeedTime 3.7 gives 3*10 = 30.
        scoreCoin = (int)GameUI.score / 100;
        distanceCoin = (int)GameUI.distance / 50;
        highSpeedCoin = (int)GameUI.highSpeedTime * 10;

        // With the example values above, the total is 12 + 5 + 30 = 47 coins.
        totalCoin = scoreCoin + distanceCoin + highSpeedCoin;

        // Both results are written to PlayerData on every show, so showing the dialog twice for
        // the same run credits the coins twice.
        PlayerData.updateHighScore((int)GameUI.score);
        PlayerData.updateCoin(totalCoin);
        
        // Stops any tween still aimed at a label, so it cannot change the text after the values
        // below are set.
        Go.killAllTweensWithTarget(scoreNum);
		Go.killAllTweensWithTarget(scoreCoinNum);
        
        Go.killAllTweensWithTarget(distanceNum);
        Go.killAllTweensWithTarget(distanceCoinNum);

        Go.killAllTweensWithTarget(highSpeedNum);
        Go.killAllTweensWithTarget(highSpeedCoinNum);

        Go.killAllTweensWithTarget(totalCoinNum);

        scoreNum.text = ((int)GameUI.score).ToString();
        scoreCoinNum.text = scoreCoin.ToString();
        
        distanceNum.text = ((int)GameUI.distance).ToString();
        distanceCoinNum.text = distanceCoin.ToString();

        highSpeedNum.text = ((int)GameUI.highSpeedTime).ToString();
        highSpeedCoinNum.text = highSpeedCoin.ToString();

        totalCoinNum.text = totalCoin.ToString();

        AudioPlayer.instance.pauseMusic();
        AudioPlayer.instance.stopLastSounds();
        AudioPlayer.instance.playSound(Global.GameSound.sfx_over_bgm.ToString());
    }
    
    public override void hide()
    {
        base.hide();
        GameUI.paused = false;
        AudioPlayer.instance.pauseMusic();
    }
    
    /// <summary>
    /// Buttons are told apart by the name of the clicked object. Names not listed are ignored apart
    /// from the click sound.
    /// </summary>
    public void onClick()
    {
        if (null == UIEventTrigger.current) return;
        AudioPlayer.instance.playSound(Global.GameSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch(name)
        {
            case "MoreGame":
                RiseSdk.Instance.ShowMore();
                break;
            case "Share":
                RiseSdk.Instance.Share(false);
                break;
            case "Continue":
                Facade.Instance.SendNotification(Global.GAME_TO_SELECTCAR);
                break;
        }
    }
    
}
