/*
 * Holds the player's coins, scores, unlocks, selections, upgrades, settings and daily login state
 * in static fields and mirrors them in PlayerPrefs. init loads most fields once per run, unlocking
 * car 0, scene 0 and each car's default color and decal 0 before reading the flags back. Each
 * update method changes a field and writes its key; some also call save to flush PlayerPrefs, and
 * the rest leave that to a later save call. coin, highScore and loginDay are kept as a value plus
 * SALT, so the real number is the stored one minus SALT.
 */
using UnityEngine;
using System;
using System.Globalization;


public sealed class PlayerData
{
	/// <summary>
	/// Offset added to coin, highScore and loginDay; a stored value of SALT means zero, and SALT +
	/// 300 means 300.
	/// </summary>
	public const int SALT = -879216;
	
	private const string GAME_GOLD = "game_gold";
	private const string GAME_BUYEDCAR = "buyed_car";
	
	private const string BUY_COLOR = "BuyColor";
	private const string BUY_DECALS = "BuyDecals";
	private const string SOUND_ON = "soundOn";
	private const string MUSIC_ON = "musicOn";
	
	public static int coin = SALT;
	public static int colorNum = 0;
	public static int decalsNum = 0;
	public static int highScore = SALT;
	public static int life = 1;
	public static int curCarIdx = 0;
	/// <summary>
	/// Arrays of 0/1 flags that updateBuyedCar, updateBuyColor and updateBuyDecals write under
	/// their own keys, separate from carUnlocked, colorUnlocked and decalUnlocked.
	/// </summary>
	public static int[] carUnlocked_old = new int[]{ 1, 0, 0, 0, 0, 0, 0, 0, 0 };
	public static int[] colorUnlocked_old = new int[]{ 1, 0, 0, 0, 0, 0, 0, 0 };
	public static int[] decalsUnlocked_old = new int[]{ 1, 0, 0, 0, 0, 0, 0, 0 };
	public static int lastCar = 0;

	public static bool[] carUnlocked = new bool[Global.TOTAL_CAR];
	/// <summary>
	/// Indexed as [car, color]; the decal flags reuse TOTAL_COLOR as their count.
	/// </summary>
	public static bool[,] colorUnlocked = new bool[Global.TOTAL_CAR, Global.TOTAL_COLOR];
	public static bool[,] decalUnlocked = new bool[Global.TOTAL_CAR, Global.TOTAL_COLOR];
	
	public static int[] curColorIdx = new int[Global.TOTAL_CAR];
	public static int[] curDecalIdx = new int[Global.TOTAL_CAR];
	
	public static int[] speedUpgradeLevel = new int[Global.TOTAL_CAR];
	public static int[] accUpgradeLevel = new int[Global.TOTAL_CAR];
	public static int[] handleUpgradeLevel = new int[Global.TOTAL_CAR];
	public static int[] brakeUpgradeLevel = new int[Global.TOTAL_CAR];
	
	public static bool[] sceneUnlocked = new bool[Global.TOTAL_SCENE];
	
	public static bool hasLoginReward = true;
	public static int loginDay = SALT;
	public static int Game = 0;

	/// <summary>
	/// Set by the first init call, so later calls return at once and keep in-memory changes.
	/// </summary>
	private static bool hasInit = false;
	
	public static bool soundOn = false;
	public static bool musicOn = false;
	
	public static Global.GasMode gasMode = Global.GasMode.MANUAL;
	public static Global.ControlMode controlMode = Global.ControlMode.GYRO;
	public static float sensitivity = 0.5f;

	public static void save()
	{
		PlayerPrefs.Save(); 
	}

	public static void clearData()
	{ 
		PlayerPrefs.DeleteAll();		
	}

	public static void init()
	{
		if (hasInit) 
		{
			return;
		}
		hasInit = true;

		coin = PlayerPrefs.GetInt(GAME_GOLD, SALT);
		highScore = PlayerPrefs.GetInt(HIGH_SCORE, SALT);
		life = PlayerPrefs.GetInt(LIFE, 1); 
		Game = PlayerPrefs.GetInt(GAME, 0);
		// Writes car 0's unlock flag to PlayerPrefs before the loop below reads every car's flag,
		// so car 0 always loads as unlocked.
		updateCarUnlocked(0, true);

		soundOn = PlayerPrefs.GetInt(SOUND_ON, 1) > 0;
		musicOn = PlayerPrefs.GetInt(MUSIC_ON, 1) > 0;

		// Sensitivity is stored as a whole percent, so the default 50 loads as 0.5.
		sensitivity = PlayerPrefs.GetInt(SENSITIVITY, 50) * 0.01f;

		// A stored value other than 0 or 1 matches no case and keeps the current mode.
		switch (PlayerPrefs.GetInt(GAS_MODE, 0)) 
		{
			case 0:
			{
				gasMode = Global.GasMode.MANUAL;
				break;
			}
			case 1:
			{
				gasMode = Global.GasMode.AUTO;		
				break;	
			}
		}

		switch (PlayerPrefs.GetInt(CONTROL_MODE, 1)) 
		{
			case 0:
			{
				controlMode = Global.ControlMode.BUTTON;
				break;
			}
			case 1:
			{
				controlMode = Global.ControlMode.GYRO;		
				break;	
			}
		}

		curCarIdx = PlayerPrefs.GetInt(CUR_CAR_IDX, 0);

		for (int i = 0;i < Global.TOTAL_CAR;i ++) // setting car default color to unlock
		{
			// Keys are the prefix followed by the car digit and the color digit; for example, car
			// 1 color 2 gives colorUnlocked12. They stay distinct only while both indices stay
			// below 10.
			PlayerPrefs.SetInt(COLOR_UNLOCKED + i + Global.DEFAULT_CAR_COLOR[i], 1);
			PlayerPrefs.SetInt(DECAL_UNLOCKED + i + 0, 1);

			// With no saved choice, the car starts in its Global.DEFAULT_CAR_COLOR color, which
			// the line above has just unlocked.
			curColorIdx[i] = PlayerPrefs.GetInt(CUR_COLOR_IDX + i, Global.DEFAULT_CAR_COLOR[i]);
			curDecalIdx[i] = PlayerPrefs.GetInt(CUR_DECAL_IDX + i, 0);

			speedUpgradeLevel[i] = PlayerPrefs.GetInt(SPEED_UPGRADE + i, 0);
			accUpgradeLevel[i] = PlayerPrefs.GetInt(ACC_UPGRADE + i, 0);
			handleUpgradeLevel[i] = PlayerPrefs.GetInt(HANDLE_UPGRADE + i, 0);
			brakeUpgradeLevel[i] = PlayerPrefs.GetInt(BRAKE_UPGRADE + i, 0);

			if (PlayerPrefs.GetInt(CAR_UNLOCKED + i, 0) > 0)
			{
				carUnlocked[i] = true;
			}
			else
			{
				carUnlocked[i] = false;
			}

			for (int j = 0;j < Global.TOTAL_COLOR;j ++) 
			{
				if (PlayerPrefs.GetInt(COLOR_UNLOCKED + i + j, 0) > 0)
				{
					colorUnlocked[i, j] = true;
				}
				else
				{
					colorUnlocked[i, j] = false;
				}

				if (PlayerPrefs.GetInt(DECAL_UNLOCKED + i + j, 0) > 0)
				{
					decalUnlocked[i, j] = true;
				}
				else
				{
					decalUnlocked[i, j] = false;
				}
			}
		}

		// Scene 0 is written as unlocked before the loop, so it always loads as unlocked.
		PlayerPrefs.SetInt(SCENE_UNLOCK + 0, 1);
		for (int i = 0;i < Global.TOTAL_SCENE;i ++) 
		{
			if (PlayerPrefs.GetInt(SCENE_UNLOCK + i, 0) > 0)
			{
				sceneUnlocked[i] = true;
			}
			else
			{
				sceneUnlocked[i] = false;
			}
		}

		loginDay = PlayerPrefs.GetInt(LOGIN_DAY, SALT + 1);
		// loginDay cycles through 1..MAX_LOGIN_DAY above SALT: after the reward on day 4,
		// updateLoginReward stores SALT + 5, and the next init starts again at SALT + 1.
		if (loginDay - SALT > Global.MAX_LOGIN_DAY)
		{
			loginDay = SALT + 1;
		}

		DateTime today = DateTime.Today;
		string strLoginDate = PlayerPrefs.GetString(LOGIN_DATE, "firstLogin");
		// No saved date means a first run, so the reward is offered and the cycle starts at day 1.
		if (strLoginDate.Equals("firstLogin")) 
		{
			hasLoginReward = true;
			loginDay = SALT + 1;
		}
		else 
		{
			hasLoginReward = false;

			// Reads back the string that updateLoginReward writes in the invariant culture; one saved
			// earlier in the device's own culture is read in that culture.
			DateTime loginDate;
			if (!DateTime.TryParseExact(strLoginDate, "G", CultureInfo.InvariantCulture, DateTimeStyles.None, out loginDate))
			{
				loginDate = DateTime.Parse(strLoginDate);
			}
			// Compares calendar fields in turn: a later year, a later month in the same year, or a
			// later day in the same month counts as a new day. A saved day in an earlier month
			// gives a reward even if its day number is larger, and a saved date after today gives
			// none.
			if (today.Year > loginDate.Year) 
			{
				hasLoginReward = true;
			}
			else if (today.Year == loginDate.Year) 
			{
				if (today.Month > loginDate.Month) 
				{
					hasLoginReward = true;
				}
				else if (today.Month == loginDate.Month) 
				{
					if (today.Day > loginDate.Day) 
					{
						hasLoginReward = true;
					}
				}
			}
		}
	}

	private const string LOGIN_DAY = ".loginDay";
	private const string LOGIN_DATE = ".loginDate";

	public const string CUR_CAR_IDX = "curCarIdx";
	public const string CUR_COLOR_IDX = "curColorIdx";
	public const string CUR_DECAL_IDX = "curDecalIdx";

	private const string GAS_MODE = "gasMode";
	private const string CONTROL_MODE = "controlMode";
	private const string SENSITIVITY = "sensitivity";
	
	private const string CAR_UNLOCKED = "carUnlocked";
	private const string COLOR_UNLOCKED = "colorUnlocked";
	private const string DECAL_UNLOCKED = "decalUnlocked";
	
	private const string SPEED_UPGRADE = "speedUpgrade";
	private const string ACC_UPGRADE = "accUpgrade";
	private const string HANDLE_UPGRADE = "handleUpgrade";
	private const string BRAKE_UPGRADE = "brakeUpgrade";
	
	private const string SCENE_UNLOCK = "sceneUnlock";

	public const string GAME = "Game";
	public const string LIFE = "Life";
	
	public const string COLOR_NUM = "ColorNum";
	public const string DECALS_NUM = "DecalsNum";
	
	public const string HIGH_SCORE = "HighScore";

	public static void gotoGame(int g)
	{
		Game = g;
		PlayerPrefs.SetInt(GAME, Game);
		PlayerData.save();	
	}

	public static void updateLife(int life)
	{
		PlayerData.life = life;
		PlayerPrefs.SetInt(LIFE, life);
		PlayerData.save ();	
	}

	public static void updateBuyedCar(int carid)
	{
		// Marks the car bought, then rewrites every entry under buyed_car plus its index before
		// saving.
		carUnlocked_old [carid] = 1;
		
		for (int i = 0; i < carUnlocked_old.Length; i++)
		{
			PlayerPrefs.SetInt(GAME_BUYEDCAR + i, carUnlocked_old[i]);	
		}
		
		PlayerData.save();
	}

	public static void updateBuyColor(int color)
	{
		colorUnlocked_old[color] = 1;

		for (int i = 0;i < colorUnlocked_old.Length;i ++) 
		{
			PlayerPrefs.SetInt(BUY_COLOR + i,colorUnlocked_old[i]);	
		} 
		PlayerData.save();
	}

	public static void updateBuyDecals(int decals)
	{
		decalsUnlocked_old[decals] = 1;
		
		for (int i = 0;i < decalsUnlocked_old.Length;i ++) 
		{
			PlayerPrefs.SetInt(BUY_DECALS + i,decalsUnlocked_old[i]);	
		} 
	}

	public static void updateCoin(int addNum)
	{
		// addNum is added as is, so coin keeps its SALT offset and coin - SALT stays the balance;
		// for example, SALT + 1000 plus 500 gives SALT + 1500.
		coin += addNum;
		PlayerPrefs.SetInt(GAME_GOLD, coin);
		PlayerData.save();
	}

	public static void updateHighScore(int score)
	{
		// Removes the offset before comparing: a stored SALT + 1200 means 1200, so a score of 1500
		// replaces it with SALT + 1500, while 1200 or less changes nothing.
		if (score > highScore - PlayerData.SALT)
		{
			highScore = score + PlayerData.SALT;
			PlayerPrefs.SetInt(HIGH_SCORE, highScore);
			PlayerData.save();
		}
	}

	public static void updateColorNum(int num)
	{
		colorNum = num;
		PlayerPrefs.SetInt(COLOR_NUM, colorNum);
		PlayerData.save();
	}

	public static void updateDecalsNum(int num)
	{
		decalsNum = num;
		PlayerPrefs.SetInt(DECALS_NUM, decalsNum);
		PlayerData.save();
	}

	public static void updateLastCar(int last)
	{
		lastCar = last;
		// Writes the same key that init reads into curCarIdx, but sets lastCar rather than
		// curCarIdx.
		PlayerPrefs.SetInt(CUR_CAR_IDX, lastCar);
		PlayerData.save();
	}

	public static void updateCurrentLevel(int currentLevel)
	{
	}

	public static void updateCurrentEX(int currentEx)
	{	
	}

	public static void updateLastSpiderManID(int lasetspidermanid)
	{
	}

	/// <summary>
	/// The settings setters from here through updateSensitivity write their key without calling
	/// save.
	/// </summary>
	public static void updateSoundState(bool turnOn)
	{
		soundOn = turnOn;
		PlayerPrefs.SetInt(SOUND_ON, turnOn ? 1 : 0);
	}

	public static void updateMusicState(bool turnOn)
	{
		musicOn = turnOn;
		PlayerPrefs.SetInt(MUSIC_ON, turnOn ? 1 : 0);
	}

	public static void updateControlMode(Global.ControlMode mode)
	{
		controlMode = mode;
		PlayerPrefs.SetInt(CONTROL_MODE, (int)mode);
	}

	public static void updateGasMode(Global.GasMode mode)
	{
		gasMode = mode;
		PlayerPrefs.SetInt(GAS_MODE, (int)mode);
	}

	public static void updateSensitivity(float num)
	{
		sensitivity = num;
		// Truncated to a whole percent; for example, 0.557 is stored as 55 and loads back as 0.55.
		PlayerPrefs.SetInt(SENSITIVITY, (int)(num * 100));
	}

	public static void updateCurCar(int idx)
	{
		// Ignored unless idx is a valid index of an unlocked car.
		if (idx >= 0 && idx < carUnlocked.Length && carUnlocked[idx])
		{
			curCarIdx = idx;
			PlayerPrefs.SetInt(CUR_CAR_IDX, idx);	
		}
	}

	public static void updateCurColor(int carIdx, int colorIdx)
	{
		// Only carIdx is range-checked, so colorIdx must be below TOTAL_COLOR or the array access
		// throws; a locked color is ignored.
		if (carIdx >= 0 && carIdx < colorUnlocked.GetLength(0) 
			&& colorUnlocked[carIdx, colorIdx])
		{
			curColorIdx[carIdx] = colorIdx;
			PlayerPrefs.SetInt(CUR_COLOR_IDX + carIdx, colorIdx);	
		}
	}

	public static void updateCurDecal(int carIdx, int decalIdx)
	{
		if (carIdx >= 0 && carIdx < decalUnlocked.GetLength(0) 
			&& decalUnlocked[carIdx, decalIdx])
		{
			curDecalIdx[carIdx] = decalIdx;
			PlayerPrefs.SetInt(CUR_DECAL_IDX + carIdx, decalIdx);
		}
	}

	public static void updateCarUnlocked(int idx, bool unlock)
	{
		// An out-of-range idx is ignored; the flag and its PlayerPrefs key change together.
		if (idx >= 0 && idx < carUnlocked.Length)
		{
			carUnlocked[idx] = unlock;
			if (unlock)
			{
				PlayerPrefs.SetInt(CAR_UNLOCKED + idx, 1);
			}
			else
			{
				PlayerPrefs.SetInt(CAR_UNLOCKED + idx, 0);
			}
		}
	}
	public static void updateColorUnlocked(int carIdx, int colorIdx, bool unlock)
	{
		if (carIdx >= 0 && carIdx < colorUnlocked.GetLength(0))
		{
			colorUnlocked[carIdx, colorIdx] = unlock;
			if (unlock)
			{
				PlayerPrefs.SetInt(COLOR_UNLOCKED + carIdx + colorIdx, 1);
			}
			else
			{
				PlayerPrefs.SetInt(COLOR_UNLOCKED + carIdx + colorIdx, 0);
			}	
		}
	}

	public static void updateDecalUnlocked(int carIdx, int decalIdx, bool unlock)
	{
		if (carIdx >= 0 && carIdx < decalUnlocked.GetLength(0))
		{
			decalUnlocked[carIdx, decalIdx] = unlock;
			if (unlock)
			{
				PlayerPrefs.SetInt(DECAL_UNLOCKED + carIdx + decalIdx, 1);
			}
			else
			{
				PlayerPrefs.SetInt(DECAL_UNLOCKED + carIdx + decalIdx, 0);
			}		
		}
	}

	public static void updateSpeedUpgradeLevel(int carIdx, int level)
	{
		// The upgrade setters do no range check on carIdx or level; getCarStat adds level *
		// UPGRADE_STAT to the base stat.
		speedUpgradeLevel[carIdx] = level;
		PlayerPrefs.SetInt(SPEED_UPGRADE + carIdx, level);
	}
	public static void updateAccUpgradeLevel(int carIdx, int level)
	{
		accUpgradeLevel[carIdx] = level;
		PlayerPrefs.SetInt(ACC_UPGRADE + carIdx, level);
	}

	public static void updateHandleUpgradeLevel(int carIdx, int level)
	{
		handleUpgradeLevel[carIdx] = level;
		PlayerPrefs.SetInt(HANDLE_UPGRADE + carIdx, level);
	}

	public static void updateBrakeUpgradeLevel(int carIdx, int level)
	{
		brakeUpgradeLevel[carIdx] = level;
		PlayerPrefs.SetInt(BRAKE_UPGRADE + carIdx, level);
	}

	public static void updateSceneUnlocked(int sceneIdx, bool unlock)
	{
		// sceneIdx is not range-checked, so it must be below TOTAL_SCENE.
		sceneUnlocked[sceneIdx] = unlock;	
		if (unlock)
		{
			PlayerPrefs.SetInt(SCENE_UNLOCK + sceneIdx, 1);
		}
		else
		{
			PlayerPrefs.SetInt(SCENE_UNLOCK + sceneIdx, 0);	
		}
	}

	public static void updateLoginReward(bool getted)
	{
		// Passing false only marks the reward as available again; true also advances the day and
		// records today's date.
		hasLoginReward = ! getted;
		
		if (getted) 
		{
			loginDay ++;
			PlayerPrefs.SetInt(LOGIN_DAY, loginDay);
			// ToString without a format uses the "G" pattern, which is what init tries first with
			// the invariant culture.
			PlayerPrefs.SetString(LOGIN_DATE, DateTime.Today.ToString(CultureInfo.InvariantCulture));
		} 
	}
}
