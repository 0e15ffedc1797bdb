/*
 * Draws an IMGUI overlay with an FPS readout and share, music, replay and rate buttons, and makes
 * the back key quit only on a second press within two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Label: MonoBehaviour{
	float m_UpdateShowDeltaTime = 0.01f;
	private float m_LastUpdateShowTime = 0f;
	private int m_FrameUpdate = 0;
	private float m_FPS = 0;
	private int lowFPStimes = 0;
	public float i1;
	public float i2;
	public  int CiShu = 0;
	public Texture imgShare;
	public Texture imgVoice;
	public Texture imgReplay;
	public Texture imgStar;
	public GUIStyle style;
	public static bool isVoiceClose;//背景音乐开关
	public Texture imgVoiceClose;
	public Texture imgVoiceOpen;

	// Use this for initialization
	void Start () {
		//背景音乐开启
		imgVoice = imgVoiceOpen;
		m_LastUpdateShowTime = Time.realtimeSinceStartup;
	}

	// Update is called once per frame
	void Update () {
		m_FrameUpdate++;
		if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
		{
			// Frames counted since the last sample divided by the elapsed real time: 2 frames in
			// 0.02 s give 100.
			m_FPS = m_FrameUpdate/(Time.realtimeSinceStartup - m_LastUpdateShowTime);
			m_FrameUpdate = 0;
			m_LastUpdateShowTime = Time.realtimeSinceStartup;
		}
		//back键监听
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CiShu++;
			if (CiShu == 1) {
				OnAndroid ().Call ("toast", "再次点击返回键退出游戏！");
				i1 = Time.time;
			}
			if (CiShu == 2) {
				
				i2 = Time.time;
				// A second press within 2 s of the first quits, e.g. presses at 5.0 and 6.5.
				// Otherwise the count resets and the next press shows the toast again.
				if (i2 - i1 <= 2) {
					Application.Quit ();
				} else {
					CiShu = 0;
				}
			}
		}
	}

	void OnGUI() {
		//文本的IUI样式
		style = GUI.skin.label;
		style.fontSize = 40;
		//绘制fps
		if (m_FPS < 30)
			++lowFPStimes;
		GUI.Label(new Rect(50, 130, dip2px(100), dip2px(50)), "FPS: " + m_FPS,style) ;
		//分享app
		if (GUI.Button(new Rect(dip2px(38),dip2px(550), dip2px(40),dip2px(40)),imgShare,style)) {
			OnAndroid ().Call ("shareApp");
		}
		//背景音乐开关
		if (GUI.Button(new Rect(dip2px(116),dip2px(550), dip2px(40),dip2px(40)),imgVoice,style)) {
			if (MenuEvent.isVoiceClose) {
				imgVoice = imgVoiceOpen;
				MenuEvent.isVoiceClose = false;
			} else {
				imgVoice = imgVoiceClose;
			 	MenuEvent.isVoiceClose = true;
			}
		}
		//重玩游戏
		if (GUI.Button(new Rect(dip2px(194),dip2px(550), dip2px(40),dip2px(40)),imgReplay,style)) {
			//初始化
			MenuEvent.isVoiceClose = false;
			Main.isOver = false;
			SceneManager.LoadScene("joint");
				
		}
		//给个好评
		if (GUI.Button(new Rect(dip2px(272),dip2px(550), dip2px(40),dip2px(40)),imgStar,style)) {
			OnAndroid().Call("giveStar");
				
		}

	}

	//根据屏幕的大小去初始化字号的大小
	public static int dip2px(int dp)
	{
		int x = Screen.width;
		int y = Screen.height;
		int standardDpi = 1;
//接近给定的屏幕大小（等比）
		if (x > 600 && x < 840 && y > 900 &&y < 1300) {
			standardDpi = 2;
		}
		else if (x > 900 && x < 1300 && y > 1800 &&y < 2100) {
			standardDpi = 3;
		}

		else if (x > 2300) {
			standardDpi = 4;
		} else
			standardDpi = 1;
		return dp*standardDpi;
	}
	private AndroidJavaObject OnAndroid(){
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			return jo;
		}
		return null;
	}
}
