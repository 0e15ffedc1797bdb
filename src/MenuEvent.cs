/*
 * Drives the menu, game-over and share screens of the scene and connects them to the host Android
 * activity. Start picks between a returning-player layout and a fresh launch that asks the
 * activity to check its access token. The activity answers through bottonCallback and
 * menueCallback, whose string argument selects the branch. Button handlers show, hide or scale
 * panels found by path under Canvas and flip static flags on Main, Gesture and CameraControl,
 * which clickReplay resets before it reloads the main scene. Every native call goes through
 * OnAndroid, which returns the current activity only on Android.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuEvent : MonoBehaviour {

	//++++++++++++++++++++++++++ sound

	public Texture imgVoiceClose;
	public Texture imgVoiceOpen;
	/// <summary>
	/// Static, so the muted state outlives a scene reload; clickVoice toggles it and clickReplay
	/// clears it.
	/// </summary>
	public static bool isVoiceClose = false;
	//-------------------------- sound
	public GUIStyle style;
	int m_FrameUpdate = 0;//计算次数  
	float m_FPS;          //总F数     
	/// <summary>
	/// Incremented by OnGUI on each call in which m_FPS is below 30.
	/// </summary>
	int lowFPStimes = 0;  //低帧率（30）



	public float i1;//“返回键计时器”  
	/// <summary>
	/// Time of the second back press, compared with i1 in Update.
	/// </summary>
	public float i2;
	public int CiShu = 0;//点击返回键次数

	//分享弹窗动效是否正在播放
	public static bool shareDialogIsShowing = false;

	void Start() {
		
		Main.score = 1;

		// A returning player skips the start background and sees the best score and rank at once.
		// Otherwise analytics is started, the start background is shown, and the activity is asked
		// to check the access token.
		if (Global.instance.isPlay()) {
			UnityEngine.GameObject.Find("Canvas/loginButton").SetActive(false);
			UnityEngine.GameObject.Find("Canvas/startBg").transform.localScale = Vector3.zero;
			Main.isBegin = true;
			UnityEngine.GameObject.Find("Canvas/record").GetComponent<Text>().enabled = true;
			UnityEngine.GameObject.Find("Canvas/rankImg").GetComponent<RawImage>().enabled = true;

		} else {
			Umeng.Analytics.StartWithAppKeyAndChannelId ("YOUR_UMENG_APP_KEY", "xiaotuoluo"); // android友盟标识配置

			Umeng.Analytics.SetLogEnabled (false);//友盟标识
			
			
			UnityEngine.GameObject.Find("Canvas/startBg").transform.localScale = Vector3.one;
			OnAndroid().Call("checkAccesstoken");
        }

			
	}

	//游戏开始的要执行的内容
	public void bottonCallback(string content){
		OnAndroid().Call("debug", "unity callback content ==" + content);
		// Any content other than "login" or "finishInit" is only logged.
		if(content == "login"){
			OnAndroid().Call("debug", "unity callback login");
			OnAndroid().Call("getAllUsers",0,800,1000,null);
		}else if(content == "finishInit"){
			OnAndroid().Call("debug", "unity callback finish");
			UnityEngine.GameObject.Find("Canvas/imgPanel").GetComponent<ImgPanelControl>().setShowUsersCount(OnAndroid().Call<int>("getShowUsersCount"));
			// transform.Find is used because GameObject.Find returns only active objects, and the
			// login button may be inactive.
			UnityEngine.GameObject.Find("Canvas").transform.Find("loginButton").gameObject.SetActive(false);
			int temp = OnAndroid().Call<int>("getMyScore");
			OnAndroid().Call("debug", "unity callback getMyScore finish");
			UnityEngine.GameObject.Find("baseCube").GetComponent<Main>().record = temp;
			UnityEngine.GameObject.Find("Canvas/record").GetComponent<Text>().text = "BEST："+temp;
			string key = OnAndroid().Call<string>("getSegmentKey", temp,false);
			// A null key from the activity falls back to the bronze_1 texture in Resources.
			if(key != null){
				UnityEngine.GameObject.Find("Canvas/rankImg").GetComponent<RawImage>().texture = Resources.Load<Texture>(key);
			}else{
				UnityEngine.GameObject.Find("Canvas/rankImg").GetComponent<RawImage>().texture = Resources.Load<Texture>("bronze_1");
			}

			if(!Global.instance.isPlay()){
				UnityEngine.GameObject.Find("Canvas").transform.Find("Panel").GetComponent<Animator>().SetBool("show", true);
			}
		}
	}

	/// <summary>
	/// Handles the other string commands from the activity. showLoginBtn reveals the login button
	/// and hides record and rank, showUpdateBtn forwards to clickToUpdate, and any other string
	/// does nothing.
	/// </summary>
	public void menueCallback(string content){

		if(content == "showLoginBtn"){
			OnAndroid().Call("debug", "check accesstoken false");
			UnityEngine.GameObject.Find("Canvas").transform.Find("loginButton").gameObject.SetActive(true);
			UnityEngine.GameObject.Find("Canvas/record").GetComponent<Text>().enabled = false;
			UnityEngine.GameObject.Find("Canvas/rankImg").GetComponent<RawImage>().enabled = false;
		}else if(content == "showUpdateBtn"){
			
			OnAndroid().Call("clickToUpdate");
			OnAndroid().Call("debug", "cshowUpdateBtn  set ture");
		}
    }
    //监听返回键
    void Update(){
		// Press back twice to quit. The first press shows a toast and stamps i1, a second press
		// within 2 seconds stores isplay 0 and quits, and a slower one resets the count. For
		// example, presses at 10.0 s and 11.5 s quit. With presses at 10.0 s and 13.0 s, the
		// second resets CiShu to 0 without a toast, so two more presses are needed.
		if (Input.GetKeyDown (KeyCode.Escape)) {  
			CiShu++;
			if (CiShu == 1) {
				OnAndroid ().Call ("toast", "再次点击返回键退出游戏！");
				i1 = Time.time;
			}
			if (CiShu == 2) {
				i2 = Time.time;
				if ((i2 - i1) <= 2) {
					PlayerPrefs.SetInt ("isplay", 0);
					Application.Quit ();
				} else {
					CiShu = 0;
				}
			} 
		} 
	}

	void OnGUI(){
		// GUIStyle is a reference type, so this resizes the skin's shared label style rather than
		// a copy.
		style = GUI.skin.label;
		style.fontSize = 40;
		if (m_FPS < 30){
			lowFPStimes++;  
		}
	}

	public void clickBlank(){
		// Ignored while Gesture.isEnabled is false.
		if (!Gesture.isEnabled) return;
		
		
        shareOutAnim();
		UnityEngine.GameObject.Find("Canvas").transform.Find("GameOverPanel").gameObject.SetActive(true);
	}
	public void screenShorp(){
        shareOutAnim();
	}
	public void clickLogin(){
		OnAndroid().Call("login");
	}

	public void clickShare(){
        shareInAnim();
	}
	public void shareInAnim(){
		shareDialogIsShowing = true;

		UnityEngine.GameObject.Find("Canvas").transform.Find("GameOverPanel").gameObject.SetActive(false);
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").gameObject.SetActive (true);
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").gameObject.transform.localScale = Vector3.one;
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").GetComponent<Animator> ().enabled = true;
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").GetComponent<Animator> ().SetBool ("in", true);
		//动效
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").GetComponent<Animator> ().Play ("in");
	}

	//关闭分享弹窗
    public void shareOutAnim(){
		shareDialogIsShowing = false;
		// The panel stays active; scaling it to zero hides it at once, before the out animation
		// plays.
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").gameObject.transform.localScale = Vector3.zero;
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").GetComponent<Animator> ().SetBool ("in", false);
		UnityEngine.GameObject.Find ("Canvas").transform.Find ("sharePanel").GetComponent<Animator> ().Play ("out");
	}

	public void clickVoice(){
		if (isVoiceClose) {
			UnityEngine.GameObject.Find ("Canvas/Panel/voice").GetComponent<RawImage> ().texture = imgVoiceOpen;
			isVoiceClose = false;
		} else {
			UnityEngine.GameObject.Find ("Canvas/Panel/voice").GetComponent<RawImage> ().texture = imgVoiceClose;
			isVoiceClose = true;
		}

	}

	public void clickReplay(){
		// Static fields survive LoadScene, so these flags are reset before the reload.
		Gesture.baseIsVisible = true;
		Gesture.topIsVisible = true;
		isVoiceClose = false;

        Main.isOver = false;
		Gesture.isEnabled = false;
		CameraControl.isEnd = false;

        UnityEngine.SceneManagement.SceneManager.LoadScene ("main");
    }

	public void clickUpdate(){
		OnAndroid().Call("clickToUpdate");
	}
    
	public void bbs(){
		OnAndroid ().Call ("bbs"); 
	}
	public void add(){
		OnAndroid ().Call ("add"); 
	}

	public void goRanking(){
		OnAndroid ().Call ("goRanking"); 
	}
	public void clickPlay(){
		// The first press starts play from the menu and records it in Global, which Start checks
		// on later loads. Once Main.isBegin is true, the button reloads the scene through
		// clickReplay.
		if (!Main.isBegin) {
			OnAndroid().Call("debug", "!Main.isBegin--->");
            Main.isBegin = true;

            Global.instance.setHasPlay();


            UnityEngine.GameObject.Find("Canvas/imgPanel").GetComponent<ImgPanelControl>().showMyImg();

            UnityEngine.GameObject.Find("Canvas").transform.Find("Panel/play").gameObject.SetActive(false);
            UnityEngine.GameObject.Find("Canvas/Panel/update").GetComponent<RawImage>().enabled = false;

            UnityEngine.GameObject.Find("Canvas/startBg").transform.localScale = Vector3.zero;

			UnityEngine.GameObject.Find("Canvas").transform.Find("Panel").GetComponent<Animator>().SetBool("show", false);
		} else {
			OnAndroid().Call("debug", "!Main.isBegin--->");
			clickReplay ();
		}

	}
	public void home(){

		// Hides the play HUD by zero scale rather than deactivation. Main.isBegin is left true, so
		// the next clickPlay reloads the scene.
		UnityEngine.GameObject.Find("Canvas/imgPanel").transform.localScale = Vector3.zero;
		UnityEngine.GameObject.Find("Canvas/lightImg").transform.localScale = Vector3.zero;
		UnityEngine.GameObject.Find("Canvas/line").transform.localScale = Vector3.zero;
		UnityEngine.GameObject.Find("Canvas").transform.Find("upscore").transform.localScale = Vector3.zero;
		UnityEngine.GameObject.Find("Canvas/score").transform.localScale = Vector3.zero;

		UnityEngine.GameObject.Find("Canvas/record").GetComponent<Text>().enabled = false;
		UnityEngine.GameObject.Find("Canvas/rankImg").GetComponent<RawImage>().enabled = false;

		UnityEngine.GameObject.Find("Canvas/startBg").transform.localScale = Vector3.one;

		UnityEngine.GameObject.Find("Canvas").transform.Find("GameOverPanel").gameObject.SetActive(false);
		UnityEngine.GameObject.Find("Canvas").transform.Find("Panel/play").gameObject.SetActive(true);
		UnityEngine.GameObject.Find("Canvas").transform.Find("RankLast").gameObject.SetActive(false);
		UnityEngine.GameObject.Find("Canvas").transform.Find("sunshine").gameObject.SetActive(false);
		
		UnityEngine.GameObject.Find("Canvas").transform.Find("Panel").GetComponent<Animator>().SetBool("show", true);
	}


	public static AndroidJavaObject OnAndroid(){
		if (Application.platform == RuntimePlatform.Android) {
			// A new AndroidJavaClass is created on each call to fetch currentActivity; on other
			// platforms the method returns null.
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			return jo;
		}

		return null;
	}
}
