using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// Sound, music, control mode, gas mode and tilt sensitivity. The setters only set keys, so closing
/// the dialog saves.
/// </summary>
public class SettingDlg : BasePopupUI
{
    public override void show(System.Action hideEvent = null)
    {
        base.show(hideEvent);
        // Labels are refilled on every show so they match PlayerData as it is now.
        updateLabels();
    }

    private void updateLabels()
    {
        Transform tf = this.transform;
        tf.Find("Sound/Label").GetComponent<UILabel>().text = PlayerData.soundOn ? "On" : "Off";
        tf.Find("Music/Label").GetComponent<UILabel>().text = PlayerData.musicOn ? "On" : "Off";
        tf.Find("Control/Label").GetComponent<UILabel>().text = PlayerData.controlMode.ToString();
        tf.Find("Gas/Label").GetComponent<UILabel>().text = PlayerData.gasMode.ToString();
        tf.Find("Sensitivity").GetComponent<UILabel>().text = PlayerData.sensitivity.ToString("F1");
    }

    /// <summary>
    /// Moves the sensitivity one step of 0.1, kept within 0 to 1.
    /// </summary>
    private void changeSensitivity(int step)
    {
        // Rounds before adding the step: 0.3 as a float times 10 can come out just under 3, and
        // truncating would give 2. From 0.7, Plus gives 0.8; from 1.0, Plus gives 11 tenths, held
        // at 1.0.
        int tenths = (int)System.Math.Round(PlayerData.sensitivity * 10) + step;
        PlayerData.updateSensitivity(System.Math.Max(0, System.Math.Min(10, tenths)) / 10f);
    }

    public void onClick()
    {
        // A call with no current button is ignored without a click sound.
        if (null == UIEventTrigger.current) return;
        AudioPlayer.instance.playSound(Global.MenuSound.sfx_menu_click.ToString());

        string name = UIEventTrigger.current.name;

        switch (name)
        {
            case "Sound":
                PlayerData.updateSoundState(!PlayerData.soundOn);
                // The player is told the value PlayerData now holds, after the flip.
                AudioPlayer.instance.updateSoundState(PlayerData.soundOn);
                break;
            case "Music":
                PlayerData.updateMusicState(!PlayerData.musicOn);
                AudioPlayer.instance.updateMusicState(PlayerData.musicOn);
                break;
            case "Control":
                PlayerData.updateControlMode(Global.ControlMode.BUTTON == PlayerData.controlMode ? Global.ControlMode.GYRO : Global.ControlMode.BUTTON);
                break;
            case "Gas":
                PlayerData.updateGasMode(Global.GasMode.MANUAL == PlayerData.gasMode ? Global.GasMode.AUTO : Global.GasMode.MANUAL);
                break;
            case "Minus":
                changeSensitivity(-1);
                break;
            case "Plus":
                changeSensitivity(1);
                break;
            case "Rate":
                Facade.Instance.SendNotification(Global.SHOW_RATE);
                break;
            case "Close":
                PlayerData.save();
                hide();
                // Returns so the labels are not refilled on a dialog that is closing.
                return;
        }
        updateLabels();
    }
}
