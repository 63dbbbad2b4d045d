/*
 * Integer ids for UI and game-flow messages; each value from 0 to 14 is used once, so a new id
 * needs 15 or above to stay distinct.
 */
using UnityEngine;

public class Notifications
{
	public const int SHOW_SETTING = 0;
	public const int SHOW_LOGIN_REWARD = 2;
	public const int SHOW_COIN_NOT_ENOUGH = 3;
	public const int SHOW_RATE_DLG = 4;
	public const int SHOW_REWARD_DLG = 5;
	public const int SHOW_CAREER_DLG = 7;
	public const int SHOW_SELECT_CAR = 8;
	public const int SHOW_MAIN_MENU = 9;
	public const int UPDATE_CAR_PLATFORM = 1;
	public const int UPDATE_SELECT_CAR_COIN_LABEL = 10;

	public const int ENTER_GAME = 11;
	public const int SHOW_PAUSE_DLG = 12;
	public const int SHOW_GAMEOVER_DLG = 13;

	public const int SHOW_LOADING = 14;
	public const int HIDE_LOADING = 6;
}
