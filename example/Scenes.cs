// The host's part: builds the scenes "main" and "joint" in code (engine scenes are not written), with
// the objects, components, inspector values and resources that the scripts look up, and sets the
// platform to Android with the host stand-in as the current activity.
using System;
using System.Collections.Generic;
using System.Linq;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>Registers the scenes and resources, and starts the Android host from its file.</summary>
	public static void setup(string hostFile)
	{
		// Set before the first frame runs the scene, so every script sees Android from its first
		// Start onward.
		Application.platform = RuntimePlatform.Android;
		// The constructor reads the host file at once, so a missing or malformed file fails here,
		// before any scene is built.
		UnityPlayer.currentActivity = new HostActivity(hostFile);
		Resources.register("tween", new Material(Shader.Find("Custom/Gradient")));
		// Registering a game object takes it out of the scene, so this block is never updated or
		// cleared on a scene load; it stays only as a prefab.
		Resources.register("TransCubePre", cube("TransCubePre", Vector3.zero));
		Resources.register("UserImg", new GameObject("UserImg", typeof(RectTransform), typeof(UICircle), typeof(Animator)));
		// Each builder runs only at the end of the Engine.Step that follows LoadScene, after the
		// previous scene's root objects are destroyed.
		SceneManager.register("main", () => build(false));
		SceneManager.register("joint", () => build(true));
	}

	/// <summary>
	/// Every block is 0.5 thick, so baseCube at y 2.25 and topCube at y 2.75 sit exactly one block
	/// height apart.
	/// </summary>
	static GameObject cube(string name, Vector3 position)
	{
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.name = name;
		cube.transform.position = position;
		cube.transform.localScale = new Vector3(3, 0.5f, 3);
		return cube;
	}

	static GameObject ui(string name, GameObject parent, params Type[] components)
	{
		// RectTransform always comes first, whatever components are passed; SetParent with false
		// keeps the local values, so positions set later are relative to the parent.
		GameObject g = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	/// <summary>"joint" is "main" with the Label overlay on the Canvas.</summary>
	static void build(bool joint)
	{
		// Gesture and the host's status line look this object up by its exact name.
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource), typeof(CameraControl));
		cube("baseCube", new Vector3(0, 2.25f, 0)).AddComponent<Main>();
		cube("topCube", new Vector3(-4, 2.75f, 0));
		new GameObject("Effect", typeof(RippleControl));

		// A camera-space canvas: small, in front of the camera.
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		// Because of this scale, lightImg's local offset of -250, -400 below comes to -5, -8 in
		// world units.
		canvas.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
		foreach (string name in new[] { "score", "record" })
		{
			ui(name, canvas, typeof(Text));
		}
		foreach (string name in new[] { "rankImg", "line" })
		{
			ui(name, canvas, typeof(RawImage));
		}
		ui("imgPanel", canvas, typeof(ImgPanelControl));
		GameObject lightImg = ui("lightImg", canvas);
		lightImg.transform.localPosition = new Vector3(-250, -400, 0);
		ui("userImg", lightImg, typeof(UICircle));
		ui("light", lightImg, typeof(RawImage), typeof(Animator));
		// The inner call makes upscore, which then becomes the parent of its child named Text.
		ui("Text", ui("upscore", canvas, typeof(RawImage)), typeof(Text));
		GameObject beyondPanel = ui("beyondPanel", canvas, typeof(Animator));
		ui("userBeyoung", beyondPanel, typeof(Text));
		ui("userImg", beyondPanel, typeof(UICircle));
		GameObject rankPanel = ui("RankPanel", canvas, typeof(Animator));
		ui("rank", rankPanel, typeof(Text));
		ui("rankImg", rankPanel, typeof(RawImage));
		GameObject panel = ui("Panel", canvas, typeof(Animator));
		foreach (string name in new[] { "play", "update", "voice" })
		{
			ui(name, panel, typeof(RawImage));
		}
		ui("loginButton", canvas, typeof(RawImage));
		ui("startBg", canvas, typeof(RawImage));
		GameObject gameOver = ui("GameOverPanel", canvas, typeof(Animator));
		foreach (string name in new[] { "defeatTip", "score" })
		{
			ui(name, gameOver, typeof(Text));
		}
		foreach (string name in new[] { "shareButton", "againButton", "home" })
		{
			ui(name, gameOver, typeof(RawImage));
		}
		GameObject sharePanel = ui("sharePanel", canvas, typeof(Animator));
		GameObject sunshine = ui("sunshine", canvas, typeof(RawImage));
		GameObject rankLast = ui("RankLast", canvas);
		ui("userImg", rankLast, typeof(RawImage));
		ui("lastRankText", rankLast, typeof(Text));
		// These four start inactive, so the status line never lists them at start; Panel also
		// stays unlisted until its Animator's show flag is set.
		foreach (GameObject hidden in new[] { gameOver, sharePanel, sunshine, rankLast })
		{
			hidden.SetActive(false);
		}

		// HostActivity's callbacks go to the object named Canvas, so the scripts on it receive
		// them by message.
		MenuEvent menu = canvas.AddComponent<MenuEvent>();
		menu.imgVoiceOpen = Resources.Load<Texture>("voice_open");
		menu.imgVoiceClose = Resources.Load<Texture>("voice_close");
		canvas.AddComponent<Gesture>();
		ShareEvent share = canvas.AddComponent<ShareEvent>();
		share.mainCamera = camera.GetComponent<Camera>();
		share.textureList = new List<Texture2D>();
		// Only joint adds Label, which loads the same voice textures as MenuEvent along with three
		// of its own.
		if (joint)
		{
			Label label = canvas.AddComponent<Label>();
			label.imgShare = Resources.Load<Texture>("share");
			label.imgReplay = Resources.Load<Texture>("replay");
			label.imgStar = Resources.Load<Texture>("star");
			label.imgVoiceOpen = Resources.Load<Texture>("voice_open");
			label.imgVoiceClose = Resources.Load<Texture>("voice_close");
		}
	}
}
