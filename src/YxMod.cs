/*
 * A MonoBehaviour that calls Run on Awake and then does all its work in Update. On the server it
 * first passes every human to Field_PatchUnityPlayer each frame. It then stops at a validation
 * gate built from the static version and download flags. Once the gate opens, it adds the UI
 * components a single time and polls hotkeys. Hotkey actions run directly on the host; a client
 * instead sends a Sender command or a chat message. Static helpers restart hosting a room and add
 * local players.
 */
using System;
using Multiplayer;
using Steamworks;
using UnityEngine;

public partial class YxMod : MonoBehaviour
{
	public static bool YxModServer = false;

	public static bool KeJiQuanXian = false;

	public static int fenshen_cam;

	public static float BanBenHao = 2.7f;

	public static bool YanZheng_OK;

	public static string YanZheng_Str = "";

	public static bool KeYong;

	public static float newBanBenHao;

	public static bool QiangZhiGengXin;

	public static string dllurl;

	public static bool downOK;

	public static bool downNO;

	public static long dllSize;

	public static bool dllSizeOK;

	public static bool One;

	private static bool hasRun = false;

	/// <summary>
	/// Returns the text between the first startMarker and the first endMarker after it, or "" if
	/// either marker is missing. For example, "a[xy]b" with "[" and "]" gives num=2 and num2=4, so
	/// the result is "xy".
	/// </summary>
	private static string SubstringBetween(string source, string startMarker, string endMarker)
	{
		int num = source.IndexOf(startMarker);
		if (num == -1)
		{
			return "";
		}
		num += startMarker.Length;
		int num2 = source.IndexOf(endMarker, num);
		if (num2 == -1)
		{
			return "";
		}
		return source.Substring(num, num2 - num);
	}

	private void Awake()
	{
		Run(base.gameObject);
	}

	private void Start()
	{
	}

	public void Update()
	{
		// This patching runs before the validation gate, so a host patches humans even while
		// validation is still pending.
		if (NetGame.isServer)
		{
			for (int i = 0; i < Human.all.Count; i++)
			{
				Field_PatchUnityPlayer(Human.all[i]);
			}
		}
		// The early return below skips everything else until YanZheng_OK is true. If the versions
		// differ and neither downOK nor downNO is set yet, nothing changes and the next frame
		// checks again. A forced update leaves the gate closed, while an optional one opens it
		// with a message.
		if (!YanZheng_OK)
		{
			if (KeYong)
			{
				if (newBanBenHao == BanBenHao)
				{
					YanZheng_Str = "";
					YanZheng_OK = true;
				}
				else if (downOK)
				{
					if (QiangZhiGengXin)
					{
						YanZheng_Str = "有新版本（" + newBanBenHao + "），您当前最好不要使用。";
						YanZheng_OK = false;
					}
					else
					{
						YanZheng_Str = "（" + newBanBenHao + "）新版已下载，请重启游戏。";
						YanZheng_OK = true;
					}
				}
				else if (downNO)
				{
					if (QiangZhiGengXin)
					{
						YanZheng_Str = "有新版本（" + newBanBenHao + "），强制更新下载失败！建议换个外国登录用更新。强更版登录后请处于离线模式。";
						YanZheng_OK = false;
					}
					else
					{
						YanZheng_Str = "有新版本（" + newBanBenHao + "），但自动下载失败，您可以自行下载更新。";
						YanZheng_OK = true;
					}
				}
			}
			else
			{
				YanZheng_OK = false;
			}
			return;
		}
		// One is static, so the four components are added only once per process instead of
		// stacking up on every frame.
		if (!One)
		{
			One = true;
			NetGame.instance.gameObject.AddComponent<UI_Main>();
			NetGame.instance.gameObject.AddComponent<KeyDisplayUI>();
			NetGame.instance.gameObject.AddComponent<MiniMap>();
			NetGame.instance.gameObject.AddComponent<FPSCounter>();
		}
		if (UI_SheZhi.quchuqidonghuamian)
		{
			chaochuqidonghuamian();
		}
		TitleScreenController();
		KuaiJieJian_Update();
		if (NetGame.isLocal)
		{
			UI_CaiDan.ZhenJiaTiChu = false;
		}
		// These flags are cleared whenever this instance is local or hosting, so they can stay set
		// only while it is a client.
		if (NetGame.isLocal || NetGame.isServer)
		{
			YxModServer = false;
			KeJiQuanXian = false;
		}
		if (NetGame.isClient)
		{
			// The empty catch covers frames where the local player list or its human is not ready
			// yet.
			try
			{
				NetGame.instance.local.players[0].human.isClient = true;
			}
			catch
			{
			}
		}
	}

	private void KuaiJieJian_Update()
	{
		if (Input.GetKeyDown(KeyCode.F7))
		{
			Show("检查更新[正在使用镜像探测，可能较慢。有更新会自动提示。]");
			UPdate.CheckForUpdatesCoroutine();
		}
		// F7 works in any state. Every other hotkey needs an active session and no open chat or
		// shell.
		if ((!NetGame.isServer && !NetGame.isClient) || NetChat.typing || Shell.visible)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Mouse3) || Input.GetMouseButtonDown(3) || Input.GetKeyDown(KeyCode.B))
		{
			// On the host, Human.all[0] is acted on as the host's own human. A client asks the
			// server instead, using a Sender command when YxModServer is set and plain chat text
			// otherwise.
			if (NetGame.isServer)
			{
				Fun_ChongSheng(Human.all[0]);
			}
			else if (NetGame.isClient)
			{
				if (YxModServer)
				{
					Sender.Send(Sender.Command("Fun_ChongSheng"));
				}
				else
				{
					Chat.Send(NetGame.instance, "Fun_ChongSheng");
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Mouse4) || Input.GetMouseButtonDown(4) || Input.GetKeyDown(KeyCode.R))
		{
			if (NetGame.isServer)
			{
				Fun_RebornFromLastDeathPosition(Human.all[0]);
			}
			else if (NetGame.isClient)
			{
				if (YxModServer)
				{
					Sender.Send(Sender.Command("Fun_RebornFromLastDeathPosition"));
				}
				else
				{
					Chat.Send(NetGame.instance, "Fun_RebornFromLastDeathPosition");
				}
			}
		}
		bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		if (ctrl && Input.GetKeyDown(KeyCode.F))
		{
			Fun_Player_SchAll();
		}
		if (Input.GetKeyDown(KeyCode.F2))
		{
			ZhonglulinAll_Fly_kaiguan();
		}
		if (Input.GetKeyDown(KeyCode.F3))
		{
			Fun_AllPlayer_Super();
		}
		// The flight system is switched on once through FeiTian before the toggle. The new value
		// is then copied to every human, each one enabled gets a personal notice, and a single
		// broadcast follows.
		if (Input.GetKeyDown(KeyCode.F4) && NetGame.isServer)
		{
			if (!UI_GongNeng.feitianxitong_KaiGuan)
			{
				UI_GongNeng.feitianxitong_KaiGuan = true;
				FeiTian();
			}
			UI_WanJia.allfeitian = !UI_WanJia.allfeitian;
			for (int i = 0; i < Human.all.Count; i++)
			{
				Human.all[i].feitian = UI_WanJia.allfeitian;
				GongYongZu.A_UPAll_FeiTian(Human.all[i]);
				if (Human.all[i].feitian)
				{
					GongYongTiShi(Human.all[i].player.host, "你开启了玩家飞天能力", TiShiMsgId.GeRenTiShi);
				}
			}
			GongYongTiShi("全体飞天能力：" + ((UI_WanJia.allfeitian) ? "开启" : "关闭"), TiShiMsgId.GongNengBianGeng);
		}
		if (Input.GetKeyDown(KeyCode.F5))
		{
			Show("F5");
		}
		if (Input.GetKeyDown(KeyCode.F6))
		{
			Show("F6");
		}
		if (Input.GetKeyDown(KeyCode.F10) && NetGame.isServer)
		{
			if (!UI_GongNeng.feitianxitong_KaiGuan)
			{
				UI_GongNeng.feitianxitong_KaiGuan = true;
				FeiTian();
			}
			UI_WanJia.allchaoren = !UI_WanJia.allchaoren;
			for (int j = 0; j < Human.all.Count; j++)
			{
				Human.all[j].chaoren = UI_WanJia.allchaoren;
			}
			GongYongTiShi("全体超人能力：" + ((UI_WanJia.allchaoren) ? "开启" : "关闭"), TiShiMsgId.GongNengBianGeng);
		}
		if (Input.GetKeyDown(KeyCode.F11) && NetGame.isServer)
		{
			if (!UI_GongNeng.shanxianxitong_KaiGuan)
			{
				UI_GongNeng.shanxianxitong_KaiGuan = true;
				ShanXian();
			}
			UI_WanJia.allshanxian = !UI_WanJia.allshanxian;
			for (int k = 0; k < Human.all.Count; k++)
			{
				Human.all[k].shanxian = UI_WanJia.allshanxian;
			}
			GongYongTiShi("全体瞬间传送能力：" + ((UI_WanJia.allshanxian) ? "开启" : "关闭"), TiShiMsgId.GongNengBianGeng);
		}
		if (Input.GetKeyDown(KeyCode.PageUp))
		{
			Aae_ShangyiReng();
		}
		if (Input.GetKeyDown(KeyCode.PageDown))
		{
			Aaf_XiayiReng();
		}
		bool alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
		// Alt takes precedence over Ctrl, which takes precedence over a held digit. The
		// Fun_OPPIDforce calls get 1-based numbers.
		for (int l = 0; l <= 9; l++)
		{
			if (alt)
			{
				if (Input.GetKeyDown(ShuZiJian(KeyCode.Alpha0, l)) || Input.GetKeyDown(ShuZiJian(KeyCode.Keypad0, l)))
				{
					Fun_OPPIDforceAll(l + 1);
				}
			}
			else if (ctrl)
			{
				if (Input.GetKeyDown(ShuZiJian(KeyCode.Alpha0, l)) || Input.GetKeyDown(ShuZiJian(KeyCode.Keypad0, l)))
				{
					Fun_OPPIDforce(l + 1);
				}
			}
			else if (Input.GetKey(ShuZiJian(KeyCode.Alpha0, l)))
			{
				for (int m = 0; m <= 9; m++)
				{
					if (m != l && (Input.GetKeyDown(ShuZiJian(KeyCode.Alpha0, m)) || Input.GetKeyDown(ShuZiJian(KeyCode.Keypad0, m))) && l < Human.all.Count && m < Human.all.Count)
					{
						Swap_Weapon(l, m);
					}
				}
			}
			else if (Input.GetKey(ShuZiJian(KeyCode.Keypad0, l)))
			{
				for (int n = 0; n <= 9; n++)
				{
					if (n != l && (Input.GetKeyDown(ShuZiJian(KeyCode.Alpha0, n)) || Input.GetKeyDown(ShuZiJian(KeyCode.Keypad0, n))) && l < Human.all.Count && n < Human.all.Count)
					{
						Swap_Weapon_E(l, n);
					}
				}
			}
			else if (Input.GetKeyDown(ShuZiJian(KeyCode.Alpha0, l)) && l < Human.all.Count)
			{
				Swap_Weapon(0, l);
			}
		}
	}

	/// <summary>
	/// This runs only outside a session. The empty catch means a failure at any step quietly skips
	/// every step after it, including StartHost.
	/// </summary>
	public static void ChuangJianFangJian()
	{
		try
		{
			if (!NetGame.isLocal)
			{
				return;
			}
			// The chosen text is used both as the locale that replaces "English_Easy" and as the
			// argument to StartHost.
			string text = ((Application.systemLanguage != SystemLanguage.ChineseSimplified) ? "English" : "中文");
			if (StartupExperienceController.instance.Locale() == "English_Easy")
			{
				StartupExperienceController.instance.SetLocale(text);
			}
			Game.multiplayerLobbyLevel = XXX.cishu;
			WorkshopRepository.instance.FetchItem(Game.multiplayerLobbyLevel);
			NetGame.instance.transport.LAN = false;
			RatingMenu.instance.Hide();
			Leaderboard.FindOrCreateLeaderboard(null);
			Multiplayer.App.instance.StartHost(text);
			Show("重建房间");
		}
		catch
		{
		}
	}

	/// <summary>
	/// The input must be exactly one integer token, otherwise nothing happens. For example, "3"
	/// with 1 existing player adds 3 players and reports 3 and 1. A zero or negative count adds
	/// nobody but still shows the message.
	/// </summary>
	public static void Add_Local_Player(string txt)
	{
		if (string.IsNullOrEmpty(txt))
		{
			return;
		}
		string[] array = txt.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (array.Length != 1)
		{
			return;
		}
		int result = 0;
		if (!int.TryParse(array[0], out result))
		{
			return;
		}
		// The count is read before any player is added, so the message reports the original
		// number.
		int num2 = NetGame.instance.local.players.Count;
		if (num2 != 0)
		{
			GongYongTiShi(NetGame.instance.local, string.Format("添加本地玩家：{0}（原有{1}）", result, NetGame.instance.local.players.Count), TiShiMsgId.GeRenTiShi);
			for (int i = 0; i < result; i++)
			{
				NetGame.instance.AddLocalPlayer();
			}
			return;
		}
		// With no local players, the requested count is ignored. Exactly one player is added and
		// its game camera is activated.
		NetGame.instance.AddLocalPlayer();
		NetGame.instance.local.players[0].cameraController.gameCam.gameObject.SetActive(true);
		GongYongTiShi(NetGame.instance.local, string.Format("添加本地玩家：{0}（原有{1}）", 1, num2), TiShiMsgId.GeRenTiShi);
	}
}
