/*
 * Holds static switches read and flipped by YxMod, empty component types, the two notice kinds,
 * and small chat helpers. Sender.Send passes text through Chat.Send to
 * NetGame.instance.SendChatMessage, so NetGame.instance must be set first. Sender.Command only
 * prefixes a name, and GongYongZu derives a human's gravity from its two flight flags.
 */
using Multiplayer;
using UnityEngine;

public class UI_Main : MonoBehaviour
{
}

public class KeyDisplayUI : MonoBehaviour
{
}

public class MiniMap : MonoBehaviour
{
}

public class FPSCounter : MonoBehaviour
{
}

public class UI_SheZhi
{
	public static bool quchuqidonghuamian;
}

public class UI_CaiDan
{
	public static bool ZhenJiaTiChu;
}

public class UI_GongNeng
{
	public static bool feitianxitong_KaiGuan, shanxianxitong_KaiGuan;
}

public class UI_WanJia
{
	public static bool allfeitian, allchaoren, allshanxian;
}

public class XXX
{
	public static ulong cishu;
}

public enum TiShiMsgId
{
	GeRenTiShi, GongNengBianGeng
}

public static class Chat
{
	public static void Send(NetGame game, string txt)
	{
		game.SendChatMessage(txt);
	}
}

public static class Sender
{
	// Marked for a server that runs YxMod.
	public static string Command(string name)
	{
		// For example, Command("Fun_RebornFromLastDeathPosition") gives
		// "[YxMod]Fun_RebornFromLastDeathPosition", the line the tests see reach the server.
		return "[YxMod]" + name;
	}

	public static void Send(string txt)
	{
		Chat.Send(NetGame.instance, txt);
	}
}

public static class GongYongZu
{
	public static void A_UPAll_FeiTian(Human human)
	{
		// Gravity is on only when both feitian and chaoren are off; either one switches it off.
		human.useGravity = !human.feitian && !human.chaoren;
	}
}
