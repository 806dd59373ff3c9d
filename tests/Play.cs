using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, with saved progress, and plays it by typed lines.</summary>
public static class Play {
	public static StringWriter output;

	public static Game New(params (string key, int value)[] saved) {
		Environment.SetEnvironmentVariable("LC_ALL", "C.UTF-8");
		PlayerPrefs.DeleteAll();
		foreach ((string key, int value) in saved) PlayerPrefs.SetInt(key, value);
		output = new StringWriter();
		Console.SetOut(output);
		return new Game();
	}

	/// <summary>Every hint already seen, a cab taken, the first boarding over and the doors closed.</summary>
	public static Game Ride(string cab, params (string key, int value)[] saved) {
		Game game = New(Enumerable.Range(1, 10).Select(i => ("tutor" + i, i)).Concat(saved).ToArray());
		return game.Lines("StartGame", cab, "wait 5", "closeDoors", "wait 3");
	}

	public static Game Lines(this Game game, params string[] lines) {
		foreach (string line in lines) game.Run(line);
		return game;
	}

	/// <summary>At 40 km/h to the next station, the lever released where the train stops in the
	/// stop window: cab 1 brakes in about 33 units, cab 2 in 13.</summary>
	public static Game DriveToStation(this Game game) {
		game.Run("slider 40");
		float stop = game.Ahead(true).position.z - (game.manager.choose == 1 ? 55 : 38);
		while (game.camera.transform.position.z < stop) game.Frame();
		return game.Lines("detachSlider", "wait 3");
	}

	public static GameObject Find(GameObject root, string name) { return SFun.getChildGameObject(root, name); }
	public static string Text(GameObject root, string name) { return Find(root, name).GetComponent<Text>().text; }
	public static bool On(GameObject root, string name) { return Find(root, name).activeInHierarchy; }
	public static float Z(this Game game) { return game.camera.transform.position.z; }
	public static int Count(string printed) { return output.ToString().Split(printed).Length - 1; }
}
