/*
 * Shared game constants: enums for axes, sounds, modes, colors, scenes and career goals, sizes and
 * physics limits, and tables that other code indexes by car, color, scene or career goal. Per-car
 * tables hold TOTAL_CAR entries in car order, and color tables follow the PaintColor order. Every
 * coin table writes its amounts as an amount plus -879216, the same value as PlayerData.SALT.
 * getCarStat is the only method; it combines a base-stat table with a per-car upgrade level.
 */
using UnityEngine;

public class Global
{
	public enum Axis
	{
		Up,
		Down,
		Left,
		Right,
		Forward,
		Back
	}
	
	public enum MenuSound
	{
		sfx_menu_click,
	}
	public enum MenuMusic{ 
		BGM_menu,
	}
	
	public enum GameSound
	{
		sfx_menu_click,
		LowCrash,
		HardCrash,
		sfx_over_bgm,
		sfx_tire_skid,
		AccelerationLow,
		AccelerationHigh,
	}

	public enum GameMusic
	{
		HardCrash,
		BGM_game,
	}

	public enum ControlMode
	{
		BUTTON, GYRO,
	}

	public enum GasMode
	{
		MANUAL, AUTO
	}

	public enum PaintColor
	{
		Red,
		Yellow,
		Purple,
		Blue,
		Green,
		White,
		Silver,
		Black
	}

	public enum GameScene
	{
		Plain, City, None
	}

	public enum GameMode
	{
		OneWay, TwoWay, Time
	}

	/// <summary>
	/// Order matters: CAREER_COIN holds one reward per entry in this order, 15 in all.
	/// </summary>
	public enum CareerType
	{
		NewbieGuide,
		TwoCar,
		OneCarFullLevel,
		TwoCarFullLevel,
		NearMiss50,
		NearMiss100,
		NearMiss500,
		Games20,
		Games50,
		Games100,
		Games500,
		OneTimeGet10000Score,
		OneTimeGet30000Score,
		Total500000M,
		Total1000000M
	}

	public const int FRAME_RATE = 45;

	/// <summary>
	/// TOTAL_CAR and TOTAL_COLOR size PlayerData's per-car and per-color arrays, so the tables
	/// below must grow with them.
	/// </summary>
	public const int TOTAL_CAR = 9;
	public const int TOTAL_COLOR = 8;
	public const int TOTAL_UPGRADE_LEVEL = 3;
	public const int TOTAL_SCENE = 4;
	public const float SCR_WIDTH = 480F;
	public const float SCR_HEIGHT = 854F;
	public const int MAX_LOGIN_DAY = 4;

	public const string PLAYER_CAR_NAME = "PlayerCar";
	public const string CAR_PATH = "Car/";
	public const string PROP_PATH = "Prop/";
	public const string SCENE_PATH = "Scene/";

	public const float ROAD_WIDTH = 3.25F;
	public const float HALF_ROAD_WIDTH = 1.625F; //(ROAD_WIDTH/2)
	public const int MAX_ROAD_IDX = 2;

	public const int MAX_NPC_COUNT = 12;
	public const int MIN_NPC_COUNT = 2;
	public const int TOTAL_ROAD = 4;

	public const float CAR_FLASH_TIME = 1F; //闪光持续时间
	public const float CAR_FLASH_INTERVAL = 0.1F; //闪光间隔

	public const float NPC_DISAPPEAR_Z = 250F;

	public const string NPC_DETECT = "NpcDetect";
	public const float HIGH_SPEED = 100F;
	public const float SCORE_SPEED = 60F;
	public const float CAR_HIT_LOSS_SPEED = 15F; //撞车减速

	/// <summary>
	/// These are static fields, not constants, so code that assigns one changes the value that
	/// Car.init and Car.resetRigid read.
	/// </summary>
	public static Vector3 VECTOR_UP = Vector3.up;
	public static Vector3 VECTOR_DOWN = Vector3.down;
	public static Vector3 VECTOR_LEFT = Vector3.left;
	public static Vector3 VECTOR_RIGHT = Vector3.right;
	public static Vector3 VECTOR_FORWARD = Vector3.forward;
	public static Vector3 VECTOR_BACK = Vector3.back;
	public static Vector3 VECTOR_ONE = Vector3.one;
	public static Vector3 VECTOR_ZERO = Vector3.zero;

	public static string[] COLOR_NAME = new string[] 
	{
		"Red", 
		"Yellow", 
		"Purple", 
		"Blue",  
		"Green", 
		"White", 
		"Silver", 
		"Black"
	};

	/// <summary>
	/// RGB values from 0 to 1 in PaintColor order; this Color constructor sets alpha to 1.
	/// </summary>
	public static Color[] COLOR_VALUE = new Color[] 
	{
		new Color(0.588F, 0.058F, 0.058F), 
		new Color(1F, 0.509F, 0F), 
		new Color(0.392F, 0.117F, 0.901F), 
		new Color(0F, 0.313F, 0.588F),  
		new Color(0.431F, 0.862F, 0.313F), 
		new Color(0.588F, 0.588F, 0.588F), 
		new Color(0.431F, 0.431F, 0.431F), 
		new Color(0.078F, 0.078f, 0.078F) 
	};

	/// <summary>
	/// Starting color for each car, by car index; PlayerData.init unlocks this color for every car
	/// and uses it when no color was chosen.
	/// </summary>
	public static int[] DEFAULT_CAR_COLOR = new int[]
	{
		(int)PaintColor.Red,
		(int)PaintColor.Black,
		(int)PaintColor.Red,
		(int)PaintColor.Purple,
		(int)PaintColor.Blue,
		(int)PaintColor.Yellow,
		(int)PaintColor.Green,
		(int)PaintColor.White,
		(int)PaintColor.White
	};
	/// <summary>
	/// Prices in PaintColor order, each the amount plus the offset; for example, the second entry,
	/// -879216 + 500, is 500.
	/// </summary>
	public static int[] COLOR_PRICE = new int[]{
		-879216 + 0, -879216 + 500, -879216 + 500, -879216 + 1000, -879216 + 1000, -879216 + 2000, -879216 + 2000, -879216 + 2000
	};
	//Decals
	public static int[] DECAL_PRICE = new int[]
	{
		-879216 + 0, -879216 + 500, -879216 + 500, -879216 + 1000, -879216 + 1000, -879216 + 2000, -879216 + 2000, -879216 + 2000
	};

	public static int[] CAR_PRICE = new int[]
	{ 
		-879216 + 0, 
		-879216 + 10000, 
		-879216 + 25000, 
		-879216 + 50000, 
		-879216 + 75000, 
		-879216 + 100000, 
		-879216 + 120000, 
		-879216 + 200000, 
		-879216 + 300000
	};

	/// <summary>
	/// Per-car base stats that getCarStat raises by UPGRADE_STAT per upgrade level.
	/// </summary>
	public static int[] BASE_SPEED = new int[]
	{
		35, 
		40, 
		45, 
		50, 
		55, 
		60, 
		65, 
		70,
		75
	};

	public static int[] BASE_ACC = new int[]
	{
		20,
		25,
		30,
		35,
		40,
		45,
		50,
		55,
		60
	};

	public static int[] BASE_HANDLE = new int[]
	{
		45, 
		50, 
		50, 
		55, 
		60, 
		65, 
		60, 
		65, 
		70
	};

	public static int[] BASE_BRAKE = new int[]
	{
		30, 
		34, 
		38, 
		42, 
		46, 
		50, 
		54, 
		58, 
		62
	};

	/// <summary>
	/// One price per upgrade level, TOTAL_UPGRADE_LEVEL entries; for example, the first entry is
	/// 5000 once the offset is removed.
	/// </summary>
	public static int[] UPGRADE_PRICE = new int[]
	{ 
		-879216 + 5000, 
		-879216 + 7500, 
		-879216 + 10000
	};
	
	public static int[] CAREER_COIN = new int[]
	{
		-879216 + 1000, 
			-879216 + 3000,
			-879216 + 10000,
			-879216 + 20000,
			-879216 + 2000,
			-879216 + 5000,
			-879216 + 30000,
			-879216 + 1000,
			-879216 + 2000,
			-879216 + 5000,
			-879216 - 1,
			-879216 + 1000,
			-879216 + 3000,
			-879216 + 10000,
			-879216 + 30000
	};
	
	
	public static int[] SCENE_UNLOCK_COIN = new int[]
	{ 
		-879216 + 0, 
		-879216 + 10000, 
		-879216 + 20000, 
		-879216 - 1
	};
	
	public static int[] LOGIN_REWARD_COIN = new int[]
	{ 
		-879216 + 1000, 
		-879216 + 2000, 
		-879216 + 4000, 
		-879216 + 7000
	};
	
	
	public static string[] SCENE_NAME = new string[]
	{
		"Farm", 
		"City", 
		"Desert"
	};
	
	public static int[] SCENE_MAX_NUM = new int[]
	{
		7, 
		7, 
		7
	};

	public static string[] NPC_CAR_NAMES = new string[]
	{
		"NpcCar1", 
		"NpcCar2", 
		"NpcCar3", 
		"NpcCar4", 
		"NpcCar5", 
		"NpcCar6", 
		"NpcCar7"
	};

	/// <summary>
	/// Four lane indices for NPC cars, between -MAX_ROAD_IDX and MAX_ROAD_IDX with 0 left out.
	/// </summary>
	public static int[] NPC_CAR_ROAD_IDX = new int[]
	{
		-2, -1, 1, 2
	};

	/// <summary>
	/// Freezes all rotation and the Y and Z position, so a body given these constraints can move
	/// only along X.
	/// </summary>
	public static RigidbodyConstraints CAR_RIGID_CONST 
		= RigidbodyConstraints.FreezeRotationX |
			RigidbodyConstraints.FreezeRotationY | 
			RigidbodyConstraints.FreezeRotationZ | 
				RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezePositionZ;

	/// <summary>
	/// Lives per car by car index: 1 for the first five cars and 2 for the last four.
	/// </summary>
	public static int[] CAR_LIFE = new int[]
	{
		1, 1, 1, 1, 1, 2, 2, 2, 2
	};

	public const string SCENE_LEFT_SIDE = "SceneLeft";
	public const string SCENE_RIGHT_SIDE = "SceneRight";

	/// <summary>
	/// Aliases of Notifications ids, so the same message can be named from either class; each takes
	/// the value of the Notifications constant it names.
	/// </summary>
	public const int SETTING_DLG = Notifications.SHOW_SETTING;
	public const int UPDATE_PLATFORM_STATE = Notifications.UPDATE_CAR_PLATFORM;
	public const int LOGIN_REWARD = Notifications.SHOW_LOGIN_REWARD;
	public const int BUY_CAR_NOT_ENOUGH = Notifications.SHOW_COIN_NOT_ENOUGH;
	public const int SHOW_RATE = Notifications.SHOW_RATE_DLG;
	public const int SHOW_REWARD = Notifications.SHOW_REWARD_DLG;
	public const int LOADING_OVER = Notifications.HIDE_LOADING;
	public const int CAREER_DLG = Notifications.SHOW_CAREER_DLG;
	public const int GAME_TO_SELECTCAR = Notifications.SHOW_SELECT_CAR;
	public const int GAME_TO_MENU = Notifications.SHOW_MAIN_MENU;
	public const int UPDATE_COIN_LABEL = Notifications.UPDATE_SELECT_CAR_COIN_LABEL;
	public const int MENU_TO_GAME = Notifications.ENTER_GAME;
	public const int GAME_TO_PAUSE = Notifications.SHOW_PAUSE_DLG;
	public const int GAME_TO_GAMEOVER = Notifications.SHOW_GAMEOVER_DLG;
	public const int START_LOADING = Notifications.SHOW_LOADING;

	/// <summary>
	/// Each upgrade level adds this much to a base stat.
	/// </summary>
	public const int UPGRADE_STAT = 10;

	/// <summary>
	/// A car's stat with its upgrades, as car selection shows it and PlayerCar drives with it; for
	/// example getCarStat(BASE_SPEED, PlayerData.speedUpgradeLevel, 0) is 35 without upgrades.
	/// </summary>
	public static int getCarStat(int[] baseStat, int[] upgradeLevel, int carIdx)
	{
		// upgradeLevel is indexed like baseStat; for example, the last car at brake level 2 gives
		// 62 + 2 * 10 = 82.
		return baseStat[carIdx] + upgradeLevel[carIdx] * UPGRADE_STAT;
	}
}
