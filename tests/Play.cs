using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example from its start with typed lines; a new game unless asked otherwise.</summary>
public static class Play
{
	public static string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	/// <summary>A first start: saved data cleared and read again, no daily reward waiting.</summary>
	public static void fresh(int coins = 0)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		UnityEngine.Random.InitState(7);
		PlayerPrefs.DeleteAll();
		typeof(PlayerData).GetField("hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		PlayerData.init();
		PlayerData.hasLoginReward = false;
		PlayerData.coin = PlayerData.SALT + coins;
		SelectCar.curSceneIdx = 0;
		SelectCar.curGameMode = Global.GameMode.OneWay;
		GameUIMediator.showSelectCar = false;
		Input.acceleration = Vector3.zero;
		IceEngine.Patterns.Facade.Instance.RemoveMediator("GameUIMediator");
		Host.start();
	}

	/// <summary>Runs the lines and returns all they printed, the SDK's lines included.</summary>
	public static string run(params string[] lines)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try
		{
			foreach (string line in lines) sw.Write(Host.exec(line));
		}
		finally
		{
			Console.SetOut(old);
		}
		return sw.ToString();
	}

	/// <summary>Starts the example as its own process on that save file and device language, typing the input.</summary>
	public static string process(string prefsFile, string input, string lang = "C.UTF-8")
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"));
		psi.Environment["LANG"] = lang;
		psi.RedirectStandardInput = true;
		psi.RedirectStandardOutput = true;
		psi.Environment["PLAYERPREFS_FILE"] = prefsFile;
		using (Process p = Process.Start(psi))
		{
			p.StandardInput.Write(input);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
			return output;
		}
	}

	/// <summary>A new race in car carIdx (owned), from car selection, with the player's car on the road.</summary>
	public static void race(int carIdx = 0, int coins = 0)
	{
		fresh(coins);
		PlayerData.updateCarUnlocked(carIdx, true);
		PlayerData.curCarIdx = carIdx;
		run("tap StartGame", "tap Start", "wait 0.1");
	}

	/// <summary>Puts a traffic car in a lane, ahead of the player by dz.</summary>
	public static NpcCar traffic(string carName, int lane, float dz, float speed)
	{
		NpcCar npc = UnityEngine.Object.Instantiate(Resources.Load<NpcCar>("Car/" + carName));
		npc.init(PlayerCar.instance.getTrans().position.z + dz, lane, speed);
		return npc;
	}

	public static Vector3 playerPos { get { return PlayerCar.instance.getTrans().position; } }
}
