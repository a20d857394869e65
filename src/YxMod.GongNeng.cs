/*
 * Provides YxMod's one-time start-up, a background update check, and the actions its keys and
 * commands call. Run registers two shell commands and starts the update thread, guarded by hasRun
 * so it runs once per process. The update thread only writes static flags and fields (KeYong,
 * downOK, downNO, the version and download data) that other YxMod code reads later. The action
 * methods share UI_GongNeng's master switches, lastDeath, and fenshen_cam, the index of the local
 * player whose camera is on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using Multiplayer;
using UnityEngine;

public partial class YxMod
{
	/// <summary>
	/// Keyed by Human instance; Fun_ChongSheng writes the position just before respawning, and
	/// Fun_RebornFromLastDeathPosition reads it.
	/// </summary>
	private static Dictionary<Human, Vector3> lastDeath = new Dictionary<Human, Vector3>();

	public static void Run(GameObject obj)
	{
		// hasRun is static, so a second YxMod component neither registers the commands again nor
		// starts another update thread.
		if (hasRun)
		{
			return;
		}
		hasRun = true;
		DontDestroyOnLoad(obj);
		Shell.RegisterCommand("Add_Local_Player", Add_Local_Player);
		Shell.RegisterCommand("ChuangJianFangJian", txt => ChuangJianFangJian());
		UPdate.CheckForUpdatesCoroutine();
	}

	public class UPdate
	{
		public static void CheckForUpdatesCoroutine()
		{
			// The flags are cleared on the calling thread before the worker starts, so readers see
			// false until the worker sets them.
			YanZheng_OK = KeYong = downOK = downNO = false;
			// A background thread does not keep the process alive if the check hangs.
			new Thread(JianCha) { IsBackground = true }.Start();
		}

		// Tries each mirror in YXMOD_UPDATE until one answers.
		private static void JianCha()
		{
			// With YXMOD_UPDATE unset, the split yields one empty URL, which fails and ends the
			// loop with every flag still false; any exception while handling a mirror moves on to
			// the next one.
			foreach (string url in (Environment.GetEnvironmentVariable("YXMOD_UPDATE") ?? "").Split(';'))
			{
				try
				{
					WebClient web = new WebClient();
					string page = web.DownloadString(url);
					// The page holds bracketed fields, e.g. "v=[2.9] ky=[1] qz=[0] size=[5]
					// url=[...]". The invariant culture keeps '.' as the decimal point whatever
					// the system locale.
					newBanBenHao = float.Parse(SubstringBetween(page, "v=[", "]"), CultureInfo.InvariantCulture);
					QiangZhiGengXin = SubstringBetween(page, "qz=[", "]") == "1";
					dllSize = long.Parse(SubstringBetween(page, "size=[", "]"));
					dllurl = SubstringBetween(page, "url=[", "]");
					// Any version different from BanBenHao triggers a download, older ones
					// included.
					if (newBanBenHao != BanBenHao)
					{
						try
						{
							byte[] dll = web.DownloadData(dllurl);
							// A size mismatch writes nothing: a 5-byte download against size=[4]
							// sets downNO and leaves the file absent.
							downNO = dll.Length != dllSize;
							if (!downNO)
							{
								File.WriteAllBytes(Application.dataPath + "/Managed/YxMod.dll", dll);
								downOK = true;
							}
						}
						catch
						{
							// A failed download still falls through to read ky and return, so no
							// other mirror is tried.
							downNO = true;
						}
					}
					// KeYong is written last, so a thread waiting on it also sees the final
					// download flags.
					KeYong = SubstringBetween(page, "ky=[", "]") == "1";
					return;
				}
				catch
				{
				}
			}
		}
	}

	private static void chaochuqidonghuamian()
	{
		StartupExperienceController.instance.SkipStartupExperience();
	}

	private static void TitleScreenController()
	{
		// The pending message is printed once in local mode, then cleared so later calls do not
		// repeat it.
		if (NetGame.isLocal && YanZheng_Str != "")
		{
			Show(YanZheng_Str);
			YanZheng_Str = "";
		}
	}

	public static void Show(string txt)
	{
		NetChat.Print(txt);
	}

	private static string YanSe(string txt, TiShiMsgId id)
	{
		// Personal notices come out yellow and feature changes lime, e.g.
		// "<color=yellow>x</color>".
		return "<color=" + ((id == TiShiMsgId.GeRenTiShi) ? "yellow" : "lime") + ">" + txt + "</color>";
	}

	public static void GongYongTiShi(string txt, TiShiMsgId id)
	{
		NetChat.SendToAll(YanSe(txt, id));
	}

	public static void GongYongTiShi(NetHost host, string txt, TiShiMsgId id)
	{
		host.SendChat(YanSe(txt, id));
	}

	public static void Field_PatchUnityPlayer(Human human)
	{
		// A master switch that is off strips the matching abilities; gravity is then recomputed
		// from what is left.
		if (!UI_GongNeng.feitianxitong_KaiGuan)
		{
			human.feitian = human.chaoren = false;
		}
		if (!UI_GongNeng.shanxianxitong_KaiGuan)
		{
			human.shanxian = false;
		}
		GongYongZu.A_UPAll_FeiTian(human);
	}

	public static void FeiTian()
	{
		GongYongTiShi("飞天系统：" + (UI_GongNeng.feitianxitong_KaiGuan ? "开启" : "关闭"), TiShiMsgId.GongNengBianGeng);
	}

	public static void ShanXian()
	{
		GongYongTiShi("瞬间传送系统：" + (UI_GongNeng.shanxianxitong_KaiGuan ? "开启" : "关闭"), TiShiMsgId.GongNengBianGeng);
	}

	public static void ZhonglulinAll_Fly_kaiguan()
	{
		UI_GongNeng.feitianxitong_KaiGuan = !UI_GongNeng.feitianxitong_KaiGuan;
		FeiTian();
	}

	public static void Fun_AllPlayer_Super()
	{
		// Only the server may switch these on; any other role returns before touching the
		// switches.
		if (!NetGame.isServer)
		{
			return;
		}
		UI_GongNeng.feitianxitong_KaiGuan = UI_GongNeng.shanxianxitong_KaiGuan = true;
		foreach (Human human in Human.all)
		{
			human.feitian = human.chaoren = human.shanxian = true;
			GongYongZu.A_UPAll_FeiTian(human);
		}
		GongYongTiShi("全体超级能力：开启", TiShiMsgId.GongNengBianGeng);
	}

	public static void Fun_ChongSheng(Human human)
	{
		// The position is saved before Respawn moves the human, or the saved spot would be the
		// respawn point.
		lastDeath[human] = human.position;
		Game.Respawn(human);
	}

	public static void Fun_RebornFromLastDeathPosition(Human human)
	{
		if (lastDeath.TryGetValue(human, out Vector3 position))
		{
			human.position = position;
		}
		else
		{
			// With no saved position, only that human's host gets the notice.
			GongYongTiShi(human.player.host, "还没有上次死亡位置", TiShiMsgId.GeRenTiShi);
		}
	}

	public static void Fun_Player_SchAll()
	{
		for (int i = 0; i < Human.all.Count; i++)
		{
			Show((i + 1) + " " + Human.all[i].player.host.name);
		}
	}

	// The key in the digit row from ling for player index i: 1 to 9, then 0 for the tenth.
	private static KeyCode ShuZiJian(KeyCode ling, int i)
	{
		// With ling = Alpha0: i = 0 gives Alpha1, i = 8 gives Alpha9, and i = 9 gives (10 % 10) =
		// Alpha0.
		return ling + (i + 1) % 10;
	}

	// n counts from 1.
	private static bool YouBenDiWanJia(int n)
	{
		if (n <= NetGame.instance.local.players.Count)
		{
			return true;
		}
		// The failure notice goes to the local host alone, not to all players.
		GongYongTiShi(NetGame.instance.local, "没有第" + n + "个本地玩家", TiShiMsgId.GeRenTiShi);
		return false;
	}

	public static void Fun_OPPIDforce(int n)
	{
		if (YouBenDiWanJia(n))
		{
			List<NetPlayer> players = NetGame.instance.local.players;
			// The old camera is turned off before the new one is turned on, so choosing the
			// current player leaves its camera on; fenshen_cam must be a valid index.
			players[fenshen_cam].cameraController.gameCam.gameObject.SetActive(false);
			players[n - 1].cameraController.gameCam.gameObject.SetActive(true);
			fenshen_cam = n - 1;
		}
	}

	public static void Fun_OPPIDforceAll(int n)
	{
		if (YouBenDiWanJia(n))
		{
			List<NetPlayer> players = NetGame.instance.local.players;
			for (int i = 0; i < players.Count; i++)
			{
				// Every local player except number n loses input, and player n gets it back.
				players[i].human.disableInput = i != n - 1;
			}
		}
	}

	public static void Aae_ShangyiReng()
	{
		int count = NetGame.instance.local.players.Count;
		// Steps back with wraparound: with 3 players and fenshen_cam 0, (0 + 2) % 3 + 1 = 3, which
		// selects index 2.
		Fun_OPPIDforce((fenshen_cam + count - 1) % count + 1);
	}

	public static void Aaf_XiayiReng()
	{
		// Steps forward with wraparound: with 3 players and fenshen_cam 2, 3 % 3 + 1 = 1, which
		// selects index 0.
		Fun_OPPIDforce((fenshen_cam + 1) % NetGame.instance.local.players.Count + 1);
	}

	public static void Swap_Weapon(int a, int b)
	{
		// a and b are zero-based indexes into Human.all; the temporary copy keeps a's weapon
		// during the swap.
		string weapon = Human.all[a].weapon;
		Human.all[a].weapon = Human.all[b].weapon;
		Human.all[b].weapon = weapon;
	}

	public static void Swap_Weapon_E(int a, int b)
	{
		// Vector3 is a struct, so the local variable holds a copy of a's position rather than a
		// reference to it.
		Vector3 position = Human.all[a].position;
		Human.all[a].position = Human.all[b].position;
		Human.all[b].position = position;
	}
}
