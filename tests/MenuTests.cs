/*
 * Drives the main menu and its settings, rate and career dialogs through Play, which sends typed
 * lines such as "tap", "key" and "look" to the host and returns the printed screen text that each
 * assertion searches. Most tests reset the shared static state with Play.fresh. The persistence
 * test instead runs the example twice as separate processes on one save file, so the second run
 * only sees what the first one wrote. Saved values are checked by reading Play.prefs, which holds
 * one tab-separated key and value per entry.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void startShowsTheMainMenuWithItsMusicAndTheSavedData()
	{
		Play.fresh();
		// Coins are stored on top of PlayerData.SALT, so SALT + 321 must come back as a plain 321
		// on the car selection screen.
		PlayerPrefs.SetInt("game_gold", PlayerData.SALT + 321);
		PlayerPrefs.Save();
		// Clearing the private hasInit flag by reflection lets the next start load PlayerPrefs
		// again, so it picks up the coins written above.
		typeof(PlayerData).GetField("hasInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Host.start();
		string screen = Play.run("look");
		Assert.Contains("screens: MainMenu\n", screen);
		Assert.Contains("buttons: MainMenu/StartGame MainMenu/CareerBtn MainMenu/SettingBtn\n", screen);
		Assert.Contains("music: BGM_menu playing", screen);
		Assert.Contains("label SelectCar/CoinNum: 321", Play.run("tap StartGame", "look"));
	}

	[Fact]
	public void escapeOrHomeSavesAndQuitsThroughTheExitPrompt()
	{
		// Both keys take the same path. Each pass starts clean and deletes the save file, so
		// finding "Game\t0" afterwards shows that the quit wrote it.
		foreach (string key in new string[] { "Escape", "Home" })
		{
			Play.fresh();
			File.Delete(Play.prefs);
			Assert.Contains("sdk: OnExit", Play.run("key " + key));
			Assert.True(Engine.quit);
			Assert.Contains("Game\t0", File.ReadAllText(Play.prefs));
		}
	}

	[Fact]
	public void coinsAndSettingsSavedInOneRunAreThereInTheNext()
	{
		// A unique temporary file keeps the two processes on one save without touching Play.prefs.
		string file = Path.Combine(Path.GetTempPath(), "persist-" + Guid.NewGuid() + ".txt");
		// The first run grants 5000 coins, turns music off, switches the control mode and lowers
		// sensitivity one step from the default 0.5 to 0.4. Close saves the settings before quit.
		Play.process(file, "reward 5000\ntap SettingBtn\ntap Music\ntap Control\ntap Minus\ntap Close\nquit\n");
		// The second run has only the file to go on, so every value below proves it was saved.
		string next = Play.process(file, "tap SettingBtn\nlook\ntap Close\ntap StartGame\nlook\n");
		Assert.Contains("label Music/Label: Off", next);
		Assert.Contains("label Control/Label: BUTTON", next);
		Assert.Contains("label SettingDlg/Sensitivity: 0.4", next);
		// With music off the menu track still plays, only muted.
		Assert.Contains("music: BGM_menu playing muted", next);
		Assert.Contains("label SelectCar/CoinNum: 5000", next);
		File.Delete(file);
	}

	[Fact]
	public void settingsSwitchTakeEffectAndAreSavedOnClose()
	{
		Play.fresh();
		string screen = Play.run("tap SettingBtn", "look");
		Assert.Contains("label Sound/Label: On", screen);
		Assert.Contains("label Gas/Label: MANUAL", screen);
		Assert.Contains("label Control/Label: GYRO", screen);
		Assert.Contains("label SettingDlg/Sensitivity: 0.5", screen);
		// Six Plus taps from 0.5 end at 1.0: five steps of 0.1 reach the top, and the sixth is
		// held there.
		screen = Play.run("tap Sound", "tap Music", "tap Gas", "tap Control", "tap Plus", "tap Plus", "tap Plus", "tap Plus", "tap Plus", "tap Plus", "look");
		Assert.Contains("label Sound/Label: Off", screen);
		Assert.Contains("label Gas/Label: AUTO", screen);
		Assert.Contains("label Control/Label: BUTTON", screen);
		Assert.Contains("label SettingDlg/Sensitivity: 1.0", screen);
		Assert.Contains("music: BGM_menu playing muted", screen);
		// Eleven Minus taps from 1.0 reach 0.0 after ten, and the last is clamped, so 0.0 is the
		// lower bound.
		Assert.Contains("label SettingDlg/Sensitivity: 0.0", Play.run("tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "tap Minus", "look"));
		// Deleting the save first shows that Close itself writes soundOn, gasMode and sensitivity.
		File.Delete(Play.prefs);
		Play.run("tap Close");
		string saved = File.ReadAllText(Play.prefs);
		Assert.Contains("soundOn\t0", saved);
		Assert.Contains("gasMode\t1", saved);
		Assert.Contains("sensitivity\t0", saved);
		Assert.Contains("popups: \n", Play.run("look"));
	}

	[Fact]
	public void rateOpensFromSettingsAndOkAsksTheStore()
	{
		Play.fresh();
		// Both dialogs are open at once, with RateDlg listed first.
		Assert.Contains("popups: RateDlg SettingDlg", Play.run("tap SettingBtn", "tap Rate", "look"));
		string said = Play.run("tap Ok", "look");
		Assert.Contains("sdk: Rate", said);
		Assert.Contains("popups: SettingDlg\n", said);
		// No closes the rate dialog without any store call and leaves settings open.
		said = Play.run("tap Rate", "tap No", "look");
		Assert.DoesNotContain("sdk: Rate", said);
		Assert.Contains("popups: SettingDlg\n", said);
	}

	[Fact]
	public void careerListsEachGoalWithItsRewardAndMenuWaitsUntilClosed()
	{
		Play.fresh();
		// StartGame is tapped while the career dialog is open, and the screen stays MainMenu;
		// after Close the same tap reaches car selection.
		string screen = Play.run("tap CareerBtn", "tap StartGame", "look");
		Assert.Contains("label CareerDlg/Goal0: NewbieGuide 1000", screen);
		Assert.Contains("label CareerDlg/Goal10: Games500 -1", screen);
		Assert.Contains("label CareerDlg/Goal14: Total1000000M 30000", screen);
		Assert.Contains("screens: MainMenu\n", screen);
		Assert.Contains("screens: SelectCar\n", Play.run("tap Close", "tap StartGame", "look"));
	}
}
