// The start: the game's part, over the stand-ins in stubs/.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Multiplayer;
using UnityEngine;

// Updates write YxMod.dll under dataPath/Managed, so the temp game folder and its Managed
// subfolder must exist before any update check starts.
Application.dataPath = Path.GetTempPath() + "YxModGame";
Directory.CreateDirectory(Application.dataPath + "/Managed");
// NetGame.instance is set before YxMod is added because Sender.Send and the local-player helpers
// read it.
NetGame game = NetGame.instance = new GameObject().AddComponent<NetGame>();
// The local host p1 is added first, so Human.all[0] is its human and its first camera is the only
// one switched on.
game.AddLocalPlayer();
game.local.players[0].cameraController.gameCam.gameObject.SetActive(true);
game.AddPlayer(new NetHost { name = "p2" });
game.AddPlayer(new NetHost { name = "p3" });
Human.all[0].weapon = "sword";
// args[0] must exist and picks the role; any word other than these three leaves all three flags
// false.
NetGame.isLocal = args[0] == "local";
NetGame.isServer = args[0] == "server";
NetGame.isClient = args[0] == "client";
YxMod mod = new GameObject().AddComponent<YxMod>();
// Polls about five seconds (50 times 100 ms) for the background update check to set YanZheng_OK.
for (int i = 0; i < 50 && !YxMod.YanZheng_OK; i++)
{
	mod.Update();
	Thread.Sleep(100);
}
Console.WriteLine("YanZheng_OK " + YxMod.YanZheng_OK + "\nYanZheng_Str " + YxMod.YanZheng_Str);
// Each further argument is one frame: "LeftControl+F" holds both keys and marks F as pressed this
// frame, while text such as "Add_Local_Player 2" goes to the shell.
foreach (string frame in args.Skip(1))
{
	Console.WriteLine("> " + frame);
	string[] keys = frame.Split('+');
	// Both key sets are cleared every frame, so no key stays held from the previous frame.
	Input.held.Clear();
	Input.down.Clear();
	// One part that is not a KeyCode name sends the whole frame to the shell; Enum.TryParse also
	// accepts a plain number here.
	if (keys.All(key => Enum.TryParse(key, out KeyCode _)))
	{
		Input.held.UnionWith(keys.Select(Enum.Parse<KeyCode>));
		Input.down.Add(Enum.Parse<KeyCode>(keys.Last()));
	}
	else
	{
		Shell.Execute(frame);
	}
	mod.Update();
}
foreach (Human human in Human.all)
{
	Console.WriteLine($"{human.player.host.name} x={human.position.x} weapon={human.weapon} feitian={human.feitian} chaoren={human.chaoren} shanxian={human.shanxian} gravity={human.useGravity} input={!human.disableInput} camera={human.player.cameraController.gameCam.gameObject.activeSelf}");
}
