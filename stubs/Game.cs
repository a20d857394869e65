// Stand-in for the game and for Steam: what YxMod calls. Each chat line and message
// is printed and kept in NetGame.log, with whom it goes to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Multiplayer
{
	public class NetGame : MonoBehaviour
	{
		public static NetGame instance;
		public static bool isServer, isClient, isLocal;
		public static List<string> log = new List<string>();
		public NetHost local = new NetHost { name = "p1" };

		public Transport transport = new Transport();
		public class Transport { public bool LAN = true; }

		public static void Log(string to, string line)
		{
			log.Add(to + ": " + line);
			Console.WriteLine(log[log.Count - 1]);
		}

		public void AddLocalPlayer() { AddPlayer(local); }

		public void AddPlayer(NetHost host)
		{
			NetPlayer player = new NetPlayer { host = host, human = new Human(), cameraController = new CameraController() };
			player.human.player = player;
			player.human.position.x = Human.all.Count + 1;
			host.players.Add(player);
			Human.all.Add(player.human);
		}

		public void SendChatMessage(string line) { Log("server", line); }
	}

	public class NetHost
	{
		public string name;
		public List<NetPlayer> players = new List<NetPlayer>();
		public void SendChat(string line) { NetGame.Log(name, line); }
	}

	public class NetPlayer
	{
		public NetHost host;
		public Human human;
		public CameraController cameraController;
	}

	public static class NetChat
	{
		public static bool typing;
		public static void Print(string line) { NetGame.Log("chat", line); }

		public static void SendToAll(string line) { NetGame.Log("all", line); }
	}

	public class App
	{
		public static App instance = new App();
		public void StartHost(string locale)
		{
			NetGame.isLocal = false;
			NetGame.isServer = true;
			NetGame.Log("steam", "lobby " + Game.multiplayerLobbyLevel + " " + locale);
		}
	}
}

namespace Steamworks
{
	public static class Leaderboard
	{
		public static void FindOrCreateLeaderboard(string name) { }
	}
}

public class Human
{
	public static List<Human> all = new List<Human>();
	public Multiplayer.NetPlayer player;
	public Vector3 position;
	public bool useGravity = true, disableInput, feitian, chaoren, shanxian, isClient;
	public string weapon;
}

public class CameraController
{
	public Camera gameCam = new GameObject().AddComponent<Camera>();
	public CameraController() { gameCam.gameObject.SetActive(false); }
}

public static class Shell
{
	public static bool visible;
	private static Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();
	public static void RegisterCommand(string name, Action<string> command) { commands[name] = command; }

	public static void Execute(string line)
	{
		string[] parts = line.Split(new char[] { ' ' }, 2);
		if (commands.TryGetValue(parts[0], out Action<string> command))
		{
			command(parts.Length > 1 ? parts[1] : "");
		}
	}
}

public class StartupExperienceController
{
	public static StartupExperienceController instance = new StartupExperienceController();
	public bool playing = true;
	private string locale = "English_Easy";
	public string Locale() { return locale; }

	public void SetLocale(string value) { locale = value; }
	public void SkipStartupExperience() { playing = false; }
}

public class Game
{
	public static ulong multiplayerLobbyLevel;
	public static void Respawn(Human human) { human.position = new Vector3(); }
}

public class WorkshopRepository
{
	public static WorkshopRepository instance = new WorkshopRepository();
	public void FetchItem(ulong id) { }
}

public class RatingMenu
{
	public static RatingMenu instance = new RatingMenu();
	public void Hide() { }
}
