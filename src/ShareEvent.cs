/*
 * Captures the screen for sharing and passes the saved PNG path to Android through
 * MenuEvent.OnAndroid().Call. Each click handler starts CaptureLongScreen with a target code. That
 * coroutine hides parts of the Canvas, takes one shot at the stored camera position, then moves
 * the camera down one Gesture.SCREEN_HEIGHT per step for up to seven more shots. MergeImage stacks
 * the shots into one tall texture, which is written to the temporary cache before the UI and
 * camera are restored and the share call is made. CaptureScreen is a single-shot variant.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ShareEvent : MonoBehaviour {

	public bool isShow;
	/// <summary>
	/// textures receives the long-capture shots in reverse order for MergeImage; textureList holds
	/// them in capture order and must already exist, since nothing here creates it.
	/// </summary>
	public Texture2D[] textures;
	public Rect[] rects;
	public Camera mainCamera;
	/// <summary>
	/// Camera position at the start of a long capture; it is restored at the end.
	/// </summary>
	public Vector3 oldposition;
	public List<Texture2D> textureList;

	public void wechatFriendClick () {
		MenuEvent.OnAndroid ().Call ("debug", "wechatFriendClick");
		StartCoroutine(CaptureLongScreen(1));
	} 
	public void wechatMomentClick(){
		MenuEvent.OnAndroid ().Call ("debug", "wechatMomentClick");
		StartCoroutine(CaptureLongScreen(0));
	}

	public void qqClick(){
		StartCoroutine(CaptureLongScreen(3));
	}

	public void add(){
		StartCoroutine(CaptureLongScreen(2));
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
		}
	}

	/// <summary>
	/// shareTarget: 0 for the timeline, 1 for a friend, 2 for add, 3 for QQ.
	/// </summary>
	public IEnumerator CaptureLongScreen(int shareTarget)
	{
		// The start position is saved first because the camera moves during the shots and is put
		// back there afterwards. Gesture.isEnabled stays false until the file is written.
		oldposition = CameraControl.oldPosition;
		Gesture.isEnabled = false;
		GameObject.Find ("Canvas/imgPanel").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas/lightImg").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas/line").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas").transform.Find ("upscore").transform.localScale = Vector3.zero;
		//获取 gameover 面板
		GameObject gameoverImage = GameObject.Find ("Canvas").transform.Find ("GameOverPanel").gameObject;

		Vector3 newposition = oldposition;
		this.mainCamera.transform.position = oldposition;
		//第一次截屏时，面板隐藏
		int captureTimes = (int)(newposition.y / Gesture.SCREEN_HEIGHT);

		// When more shots follow, the game-over panel stays hidden now and appears only in the
		// last shot. With no extra shots it is shown now, with its buttons shrunk to zero so they
		// are not captured.
		if (captureTimes != 0)
		{
			MenuEvent.OnAndroid ().Call ("toast", "正在生成霸气长图 请耐心等候！");
			GameObject.Find ("baseCube").GetComponent<Main> ().setScreenColor ();
		}
		else
		{
			gameoverImage.SetActive (true);
			gameoverImage.transform.Find ("shareButton").transform.localScale = Vector3.zero;
			gameoverImage.transform.Find ("againButton").transform.localScale = Vector3.zero;
			gameoverImage.transform.Find ("home").transform.localScale = Vector3.zero;
			yield return new WaitForSeconds (1.4f);
		}
		yield return new WaitForSeconds(1f);
		//名字随便起的， 看自己心情
		string ssname = "longshorp.png";
		//Path.Combine 自动在你的路径后续接上你的字符串，只要你的路径不是这个"\b ||  \n ||  \a"等特殊符号就可以拼接，然后用斜杠区分
		string sspath = Path.Combine(Application.temporaryCachePath, ssname);
		MenuEvent.OnAndroid ().Call ("debug", "sspath====" + sspath);
		//这是判断的，判断这个路径是不是存在，如果存在了，就删除
		if (File.Exists (sspath))
			File.Delete (sspath);
		//固定代码
		yield return new WaitForEndOfFrame ();
		//定义一个Texture2d 用来保存截屏的图片
		Texture2D texture1 = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);

		// 读取屏幕外接缓冲区图片。
		texture1.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		//apply
		texture1.Apply ();
		//保存到列表
		textureList.Add (texture1);
		yield return new WaitForSeconds (0.2f);

		// After the first shot the score, record, rank and decoration elements are hidden, so the
		// lower screens leave them out.
		GameObject.Find ("Canvas/score").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas/record").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas/rankImg").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas").transform.Find ("RankLast").gameObject.SetActive(false);
		GameObject.Find ("Canvas").transform.Find ("sunshine").gameObject.SetActive(false);
		MenuEvent.OnAndroid ().Call ("debug", "mposition.y====" + mainCamera.transform.position.y);

		// CameraControl.isEnd is false during the stepped shots and is set back to true after the
		// file is written.
		CameraControl.isEnd = false;
		//我要的图片数量
		MenuEvent.OnAndroid ().Call ("debug", "captureTimes====" + captureTimes);

		// At most 7 extra shots, so the image is at most 8 screens tall.
		if (captureTimes > 7)
			captureTimes = 7;
		//做一个循环来截取图片
		for (int i = 0; i < captureTimes; i++)
		{
			// Each step lowers the camera by one screen height from the previous step. It then
			// waits 1.4 s on the first step and 1 s on later ones before reading pixels.
			newposition.y -= Gesture.SCREEN_HEIGHT;
			this.mainCamera.GetComponent<CameraControl> ().setCameraPosition (newposition);
			if (i > 0)
			{
				yield return new WaitForSeconds (1f);
			}
			else
			{
				yield return new WaitForSeconds (1.4f);
			}
			//最后一次截图的时候显示面板
			if (i == captureTimes - 1)
			{
				// The panel is turned on only for the lowest screen, so it appears once, at the
				// bottom of the stitched image.
				MenuEvent.OnAndroid ().Call ("toast", "即将完成 请不要触碰屏幕！");
				gameoverImage.SetActive (true);
				gameoverImage.transform.Find ("shareButton").transform.localScale = Vector3.zero;
				gameoverImage.transform.Find ("againButton").transform.localScale = Vector3.zero;
				gameoverImage.transform.Find ("home").transform.localScale = Vector3.zero;
				yield return new WaitForSeconds (1.4f);
			}
			MenuEvent.OnAndroid ().Call ("debug", "TexturePack");
			yield return new WaitForEndOfFrame ();
			Texture2D texture2 = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
			texture2.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
			texture2.Apply ();
			//保存到列表
			textureList.Add (texture2);
		}

		//固定代码
		yield return new WaitForSeconds (0.1f);
		MenuEvent.OnAndroid ().Call ("debug", "TexturePack1111");
		MenuEvent.OnAndroid ().Call ("debug", "textureList size====" + textureList.Count);
		// Reversed so the lowest screen comes first. MergeImage puts its first texture at pixel
		// row 0, the bottom of a Unity texture, which keeps the top of the scene at the top of the
		// image.
		textures = reverseList (textureList).ToArray();
		MenuEvent.OnAndroid ().Call ("debug", "texture size====" + textures.Length);
		   

		MenuEvent.OnAndroid().Call("debug", "TexturePack2");
		//图片拼接
		Texture2D longTexture = MergeImage(textures);
		MenuEvent.OnAndroid().Call("debug", "TexturePack3");
		//固定代码s
		yield return 0;
		//编码拼接之后的图片
		byte[] bytes = longTexture.EncodeToPNG();
		MenuEvent.OnAndroid().Call("debug", "TexturePack4");
		// The file name is the same on every run; any earlier file was deleted before capture.
		File.WriteAllBytes(sspath, bytes);  // Do not shorten
		MenuEvent.OnAndroid().Call("debug", "finish ~~~"+sspath);  // Do not shorten          

		//拼接结束之后的操作
		CameraControl.isEnd = true;
		this.mainCamera.transform.position = oldposition;
		GameObject.Find ("Canvas/imgPanel").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/lightImg").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/line").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas").transform.Find ("upscore").transform.localScale = Vector3.one;
		gameoverImage.transform.Find ("shareButton").transform.localScale = Vector3.one;
		gameoverImage.transform.Find ("againButton").transform.localScale = Vector3.one;
		gameoverImage.transform.Find ("home").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/score").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/record").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/rankImg").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/score").GetComponent<UnityEngine.UI.Text> ().enabled = true;
		// All shot textures and the merged one are destroyed, and the list is emptied, so the next
		// capture starts with no textures.
		foreach (Texture2D texture in textureList) {
			Destroy (texture);
		}
		Destroy (longTexture);
		textureList.Clear ();
		Gesture.isEnabled = true;

		// Undoes setScreenColor only in the case that called it, when extra shots were taken.
		if (captureTimes != 0)
		{
			GameObject.Find ("baseCube").GetComponent<Main> ().resetScreenColor ();
		}
		//调用分享
		if (shareTarget == 0)
		{
			// Target codes map to Android calls: 0 SdkScenetimeline, 1 SdkInvitation, 2 add, 3
			// QQShare. Any other code writes the file with no share call.
			MenuEvent.OnAndroid().Call("SdkScenetimeline",sspath);
		}
		else if(shareTarget == 1)
		{
			MenuEvent.OnAndroid().Call("SdkInvitation",sspath);
		}
		else if(shareTarget == 2)
		{
			MenuEvent.OnAndroid().Call("add",sspath);
		}
		else if (shareTarget == 3)
		{
			MenuEvent.OnAndroid().Call("QQShare",sspath);
		}
	}

	/// <summary>
	/// Builds a new list in reverse order and leaves the input as is; an empty list gives null.
	/// </summary>
	private List<Texture2D> reverseList(List<Texture2D> list){
		if (list.Count == 0) {
			return null;
		}
		List<Texture2D> result = new List<Texture2D>();
		for (int i = list.Count - 1; i >= 0; i--) {
			result.Add (list [i]);
		}
		return result;
	}

	/// <summary>
	/// Hides the same UI and shows the panel with its share and again buttons shrunk. It captures
	/// once to lastss.png, restores the buttons, then shares through SdkScenetimeline if isMoment
	/// is true and SdkInvitation if not.
	/// </summary>
	public IEnumerator CaptureScreen(bool isMoment)
	{
		GameObject.Find ("Canvas/imgPanel").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas/lightImg").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas/line").transform.localScale = Vector3.zero;
		GameObject.Find ("Canvas").transform.Find ("upscore").transform.localScale = Vector3.zero;
		GameObject gameoverImage = GameObject.Find ("Canvas").transform.Find ("GameOverPanel").gameObject;
		gameoverImage.SetActive (true);
		gameoverImage.transform.Find ("shareButton").transform.localScale = Vector3.zero;
		gameoverImage.transform.Find ("againButton").transform.localScale = Vector3.zero;
		yield return new WaitForSeconds(1f);
		//名字随便起的， 看自己心情
		string ssname = "lastss.png";

		//Path.Combine 自动在你的路径后续接上你的字符串，只要你的路径不是这个"\b ||  \n ||  \a"等特殊符号就可以拼接，然后用斜杠区分
		string sspath = Path.Combine(Application.temporaryCachePath, ssname);

		//这是判断的，判断这个路径是不是存在，如果存在了，就删除
		if (File.Exists(sspath))
			File.Delete(sspath);

		//固定代码
		yield return new WaitForEndOfFrame();

		//定义一个Texture2d 用来保存截屏的图片
		Texture2D texture1 = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		// 读取屏幕外接缓冲区图片。
		texture1.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		//apply
		texture1.Apply();

		//固定代码
		yield return 0;

		//拿到保存好的数据
		byte[] bytes = texture1.EncodeToPNG();
		// Only the encoded bytes are needed for the file, so the texture is freed at once.
		Destroy (texture1);

		//将数据写入图片格式，并且保存到指定地址
		File.WriteAllBytes(sspath, bytes);  // Do not shorten
		GameObject.Find ("Canvas/imgPanel").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/lightImg").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas/line").transform.localScale = Vector3.one;
		GameObject.Find ("Canvas").transform.Find ("upscore").transform.localScale = Vector3.one;
		gameoverImage.transform.Find ("shareButton").transform.localScale = Vector3.one;
		gameoverImage.transform.Find ("againButton").transform.localScale = Vector3.one;

		MenuEvent.OnAndroid().Call("debug", "Screenshot saved: " + sspath);  // Do not shorten
		//调用分享
		if (isMoment)
		{
			MenuEvent.OnAndroid().Call("SdkScenetimeline", sspath);
		}
		else
		{
			MenuEvent.OnAndroid().Call("SdkInvitation", sspath);
		}

		GameObject.Find("Canvas").transform.Find("GameOverPanel").gameObject.SetActive(true);
	}

	//拼接图片
	public  Texture2D MergeImage (Texture2D[] tex)
	{
		if (tex.Length == 0) {
			return null;
		}

		// Height is the sum of all heights; e.g. three 1920-pixel shots give 5760. Width comes
		// from the first texture and is replaced by any texture wider than the one before it. Each
		// capture is created at Screen.width.
		int width = 0;
		int height = 0;
		for (int i = 0; i < tex.Length; i++)
		{
			height += tex [i].height;

			if(i > 0)
			{
				if (tex [i].width > tex [i - 1].width) {
					width = tex [i].width;
				}
			}
			else
			{
				width = tex [i].width;
			}

		}

		// RGB565 stores 2 bytes per pixel, where the captures use 3 in RGB24.
		Texture2D ntex = new Texture2D (width, height, TextureFormat.RGB565, false);
		MenuEvent.OnAndroid ().Call ("debug", "MergeImage111");
		int startX = 0;
		int startY = 0;
		for (int k = 0; k < tex.Length; k++)
		{
			Color32[] colors = tex[k].GetPixels32 (0);
			if (k > 0) {
				// startY grows by the previous texture's height before each copy, so 1920-pixel
				// shots start at rows 0, 1920 and 3840, stacking upward from the bottom.
				ntex.SetPixels32 (startX, startY += tex [k - 1].height, tex [k].width, tex [k].height, colors);
			} else {
				ntex.SetPixels32 (startX, startY, tex [k].width, tex [k].height, colors);
			}
		}
		MenuEvent.OnAndroid ().Call ("debug", "MergeImage222");
		// Uploads the stacked pixels before the texture is returned for encoding.
		ntex.Apply ();
		return ntex;
	}
}
