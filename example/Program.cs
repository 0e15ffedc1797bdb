// The host's part and no more: loads a scene built by Scenes, then runs frames driven by commands on
// standard input, one a line, printing one status line after each:
//   wait N            run N frames
//   tap [x y]         press the pointer (pixels from the bottom left) for one frame
//   drag dy           hold the pointer and move it dy pixels up over 20 frames
//   back              press the back key for one frame
//   send <object> <method> [arg]   a button's click or a host callback
//   # ...             a comment
// It stops at the end of input or once the game quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.setup(args.Length > 1 ? args[1] : "example/host.txt");
		UnityEngine.SceneManagement.SceneManager.LoadScene(args.Length > 0 ? args[0] : "main");
		Engine.Step();
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			run(words);
			Console.WriteLine(status());
		}
	}

	static void frames(int n)
	{
		for (int i = 0; i < n && !Application.hasQuit; i++)
		{
			Engine.Step();
		}
	}

	static float number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static void run(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				frames(int.Parse(words[1]));
				break;
			case "tap":
				if (words.Length > 2)
				{
					Input.mousePosition = new Vector3(number(words[1]), number(words[2]), 0);
				}
				Input.press(KeyCode.Mouse0);
				frames(1);
				Input.release();
				break;
			case "drag":
				Input.press(KeyCode.Mouse0);
				frames(1);
				for (int i = 0; i < 20; i++)
				{
					Input.mousePosition.y += number(words[1]) / 20;
					frames(1);
				}
				Input.release();
				frames(1);
				break;
			case "back":
				Input.press(KeyCode.Escape);
				frames(1);
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if (target == null)
				{
					Console.WriteLine("no object " + words[1]);
					break;
				}
				target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
				break;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
		}
	}

	/// <summary>Score, record, top block, round over, camera, shown Canvas panels, last sound.</summary>
	static string status()
	{
		Text score = GameObject.Find("Canvas/score")?.GetComponent<Text>();
		Text record = GameObject.Find("Canvas/record")?.GetComponent<Text>();
		GameObject top = GameObject.Find("topCube");
		GameObject camera = GameObject.Find("Main Camera");
		Transform canvas = GameObject.Find("Canvas")?.transform;
		string[] panels = { "loginButton", "startBg", "Panel", "GameOverPanel", "sharePanel", "sunshine", "RankLast" };
		var shown = panels.Select(name => canvas?.Find(name)).Where(t => t != null && t.gameObject.activeSelf && t.localScale.x != 0
			&& (t.name != "Panel" || t.GetComponent<Animator>().GetBool("show"))).Select(t => t.name);
		return "score=" + (score != null && score.enabled ? score.text : "-")
			+ " record=" + (record != null && record.enabled ? record.text : "-")
			+ " top=" + (top == null ? "-" : top.transform.position.ToString())
			+ " over=" + global::Main.isOver
			+ " camera=" + (camera == null ? "-" : camera.transform.position.ToString())
			+ " panels=" + string.Join(",", shown)
			+ " sound=" + (camera == null ? "-" : camera.GetComponent<AudioSource>().played?.name ?? "-");
	}
}
