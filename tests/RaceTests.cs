/*
 * Checks the race: entering it from car selection, driving by buttons or tilt, the road and
 * traffic kept ahead of the car, crashes and lives, game-over pay, pause and camera view. Each
 * test starts from Play.fresh or Play.race, moves time on with "wait" and sends input as "hold",
 * "release", "tilt" and "tap" lines. It then reads either the printed "look" text or live objects
 * such as PlayerCar.instance, Game.instance and the NpcCar instances in the scene. Shared statics
 * such as Global.CAR_LIFE are put back right after use, since every test sees the same static
 * state.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void enteringTheRaceLoadsRoadCarLivesControlsAndMusic()
	{
		Play.fresh();
		// The control mode is set before the race is built, so the HUD shows buttons. The later
		// switch to GYRO appears only after Restart.
		PlayerData.updateControlMode(Global.ControlMode.BUTTON);
		string screen = Play.run("tap StartGame", "tap Start", "wait 0.1", "look");
		Assert.Contains("scene: Game\nscreens: \npopups: \n", screen);
		Assert.Contains("player: PlayerCar0(Clone) Red Decal0 x=1.62", screen);
		Assert.Contains("lives=1", screen);
		Assert.Contains("Button/Acc Button/Brake Button/Left Button/Right", screen);
		Assert.DoesNotContain("Gravity/", screen);
		Assert.Contains("music: BGM_game playing", screen);
		Assert.Contains("road: Scene/Farm/Farm", screen);
		PlayerData.updateControlMode(Global.ControlMode.GYRO);
		// CAR_LIFE[0] is raised only around the restart and set back to 1 at once, so later tests
		// see the usual value. The lives=2 below shows the restart read it.
		Global.CAR_LIFE[0] = 3;
		screen = Play.run("tap PauseBtn", "tap Restart", "look");
		Global.CAR_LIFE[0] = 1;
		Assert.Contains("buttons: Gravity/Acc Gravity/Brake", screen);
		Assert.Contains("lives=2", screen);
	}

	[Fact]
	public void accBrakeAndSteeringDriveTheCarAndTheHudFollows()
	{
		Play.fresh();
		PlayerData.updateCarUnlocked(8, true);
		PlayerData.curCarIdx = 8;
		PlayerData.updateControlMode(Global.ControlMode.BUTTON);
		// Car 8 is unlocked and chosen so that two seconds of acceleration pass Global.HIGH_SPEED,
		// which the score and high-speed timer checks need.
		Play.run("tap StartGame", "tap Start", "hold Acc", "wait 2");
		float speed = PlayerCar.instance.getMoveSpeed();
		Assert.True(speed > Global.HIGH_SPEED, "speed " + speed);
		string screen = Play.run("look");
		// Each HUD label prints the live value truncated to int, so the expected text is built
		// from the same values once time has stopped.
		Assert.Contains("label UI/SpeedNum: " + (int)PlayerCar.instance.getMoveSpeed(), screen);
		Assert.Contains("label UI/DistanceNum: " + (int)Play.playerPos.z, screen);
		Assert.Contains("label Score/Num: " + (int)GameUI.score, screen);
		Assert.Contains("label HighSpeed/Time: " + GameUI.highSpeedTime.ToString("F1"), screen);
		Assert.True(GameUI.score > 0 && GameUI.highSpeedTime > 0);
		Assert.Contains("field=75", screen);
		Play.run("release", "hold Brake", "wait 0.5");
		Assert.True(PlayerCar.instance.getMoveSpeed() < speed);
		// Holding Left for a second must carry the car to negative x.
		Play.run("release", "hold Left", "wait 1");
		Assert.True(Play.playerPos.x < 0);
		// With nothing held, AUTO gas alone must raise the speed over the next half second.
		PlayerData.updateGasMode(Global.GasMode.AUTO);
		speed = PlayerCar.instance.getMoveSpeed();
		Play.run("release", "wait 0.5");
		Assert.True(PlayerCar.instance.getMoveSpeed() > speed);
	}

	[Fact]
	public void tiltSteersByTheSensitivityAndTheRoadEdgesHold()
	{
		Play.fresh();
		PlayerData.updateControlMode(Global.ControlMode.GYRO);
		Play.run("tap StartGame", "tap Start", "tilt 0.5", "wait 0.5");
		// Measured from Global.HALF_ROAD_WIDTH, half a second at tilt 0.5 and the default
		// sensitivity 0.5 must move the car between 1.0 and 1.3 sideways.
		float moved = Play.playerPos.x - Global.HALF_ROAD_WIDTH;
		Assert.InRange(moved, 1.0f, 1.3f);
		// Full tilt for three seconds stops at the right edge, 4.875. Full left tilt for five
		// seconds stops at -4.875, so the limits mirror each other.
		Play.run("tilt 1", "wait 3");
		Assert.Equal(4.875f, Play.playerPos.x, 3);
		Play.run("tilt -1", "wait 5");
		Assert.Equal(-4.875f, Play.playerPos.x, 3);
	}

	[Fact]
	public void roadSectionsAreChainedAheadForAsLongAsTheCarDrives()
	{
		Play.race();
		// Six checks 0.9 s apart. At each one there are exactly three Scene sections, sorted by z.
		// The Game object is within 100 of the nearest section's start, and the farthest starts
		// 198 beyond the nearest.
		for (int i = 0; i < 6; i++)
		{
			Play.run("wait 0.9");
			Scene[] roads = UnityEngine.Object.FindObjectsOfType<Scene>();
			Array.Sort(roads, (a, b) => a.getTrans().position.z.CompareTo(b.getTrans().position.z));
			Assert.Equal(3, roads.Length);
			Assert.InRange(Game.instance.getTrans().position.z - roads[0].getTrans().position.z, 0, 100);
			Assert.Equal(roads[0].getTrans().position.z + 198, roads[2].getTrans().position.z, 3);
		}
		// After 5.4 s the car is past z 250, so sections were reused or replaced while the count
		// stayed at three.
		Assert.True(Play.playerPos.z > 250);
	}

	[Fact]
	public void trafficAppearsAheadFromThreeSecondsOn()
	{
		Play.race();
		// No traffic exists at 2.5 s. By 3.5 s some must, each more than 100 ahead of the player
		// and in a lane from Global.NPC_CAR_ROAD_IDX.
		Play.run("wait 2.5");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<NpcCar>());
		Play.run("hold Left", "wait 1");
		NpcCar[] cars = UnityEngine.Object.FindObjectsOfType<NpcCar>();
		Assert.NotEmpty(cars);
		foreach (NpcCar car in cars)
		{
			Assert.True(car.transform.position.z > Play.playerPos.z + 100);
			Assert.Contains(car.getRoadIdx(), Global.NPC_CAR_ROAD_IDX);
		}
	}

	[Fact]
	public void trafficIsRecycledBehindAndFarAheadAndSlowsOrCrashesIntoOtherTraffic()
	{
		Play.race();
		// Positions are relative to the player. The first car starts 5 ahead at speed 15 and the
		// second 260 ahead; after 1.5 s both must be inactive. The chaser at 60 starts 8 behind
		// the speed-20 car in lane -1. In lane 2 two speed-20 cars start 2 apart.
		NpcCar behind = Play.traffic("NpcCar1", -2, 5, 15);
		NpcCar far = Play.traffic("NpcCar2", 2, 260, 15);
		NpcCar chaser = Play.traffic("NpcCar3", -1, 60, 60);
		NpcCar slow = Play.traffic("NpcCar4", -1, 68, 20);
		NpcCar light = Play.traffic("NpcCar5", 2, 60, 20);
		NpcCar heavy = Play.traffic("NpcCar7", 2, 62, 20);
		float chaserZ = chaser.transform.position.z;
		Play.run("wait 1.5");
		Assert.False(behind.gameObject.activeSelf);
		Assert.False(far.gameObject.activeSelf);
		// Unblocked, the chaser would cover 90 in 1.5 s at speed 60. The range of 25 to 35 shows
		// it slowed behind the car ahead, and both stay active.
		Assert.InRange(chaser.transform.position.z - chaserZ, 25, 35);
		Assert.True(chaser.gameObject.activeSelf && slow.gameObject.activeSelf);
		// Of the lane-2 pair, only NpcCar7, the one 2 further ahead, is still active.
		Assert.False(light.gameObject.activeSelf);
		Assert.True(heavy.gameObject.activeSelf);
	}

	[Fact]
	public void aSlowCrashFlashesSlowsAndShakesAndAFastOneCostsALife()
	{
		Play.race(5);
		Play.traffic("NpcCar1", 1, 8, 15);
		Play.run("wait 0.3");
		Assert.True(PlayerCar.instance.flashState);
		// The expected speed is 50 minus Global.CAR_HIT_LOSS_SPEED, so car 5 enters at 50. The hit
		// also sets flashState and moves the camera off centre.
		Assert.Equal(50 - Global.CAR_HIT_LOSS_SPEED, PlayerCar.instance.getMoveSpeed(), 1);
		Assert.NotEqual(0f, Game.mainCam.transform.localPosition.x);
		Assert.Contains("lives=2", Play.run("look"));
		Play.run("wait 1.5", "hold Acc", "wait 1.5");
		// Reaching Global.SCORE_SPEED before the next hit makes it a fast one. The car goes back
		// near the start (z under 20 after being over 100), loses a life and returns to
		// playerCarInitSpeed.
		Assert.True(PlayerCar.instance.getMoveSpeed() >= Global.SCORE_SPEED);
		float z = Play.playerPos.z;
		Play.traffic("NpcCar1", 1, 8, 15);
		Play.run("wait 0.3");
		Assert.True(Play.playerPos.z < 20 && z > 100);
		Assert.Contains("lives=1", Play.run("look"));
		Assert.Equal(Game.instance.playerCarInitSpeed, PlayerCar.instance.getMoveSpeed(), 1);
		Play.run("hold Acc", "wait 1");
		Play.traffic("NpcCar1", 1, 8, 15);
		// A third hit leaves lives=0 and prints "crashed"; GameOverDlg shows about a second later.
		string screen = Play.run("wait 0.3", "look");
		Assert.Contains("lives=0", screen);
		Assert.Contains("crashed", screen);
		Assert.Contains("popups: GameOverDlg", Play.run("wait 1", "look"));
	}

	[Fact]
	public void gameOverPaysAndSavesCoinsKeepsTheHighScoreAndContinues()
	{
		Play.race(4, 100);
		Play.run("hold Acc", "wait 2.9");
		Play.traffic("NpcCar1", 1, 8, 15);
		string said = Play.run("wait 1.5", "look");
		// Pay is rebuilt from the same formula, each part truncated before adding. For example,
		// score 2500, distance 180 and highSpeedTime 1.7 give 25 + 3 + 10 = 38.
		int total = (int)GameUI.score / 100 + (int)GameUI.distance / 50 + (int)GameUI.highSpeedTime * 10;
		Assert.True(total > 0);
		Assert.Contains("label Total/MoneyNum: " + total, said);
		// Play.race(4, 100) began at SALT + 100, so the new total adds the pay. The high score is
		// kept with the same SALT offset.
		Assert.Equal(PlayerData.SALT + 100 + total, PlayerData.coin);
		Assert.Equal((int)GameUI.score, PlayerData.highScore - PlayerData.SALT);
		Assert.Contains("game_gold\t" + PlayerData.coin, File.ReadAllText(Play.prefs));
		Assert.Contains("sdk: ShowMore", Play.run("tap MoreGame"));
		Assert.Contains("sdk: Share", Play.run("tap Share"));
		// Continue leads back to car selection, and Prev from car 4 shows PlayerCar3.
		said = Play.run("tap Continue", "tap Prev", "look");
		Assert.Contains("screens: SelectCar\n", said);
		Assert.Contains("label SelectCar/CarName: PlayerCar3", said);
	}

	[Fact]
	public void pauseStopsTheRaceAndContinuesRestartsOrLeaves()
	{
		Play.race(5);
		Play.traffic("NpcCar1", 1, 8, 15);
		// The two hits leave lives=1, which Restart later raises to 2.
		Play.run("hold Acc", "wait 1.2", "release");
		Play.traffic("NpcCar1", 1, 8, 15);
		Play.run("wait 1");
		float z = Play.playerPos.z;
		// A second of waiting while paused must neither move the car nor keep the race music
		// playing.
		string screen = Play.run("tap PauseBtn", "wait 1", "look");
		Assert.Contains("popups: PauseDlg", screen);
		Assert.Contains("music: BGM_game stopped", screen);
		Assert.Equal(z, Play.playerPos.z);
		screen = Play.run("tap Continue", "wait 0.5", "look");
		Assert.Contains("music: BGM_game playing", screen);
		Assert.True(Play.playerPos.z > z);
		Assert.Contains("lives=1", screen);
		// In a race Escape opens the pause dialog rather than the exit prompt.
		Assert.Contains("popups: PauseDlg", Play.run("key Escape", "look"));
		screen = Play.run("tap Restart", "look");
		Assert.Contains("lives=2", screen);
		Assert.True(Play.playerPos.z < 5);
		// Main then Next from pause must land on car selection with GameUI.paused cleared.
		Assert.Contains("screens: SelectCar", Play.run("tap PauseBtn", "tap Main", "tap Next", "look"));
		Assert.False(GameUI.paused);
	}

	[Fact]
	public void viewButtonSwitchesTheCameraView()
	{
		Play.race();
		// The first tap gives h=2.7 behind=-1.5 and the second h=5.0 behind=4.0.
		Assert.Contains("camera: h=2.7 behind=-1.5", Play.run("tap ViewBtn", "look"));
		Assert.Contains("camera: h=5.0 behind=4.0", Play.run("tap ViewBtn", "look"));
	}
}
