/*
 * Tests single components with no scene loaded. Each test builds bare objects, adds one component
 * with chosen arguments and runs whole frames through Game.frames. It then checks positions,
 * scales, colours and whether the object still exists. The constructor empties the shared world
 * before every test, and the two helpers build UI objects and collect the live components of one
 * type.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Components that need no scene, each attached to objects made here.</summary>
public class ComponentTests
{
	public ComponentTests()
	{
		// xUnit makes a new instance for each test, so this reset runs before every test and each
		// one starts from an empty world.
		Engine.reset();
	}

	/// <summary>
	/// Puts RectTransform ahead of the requested components, so the tests can read sizeDelta,
	/// localScale and localPosition as UI values.
	/// </summary>
	static GameObject ui(string name, params Type[] components) => new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());

	static T[] all<T>() where T : Component => Engine.objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

	[Fact]
	public void RipplesFadeSpreadAndSendChips()
	{
		RippleControl control = new GameObject("Effect").AddComponent<RippleControl>();
		Game.frames(1);
		Assert.Equal(60, all<Nubby>().Length);

		control.startRippleFixed(new Vector3(0, 2, 0), 3, 3, 0.2f, 1f, 0.03f, "#FFFFFFFF");
		Ripple fixedRipple = all<Ripple>().Single();
		Game.frames(2);
		Assert.True(fixedRipple.getAlpha() < 1);
		Assert.Equal(0f, fixedRipple.getDiffuseDistance());
		Game.frames(40);
		// A destroyed object compares equal to null under Unity's equality, which is how these
		// tests check that an effect removed itself, here within 42 frames.
		Assert.True(fixedRipple == null);

		control.startRippleDiffuse(new Vector3(0, 2, 0), 3, 3, 0.2f, 1f, 0.03f, 1f, 3, 0.5f, "#FFFFFFFF");
		// The set collects every ring seen over 120 frames, so rings that appear on later frames
		// are each counted once. Exactly three must appear, and all must be gone at the end.
		var rings = new System.Collections.Generic.HashSet<Ripple>();
		for (int i = 0; i < 120; i++)
		{
			rings.UnionWith(all<Ripple>());
			Game.frames(1);
		}
		Assert.Equal(3, rings.Count);
		Assert.True(rings.All(r => r == null));

		control.startChip(new Vector3(0, 2, 0), 3, 3);
		// Keeps the nubbies within 1e-4 of the lines |x| = 1.5 or |z| = 1.5. 48 of the 60 must lie
		// on them.
		Nubby[] chips = all<Nubby>().Where(n => Math.Abs(Math.Abs(n.transform.position.x) - 1.5f) < 1e-4 || Math.Abs(Math.Abs(n.transform.position.z) - 1.5f) < 1e-4).ToArray();
		Assert.Equal(48, chips.Length);
		Game.frames(15);
		// max(|x|, |z|) above 1.6 means every chip has moved outward past its line at 1.5 within
		// 15 frames. 60 frames later each one has faded to alpha 0 or below.
		Assert.All(chips, n => Assert.True(Math.Max(Math.Abs(n.transform.position.x), Math.Abs(n.transform.position.z)) > 1.6f));
		Game.frames(60);
		Assert.All(chips, n => Assert.True(n.alpha <= 0));
	}

	[Fact]
	public void StarGrowsMovesSpinsFadesAndGoes()
	{
		GameObject g = ui("star", typeof(RawImage));
		g.AddComponent<Star>().init(20, 20, 0, 0, 45, 0, 0.02f, 1f, 2f, 0.1f, 0.05f, true);
		GameObject slow = ui("slow star", typeof(RawImage));
		slow.AddComponent<Star>().init(20, 20, 0, 0, 45, 0, 0.02f, 1f, 2f, 0.5f, 0.05f, true);
		Game.frames(5);
		RectTransform rect = g.GetComponent<RectTransform>();
		float scale = rect.localScale.x;
		Assert.True(scale > 0 && rect.localPosition.x > 0 && rect.localPosition.y > 0);
		// Growth shows in localScale, not in size: sizeDelta keeps the 20 given to init while the
		// star drifts into positive x and y and its rotation's z goes negative.
		Assert.Equal(20f, rect.sizeDelta.x);
		Assert.True(rect.localRotation.z < 0);
		Game.frames(40);
		Assert.True(g.GetComponent<RawImage>().color.a < 1);
		Game.frames(100);
		Assert.True(g == null && slow == null);
	}

	[Fact]
	public void UiChipStepsBendsFadesAndGoes()
	{
		GameObject g = ui("chip", typeof(RawImage));
		g.AddComponent<UI.Nubby>().init(new Vector3(10, 20, 0), 8, 6, 0.5f, 0.1f, "#FF0000", 0, 10, 0, 1, 1, 0.5f, 0.5f);
		RawImage image = g.GetComponent<RawImage>();
		Assert.Equal((1f, 0f, 0f), (image.color.r, image.color.g, image.color.b));
		// The colour is read back in byte steps: alpha 0.5 gives 0.5 × 255 = 127.5, which shows as
		// 128/255, and the four-decimal check tells this apart from 0.5.
		Assert.Equal(128 / 255f, image.color.a, 4);
		Game.frames(1);
		RectTransform rect = g.GetComponent<RectTransform>();
		Assert.True(rect.localPosition.y > 20.8f);
		Assert.Equal(8f, rect.sizeDelta.x);
		Game.frames(12);
		Assert.True(rect.localRotation.z > 0.005f);
		Assert.True(image.color.a < 0.5f);
		Game.frames(2);
		Assert.True(g == null);
	}

	[Fact]
	public void TweenColorFadesToClearAndBackThenAlphaOutAndIn()
	{
		RawImage image = ui("tween", typeof(RawImage), typeof(TweenColor)).GetComponent<RawImage>();
		// Frame counts add up as follows: red is near half at 125, alpha near 0 at 251, red and
		// alpha near 1 at 501, alpha near half with blue full at 626, alpha near 0 at 751 and
		// alpha near 1 at 1011.
		Game.frames(125);
		Assert.InRange(image.color.r, 0.45f, 0.55f);
		Game.frames(126);
		Assert.InRange(image.color.a, 0, 0.02f);
		Game.frames(250);
		Assert.InRange(Math.Min(image.color.r, image.color.a), 0.98f, 1);
		Game.frames(125);
		Assert.InRange(image.color.a, 0.45f, 0.55f);
		Assert.InRange(image.color.b, 0.98f, 1);
		Game.frames(125);
		Assert.InRange(image.color.a, 0, 0.02f);
		Game.frames(260);
		Assert.InRange(image.color.a, 0.98f, 1);
	}

	[Fact]
	public void ScrollRectDragSwitchesGestureOffWhileDragging()
	{
		Gesture gesture = new GameObject("Canvas", typeof(Gesture)).GetComponent<Gesture>();
		ScrollRectDrag drag = ui("scroll", typeof(ScrollRectDrag)).GetComponent<ScrollRectDrag>();
		Game.frames(1);
		drag.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData());
		Assert.False(gesture.enabled);
		drag.OnEndDrag(new UnityEngine.EventSystems.PointerEventData());
		Assert.True(gesture.enabled);
	}

	[Fact]
	public void ReplayControlTapLoadsMain()
	{
		SceneManager.register("main", () => new GameObject("loaded"));
		GameObject replay = new GameObject("replay", typeof(replayControl));
		Game.frames(2);
		Assert.Null(GameObject.Find("loaded"));
		Input.press(KeyCode.Mouse0);
		Game.frames(1);
		Assert.NotNull(GameObject.Find("loaded"));
		Assert.True(replay == null);
	}

	static void drag(float dy)
	{
		Input.press(KeyCode.Mouse0);
		Game.frames(1);
		for (int i = 0; i < 20; i++)
		{
			Input.mousePosition.y += dy / 20;
			Game.frames(1);
		}
		Input.release();
		Game.frames(60);
	}

	[Fact]
	public void GestureDragMovesCameraAlongTheStackBetweenBaseAndTop()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraControl));
		camera.GetComponent<CameraControl>().initCameraPosition(new Vector3(6, 40, 6), new Vector3(0, 37, 0));
		Gesture gesture = new GameObject("Canvas", typeof(Gesture)).GetComponent<Gesture>();
		gesture.top = GameObject.CreatePrimitive(PrimitiveType.Cube);
		gesture.top.transform.position = new Vector3(0, 45, 0);
		Gesture.isEnabled = false;
		drag(640);
		Assert.Equal(40f, camera.transform.position.y);

		Gesture.isEnabled = true;
		gesture.enabled = false;
		drag(640);
		Assert.Equal(40f, camera.transform.position.y);

		gesture.enabled = true;
		drag(640);
		// 640 pixels is half of the 1280 used in the bounds below, so the camera moves down by
		// 16.25 / 2 = 8.125, to 31.875, and x stays at 6.
		Assert.Equal(40 - 16.25f / 2, camera.transform.position.y, 3);
		Assert.Equal(6f, camera.transform.position.x);
		drag(-5000);
		// A drag of -5000 moves the camera up until it is clamped at the top block's y of 45. The
		// allowed overshoot is one frame's move, 5000 / 20 × 16.25 / 1280 ≈ 3.17, and base
		// visibility is cleared.
		Assert.InRange(camera.transform.position.y, 45, 45 + 5000 * 16.25f / 1280 / 20);
		Assert.False(Gesture.baseIsVisible);
		drag(5000);
		Assert.InRange(camera.transform.position.y, 16.25f - 5000 * 16.25f / 1280 / 20, 16.25f);
		Assert.False(Gesture.topIsVisible);
	}
}
