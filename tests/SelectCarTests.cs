/*
 * Covers the car selection screen: opening it from the menu, browsing cars and their stats, and
 * buying cars, paint, decals, upgrades and scenes with coins. It also covers the coin-shortage
 * dialog with its reward ad and starting a race with the chosen setup. Play.fresh(coins) stores
 * coins on top of PlayerData.SALT, so the expected CoinNum labels are plain amounts after each
 * price. Purchases are checked by the printed labels, the PlayerData statics and the lines in
 * Play.prefs. The daily reward test runs separate processes under different LANG values on one
 * save file and edits its login date between runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SelectCarTests
{
	[Fact]
	public void startGameOpensCarSelectionAndBackReturnsToTheMenu()
	{
		Play.fresh();
		string screen = Play.run("tap StartGame", "look");
		Assert.Contains("sdk: ShowAd passlevel", screen);
		Assert.Contains("screens: SelectCar\n", screen);
		Assert.Contains("platform: Car0 Red Decal0", screen);
		screen = Play.run("tap Back", "look");
		Assert.Contains("screens: MainMenu\n", screen);
		Assert.DoesNotContain("platform:", screen);
		// Leaving a race through pause, Main and Back must reach the menu without printing "no
		// active button".
		screen = Play.run("tap StartGame", "tap Start", "tap PauseBtn", "tap Main", "tap Back", "look");
		Assert.DoesNotContain("no active button", screen);
		Assert.Contains("screens: MainMenu\n", screen);
	}

	[Fact]
	public void browsingShowsEachCarWithPriceStatsAndLivesAndOwnedOnesBecomeCurrent()
	{
		Play.fresh();
		// Car 8 is owned at speed level 2. Next shows unowned car 1 and leaves curCarIdx at 0.
		// From car 1, Prev goes to car 0 and the next Prev wraps round to car 8, which becomes
		// current because it is owned.
		PlayerData.updateCarUnlocked(8, true);
		PlayerData.speedUpgradeLevel[8] = 2;
		string screen = Play.run("tap StartGame", "tap Next", "look");
		Assert.Contains("platform: Car1 Black Decal0", screen);
		Assert.Contains("label SelectCar/Price: 10000", screen);
		Assert.Contains("label SelectCar/Acc: 25 Lv0", screen);
		Assert.Equal(0, PlayerData.curCarIdx);
		screen = Play.run("tap Prev", "tap Prev", "look");
		Assert.Contains("platform: Car8 White Decal0", screen);
		Assert.Contains("label SelectCar/Price: Owned", screen);
		Assert.Contains("label SelectCar/Speed: 95 Lv2", screen);
		Assert.Contains("label SelectCar/Life: 2", screen);
		Assert.Equal(8, PlayerData.curCarIdx);
	}

	[Fact]
	public void buyingACarPaysUnlocksSavesAndMakesItCurrent()
	{
		Play.fresh(12000);
		// Car 1 costs 10000, so 12000 leaves 2000.
		string screen = Play.run("tap StartGame", "tap Next", "tap Buy", "look");
		Assert.Contains("label SelectCar/CoinNum: 2000", screen);
		Assert.Contains("label SelectCar/Price: Owned", screen);
		Assert.True(PlayerData.carUnlocked[1]);
		Assert.Equal(1, PlayerData.curCarIdx);
		Assert.Contains("carUnlocked1\t1", File.ReadAllText(Play.prefs));
	}

	[Fact]
	public void shortOfCoinsOpensCoinNotEnoughAndARewardAdPaysThroughTheMenu()
	{
		Play.fresh(100);
		// The shortage dialog hides the platform model, and NoBtn brings it back.
		string screen = Play.run("tap StartGame", "tap Next", "tap Buy", "look");
		Assert.Contains("popups: CoinNotEnough", screen);
		Assert.DoesNotContain("platform:", screen);
		Assert.False(PlayerData.carUnlocked[1]);
		Assert.Contains("platform: Car1", Play.run("tap NoBtn", "look"));
		// YesBtn only asks for a reward ad, so coins stay at 100 until "reward 10000" makes 10100.
		screen = Play.run("tap Buy", "tap YesBtn", "look");
		Assert.Contains("sdk: ShowRewardAd", screen);
		Assert.Contains("label SelectCar/CoinNum: 100", screen);
		Assert.Contains("label SelectCar/CoinNum: 10100", Play.run("reward 10000", "look"));
	}

	[Fact]
	public void paintingBuysOrChoosesAColourForTheShownCar()
	{
		Play.fresh(1000);
		// Yellow on car 0 costs 500, leaving 500. Switching to owned Red and back to Yellow costs
		// nothing, and White then opens CoinNotEnough, so it costs more than the 500 left.
		string screen = Play.run("tap StartGame", "tap Yellow", "look");
		Assert.Contains("platform: Car0 Yellow Decal0", screen);
		Assert.Contains("label SelectCar/CoinNum: 500", screen);
		Assert.Contains("platform: Car0 Red", Play.run("tap Red", "look"));
		Assert.Contains("label SelectCar/CoinNum: 500", Play.run("tap Yellow", "look"));
		Assert.Equal((int)Global.PaintColor.Yellow, PlayerData.curColorIdx[0]);
		Assert.Contains("popups: CoinNotEnough", Play.run("tap White", "look"));
	}

	[Fact]
	public void decalsAreBoughtAndPutOnThePlatformModel()
	{
		Play.fresh(1000);
		// Decal2 costs 500 of the 1000. Going back to Decal0 is free.
		string screen = Play.run("tap StartGame", "tap Decal2", "look");
		Assert.Contains("platform: Car0 Red Decal2", screen);
		Assert.Contains("label SelectCar/CoinNum: 500", screen);
		Assert.Equal(2, PlayerData.curDecalIdx[0]);
		Assert.Contains("platform: Car0 Red Decal0", Play.run("tap Decal0", "look"));
	}

	[Fact]
	public void upgradesCostTheirLevelsPriceUpToTheTop()
	{
		Play.fresh(30000);
		// Three speed upgrades from 30000 leave 7500, so levels 1 to 3 cost 22500 together.
		string screen = Play.run("tap StartGame", "tap SpeedUp", "tap SpeedUp", "tap SpeedUp", "look");
		Assert.Contains("label SelectCar/Speed: 65 Lv3", screen);
		Assert.Contains("label SelectCar/CoinNum: 7500", screen);
		// A fourth tap neither charges nor opens a dialog.
		screen = Play.run("tap SpeedUp", "look");
		Assert.Contains("label SelectCar/CoinNum: 7500", screen);
		Assert.Contains("popups: \n", screen);
		// BrakeUp still works with 7500 left.
		Assert.Contains("label SelectCar/Brake: 40 Lv1", Play.run("tap BrakeUp", "look"));
		Assert.Equal(1, PlayerData.brakeUpgradeLevel[0]);
	}

	[Fact]
	public void scenesAreBoughtOrChosenAndModesSet()
	{
		Play.fresh(10000);
		// City costs the whole 10000. Of the OneWay and TwoWay taps, the last one wins. Farm,
		// scene 0, is chosen again at no cost.
		string screen = Play.run("tap StartGame", "tap City", "tap OneWay", "tap TwoWay", "look");
		Assert.Contains("label SelectCar/SceneName: City", screen);
		Assert.Contains("label SelectCar/Mode: TwoWay", screen);
		Assert.Contains("label SelectCar/CoinNum: 0", screen);
		Assert.Equal(1, SelectCar.curSceneIdx);
		Assert.Equal(Global.GameMode.TwoWay, SelectCar.curGameMode);
		Assert.Contains("label SelectCar/SceneName: Farm", Play.run("tap Farm", "tap Time", "look"));
		Assert.Equal(Global.GameMode.Time, SelectCar.curGameMode);
	}

	[Fact]
	public void shopRulesPayNothingForAnotherCarWhenShortOrAtTheTop()
	{
		Play.fresh(1000);
		// Car 1 is shown but not owned, so paint, decal and upgrade taps take no coins and unlock
		// nothing.
		Play.run("tap StartGame", "tap Next");
		int coin = PlayerData.coin;
		Play.run("tap Yellow", "tap Decal1", "tap SpeedUp");
		Assert.Equal(coin, PlayerData.coin);
		Assert.False(PlayerData.colorUnlocked[1, 1]);
		// Back on car 0, Desert is too dear for the 1000 coins, and declining leaves curSceneIdx
		// at 0.
		Assert.Contains("popups: CoinNotEnough", Play.run("tap Prev", "tap Desert", "look"));
		Play.run("tap NoBtn");
		Assert.Equal(coin, PlayerData.coin);
		Assert.Equal(0, SelectCar.curSceneIdx);
		// At the top level, even with plenty of coins, SpeedUp charges nothing and the level stays
		// put.
		PlayerData.updateCoin(1000000);
		PlayerData.speedUpgradeLevel[0] = Global.TOTAL_UPGRADE_LEVEL;
		coin = PlayerData.coin;
		Play.run("tap SpeedUp");
		Assert.Equal(coin, PlayerData.coin);
		Assert.Equal(Global.TOTAL_UPGRADE_LEVEL, PlayerData.speedUpgradeLevel[0]);
	}

	[Fact]
	public void startRaceLoadsTheGameWithTheChosenCarSceneAndPaint()
	{
		Play.fresh(60000);
		// The 60000 covers buying car 1 and then its paint, decal and the City scene before Start.
		string screen = Play.run("tap StartGame", "tap Next", "tap Buy", "tap Blue", "tap Decal3", "tap City", "tap Start", "wait 0.1", "look");
		Assert.Contains("scene: Game", screen);
		Assert.Contains("player: PlayerCar1(Clone) Blue Decal3", screen);
		Assert.Contains("road: Scene/City/City", screen);
		Assert.DoesNotContain("road: Scene/Farm", screen);
		Assert.Contains("curCarIdx\t1", File.ReadAllText(Play.prefs));
	}

	[Fact]
	public void dailyRewardIsClaimedOnceADay()
	{
		string file = Path.Combine(Path.GetTempPath(), "daily-" + Guid.NewGuid() + ".txt");
		// The first run, under a German locale, shows LoginRewardDlg with Day1, and claiming it
		// pays 1000.
		string first = Play.process(file, "tap StartGame\nlook\ntap Day1/GetBtn\nlook\nquit\n", "de_DE.UTF-8");
		Assert.Contains("popups: LoginRewardDlg", first);
		Assert.Contains("Day1/GetBtn", first);
		Assert.Contains("label SelectCar/CoinNum: 1000", first);
		Assert.Contains("platform: Car0", first);
		// On the same day under en_US there is no dialog and no extra pay, so the date saved under
		// one locale is read back under another.
		string next = Play.process(file, "tap StartGame\nlook\n", "en_US.UTF-8");
		Assert.Contains("popups: \n", next);
		Assert.Contains("label SelectCar/CoinNum: 1000", next);
		string[] saved = File.ReadAllLines(file);
		// Moving .loginDate back to yesterday, in invariant culture, makes the third run a new
		// day. Day1 shows as already got, and Day2 pays 2000, for 3000 in all.
		File.WriteAllLines(file, Array.ConvertAll(saved, l => l.StartsWith(".loginDate\t") ? ".loginDate\t" + DateTime.Today.AddDays(-1).ToString(System.Globalization.CultureInfo.InvariantCulture) : l));
		next = Play.process(file, "tap StartGame\nlook\ntap Day2/GetBtn\nlook\n");
		Assert.Contains("got: Day1\n", next);
		Assert.Contains("label SelectCar/CoinNum: 3000", next);
		File.Delete(file);
	}
}
