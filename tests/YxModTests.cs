/*
 * Drives YxMod through the stub input and chat and checks the resulting human state, camera
 * activity, files and NetGame.log lines. The constructor resets the shared statics (humans, log,
 * role flags, update list) and adds p1 as local and p2 as remote before building a fresh YxMod.
 * Press feeds one frame of keys to Update. Check points the update list at a missing file and then
 * a temp page, and waits for the background thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Multiplayer;
using UnityEngine;
using Xunit;
using static Multiplayer.NetGame;
using static UnityEngine.KeyCode;
using static YxMod;

// The tests share static state: one class, reset before each test.
public class YxModTests
{
	private YxMod mod;

	/// <summary>
	/// The initializer runs for each test instance, so every test gets a new NetGame as
	/// NetGame.instance.
	/// </summary>
	private NetGame game = NetGame.instance = new GameObject().AddComponent<NetGame>();

	public YxModTests()
	{
		// Cleared so any update check started while constructing finds no mirror.
		Environment.SetEnvironmentVariable("YXMOD_UPDATE", null);
		Human.all.Clear();
		log.Clear();
		isServer = true;
		isClient = isLocal = NetChat.typing = Shell.visible = false;
		game.AddLocalPlayer();
		game.AddPlayer(new NetHost { name = "p2" });
		mod = new GameObject().AddComponent<YxMod>();
		// Set after AddComponent, so a reset made during start-up does not carry into the test.
		YanZheng_OK = true;
		One = YxModServer = false;
	}

	/// <summary>
	/// All keys are held and only the last one is marked as pressed, for exactly one Update; both
	/// sets are then cleared.
	/// </summary>
	private void Press(params KeyCode[] keys)
	{
		Input.held.UnionWith(keys);
		Input.down.Add(keys.Last());
		mod.Update();
		Input.held.Clear();
		Input.down.Clear();
	}

	private static string Page(string text)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, text);
		return "file://" + file;
	}

	private void Check(string page, Action start)
	{
		// The first mirror does not exist, so this also exercises falling through to the next one.
		Environment.SetEnvironmentVariable("YXMOD_UPDATE", "file:///meiyou;" + Page(page));
		start();
		// Checked right away because the start-up clears YanZheng_OK synchronously, before the
		// thread runs.
		Assert.False(YanZheng_OK);
		// Waits up to five seconds; since KeYong is written last, the download results are already
		// in place when the wait ends.
		SpinWait.SpinUntil(() => KeYong, 5000);
		mod.Update();
	}

	[Fact]
	public void QiDong()
	{
		// hasRun is private and static, so it is reset through reflection to let Run run its
		// start-up again.
		typeof(YxMod).GetField("hasRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Check("v=[2.7] ky=[1] qz=[0] size=[0] url=[]", () => mod = new GameObject().AddComponent<YxMod>());
		// A second component finds hasRun set and returns early, so the result of the first check
		// stands.
		new GameObject().AddComponent<YxMod>();
		Assert.True(YanZheng_OK);
	}

	[Theory]
	[InlineData("0", 5, true, "已下载")]
	[InlineData("1", 5, false, "不要使用")]
	[InlineData("0", 4, true, "自动下载失败")]
	[InlineData("1", 4, false, "强制更新")]
	public void GengXin(string qz, int size, bool ok, string str)
	{
		// dataPath is the parent of a new Managed folder, which is where the update writes
		// YxMod.dll.
		Application.dataPath = Directory.CreateTempSubdirectory().CreateSubdirectory("Managed").Parent.FullName;
		// The served file "12345" is 5 bytes: size 5 matches and is written, while size 4 fails;
		// qz decides whether YanZheng_OK still ends true in each case.
		Check("v=[2.9] ky=[1] qz=[" + qz + "] size=[" + size + "] url=[" + Page("12345") + "]", UPdate.CheckForUpdatesCoroutine);
		Assert.Equal(ok, YanZheng_OK);
		Assert.Contains(str, YanZheng_Str);
		Assert.Equal(size == 5, File.Exists(Application.dataPath + "/Managed/YxMod.dll"));
	}

	[Fact]
	public void YanZhengHou()
	{
		isServer = false;
		isLocal = true;
		YanZheng_Str = "x";
		mod.Update();
		YxModServer = KeJiQuanXian = UI_CaiDan.ZhenJiaTiChu = UI_SheZhi.quchuqidonghuamian = true;
		mod.Update();
		Assert.False(StartupExperienceController.instance.playing || UI_CaiDan.ZhenJiaTiChu || YxModServer || KeJiQuanXian);
		Assert.Equal("chat: x", log.Single());
		Assert.Equal(5, game.gameObject.components.Count);
		isLocal = false;
		isClient = YxModServer = true;
		mod.Update();
		Assert.True(Human.all[0].isClient && YxModServer);
	}

	[Fact]
	public void FuWuQiNengLi()
	{
		// Human.all[1] is p2, the remote player, so these keys act on someone other than the local
		// host.
		Human human = Human.all[1];
		Press(F10);
		mod.Update();
		Assert.True(human.chaoren && !human.useGravity);
		Press(F11);
		Assert.True(human.shanxian);
		Press(F2);
		mod.Update();
		Assert.True(human.shanxian && !human.chaoren && human.useGravity);
		Press(F4);
		Assert.True(human.feitian && !human.useGravity);
		isServer = false;
		isClient = true;
		Press(F3);
		Assert.False(human.chaoren);
		isServer = true;
		UI_GongNeng.shanxianxitong_KaiGuan = false;
		// With its switch turned off, F3 on the server still gives every ability and turns the
		// switch back on, as Fun_AllPlayer_Super does.
		Press(F3);
		Assert.True(human.feitian && human.chaoren && human.shanxian && UI_GongNeng.shanxianxitong_KaiGuan);
	}

	[Fact]
	public void ChongSheng()
	{
		Human human = Human.all[0];
		Press(R);
		// p1 starts at x = 1 because AddPlayer sets x to the count of humans plus one; respawning
		// sets it to 0 and rebirth brings it back to 1.
		Assert.Equal(1, human.position.x);
		Press(B);
		Assert.Equal(0, human.position.x);
		Press(Mouse4);
		Assert.Equal(1, human.position.x);
		isServer = false;
		isClient = true;
		Press(Mouse3);
		YxModServer = true;
		Press(R);
		// The first line is the no-saved-position notice; as a client the keys only send lines to
		// the server, plain at first and with the Sender.Command prefix once YxModServer is set.
		Assert.Equal(new[] { "p1: <color=yellow>还没有上次死亡位置</color>", "server: Fun_ChongSheng", "server: [YxMod]Fun_RebornFromLastDeathPosition" }, log);
	}

	[Fact]
	public void AnJian()
	{
		Press(LeftControl, F);
		Press(F5);
		Press(F6);
		NetChat.typing = true;
		Press(F5);
		NetChat.typing = false;
		Shell.visible = true;
		Press(F5);
		Shell.visible = false;
		isServer = false;
		Press(F5);
		Press(F7);
		// Ctrl+F lists the players, while F5 adds nothing when chat typing is on or the shell is
		// visible.
		Assert.Equal(new[] { "chat: 1 p1", "chat: 2 p2", "chat: F5", "chat: F6" }, log.Take(4));
		Assert.Contains("检查更新", log.Skip(4).Single());
	}

	[Fact]
	public void BenDiWanJia()
	{
		game.AddLocalPlayer();
		game.AddLocalPlayer();
		game.local.players[0].cameraController.gameCam.gameObject.SetActive(true);
		fenshen_cam = 0;
		// Gives one digit per local player, e.g. "010" when only the second camera is on.
		Func<string> xiangJi = () => string.Concat(game.local.players.Select(p => p.cameraController.gameCam.gameObject.activeSelf ? 1 : 0));
		Press(LeftControl, Alpha2);
		Assert.Equal("010", xiangJi());
		Press(PageUp);
		// Two steps back from index 1 go to 0, then wrap to 2, giving "001".
		Press(PageUp);
		Assert.Equal("001", xiangJi());
		Press(PageDown);
		// Player 4 does not exist, so the camera stays on index 0 and a notice is sent.
		Press(RightControl, Keypad4);
		Assert.Equal("100", xiangJi());
		Press(LeftAlt, Alpha2);
		Press(RightAlt, Alpha4);
		// Only player 2 keeps input; Alt+Alpha4 fails and adds a second "no 4th player" notice.
		Assert.Equal(new[] { true, false, true }, game.local.players.Select(p => p.human.disableInput));
		Assert.Equal(2, log.Count(line => line.StartsWith("p1: <color=yellow>没有第4个")));
	}

	[Fact]
	public void JiaoHuan()
	{
		Human.all[0].weapon = "jian";
		// Alpha1, the last key, is the one marked as pressed.
		Press(Alpha2, Alpha1);
		Assert.Equal(new[] { null, "jian" }, Human.all.Select(h => h.weapon));
		// Swaps the positions of Human.all[0] and Human.all[1]: x goes from 1, 2 to 2, 1.
		Press(Keypad1, Alpha2);
		Assert.Equal(new[] { 2f, 1f }, Human.all.Select(h => h.position.x));
	}

	[Fact]
	public void TianJiaBenDiWanJia()
	{
		Shell.Execute("Add_Local_Player x");
		Shell.Execute("Add_Local_Player 2 3");
		Shell.Execute("Add_Local_Player 2");
		Assert.Equal(3, game.local.players.Count);
		game.local.players.Clear();
		Shell.Execute("Add_Local_Player 5");
		// After the list is emptied, the single player added gets its camera turned on.
		Assert.True(game.local.players.Single().cameraController.gameCam.gameObject.activeSelf);
	}

	[Fact]
	public void ChuangJianFangJian()
	{
		// The lobby line shows this count, 7, when the host is created.
		XXX.cishu = 7;
		Shell.Execute("ChuangJianFangJian");
		isServer = false;
		isLocal = true;
		Application.systemLanguage = SystemLanguage.ChineseSimplified;
		// The first call, made as server, adds no log line; this local call starts a host, which
		// sets isServer and clears isLocal.
		Shell.Execute("ChuangJianFangJian");
		Assert.True(isServer && !isLocal);
		Assert.Equal(new[] { "steam: lobby 7 中文", "chat: 重建房间" }, log);
	}
}
