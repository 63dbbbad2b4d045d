/*
 * Runs the in-game HUD and input. Press and click callbacks set static flags for accelerate,
 * brake, left and right, which mouse release, the pause key and init clear. Update refreshes
 * speed, distance, high-speed time and score from the player car each frame. init starts or
 * revives a run by calling Game.instance.init first, then resetting audio, flags, score counters
 * and control panels. updateLife changes the life count, shows the crash marker and asks the car
 * to die at zero, and triggers a revive when a life is lost but some remain.
 */
using UnityEngine;
using IceEngine.Patterns;

public class GameUI : MonoBehaviour
{
    public static GameUI instance = null;

    /// <summary>
    /// Each pair is exclusive in onPress: brake clears acc, and left clears right.
    /// </summary>
    public static bool accPressed;
    public static bool brakePressed;
    public static bool leftPressed;
    public static bool rightPressed;

    /// <summary>
    /// Checked by Game, NpcCar and this class; reset to false in init.
    /// </summary>
    public static bool paused;

    public static float score = 0;
    public static float distance = 0;
    public static float highSpeedTime = 0;
    /// <summary>
    /// curScoreDis is the distance covered in the current scoring run; lastScoreDis is the sum of
    /// finished runs.
    /// </summary>
    public static float curScoreDis = 0;
    public static float lastScoreDis = 0;

    private Transform trans;

    private UILabel scoreLabel;
    private UILabel speedLabel;
    private UILabel distanceLabel;
    private UILabel highSpeedTimeLabel;

    private float updateUITime = 0;
    /// <summary>
    /// Start z of the current scoring run.
    /// </summary>
    private float lastScoreZ = 0;

    private GameObject highSpeedObj;
    private GameObject crashObj;
    private Transform lifePanel;
    private Transform timePanel;

    /// <summary>
    /// Set per car from CAR_LIFE in init; life carries over a revive.
    /// </summary>
    private int maxLife = 1;
    private int life = 1;

    private void Awake()
    {
        // Runs before Start, so player data is ready when init reads it.
        PlayerData.init();
        instance = this;
        trans = transform;
        scoreLabel = trans.Find("Score/Num").GetComponent<UILabel>();
        speedLabel = trans.Find("SpeedNum").GetComponent<UILabel>();
        distanceLabel = trans.Find("DistanceNum").GetComponent<UILabel>();
        highSpeedTimeLabel = trans.Find("HighSpeed/Time").GetComponent<UILabel>();

        highSpeedObj = trans.Find("HighSpeed").gameObject;
        crashObj = trans.Find ("Crash").gameObject;
        lifePanel = trans.Find("Life");
        timePanel = trans.Find("Time");
		
		RiseSdk.Instance.ShowBanner("MB");
    }

    private void Start()
    {
        // The mediator is registered before LOADING_OVER is sent and before init runs.
        Facade.Instance.RegisterMediator(new GameUIMediator());
        Facade.Instance.SendNotification(Global.LOADING_OVER);
        init(false);
    }

    void Update()
    {
        // Input and HUD updates stop while the car is not ready, dying or paused.
        if (!PlayerCar.isReady || PlayerCar.dying || paused)
        {
            return;
        }

        // The back key only pauses when no popup is open; the input flags are cleared first so no
        // press stays held across the pause.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            if (BasePopupUI.hasPopupShow() == false)
            {
                accPressed = false;
                brakePressed = false;
                leftPressed = false;
                rightPressed = false;
                RiseSdk.Instance.ShowAd("pause");
                Facade.Instance.SendNotification(Global.GAME_TO_PAUSE);
                return;
            }
        }

        // Any release clears every flag; the sound played after it depends on the control mode.
        if (Input.GetMouseButtonUp(0))
        {
            accPressed = false;
            brakePressed = false;
            leftPressed = false;
            rightPressed = false;
            AudioPlayer.instance.stopLastSounds();

            if (Global.ControlMode.BUTTON == PlayerData.controlMode)
            {
                AudioPlayer.instance.playSound(Global.GameSound.AccelerationHigh.ToString());
            } else {
                AudioPlayer.instance.playSound(Global.GameSound.AccelerationLow.ToString());
            }
        }
        updateUINum();
    }

    /// <summary>
    /// Called with false from Start, and with the matching flag from Game.restart and Game.revive.
    /// </summary>
    public void init(bool revive)
    {
        Game.instance.init(revive);

        Facade.Instance.SendNotification(Global.LOADING_OVER);
        AudioPlayer.instance.updateMusicState(PlayerData.musicOn);
        AudioPlayer.instance.updateSoundState(PlayerData.soundOn);
        AudioPlayer.instance.playMusic(Global.GameMusic.BGM_game.ToString());

        paused = false;

        accPressed = false;
        brakePressed = false;
        leftPressed = false;
        rightPressed = false;
        
        updateUITime = 0;
        score = 0;
        distance = 0;
        curScoreDis = 0;
        highSpeedTime = 0;
        lastScoreZ = 0;
        lastScoreDis = 0;

        maxLife = Global.CAR_LIFE[PlayerData.curCarIdx];
        highSpeedObj.SetActive(false);
        crashObj.SetActive(false);

        lifePanel.gameObject.SetActive(true);

        // A fresh start refills life through updateLife's clamp: life 0 with maxLife 2 gives 2,
        // and life 1 with maxLife 1 is clamped back to 1.
        if (!revive)
        {
            updateLife(maxLife);
        }
        
        if (Global.ControlMode.BUTTON == PlayerData.controlMode)
        {
            trans.Find("Button").gameObject.SetActive(true);
            trans.Find("Gravity").gameObject.SetActive(false);
        }
        else
        {
            trans.Find("Button").gameObject.SetActive(false);
            trans.Find("Gravity").gameObject.SetActive(true);
        }

        if (SelectCar.curGameMode == Global.GameMode.Time)
        {
            timePanel.gameObject.SetActive(false);
        }
        else
        {
            timePanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The button is identified by the name of the UI object that fired the event; input is ignored
    /// while a popup is open, the car isn't ready, is dying, or the game is paused.
    /// </summary>
    public void onClick()
    {
        if (BasePopupUI.hasPopupShow() || null == UIEventTrigger.current || !PlayerCar.isReady || PlayerCar.dying || paused)
        {
            return;
        }

        AudioPlayer.instance.playSound(Global.GameSound.sfx_menu_click.ToString());

        string btnName = UIEventTrigger.current.name;
        switch(btnName)
        {
            case "PauseBtn":
                Facade.Instance.SendNotification(Global.GAME_TO_PAUSE);
                break;
            case "ViewBtn":
                PlayerCar.instance.changeCamMode();
                break;
        }
    }

    /// <summary>
    /// Animation and sound fire only on the change from released to pressed. Unlike onClick, only
    /// an open popup or a missing trigger blocks this.
    /// </summary>
    public void onPress()
    {
        if (BasePopupUI.hasPopupShow() || null == UIEventTrigger.current)
        {
            return;
        } 

        string btnName = UIEventTrigger.current.name;
        switch(btnName)
        {
            case "Brake":
                if(!brakePressed)
                {
                    PlayerCar.instance.playAnim(PlayerCar.AnimState.Brake);
                    AudioPlayer.instance.stopLastSounds();
                    AudioPlayer.instance.playSound(Global.GameSound.sfx_tire_skid.ToString());
                }
                brakePressed = true;
                accPressed = false;
                break;
            case "Acc":
                if (!accPressed)
                {
                    PlayerCar.instance.playAnim(PlayerCar.AnimState.Acc);
                    AudioPlayer.instance.stopLastSounds();
                    AudioPlayer.instance.playSound(Global.GameSound.AccelerationHigh.ToString());
                }
                accPressed = true;
                brakePressed = false;
                break;
            case "Left":
                if(!leftPressed)
                {
                    PlayerCar.instance.playAnim(PlayerCar.AnimState.Left);
                }
                leftPressed = true;
                rightPressed = false;
                break;
            case "Right":
                if(!rightPressed)
                {
                    PlayerCar.instance.playAnim(PlayerCar.AnimState.Right);
                }
                rightPressed = true;
                leftPressed = false;
                break;
        }
	}

    private void updateUINum()
    {
        // Distance is simply the player car's z.
        distance = PlayerCar.instance.getTrans().position.z;

        float nowSpeed = PlayerCar.instance.getMoveSpeed();
        if (nowSpeed > Global.HIGH_SPEED)
        {
            // High-speed time grows only while speed is above HIGH_SPEED.
            highSpeedTime += Time.deltaTime;
            if (highSpeedObj.activeSelf == false)
            {
                highSpeedObj.SetActive (true);
            }
        }
        else
        {
            if (highSpeedObj.activeSelf == true)
            {
                highSpeedObj.SetActive (false);
            }
        }

        // A scoring run lasts while speed is above SCORE_SPEED; when speed drops, the run is added
        // to lastScoreDis and the next one starts from the current z. Example: a run from z 100 to
        // 400 adds 300.
        if (nowSpeed > Global.SCORE_SPEED)
        {
            curScoreDis = distance - lastScoreZ;
        }
        else
        {
            if (curScoreDis > 0)
            {
                lastScoreDis += curScoreDis;
                lastScoreZ = distance;
                curScoreDis = 0;
            }
            else
            {
                lastScoreZ = distance;
            }
        }

        // Example: 300 scored distance and 2 s at high speed give 300 * 1.5 + 2 * 10 = 470.
        score = (lastScoreDis + curScoreDis) * 1.5f + highSpeedTime * 10;

        speedLabel.text = ((int)PlayerCar.instance.getMoveSpeed()).ToString ();
        distanceLabel.text = ((int)distance).ToString ();
        highSpeedTimeLabel.text = highSpeedTime.ToString ("F1");
        scoreLabel.text = ((int)score).ToString ();
    }

    /// <summary>
    /// The branches are exclusive: a capped gain does nothing more; reaching zero or below shows
    /// the crash marker and calls showDie; a loss that leaves life above zero calls Game.revive,
    /// which comes back here through init(true).
    /// </summary>
    public void updateLife(int addLife)
    {
        life += addLife;
        if (life > maxLife)
        {
           life = maxLife;
        }
        else if (life <= 0)
        {
            crashObj.SetActive (true);
            PlayerCar.instance.showDie ();
        } 
        else if (addLife < 0)
        {
            Game.instance.revive();
        }

        // Two icons: life 2 or more shows both, 1 shows one, and 0 or less shows none.
        if (life >= 2)
        {
            lifePanel.Find ("Life0").gameObject.SetActive (true);
            lifePanel.Find ("Life1").gameObject.SetActive (true);
        }
        else if (life == 1)
        {
            lifePanel.Find ("Life0").gameObject.SetActive (true);
            lifePanel.Find ("Life1").gameObject.SetActive (false);
        }
        else
        {
            lifePanel.Find ("Life0").gameObject.SetActive (false);
            lifePanel.Find ("Life1").gameObject.SetActive (false);
        }
    }
}
