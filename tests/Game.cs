using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Starts the example's scene with a host file of the test's own, as a fresh launch would, and drives it.</summary>
static class Game
{
	public static StringWriter output;

	/// <summary>A blank picture for the avatars; "AVATAR" in a host file stands for its url.</summary>
	static readonly string avatar = write("avatar.png", new Texture2D(4, 4).EncodeToPNG());

	static string write(string name, byte[] bytes)
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests-" + name);
		File.WriteAllBytes(path, bytes);
		return path;
	}

	public static void start(string host, string scene = "main", bool returning = false)
	{
		Engine.reset();
		Main.score = 1;
		Main.isOver = Main.isBegin = Gesture.isEnabled = MenuEvent.isVoiceClose = false;
		Gesture.baseIsVisible = Gesture.topIsVisible = true;
		ImgPanelControl.ismoving = 0;
		PlayerPrefs.SetInt("isplay", returning ? 1 : 0);
		output = new StringWriter();
		Console.SetOut(output);
		Scenes.setup(write("host.txt", System.Text.Encoding.UTF8.GetBytes(host.Replace("AVATAR", "file://" + avatar))));
		SceneManager.LoadScene(scene);
		frames(2);
	}

	/// <summary>Signs in with the login button, then presses play.</summary>
	public static void play()
	{
		send("clickLogin");
		frames(3);
		send("clickPlay");
		frames(12);
	}

	public static void frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Engine.Step();
		}
	}

	/// <summary>At x y pixels from the bottom left, the screen's centre unless given.</summary>
	public static void tap(float x = 360, float y = 640)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.press(KeyCode.Mouse0);
		frames(1);
		Input.release();
	}

	public static void send(string method, object arg = null) => GameObject.Find("Canvas").SendMessage(method, arg);

	public static Transform canvas => GameObject.Find("Canvas").transform;
	public static Transform ui(string path) => canvas.Find(path);
	public static string text(string path) => ui(path).GetComponent<Text>().text;
	public static GameObject top => GameObject.Find("topCube");
	public static AudioSource audio => GameObject.Find("Main Camera").GetComponent<AudioSource>();
	public static Vector3 camera => GameObject.Find("Main Camera").transform.position;
	public static int count(string line) => output.ToString().Split('\n').Count(l => l.StartsWith(line));

	/// <summary>Taps once the sliding block will be at x (or z, sliding along Z) in the tap's frame.</summary>
	public static void dropAt(float x, float z = 0)
	{
		Vector3 before = top.transform.position;
		frames(1);
		while (true)
		{
			Vector3 now = top.transform.position;
			bool alongX = now.x != before.x;
			float at = alongX ? now.x - x : now.z - z, step = alongX ? now.x - before.x : now.z - before.z;
			if (Math.Abs(at + step) <= Math.Abs(step) / 2 + 1e-4f)
			{
				break;
			}
			before = now;
			frames(1);
		}
		tap();
	}

	/// <summary>The block that the next one lands on.</summary>
	public static Transform below => Engine.objects.Last(g => g.name == "newcube1" || g.name == "baseCube").transform;

	public static void perfect() => dropAt(below.position.x, below.position.z);

	/// <summary>Ends the round: taps while the new block is still far off the stack.</summary>
	public static void miss()
	{
		frames(1);
		tap();
	}
}
