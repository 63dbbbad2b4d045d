/*
 * Root of the menu scene. Awake starts the SDK, loads player data and caches the SelectCar and
 * MainMenu children. Start registers MainMenuMediator, sets up audio and subscribes the reward-ad
 * handler. Its public methods switch between car selection and the main menu for the mediator.
 */
using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Interfaces;

public class MenuUI : MonoBehaviour
{
	public static bool MODEONE_TWO = true;

	/// <summary>
	/// When set in the Inspector, saved data is cleared before PlayerData.init loads it.
	/// </summary>
	public bool clearData;

    private Transform trans;

    private SelectCar selectCar;

    private MainMenu mainMenu;

    void Awake()
    {
        RiseSdk.Instance.Init();
        if (clearData)
        {
            PlayerData.clearData();
        }
        PlayerData.init();

        trans = transform;

        selectCar = trans.Find("SelectCar").GetComponent<SelectCar>();

        mainMenu = trans.Find("MainMenu").GetComponent<MainMenu>();

        Application.targetFrameRate = Global.FRAME_RATE;
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
        Screen.sleepTimeout = -1;
        Application.runInBackground = false;
		
		RiseSdk.Instance.CloseBanner();
    }

    void Start()
    {
        // Registered in Start so the children cached in Awake are ready when the mediator's first
        // screen notification runs.
        Facade.Instance.RegisterMediator(new MainMenuMediator(this));

        AudioPlayer.instance.updateMusicState(PlayerData.musicOn);
        AudioPlayer.instance.updateSoundState(PlayerData.soundOn);

        AudioPlayer.instance.playMusic(Global.MenuMusic.BGM_menu.ToString());

        // Removing before adding keeps the static handler subscribed once, even when the menu
        // scene loads again.
        RiseSdkListener.GetRewardAdSuccessEvent -= getFreeGoldSuccess;
        RiseSdkListener.GetRewardAdSuccessEvent += getFreeGoldSuccess;

        enabled = false;
    }

    private static void getFreeGoldSuccess(int coin)
    {
        Debug.LogError("get free gold success, coin: " + coin);
        // Rewards of zero or less are ignored, and the coin label is left as it is.
        if (coin > 0)
        {
            PlayerData.updateCoin(coin);

            Facade.Instance.SendNotification(Global.UPDATE_COIN_LABEL);
        }
    }
	
	/// <summary>
	/// The car platform is shown on car selection and hidden on the main menu.
	/// </summary>
	public void showSelectCar()
    {
        mainMenu.hide();

        selectCar.show();

        updateCarPlatformState(true);
    }

    public void showMainMenu()
    {
        selectCar.hide();

        mainMenu.show(null);
		
		updateCarPlatformState(false);
    }

    public void updateCarPlatformState(bool state)
    {
        selectCar.updateCarPlatformState(state);
    }

    public void updateCoinLabel()
    {
        selectCar.updateCoinNum();
    }
}
