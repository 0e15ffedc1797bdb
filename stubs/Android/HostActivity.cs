// Stand-in for the Android app around the game: its sign-in, its friends and ranking server, its share
// SDKs and its ads. It answers the calls the scripts make through AndroidJavaObject from a plain text
// file of its own, prints each call as "android: <method> <args>" and calls back through
// UnityPlayer.UnitySendMessage to the object "Canvas". It starts signed out.
//
// The file, a line each: "me <best> <imageUrl>", "friend <name> <score> <imageUrl>",
// "tier <score> <key> <name>", and optionally "ad <imageUrl> <link>" and "update".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.unity3d.player;

public class HostActivity
{
	class User
	{
		public string name;
		public int score;
		public string imageUrl;
	}

	readonly User me = new User { name = "me" };
	readonly List<User> friends = new List<User>();
	readonly List<(int score, string key, string name)> tiers = new List<(int, string, string)>();
	readonly string adPic;
	readonly string adLink = "";
	readonly bool update;
	bool signedIn;
	/// <summary>The friends on the score track, and those still waiting, the first being the top user.</summary>
	List<User> shown = new List<User>(), waiting = new List<User>();

	public HostActivity(string hostFile)
	{
		foreach (string[] f in File.ReadAllLines(hostFile).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(f => f.Length > 0))
		{
			switch (f[0])
			{
				case "me":
					me.score = int.Parse(f[1]);
					me.imageUrl = f[2];
					break;
				case "friend":
					friends.Add(new User { name = f[1], score = int.Parse(f[2]), imageUrl = f[3] });
					break;
				case "tier":
					tiers.Add((int.Parse(f[1]), f[2], f[3]));
					break;
				case "ad":
					adPic = f[1];
					adLink = f[2];
					break;
				case "update":
					update = true;
					break;
			}
		}
		tiers.Sort();
	}

	static void log(string method, params object[] args)
	{
		Console.WriteLine(string.Join(" ", new object[] { "android:", method }.Concat(args)));
	}

	static void callback(string method, string content) => UnityPlayer.UnitySendMessage("Canvas", method, content);

	public void checkAccesstoken()
	{
		log("checkAccesstoken");
		if (signedIn)
		{
			callback("bottonCallback", "login");
		}
		else
		{
			callback("menueCallback", "showLoginBtn");
		}
		if (update)
		{
			callback("menueCallback", "showUpdateBtn");
		}
	}

	public void login()
	{
		log("login");
		signedIn = true;
		callback("bottonCallback", "login");
	}

	/// <summary>Friends by score: those up to 10 go on the track, the rest wait in order.</summary>
	public void getAllUsers(int type, int width, int height, string extra)
	{
		log("getAllUsers", type, width, height, extra);
		List<User> sorted = friends.OrderBy(u => u.score).ToList();
		shown = sorted.Where(u => u.score <= 10).ToList();
		waiting = sorted.Where(u => u.score > 10).ToList();
		callback("bottonCallback", "finishInit");
	}

	public int getShowUsersCount()
	{
		log("getShowUsersCount");
		return shown.Count;
	}

	/// <summary>-2 is the top user.</summary>
	public int getUserScore(int index)
	{
		log("getUserScore", index);
		return index == -2 ? waiting[0].score : shown[index].score;
	}

	/// <summary>-1 is the player.</summary>
	public string getUserHeadImg(int index)
	{
		log("getUserHeadImg", index);
		return index == -1 ? me.imageUrl : shown[index].imageUrl;
	}

	public string getUserName(int index)
	{
		log("getUserName", index);
		return shown[index].name;
	}

	public string getTopUserImg()
	{
		log("getTopUserImg");
		return waiting.FirstOrDefault()?.imageUrl;
	}

	public int getMyScore()
	{
		log("getMyScore");
		return me.score;
	}

	public void UpLoadScore(int best)
	{
		log("UpLoadScore", best);
		me.score = Math.Max(me.score, best);
	}

	/// <summary>
	/// Once the score reaches the top user's, the top user joins the track: 1 when another one
	/// becomes top, 2 when none is left; else 0.
	/// </summary>
	public int updateShowUsers(int score)
	{
		log("updateShowUsers", score);
		if (waiting.Count == 0)
		{
			return 2;
		}
		if (waiting[0].score > score)
		{
			return 0;
		}
		shown.Add(waiting[0]);
		waiting.RemoveAt(0);
		return waiting.Count > 0 ? 1 : 2;
	}

	/// <summary>The highest tier at or below the score; with onlyNew, only a tier reached at exactly this score.</summary>
	public string getSegmentKey(int score, bool onlyNew)
	{
		log("getSegmentKey", score, onlyNew);
		return tier(score, onlyNew)?.key;
	}

	public string getSegmentName(int score, bool onlyNew)
	{
		log("getSegmentName", score, onlyNew);
		return tier(score, onlyNew)?.name;
	}

	(int score, string key, string name)? tier(int score, bool onlyNew)
	{
		var reached = tiers.Where(t => t.score <= score).ToList();
		return reached.Count == 0 || (onlyNew && reached.Last().score != score) ? null : reached.Last();
	}

	public string getAdPic()
	{
		log("getAdPic");
		return adPic;
	}

	public string getLink()
	{
		log("getLink");
		return adLink;
	}

	public void shareApp() => log("shareApp");
	public void giveStar() => log("giveStar");
	public void bbs() => log("bbs");
	public void add() => log("add");
	public void goRanking() => log("goRanking");
	public void clickToUpdate() => log("clickToUpdate");
	public void toast(string text) => log("toast", text);
	public void debug(string text) => log("debug", text);

	public void SdkScenetimeline(string path) => share("SdkScenetimeline", path);
	public void SdkInvitation(string path) => share("SdkInvitation", path);
	public void QQShare(string path) => share("QQShare", path);
	public void add(string path) => share("add", path);

	/// <summary>Prints the picture's path and size, as the share SDK would send it.</summary>
	static void share(string method, string path)
	{
		using FileStream png = File.OpenRead(path);
		StbImageSharp.ImageInfo info = StbImageSharp.ImageInfo.FromStream(png).Value;
		log(method, path, info.Width + "x" + info.Height);
	}
}
