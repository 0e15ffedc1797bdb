/*
 * Runs the whole game scene through the Game driver. Each test starts from a host text with lines
 * such as "me", "tier", "friend", "update" and "ad". It then sends Canvas messages, taps and whole
 * frames. Finally it checks widgets, shared static flags and the lines printed to the captured
 * console output, which Game.count tallies by prefix. Game.start resets the world and several
 * statics, so every test begins as a fresh launch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The example's scene, through the host stand-in, the scripts joined as the scene joins them.</summary>
public class SceneTests
{
	/// <summary>
	/// A player with best 0, two tier lines and no friends, so a round has nobody to pass.
	/// </summary>
	const string ALONE = "me 0 AVATAR\ntier 2 bronze_1 B1\ntier 3 bronze_2 B2\n";

	static bool shown(string path) => Game.ui(path).gameObject.activeSelf;
	static Animator animator(string path) => Game.ui(path).GetComponent<Animator>();

	/// <summary>
	/// Plays one perfect drop and then misses, which ends a round at score 1.
	/// </summary>
	static void gameOver(string host = ALONE)
	{
		Game.start(host);
		Game.play();
		Game.perfect();
		Game.miss();
	}

	[Fact]
	public void StartScreenAsksForTokenThenShowsLoginOrMenu()
	{
		Game.start("me 4 AVATAR\ntier 3 bronze_2 B2\n");
		// Start-up alone prints one StartWithAppKeyAndChannelId line and one token check, and
		// shows the start background at full scale. The login button appears one frame later, with
		// record and rank hidden.
		Assert.Equal(1, Game.count("umeng: StartWithAppKeyAndChannelId"));
		Assert.Equal(1, Game.count("android: checkAccesstoken"));
		Assert.Equal(Vector3.one, Game.ui("startBg").localScale);
		Game.frames(1);
		Assert.True(shown("loginButton"));
		Assert.False(Game.ui("record").GetComponent<Text>().enabled || Game.ui("rankImg").GetComponent<RawImage>().enabled);

		// The finishInit callback hides login, fills the record from the host's best of 4 and sets
		// the rank image from the tier line. A best of 1 with the same tier line shows bronze_1
		// instead.
		Game.send("bottonCallback", "finishInit");
		Assert.False(shown("loginButton"));
		Assert.Equal("BEST：4", Game.text("record"));
		Assert.Equal("bronze_2", Game.ui("rankImg").GetComponent<RawImage>().texture.name);
		Assert.True(animator("Panel").GetBool("show"));

		Game.start("me 1 AVATAR\ntier 3 bronze_2 B2\n");
		Game.send("bottonCallback", "finishInit");
		Assert.Equal("bronze_1", Game.ui("rankImg").GetComponent<RawImage>().texture.name);
	}

	[Fact]
	public void LoginButtonSignsInAndFetchesTheFriends()
	{
		Game.start("me 7 AVATAR\n");
		Game.frames(1);
		Game.send("clickLogin");
		// Login prints its host call at once. The friends fetch follows within two frames, after
		// which login is hidden and the record shows BEST：7.
		Assert.Equal(1, Game.count("android: login"));
		Game.frames(2);
		Assert.Equal(1, Game.count("android: getAllUsers"));
		Assert.False(shown("loginButton"));
		Assert.Equal("BEST：7", Game.text("record"));
	}

	[Fact]
	public void UpdatePromptCallsHostUpdate()
	{
		Game.start("me 0 AVATAR\nupdate\n");
		Game.frames(1);
		// The update line alone prompts once, one frame after start. clickUpdate sends the same
		// call again, so the count reaches 2.
		Assert.Equal(1, Game.count("android: clickToUpdate"));
		Game.send("clickUpdate");
		Assert.Equal(2, Game.count("android: clickToUpdate"));
	}

	[Fact]
	public void FirstPlayStartsInPlaceALaterOneReplays()
	{
		Game.start("me 0 AVATAR\nfriend Ann 1 AVATAR\nfriend Bo 12 AVATAR\n");
		Game.play();
		// With isplay 0 the first play begins in place: each friend gets an avatar in imgPanel,
		// the menu is gone and the start background is scaled to zero. A second clickPlay destroys
		// the current block and spawns a new one at x -4.
		Assert.True(Main.isBegin && Global.instance.isPlay());
		Assert.Equal(2, Game.ui("imgPanel").children.Count);
		Assert.False(shown("Panel/play") || Game.ui("Panel/update").GetComponent<RawImage>().enabled || animator("Panel").GetBool("show"));
		Assert.Equal(Vector3.zero, Game.ui("startBg").localScale);
		GameObject first = Game.top;
		Game.send("clickPlay");
		Game.frames(1);
		Assert.True(first == null);
		Assert.Equal(-4f, Game.top.transform.position.x);
	}

	[Fact]
	public void BlockSlidesAlongXTurnsPastFourThenAlongZ()
	{
		Game.start(ALONE);
		Game.play();
		float x = Game.top.transform.position.x;
		Game.frames(1);
		// The block moves 0.11 per frame along x and turns after passing 4, so its peak is at most
		// one step beyond 4, under 4.12.
		Assert.Equal(0.11f, Game.top.transform.position.x - x, 4);
		float max = x;
		for (int i = 0; i < 90; i++)
		{
			Game.frames(1);
			max = System.Math.Max(max, Game.top.transform.position.x);
		}
		Assert.InRange(max, 4, 4.12f);
		Assert.True(Game.top.transform.position.x < max);
		Game.perfect();
		Vector3 spawn = Game.top.transform.position;
		Game.frames(1);
		// After a drop the next block spawns at z -4, keeps its x and slides along z at the same
		// 0.11 per frame.
		Assert.Equal(-4f, spawn.z);
		Assert.Equal(spawn.x, Game.top.transform.position.x);
		Assert.Equal(0.11f, System.Math.Abs(Game.top.transform.position.z - spawn.z), 3);
	}

	[Fact]
	public void TapCutsToTheOverlapAndDropsTheOverhang()
	{
		Game.start(ALONE);
		Game.play();
		Color before = Game.top.GetComponent<Renderer>().material.color;
		// Dropping about 1 off centre splits the block, and x is the overhang, read back as twice
		// the kept piece's centre. For x = 1 the kept piece is 2 wide at 0.5, and the cut piece is
		// 1 wide at 2, joined to it by a FixedJoint.
		Game.dropAt(1);
		Transform kept = GameObject.Find("newcube1").transform;
		GameObject cut = GameObject.Find("newcube2");
		float x = 2 * kept.position.x;
		Assert.InRange(x, 0.9f, 1.1f);
		Assert.Equal(3 - x, kept.localScale.x, 4);
		Assert.Equal(x / 2 + 1.5f, cut.transform.position.x, 4);
		Assert.Equal(x, cut.transform.localScale.x, 4);
		Assert.Same(kept.gameObject, cut.GetComponent<FixedJoint>().connectedBody.gameObject);
		Assert.Equal("1", Game.text("score"));
		// The next block starts on top at y 3.25 and z -4, lined up with the kept piece and as
		// wide as it, in a new colour, and sound 09 plays.
		Assert.Equal((x / 2, 3.25f, -4f, 3 - x), (Game.top.transform.position.x, Game.top.transform.position.y, Game.top.transform.position.z, Game.top.transform.localScale.x));
		Assert.NotEqual(before, Game.top.GetComponent<Renderer>().material.color);
		Assert.Equal("09", Game.audio.played.name);
		Game.frames(160);
		Assert.True(cut == null);

		Game.perfect();
		Game.perfect();
		Game.frames(60);
		Assert.Equal(8.75f, Game.camera.y, 2);
	}

	[Fact]
	public void PerfectDropsSnapRippleSpeedUpAndSevenInARowRecentre()
	{
		Game.start(ALONE);
		Game.play();
		Game.dropAt(0.5f);
		var sounds = new List<string>();
		var speeds = new List<float>();
		for (int i = 0; i < 7; i++)
		{
			Vector3 below = Game.below.position;
			float width = Game.below.localScale.x;
			Game.perfect();
			sounds.Add(Game.audio.played.name);
			if (i < 6)
			{
				// For the first six perfect drops the landed block keeps the position and width of
				// the block below. The seventh is checked after the loop.
				Assert.Equal((below.x, below.z, width), (Game.below.position.x, Game.below.position.z, Game.below.localScale.x));
			}
			Vector3 at = Game.top.transform.position;
			Game.frames(1);
			speeds.Add(Vector3.Distance(at, Game.top.transform.position));
			Assert.NotNull(GameObject.Find("ripple"));
		}
		Assert.Equal(new[] { "01", "02", "03", "04", "05", "06", "07" }, sounds);
		// Per-frame distance after each perfect drop, rounded to 3 places. It starts at 0.11 and
		// rises by 0.008 or 0.012 on some drops, while the sound climbs from 01 to 07.
		Assert.Equal(new[] { 0.11f, 0.118f, 0.118f, 0.126f, 0.134f, 0.134f, 0.146f }, speeds.Select(s => (float)System.Math.Round(s, 3)));
		// The earlier drop at 0.5 made the stack narrower. After seven perfect drops in a row the
		// block below is back at the origin at a full 3 by 3, and so is the next block.
		Assert.Equal((0f, 0f, 3f, 3f), (Game.below.position.x, Game.below.position.z, Game.below.localScale.x, Game.below.localScale.z));
		Assert.Equal((3f, 3f), (Game.top.transform.localScale.x, Game.top.transform.localScale.z));

		// A perfect drop while the block slides back speeds it up too.
		Game.frames(60);
		Game.perfect();
		Vector3 back = Game.top.transform.position;
		Game.frames(1);
		Assert.Equal(0.158f, Vector3.Distance(back, Game.top.transform.position), 3);
	}

	[Fact]
	public void MissEndsTheRoundWithRecordRankAndGameOverPanel()
	{
		gameOver(ALONE + "ad AVATAR https://ad.example/x\n");
		Assert.True(Main.isOver);
		// A miss gives the top block a Rigidbody and moves the Gesture's top marker to 6 above it.
		// Beating best 0 shows NEW：1 and uploads the score.
		Assert.NotNull(Game.top.GetComponent<Rigidbody>());
		Assert.Equal(Game.top.transform.position.y + 6, GameObject.Find("Canvas").GetComponent<Gesture>().top.transform.position.y);
		Assert.Equal("NEW：1", Game.text("record"));
		Assert.Equal(1, Game.count("android: UpLoadScore 1"));
		Assert.True(shown("RankLast") && shown("sunshine"));
		Assert.Equal("恭喜获得新段位标识至B1", Game.text("RankLast/lastRankText"));
		Assert.Equal("bronze_1", Game.ui("rankImg").GetComponent<RawImage>().texture.name);
		Assert.False(shown("GameOverPanel"));
		// The game-over panel appears after 66 frames, and the ad line then prints one ad call.
		// Gestures stay off for 35 more frames, by which time the camera is 3 above the top block
		// and stored as oldPosition.
		Game.frames(66);
		Assert.True(shown("GameOverPanel"));
		Assert.Equal("gameIn", animator("GameOverPanel").state);
		Assert.Equal("你打败了0人", Game.text("GameOverPanel/defeatTip"));
		Assert.Equal("1", Game.text("GameOverPanel/score"));
		Assert.Equal(1, Game.count("ad: "));
		Assert.False(Gesture.isEnabled);
		Game.frames(35);
		Assert.True(Gesture.isEnabled);
		Assert.Equal(3 + Game.top.transform.position.y, Game.camera.y, 2);
		Assert.Equal(CameraControl.oldPosition, Game.camera);

		// With best 5, a score of 1 keeps BEST：5 and changes the rank text. Without an ad line, no
		// ad call is printed.
		gameOver("me 5 AVATAR\ntier 2 bronze_1 B1\n");
		Assert.Equal("BEST：5", Game.text("record"));
		Assert.Equal("          本次成绩段位B1", Game.text("RankLast/lastRankText"));
		Game.frames(66);
		Assert.Equal(0, Game.count("ad: "));
	}

	[Fact]
	public void TapOnTheGameOverScreenPlaysAgainButNotInItsBottom()
	{
		gameOver();
		Game.frames(66);
		GameObject last = Game.top;
		// A tap at y 150, near the bottom of the screen, leaves the round over. A tap at the
		// centre starts a new round and destroys the last block.
		Game.tap(360, 150);
		Game.frames(1);
		Assert.True(Main.isOver && last != null);
		Game.tap();
		Assert.False(Main.isOver);
		Assert.True(last == null);
		Assert.NotNull(Game.top);
	}

	[Fact]
	public void ReplayResetsStaticsAndAReturningPlayerSkipsTheStartScreen()
	{
		gameOver();
		Game.frames(110);
		Game.send("clickVoice");
		// These statics are set by hand, so that clickReplay is seen to reset each of them at
		// once, before any frame runs.
		Gesture.baseIsVisible = Gesture.topIsVisible = false;
		CameraControl.isEnd = true;
		Game.send("clickReplay");
		Assert.False(Main.isOver || Gesture.isEnabled || MenuEvent.isVoiceClose || CameraControl.isEnd);
		Assert.True(Gesture.baseIsVisible && Gesture.topIsVisible);
		// Three frames after replay the start screen is skipped, the friends are fetched a second
		// time and the new block has moved only a little from x -4.
		Game.frames(3);
		Assert.False(shown("loginButton"));
		Assert.Equal(Vector3.zero, Game.ui("startBg").localScale);
		Assert.True(Main.isBegin && Game.ui("record").GetComponent<Text>().enabled);
		Assert.Equal(2, Game.count("android: getAllUsers"));
		Assert.InRange(Game.top.transform.position.x, -4, -3.5f);
	}

	[Fact]
	public void HomeCollapsesTheRoundAndBringsBackTheMenu()
	{
		gameOver();
		Game.frames(70);
		// Home scales the round's widgets to zero, hides record and rank, and brings back the
		// start background and menu. It also hides every end-of-round panel.
		Game.send("home");
		foreach (string widget in new[] { "imgPanel", "lightImg", "line", "upscore", "score" })
		{
			Assert.Equal(Vector3.zero, Game.ui(widget).localScale);
		}
		Assert.False(Game.ui("record").GetComponent<Text>().enabled || Game.ui("rankImg").GetComponent<RawImage>().enabled);
		Assert.Equal(Vector3.one, Game.ui("startBg").localScale);
		Assert.False(shown("GameOverPanel") || shown("RankLast") || shown("sunshine"));
		Assert.True(shown("Panel/play") && animator("Panel").GetBool("show"));
	}

	[Fact]
	public void VoiceToggleSwapsIconAndMutesDrops()
	{
		Game.start(ALONE);
		Game.play();
		Game.send("clickVoice");
		Assert.Equal("voice_close", Game.ui("Panel/voice").GetComponent<RawImage>().texture.name);
		Game.perfect();
		// A muted perfect drop plays nothing. The next one after unmuting plays 02, so the muted
		// drop still counted in the perfect run.
		Assert.Null(Game.audio.played);
		Game.send("clickVoice");
		Assert.Equal("voice_open", Game.ui("Panel/voice").GetComponent<RawImage>().texture.name);
		Game.perfect();
		Assert.Equal("02", Game.audio.played.name);
	}

	[Fact]
	public void SharePanelOpensClosesAndBlankTapWaitsForGestures()
	{
		gameOver();
		Game.frames(70);
		Game.send("clickShare");
		Assert.True(MenuEvent.shareDialogIsShowing && shown("sharePanel"));
		Assert.False(shown("GameOverPanel"));
		Assert.Equal(Vector3.one, Game.ui("sharePanel").localScale);
		Assert.Equal(("in", true), (animator("sharePanel").state, animator("sharePanel").GetBool("in")));
		// A blank tap right after opening does nothing. After 40 frames the same tap closes the
		// share panel and brings back the game-over panel.
		Game.send("clickBlank");
		Assert.False(shown("GameOverPanel"));
		Game.frames(40);
		Game.send("clickBlank");
		Assert.True(shown("GameOverPanel"));
		Assert.Equal(Vector3.zero, Game.ui("sharePanel").localScale);
		Assert.Equal(("out", false), (animator("sharePanel").state, animator("sharePanel").GetBool("in")));
		Game.send("shareInAnim");
		Game.send("screenShorp");
		Assert.False(MenuEvent.shareDialogIsShowing);
		Assert.Equal(Vector3.zero, Game.ui("sharePanel").localScale);
	}

	[Fact]
	public void LongScreenshotStacksOneScreenPerHeightAndSharesIt()
	{
		Game.start(ALONE);
		Game.play();
		for (int i = 0; i < 22; i++)
		{
			Game.perfect();
		}
		Game.miss();
		Game.frames(110);
		// 22 perfect drops put the saved camera between 16.25 and 32.5 high. The long image is
		// expected to be 2560 tall, two screens of 1280.
		Assert.InRange(CameraControl.oldPosition.y, 16.25f, 32.5f);
		ShareEvent share = GameObject.Find("Canvas").GetComponent<ShareEvent>();
		var calls = new (System.Action click, string share)[] { (share.wechatMomentClick, "SdkScenetimeline"), (share.wechatFriendClick, "SdkInvitation"), (share.add, "add"), (share.qqClick, "QQShare") };
		foreach (var (click, call) in calls)
		{
			// Each share action hides the friend track and turns gestures off for the capture. 250
			// frames later it has sent one host call with the image path and restored gestures,
			// widgets and the camera.
			click();
			Game.frames(1);
			Assert.False(Gesture.isEnabled);
			Assert.Equal(Vector3.zero, Game.ui("imgPanel").localScale);
			Game.frames(250);
			string png = Path.Combine(Application.temporaryCachePath, "longshorp.png");
			Assert.Equal(1, Game.count("android: " + call + " " + png + " 720x2560"));
			Assert.True(Gesture.isEnabled && CameraControl.isEnd);
			Assert.Equal((Vector3.one, Vector3.one), (Game.ui("imgPanel").localScale, Game.ui("GameOverPanel/shareButton").localScale));
			Assert.Equal(CameraControl.oldPosition, Game.camera);
		}
		// The four captures show one toast each, none prints ReadPixels, and every texture held by
		// the share component is destroyed.
		Assert.Equal(4, Game.count("android: toast 正在生成霸气长图"));
		Assert.Equal(0, Game.count("ReadPixels"));
		Assert.All(share.textures, t => Assert.True(t == null));
	}

	[Fact]
	public void SingleScreenshotSharesAndBringsBackTheGameOverPanel()
	{
		gameOver();
		Game.frames(70);
		string png = Path.Combine(Application.temporaryCachePath, "lastss.png");
		foreach (var (moment, call) in new[] { (true, "SdkScenetimeline"), (false, "SdkInvitation") })
		{
			// true goes to the timeline share and false to the invitation. The share button is
			// hidden during the capture and back within 60 frames.
			Game.send("CaptureScreen", moment);
			Game.frames(1);
			Assert.Equal(Vector3.zero, Game.ui("GameOverPanel/shareButton").localScale);
			Game.frames(60);
			Assert.Equal(1, Game.count("android: " + call + " " + png + " 720x1280"));
			Assert.True(shown("GameOverPanel"));
			Assert.Equal(Vector3.one, Game.ui("GameOverPanel/shareButton").localScale);
		}
	}

	/// <summary>
	/// Height of each avatar above the lightImg marker, in imgPanel's child order.
	/// </summary>
	static float[] heights(Transform panel) => panel.children.Select(a => a.localPosition.y - Game.ui("lightImg").localPosition.y).ToArray();

	[Fact]
	public void FriendTrackSlidesAvatarsPastTheMarkerAndBringsInTheTopUsers()
	{
		Game.start("me 0 AVATAR\nfriend Ann 1 AVATAR\nfriend Bo 3 AVATAR\nfriend Cy 14 AVATAR\nfriend Dee 20 AVATAR\n");
		Game.play();
		Transform panel = Game.ui("imgPanel");
		ImgPanelControl track = panel.GetComponent<ImgPanelControl>();
		// Ann at 1 and Bo at 3 sit 70 and 210 above the marker, 70 per point. Cy at 14 is held at
		// 700 with its image disabled, and Dee has no avatar yet.
		Assert.Equal(new[] { 70f, 210f, 700f }, heights(panel));
		Assert.Equal(4, panel.children[0].GetComponent<UICircle>().texture.width);
		UICircle top = panel.children[2].GetComponent<UICircle>();
		Assert.False(top.enabled);
		Assert.Equal(" 1", Game.text("upscore/Text"));

		void drop()
		{
			Game.frames(60);
			Game.perfect();
		}
		drop();
		Assert.Equal(1, Game.count("android: updateShowUsers"));
		Assert.True(ImgPanelControl.ismoving > 0);
		Game.frames(60);
		Assert.Equal(0, ImgPanelControl.ismoving);
		// Scoring 1 slides the track down by 70 over the following frames. ismoving is above zero
		// while the slide runs and 0 once it ends.
		Assert.Equal(new[] { 0f, 140f, 700f }, heights(panel));
		Assert.True(track.needReset());
		drop();
		Game.frames(60);
		// Passing Ann at score 2 shows her name in beyondPanel. Passing Bo at 4 plays in2, enables
		// Cy's image and shows 14 in upscore.
		Assert.Equal(("Ann", "in", 0), (Game.text("beyondPanel/userBeyoung"), animator("beyondPanel").state, track.getBeyoungIndex()));
		drop();
		drop();
		Game.frames(60);
		Assert.Equal(("Bo", "in2", 1), (Game.text("beyondPanel/userBeyoung"), animator("beyondPanel").state, track.getBeyoungIndex()));
		Assert.True(top.enabled);
		Assert.Equal(" 14", Game.text("upscore/Text"));

		drop();
		// At score 5 Dee's avatar is added at 700 with its image off. It stays off through score
		// 10 and is enabled at 11.
		Assert.Equal(4, panel.children.Count);
		UICircle next = panel.children[3].GetComponent<UICircle>();
		Assert.Equal(700f, heights(panel)[3]);
		Assert.False(next.enabled);
		for (int i = 0; i < 5; i++)
		{
			drop();
		}
		Assert.False(next.enabled);
		drop();
		Assert.True(next.enabled);

		// Past the last friend with no top user left, sharing and home still work.
		Game.start("me 0 AVATAR\nfriend Ann 1 AVATAR\n");
		Game.play();
		drop();
		drop();
		Game.frames(60);
		Assert.Equal(0, Game.ui("imgPanel").GetComponent<ImgPanelControl>().getBeyoungIndex());
		Game.send("CaptureScreen", true);
		Game.frames(60);
		Game.send("home");
		Assert.Equal((1, Vector3.one), (Game.count("android: SdkScenetimeline"), Game.ui("startBg").localScale));
		Assert.Equal(0, Game.count("NullReferenceException"));
	}

	[Fact]
	public void RankPanelShowsEachNewTierInTurn()
	{
		Game.start(ALONE);
		Game.play();
		Text rank = Game.ui("RankPanel/rank").GetComponent<Text>();
		Assert.False(rank.enabled);
		Game.perfect();
		Assert.True(rank.enabled);
		// Score 1 shows B1 with animation state in, and score 2 shows B2 with in2. Score 3 reaches
		// no new tier and leaves both unchanged.
		Assert.Equal(("B1", "bronze_1", "in"), (rank.text, Game.ui("RankPanel/rankImg").GetComponent<RawImage>().texture.name, animator("RankPanel").state));
		Game.perfect();
		Assert.Equal(("B2", "in2"), (rank.text, animator("RankPanel").state));
		Game.perfect();
		Assert.Equal(("B2", "in2"), (rank.text, animator("RankPanel").state));
	}

	[Fact]
	public void BackTwiceWithinTwoSecondsQuits()
	{
		Game.start(ALONE);
		// Two toasts are expected before the final press quits, and quitting also clears the play
		// flag.
		PlayerPrefs.SetInt("isplay", 1);
		Input.press(KeyCode.Escape);
		Game.frames(150);
		Input.press(KeyCode.Escape);
		Game.frames(1);
		Assert.False(Application.hasQuit);
		Input.press(KeyCode.Escape);
		Game.frames(50);
		Assert.Equal(2, Game.count("android: toast 再次点击返回键退出游戏！"));
		Input.press(KeyCode.Escape);
		Game.frames(1);
		Assert.True(Application.hasQuit);
		Assert.False(Global.instance.isPlay());
	}

	[Fact]
	public void HostShortcutsReachTheHost()
	{
		Game.start(ALONE);
		MenuEvent menu = GameObject.Find("Canvas").GetComponent<MenuEvent>();
		menu.bbs();
		menu.add();
		menu.goRanking();
		Assert.Equal(3, Game.count("android: bbs") + Game.count("android: add") + Game.count("android: goRanking"));
	}

	[Fact]
	public void LabelOverlayShowsFpsAndItsButtonsWork()
	{
		Game.start(ALONE, "joint");
		Game.frames(2);
		// The joint scene's label draws "FPS: " followed by a rate that is expected to be near 50.
		Assert.Equal(50, float.Parse(GUI.drawn.Substring("FPS: ".Length), System.Globalization.CultureInfo.InvariantCulture), 1);
		// Taps along y 140 hit the label's buttons by x: 116 shares, 584 gives a star and 272
		// mutes. 428, used after the miss, unmutes and starts a new round.
		Game.tap(116, 140);
		Game.tap(584, 140);
		Assert.Equal((1, 1), (Game.count("android: shareApp"), Game.count("android: giveStar")));
		Game.tap(272, 140);
		Assert.True(MenuEvent.isVoiceClose);
		Game.play();
		Game.perfect();
		Assert.Null(Game.audio.played);
		Game.miss();
		Game.frames(60);
		GameObject first = Game.top;
		Game.tap(428, 140);
		Assert.False(MenuEvent.isVoiceClose);
		Assert.True(first == null);
		Game.frames(12);
		Vector3 start = Game.top.transform.position;
		Game.frames(1);
		Assert.NotEqual(start, Game.top.transform.position);
		Game.perfect();
		Assert.Equal("1", Game.text("score"));
		Assert.NotNull(GameObject.Find("Canvas").GetComponent<Label>());
		Input.press(KeyCode.Escape);
		Game.frames(20);
		Input.press(KeyCode.Escape);
		Game.frames(1);
		Assert.True(Application.hasQuit);
	}
}
