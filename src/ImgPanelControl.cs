/*
 * Builds and animates a vertical column of friend avatars ranked against the player's own avatar
 * at lightImg, getting every score, name and image URL from the Android activity that OnAndroid
 * returns. Once setShowUsersCount is called, showMyImg shows the player's head, then createUserImg
 * raises each friend 70 units per score point above lightImg and createTopImg parks a hidden
 * top-user avatar 700 units up. MoveShowUsers starts one move coroutine per friend; each drops its
 * avatar one 70-unit step. An avatar that lands just below lightImg updates beyoungIndex and the
 * beyond panel, and one that lands level with lightImg sets isReset. The upscore label always
 * marks the avatar at beyoungIndex + 1, driven by slideUpscore and the shared isUpscoreActive and
 * animIsDone flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Threading;
using Umeng;
using UnityEngine.SceneManagement;
public class ImgPanelControl : MonoBehaviour {

	/// <summary>
	/// Number of friend avatars createUserImg builds, as passed to setShowUsersCount.
	/// </summary>
	private int showUsersCount;
	private UICircle myHeadImg;
	private GameObject  mTopUser;
	private string mTopUserImg;
	/// <summary>
	/// Static count of move coroutines still falling: MoveShowUsers sets it to showUsers.Count and
	/// each move decrements it once when it lands.
	/// </summary>
	public  static int ismoving = 0;
	/// <summary>
	/// Index in showUsers of the last avatar that fell just past lightImg; -1 means none yet, so
	/// beyoungIndex + 1 is the avatar the upscore label marks (index 0 at the start).
	/// </summary>
	public int beyoungIndex = -1;
	private List<GameObject> showUsers = new List<GameObject> ();
	private GameObject userBeyoung;
	private Text userbeyoungText;
	/// <summary>
	/// Set by move when an avatar lands level with lightImg; read through needReset and cleared by
	/// setRestFalse.
	/// </summary>
	public bool isReset;
	private GameObject lightImg;
	private GameObject mUpscore;
	/// <summary>
	/// Tracks whether mUpscore is shown, so move can tell whether to start a new slide or just keep
	/// the label beside the falling avatar.
	/// </summary>
	private bool isUpscoreActive;
	private GameObject beyondPanel;
	private UICircle beyondImg;
	private GameObject RankPanel;
	private Text rank;
	private RawImage rankImg;
	private float deatilTime;
	private Coroutine coroutine;
	/// <summary>
	/// Loop flag of slideUpscore; move sets it to true to end a running slide early.
	/// </summary>
	private bool animIsDone;
	/// <summary>
	/// stateIn and stateRankIn flip on every call, so the panels alternate between the "in" and
	/// "in2" clips.
	/// </summary>
	private bool stateIn;
	private bool stateRankIn;
	// Use this for initialization
	void Start () {
		beyondPanel = GameObject.Find ("Canvas/beyondPanel");
		RankPanel = GameObject.Find ("Canvas/RankPanel");
		Transform temp = beyondPanel.transform.Find ("userBeyoung");
		userbeyoungText = temp.GetComponent<Text>();
		temp = RankPanel.transform.Find ("rank");
		rank = temp.GetComponent<Text>();
		temp = beyondPanel.transform.Find ("userImg");
		beyondImg = temp.GetComponent<UICircle> ();
		temp = RankPanel.transform.Find ("rankImg");
		rankImg = temp.GetComponent<RawImage> ();
		userbeyoungText.text = "take some space";
		userbeyoungText.enabled = false;
		rank.text = "take some space";
		rank.enabled = false;
		showUsersCount = 0;
		beyoungIndex = -1;
		showUsers.Clear ();
		mTopUser = null;
		// Only when Global reports play does it ask the activity for the user list.
		if(Global.instance.isPlay ()) {
			OnAndroid().Call ("getAllUsers",0,800,1000,null);
		}


	}

	// Update is called once per frame
	void Update () {


	}

	//获取显示的好友个数
	public void setShowUsersCount(int count) {
		showUsersCount = count;

		if (Global.instance.isPlay ()) {
			// Reaches showMyImg through the component on Canvas/imgPanel rather than through this
			// instance.
			GameObject.Find ("Canvas/imgPanel").GetComponent<ImgPanelControl> ().showMyImg ();
		}

	}
	public bool needReset(){
		return isReset;
	}
	public void setRestTrue(){
		isReset = true;
	}
	public void showMyImg() {
		//关卡分析的开始入口
		Umeng.GA.StartLevel ("game");
		GameObject.Find ("Canvas/Panel/play").SetActive (false);
		GameObject.Find ("Canvas/record").GetComponent<Text> ().enabled = true;
		GameObject.Find ("Canvas/rankImg").GetComponent<RawImage> ().enabled = true;
		//找到图片结点的属性，便于操作
		lightImg = GameObject.Find ("Canvas/lightImg");
		Transform temp = lightImg.transform.Find ("userImg");
		myHeadImg = temp.GetComponent<UICircle>();
		temp = lightImg.transform.Find ("light");
		RawImage lightImg2 =  temp.GetComponent<RawImage> ();

		Color tempC = myHeadImg.color;
		tempC.a = 1.0f;
		myHeadImg.color = tempC;

		//获取她自己的头像地址
		string  imgUrl = OnAndroid().Call<string>("getUserHeadImg",-1);

		//显示
		AsyncImageDownload.Instance.SetAsyncImage (imgUrl, myHeadImg);

		RawImage lineImg = GameObject.Find ("Canvas/line").GetComponent<RawImage> ();
		Color tempL = lineImg.color;
		tempL.a = 0.7f;
		lineImg.color = tempL;
		// Friends are created before the top user, so createTopImg sees a non-empty showUsers and
		// hides the top avatar.
		createUserImg ();
		createTopImg ();

		myHeadImg.enabled = true;
		lightImg2.enabled = true;
		temp.gameObject.SetActive (true);
		temp.gameObject.GetComponent<Animator> ().enabled = true;
	}
	//创建好友的头像
	public void createUserImg(){
		for (int i = 0; i < showUsersCount; i++) {
			GameObject prefab = Resources.Load ("UserImg") as GameObject;
			GameObject head = Instantiate (prefab, lightImg.transform.position, transform.rotation);
			head.transform.SetParent (transform);
			head.GetComponent<RectTransform> ().localScale = new Vector3 (0.7f, 0.7f, 1.0f);
			Transform mytemp = head.transform;
			Vector3 pos = lightImg.transform.localPosition;
			// Each friend sits 70 units above lightImg per score point, e.g. a score of 3 gives
			// 210, so one 70-unit drop in move equals one point.
			pos.y += (70 * OnAndroid().Call<int> ("getUserScore", i));
			mytemp.localPosition = pos;
			string  imgUrl = OnAndroid().Call<string>("getUserHeadImg",i);
			MenuEvent.OnAndroid().Call ("debug",i+" imgUrl--->"+imgUrl);
			// Backslashes are stripped from the URL before the download starts.
			imgUrl = imgUrl.Replace ("\\",string.Empty);
			UICircle headCircle = head.GetComponent<UICircle> ();
			AsyncImageDownload.Instance.SetAsyncImage (imgUrl, headCircle);
			showUsers.Add (head);
			// The first friend gets the upscore label, whose text reads getUserScore(beyoungIndex
			// + 1), which is index 0 while beyoungIndex is still -1. Any running slide is stopped
			// first so that two coroutines never move the label.
			if (i == 0) {
				Transform t = GameObject.Find ("Canvas").transform.Find ("upscore");
				//初始化upscore
					mUpscore = t.gameObject;
					mUpscore.SetActive (true);
					isUpscoreActive = true;
					//设置位置，内容
					Transform t1 = mUpscore.transform.Find ("Text");
					t1.gameObject.GetComponent<Text> ().text = " " + OnAndroid ().Call<int> ("getUserScore", beyoungIndex + 1);
					mUpscore.transform.localPosition = mytemp.localPosition;
					//开启协程
				if(coroutine != null){
					StopCoroutine (coroutine);
				}
				coroutine = StartCoroutine(slideUpscore(mytemp.localPosition));
			}
		}
	}



	/// <summary>
	/// Moves the label 5 units right per frame and stops at +60 after 12 frames. Alpha starts at 0
	/// and rises by 0.125 on each frame past +30 (frames 7 to 12), ending at 0.75.
	/// </summary>
	IEnumerator slideUpscore(Vector3 position)
	{
		animIsDone = false;
		Vector3 tempPos = position;
		RawImage ri = mUpscore.transform.GetComponent<RawImage>();
		Color color = ri.color;
		color.a = 0.0f;
		while(!animIsDone){
			tempPos.x += 5;
			mUpscore.transform.localPosition = tempPos;
			if (tempPos.x > position.x + 30) {
				//越靠近结尾，变得越透明
				color.a += 0.125f;
			}
			ri.color = color;
			if (tempPos.x >= position.x + 60) {
				animIsDone = true;
			}
			yield return null;
		}
	}
	//创建第一名的头像
	public void createTopImg(){
		mTopUserImg  = OnAndroid().Call<string>("getTopUserImg");
		// A null answer means there is no top user; mTopUser is then left as it was.
		if (mTopUserImg == null) {
			return;
		}
		GameObject prefab = Resources.Load ("UserImg") as GameObject;
		mTopUser = Instantiate (prefab, lightImg.transform.position, transform.rotation);
		mTopUser.transform.SetParent (transform);
		mTopUser.GetComponent<RectTransform> ().localScale = new Vector3 (0.7f, 0.7f, 1.0f);
		Transform t = mTopUser.transform;
		Vector3 pos = lightImg.transform.localPosition;
		// The top avatar is parked 10 steps (700 units) above lightImg.
		pos.y += 10 * 70;
		t.localPosition = pos;
		UICircle topCircle = mTopUser.GetComponent<UICircle> ();
		AsyncImageDownload.Instance.SetAsyncImage (mTopUserImg, topCircle);
		// With friends shown, the top avatar's circle stays disabled until move or UpdateTopScore
		// enables it.
		if (showUsers.Count != 0) {
			UICircle t1 = mTopUser.GetComponent<UICircle> ();
			t1.enabled = false;
		}


	}



	//暴露给Unity的方法，即点击了再来一局
	public void MoveShowUsers(){
		// Set before the coroutines start, so it reaches 0 only when every friend has landed.
		// mTopUser is not in showUsers and does not fall.
		ismoving =  showUsers.Count;
		foreach (GameObject go in showUsers) {
			StartCoroutine (move (go));
		}
	}
	public void UpdateTopScore(int score){
		//有新数据?
		OnAndroid().Call ("debug","UpdateTopScore");
		// The activity answers 1 when the top user joins the friends and a new top avatar must be
		// fetched, and 2 when the top user joins with no replacement. Any other answer changes
		// nothing here.
		int ret = OnAndroid ().Call<int> ("updateShowUsers",score + 9);
		if (ret == 1) {
			//更新显示

			int newIndex = OnAndroid ().Call<int> ("getShowUsersCount") - 1; 


			OnAndroid().Call ("debug","newIndex = " + newIndex);
				if (mTopUser != null) {
					mTopUser.GetComponent<UICircle>().enabled = true;
					showUsers.Add (mTopUser);
					mTopUser = null;
				}
			createTopImg ();
		} else if(ret == 2){
			if (mTopUser != null) {
				mTopUser.GetComponent<UICircle>().enabled = true;
				showUsers.Add (mTopUser);
				mTopUser = null;
			}
		}


	}


	/// <summary>
	/// Same landing rules as move, but in one blocking loop that sleeps 100 ms per step on the
	/// calling thread and moves by the growing deatilTime.
	/// </summary>
	private void newmove(GameObject user){
		bool isDone = false;
		float oy = user.transform.localPosition.y;
		Vector3 imgPosition = lightImg.transform.localPosition;
		if (oy <= imgPosition.y + 5) {
			user.GetComponent<Animator> ().enabled = true;
		}
		while (!isDone) {
			Thread.Sleep(100);
			user.transform.Translate(0, -deatilTime, 0);
			deatilTime+=0.001f;
			//当处于移动在顶部图片的上面，该图片下放置文本相关显示
			if (showUsers.IndexOf (user) == beyoungIndex + 1) {

				if (!isUpscoreActive) {
					mUpscore.SetActive (true);
					isUpscoreActive = true;
					//设置位置，内容
					Transform t1 = mUpscore.transform.Find ("Text");
					t1.gameObject.GetComponent<Text> ().text = " " + OnAndroid ().Call<int> ("getUserScore", beyoungIndex + 1);
					mUpscore.transform.localPosition = user.transform.localPosition;
					//开启协程
					StartCoroutine (slideUpscore (mUpscore.transform.localPosition));

				} else {
					animIsDone = true;
					Vector3 imgDef = user.transform.localPosition;
					imgDef.x += 60;
					mUpscore.transform.localPosition = imgDef;
				}
			}

			float ny = user.transform.localPosition.y;
			//判断生成的这个头像的下落的高度的限制
			if (oy - ny >= 69) {
				isDone = true;
				imgPosition.y = oy - 70;
				user.transform.localPosition = imgPosition;
				//==================================================
				//===============光圈判断是否应该显示？================

				if (lightImg.transform.localPosition.y >= imgPosition.y + 65f) {
					if (lightImg.transform.localPosition.y <= imgPosition.y + 75f) {
						beyoungIndex = showUsers.IndexOf (user);
						OnAndroid().Call ("debug","beyoung~~~~~~ user ==" + beyoungIndex);
						//设置光圈内的文本显示
						showText (beyoungIndex);

						mUpscore.SetActive (false);
						isUpscoreActive = false;
						OnAndroid().Call ("debug", "beyounIndex +1 ===" + (beyoungIndex + 1) + ",  showUsersCount ==" +
						showUsers.Count);
						// After passing the last friend the label moves to the top user, if there is one.
						if (beyoungIndex + 1 >= showUsers.Count && mTopUser != null) {
							UICircle t1 = mTopUser.GetComponent<UICircle> ();
							t1.enabled = true;
							mUpscore.SetActive (true);
							isUpscoreActive = true;
							//设置位置，内容
							Transform t2 = mUpscore.transform.Find ("Text");
							t2.gameObject.GetComponent<Text> ().text = " " + OnAndroid ().Call<int> ("getUserScore", -2);
							mUpscore.transform.localPosition = mTopUser.transform.localPosition;
							//开启协程
							StartCoroutine (slideUpscore (mUpscore.transform.localPosition));

						}
					}
				}
				//==================================================
				//設置當光標下落到指定最烈一個頭像的上方，重置游戏，即再来一局

				if (lightImg.transform.localPosition.y >= imgPosition.y - 5) {
					if (lightImg.transform.localPosition.y <= imgPosition.y + 5f) {
						isReset = true;
					}
				}
			}
		}
	}

	//方法，控制生成的好友头像的下落
	IEnumerator move(GameObject user){
		bool isDone = false;
		float oy = user.transform.localPosition.y;
		Vector3 imgPosition = lightImg.transform.localPosition;
		// The animator is enabled only on avatars starting at or below lightImg + 5.
		if (oy <= imgPosition.y + 5) {
			user.GetComponent<Animator> ().enabled = true;
		}
		while (!isDone) {
			user.transform.Translate(0, -Time.deltaTime * 1.3f, 0);
			//当处于移动在顶部图片的上面，该图片下放置文本相关显示
			if (showUsers.IndexOf (user) == beyoungIndex + 1) {
				
				if (!isUpscoreActive) {
					mUpscore.SetActive (true);
					isUpscoreActive = true;
					//设置位置，内容
					Transform t1 = mUpscore.transform.Find ("Text");
					t1.gameObject.GetComponent<Text> ().text = " " + OnAndroid ().Call<int> ("getUserScore", beyoungIndex + 1);
					mUpscore.transform.localPosition = user.transform.localPosition;
					//开启协程
					StartCoroutine (slideUpscore (mUpscore.transform.localPosition));

				} else {
					animIsDone = true;
					Vector3 imgDef = user.transform.localPosition;
					imgDef.x += 60;
					mUpscore.transform.localPosition = imgDef;
				}
			}

			float ny = user.transform.localPosition.y;
			//判断生成的这个头像的下落的高度的限制
			if (oy - ny >= 69) {
				isDone = true;
				ismoving--;
				OnAndroid().Call ("debug","move ....ismoving ==" + ismoving);
				imgPosition.y = oy - 70;
				user.transform.localPosition = imgPosition;
				//==================================================
				//===============光圈判断是否应该显示？================

				if (lightImg.transform.localPosition.y >= imgPosition.y + 65f) {
					if (lightImg.transform.localPosition.y <= imgPosition.y + 75f) {
						beyoungIndex = showUsers.IndexOf (user);
						OnAndroid().Call ("debug","beyoung~~~~~~ user ==" + beyoungIndex);
						//设置光圈内的文本显示
						showText (beyoungIndex);

						mUpscore.SetActive (false);
						isUpscoreActive = false;
						OnAndroid().Call ("debug", "beyounIndex +1 ===" + (beyoungIndex + 1) + ",  showUsersCount ==" +
						showUsers.Count);
						// After the last friend is passed, a waiting top avatar is shown and the
						// label moves to it, with its score from getUserScore(-2).
						if (beyoungIndex + 1 >= showUsers.Count && mTopUser != null) {
							UICircle t1 = mTopUser.GetComponent<UICircle> ();
							t1.enabled = true;
							mUpscore.SetActive (true);
							isUpscoreActive = true;
							//设置位置，内容
							Transform t2 = mUpscore.transform.Find ("Text");
							t2.gameObject.GetComponent<Text> ().text = " " + OnAndroid ().Call<int> ("getUserScore", -2);
							mUpscore.transform.localPosition = mTopUser.transform.localPosition;
							//开启协程
							StartCoroutine (slideUpscore (mUpscore.transform.localPosition));

						}
					}
				}
				//==================================================
				//設置當光標下落到指定最烈一個頭像的上方，重置游戏，即再来一局

				if (lightImg.transform.localPosition.y >= imgPosition.y - 5) {
							if (lightImg.transform.localPosition.y <= imgPosition.y + 5f) {
								isReset = true;
							}
						}
					}
			yield return null;
		}
	}


	public int getBeyoungIndex(){
		return beyoungIndex;
	}


	//光圈内的文本显示
	private void showText(int index){
		OnAndroid().Call ("debug","showText index==" + index);
		string imgUrl = OnAndroid().Call<string> ("getUserHeadImg", index);
		AsyncImageDownload.Instance.SetAsyncImage (imgUrl, beyondImg);

		userbeyoungText.enabled = true;
		userbeyoungText.text = OnAndroid ().Call<string> ("getUserName", index);

		//进场动画
		if(!stateIn){
			stateIn = true;
			beyondPanel.GetComponent<Animator> ().SetBool ("in",true);
			beyondPanel.GetComponent<Animator>().Play("in");
		}else {
			stateIn = false;
			beyondPanel.GetComponent<Animator>().SetBool("in",false);
			beyondPanel.GetComponent<Animator>().Play("in2");
		}

	}
	public void segmentAnimate(int score){
		OnAndroid().Call ("debug","segment animate1111111");
		// A null key means no segment for this score and nothing changes. Otherwise the key is
		// also the Resources path of the rank texture.
		string rankKey = OnAndroid ().Call<string> ("getSegmentKey", score,true);
		if (rankKey != null) {
			OnAndroid().Call ("debug","segment animate222222222");
			rank.enabled = true;
			rank.text = OnAndroid().Call<string>("getSegmentName",score,true);
			rankImg.texture = Resources.Load<Texture> (rankKey);
			OnAndroid().Call ("debug","segment animate3333333");
			//进场动画
			if(!stateRankIn){
				stateRankIn = true;
				RankPanel.GetComponent<Animator> ().SetBool ("in",true);
				RankPanel.GetComponent<Animator>().Play("in");
			}else {
				stateRankIn = false;
				RankPanel.GetComponent<Animator>().SetBool("in",false);
				RankPanel.GetComponent<Animator>().Play("in2");
			}
		}
	}
	public void setRestFalse()
	{
		isReset = false;
	}

	/// <summary>
	/// Returns the current Unity activity on Android and null on any other platform, building a new
	/// AndroidJavaClass on every call.
	/// </summary>
	private AndroidJavaObject OnAndroid(){
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			return jo;
		}
		return null;
	}
}
