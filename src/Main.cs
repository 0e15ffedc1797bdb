/*
 * Runs a block-stacking game: on each physics step a top cube slides back and forth along x or z,
 * and a click cuts it against the layer below. The overlap stays as the new layer and any overhang
 * drops as a physics piece. Update does the cutting and then calls newZTopCube or newXTopCube,
 * which spawn the next slider on the other axis; hasCreate blocks input between the cut and the
 * spawn. Near-exact drops build a streak in continueTimes that raises speed, picks rising sounds
 * and ripples, and at seven requests a reset to a full 3x3 layer. Each click also steps the
 * background gradient and block colour through shuffled hex lists. A miss sets isOver, records the
 * score, shows the game-over panel after a delay, and a later click reloads the scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour
{

	/// <summary>
	/// Static, so it keeps its value across SceneManager.LoadScene. It starts at 1 and is
	/// post-incremented on each placement, so the number of layers placed is score - 1.
	/// </summary>
	public static int score = 1;
	private Transform m_Transform;
	/// <summary>
	/// While true, clicks are ignored. It is set after a cut and cleared by prepareFinish or once
	/// the next top cube exists.
	/// </summary>
	private bool hasCreate = true;
	/// <summary>
	/// True while the top cube moves along x. The cut logic and the choice of the next spawn method
	/// both branch on it.
	/// </summary>
	private bool dirationX = true;
	/// <summary>
	/// Units moved per FixedUpdate call. Its sign flips at the travel limits, and coincideEffect
	/// grows it without changing that sign.
	/// </summary>
	private float speed = 0.11f;
	private float moveMaxDistance = 4f;
	/// <summary>
	/// Snap tolerance on the centre offset of the cut piece. The centre moves by half the cube's
	/// offset, so a raw offset below 0.14 counts as an exact drop.
	/// </summary>
	private float overlappingThreshold = 0.07f;
	/// <summary>
	/// Y at which the next kept piece is placed; each new layer adds 0.5, the cube height.
	/// </summary>
	private float last_positon_y = 2.75f;
	/// <summary>
	/// Extent of the last layer along the current moving axis; an offset larger than this is a full
	/// miss.
	/// </summary>
	private float width = 3;
	private float widthZ = 3;
	private GameObject cube1;
	private GameObject cube2;
	private Color topColor;
	private GameObject topCube;
	private float moveDistance, tc_positon_x, tc_positon_z, tc_positon_y, tc_scale_x, tc_scale_z, tc_scale_y;
	private float last_positon_x;
	private float last_positon_z;
	private float new_x;
	private float scale_x;
	private float cameraX = 6f, cameraY = 4f, cameraZ = 6f;
	private float widthX;
	public static bool isOver = false, isBegin = false;
	private GameObject obj;
	private Text scoreText;
	private int colorListIndex;
	public AudioClip clip1;
	public AudioClip clip2;
	public AudioClip clip3;
	public AudioClip clip4;
	public AudioClip clip5;
	public AudioClip clip6;
	public AudioClip clip7;
	public AudioClip clip8;
	public AudioClip clip9;
	private AudioSource audioSource;
	/// <summary>
	/// Count of consecutive snapped drops. coincideEffect raises it and noCoincide sets it back to
	/// 0.
	/// </summary>
	private int continueTimes = 0;
	public int record = 0;
	private Material mat;
	private Material mirrorMat;
	private Color bgColor11 = new Color(), bgColor12 = new Color(), bgColor21 = new Color(), bgColor22 = new Color();
	private List<string> nowColorList = new List<string>();
	private List<string[]> bgColorList = new List<string[]>();
	/// <summary>
	/// Step (0–25) of the blend from one background pair to the next; each step adds 0.05 to the
	/// lerp factor.
	/// </summary>
	private int bgColorDegree = 0;
	private int bgColorIndex = 0;
	/// <summary>
	/// Step (0–9) of the blend between two block colours. It starts at 1, so the first top cube is
	/// already 10% toward the next colour.
	/// </summary>
	private int nowColorDegree = 1;
	private int nowColorIndex = 0;
	private Color tipColor;
	/// <summary>
	/// Set once the game-over panel is up; it makes the next click reload the scene.
	/// </summary>
	private bool isOverDelay = false;
	private ImgPanelControl imgPanerControl;
	private const float SHININESS = 0.5f;

	private Color overColor1;

	private Color overColor2;


	/// <summary>
	/// Makes the game-over camera move in move() run just once.
	/// </summary>
	private bool isLookAll = false;
	private GameObject oldTopCube;
	private bool change;
	private Color nowColor;

	void OnGUI()
	{

	}


	void Awake()
	{
		// The game logic itself runs in FixedUpdate, so this only caps the rendering rate.
		Application.targetFrameRate = 50;
	}

	// Use this for initialization
	void Start()
	{
		// hasCreate starts true, so clicks are ignored for the first 0.2 s until prepareFinish
		// clears it.
		Invoke("prepareFinish", 0.2F);
		replayControl.Visiable(false);
		nowColor = new Color();


		nowColorList.Add("#D0D0AE");
		nowColorList.Add("#E7CCAF");
		nowColorList.Add("#CEB773");
		nowColorList.Add("#F9AEA2");
		nowColorList.Add("#F9636F");
		nowColorList.Add("#FFFFCC");
		nowColorList.Add("#CCFFFF");
		nowColorList.Add("#CCCCCC");
		nowColorList.Add("#FFCC99");
		nowColorList.Add("#CCCCFF");
		nowColorList.Add("#FFFF99");
		nowColorList.Add("#6699CC");
		nowColorList.Add("#99CCFF");
		nowColorList.Add("#666699");
		nowColorList.Add("#FF9900");
		nowColorList.Add("#FF6600");
		nowColorList.Add("#CC3399");
		nowColorList.Add("#999933");
		nowColorList.Add("#FFFF66");
		nowColorList.Add("#FF9933");
		nowColorList.Add("#9900aa");
		nowColorList.Add("#663366");
		nowColorList.Add("#GGCC99");

		// shuffle writes its result into nowColorList through the field, not through the argument.
		shuffle(nowColorList);

		bgColorList.Add(new string[] { "#ff9a9e", "#fad0c4" });
		bgColorList.Add(new string[] { "#a18cd1", "#fbc2eb" });
		bgColorList.Add(new string[] { "#ffecd2", "#fcb69f" });
		bgColorList.Add(new string[] { "#f6d365", "#fda085" });
		bgColorList.Add(new string[] { "#e0c3fc", "#8ec5fc" });
		bgColorList.Add(new string[] { "#d4fc79", "#96e6a1" });
		bgColorList.Add(new string[] { "#8baaaa", "#ae8b9c" });
		bgColorList.Add(new string[] { "#d7d2cc", "#304352" });
		bgColorList.Add(new string[] { "#a8edea", "#fed6e3" });
		bgColorList.Add(new string[] { "#243949", "#517fa4" });
		bgColorList.Add(new string[] { "#ff9a9e", "#fad0c4" });
		bgColorList.Add(new string[] { "#ffecd2", "#fcb69f" });
		bgColorList.Add(new string[] { "#a1c4fd", "#c2e9fb" });
		bgColorList.Add(new string[] { "#cfd9df", "#e2ebf0" });
		bgColorList.Add(new string[] { "#fdfcfb", "#e2d1c3" });
		bgColorList.Add(new string[] { "#96fbc4", "#f9f586" });
		bgColorList.Add(new string[] { "#ff0844", "#ffb199" });
		shufflebg(bgColorList);

		// The "tween" material holds the two-colour background gradient that updateBgColor steps
		// on each click.
		mat = (Material)Resources.Load("tween");
		ColorUtility.TryParseHtmlString(bgColorList[0][0], out bgColor11);
		ColorUtility.TryParseHtmlString(bgColorList[0][1], out bgColor12);
		mat.SetColor("_Color1", bgColor11);
		mat.SetColor("_Color2", bgColor12);




		// The base cube gets the first shuffled colour as is. getColor then blends toward the
		// second one for the first top cube, so the two differ slightly.
		ColorUtility.TryParseHtmlString(nowColorList[0], out nowColor);
		topCube = GameObject.Find("topCube");
		GameObject.Find("baseCube").GetComponent<Renderer>().material.color = nowColor;
		topCube.GetComponent<Renderer>().material.shader = getShader();
		getColor();
		topCube.GetComponent<Renderer>().material.color = nowColor;
		clip1 = (AudioClip)Resources.Load("01", typeof(AudioClip));
		clip2 = (AudioClip)Resources.Load("02", typeof(AudioClip));
		clip3 = (AudioClip)Resources.Load("03", typeof(AudioClip));
		clip4 = (AudioClip)Resources.Load("04", typeof(AudioClip));
		clip5 = (AudioClip)Resources.Load("05", typeof(AudioClip));
		clip6 = (AudioClip)Resources.Load("06", typeof(AudioClip));
		clip7 = (AudioClip)Resources.Load("07", typeof(AudioClip));
		clip8 = (AudioClip)Resources.Load("08", typeof(AudioClip));
		clip9 = (AudioClip)Resources.Load("09", typeof(AudioClip));
		audioSource = (AudioSource)GameObject.Find("Main Camera").GetComponent("AudioSource");
		audioSource.clip = clip9;
		audioSource.pitch = 1;
		scoreText = GameObject.Find("Canvas/score").GetComponent<Text>();
		GameObject.Find("Main Camera").GetComponent<CameraControl>().initCameraPosition(new Vector3(cameraX, 8, cameraZ), new Vector3(0, 3, 0));
		imgPanerControl = GameObject.Find("Canvas/imgPanel").GetComponent<ImgPanelControl>();
	}

	/// <summary>
	/// Called once per click. It blends the shader colours from pair bgColorIndex toward pair
	/// bgColorIndex + 1 and advances the step.
	/// </summary>
	private void updateBgColor()
	{

		// The next pair is read at bgColorIndex + 1, so the index may go no higher than Count - 2.
		if (bgColorIndex <= bgColorList.Count - 2)
		{
			ColorUtility.TryParseHtmlString(bgColorList[bgColorIndex][0], out bgColor11);
			ColorUtility.TryParseHtmlString(bgColorList[bgColorIndex][1], out bgColor12);
			ColorUtility.TryParseHtmlString(bgColorList[bgColorIndex + 1][0], out bgColor21);
			ColorUtility.TryParseHtmlString(bgColorList[bgColorIndex + 1][1], out bgColor22);

			// Color.Lerp clamps t to 1, so degrees 20–25 (t 1.0–1.25) hold the target pair for a
			// few extra clicks before the index moves on.
			mat.SetColor("_Color1", Color.Lerp(bgColor11, bgColor21, bgColorDegree * 0.05f));
			mat.SetColor("_Color2", Color.Lerp(bgColor12, bgColor22, bgColorDegree * 0.05f));

			if (bgColorDegree >= 25)
			{
				bgColorDegree = 0;
				bgColorIndex = bgColorIndex + 1;
			}
			else
			{
				bgColorDegree++;
			}
		}
		else
		{
			// On reaching the last pair, this click only rewinds to the first pair and sets no
			// colour, so the blend restarts from pair 0 on the next click.
			bgColorIndex = 0;
			bgColorDegree = 0;
		}
	}



	/// <summary>
	/// move() runs here so the slide speed is per physics step and doesn't depend on the frame
	/// rate.
	/// </summary>
	void FixedUpdate()
	{
		move();

	}




	/// <summary>
	/// Spawns the TransCubePre prefab 6 units above the failed top cube and hands it to
	/// Gesture.top; this is called only on a miss.
	/// </summary>
	void CreateTransTopCube()
	{
		GameObject obj = Resources.Load ("TransCubePre", typeof(GameObject)) as GameObject;
		obj = GameObject.Instantiate (obj) as GameObject;
		obj.name = "transCube";
		Vector3 pos = topCube.transform.position;
		pos.y += 6;
		obj.transform.position = pos;
		GameObject.Find ("Canvas").GetComponent<Gesture> ().top = obj;
	}

	void Update()
	{
		// A placement needs a click while no spawn is pending, the game has begun and is not over,
		// and ImgPanelControl.ismoving is not positive.
		if (Input.GetKeyDown(KeyCode.Mouse0) && !hasCreate && !isOver && isBegin && ImgPanelControl.ismoving <= 0)
		{

			MenuEvent.OnAndroid().Call("debug", "ismoving ==="+ImgPanelControl.ismoving);
			updateBgColor();
			tc_positon_x = topCube.transform.position.x;
			tc_positon_z = topCube.transform.position.z;
			tc_positon_y = topCube.transform.position.y;

			if (dirationX)
			{
				// The offset is greater than the layer width, so the cube missed entirely. It gets
				// a Rigidbody to fall and the game ends. The method returns before any new layer
				// or top cube is made.
				if (Mathf.Abs(tc_positon_x - last_positon_x) > width)
				{
					topCube.AddComponent<Rigidbody>();
					Rigidbody rg = topCube.GetComponent<Rigidbody>();
					rg.angularDrag = 5;
					isOver = true;
					CreateTransTopCube ();
					// Gesture input is turned on only after 2 s, letting the falling cube and the
					// camera settle first.
					Invoke("setGestureEnable", 2f);

					replayControl.Visiable(true);
					playVoice(-1);
					updateScore();
					return;
				}


				// Centre of the overlap, i.e. the midpoint of the two cube centres. Example with
				// width 3 and last at 0: tc 1 gives 0.5, and tc -1 gives -1 + 0.5 = -0.5.
				if (tc_positon_x < last_positon_x)
				{
					new_x = tc_positon_x + Mathf.Abs(tc_positon_x - last_positon_x) / 2;
				}
				else
				{
					new_x = (last_positon_x + tc_positon_x) / 2;
				}
				// Size of the overlap. With width 3 and an offset of 1 the kept piece is 2 wide.
				scale_x = width - Mathf.Abs(tc_positon_x - last_positon_x);


				// Snapping keeps the full width. From six straight snaps on, it grows by 5% (3
				// becomes 3.15).
				if (Mathf.Abs(new_x - last_positon_x) < overlappingThreshold)
				{
					new_x = last_positon_x;
					scale_x = width;

					if (continueTimes >= 6)
					{
						scale_x = scale_x + 0.05f * scale_x;
					}

					coincideEffect(new_x, tc_positon_y, last_positon_z, scale_x, widthZ);

				}

				else
				{
					// A missed snap ends the streak and resets speed to the base for the current
					// score.
					noCoincide();
				}




				playVoice(continueTimes);
				// cube1 is the kept piece. Its Rigidbody stays only until newZTopCube/newXTopCube
				// removes it, and the overhang joint is attached to it meanwhile.
				cube1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
				cube1.AddComponent<Rigidbody>();
				cube1.name = "newcube1";
				cube1.transform.position = new Vector3(new_x, last_positon_y, last_positon_z);
				cube1.transform.localScale = new Vector3(scale_x, 0.5F, widthZ);
				cube1.GetComponent<Renderer>().material.shader = getShader();
				cube1.GetComponent<Renderer>().material.color = nowColor;

				// After a grown snap, continueTimes is already 7 or more, so the enlarged width
				// makes no overhang piece.
				if (scale_x != width && continueTimes < 7)
				{
					if (tc_positon_x < last_positon_x)
					{
						// Overhang on the low side. With tc -1, last 0, width 3: -1 + 0.5 - 1.5 =
						// -2, size 1, covering -2.5 to -1.5.
						new_x = tc_positon_x + Mathf.Abs(tc_positon_x - last_positon_x) / 2 - width / 2;
					}
					else
					{
						// Overhang on the high side. With tc 1, last 0, width 3: (1 + 0 + 3) / 2 =
						// 2, size 1, covering 1.5 to 2.5.
						new_x = (tc_positon_x + last_positon_x + width) / 2;
					}
					scale_x = Mathf.Abs(tc_positon_x - last_positon_x);

					cube2 = GameObject.CreatePrimitive(PrimitiveType.Cube);
					cube2.AddComponent<Rigidbody>();
					cube2.name = "newcube2";
					cube2.transform.position = new Vector3(new_x, last_positon_y, last_positon_z);
					cube2.transform.localScale = new Vector3(scale_x, 0.5F, widthZ);
					cube2.GetComponent<Renderer>().material.shader = getShader();
					cube2.GetComponent<Renderer>().material.color = nowColor;


					// The overhang gets AutoDestroy so it is cleaned up after it falls.
					cube2.AddComponent<AutoDestroy>();

					// A weak joint (breakForce 2) holds the overhang to the heavily damped kept
					// piece until the force is exceeded and it falls away.
					FixedJoint fj = cube2.AddComponent<FixedJoint>();

					fj.breakForce = 2f;
					Rigidbody rg1 = cube1.GetComponent<Rigidbody>();
					rg1.useGravity = true;
					rg1.drag = 1000;
					fj.connectedBody = rg1;
				}
				// The sliding cube is replaced by cube1 and maybe cube2. The null and hasCreate
				// keep this frame and move() off it until a new one is spawned.
				DestroyObject(topCube);
				topCube = null;
				hasCreate = true;
			}
			else
			{
				// Same cut as the x branch but on z. new_x and scale_x here hold the z centre and
				// z size, and x comes from the last layer.
				if (Mathf.Abs(tc_positon_z - last_positon_z) > width)
				{
					topCube.AddComponent<Rigidbody>();
					Rigidbody rg = topCube.GetComponent<Rigidbody>();
					rg.angularDrag = 5;
					isOver = true;
					CreateTransTopCube();
					Invoke("setGestureEnable", 2f);

					replayControl.Visiable(true);
					playVoice(-1);
					updateScore();


					return;
				}
				if (tc_positon_z < last_positon_z)
				{
					new_x = tc_positon_z + Mathf.Abs(tc_positon_z - last_positon_z) / 2;
				}
				else
				{
					new_x = (last_positon_z + tc_positon_z) / 2;
				}
				scale_x = width - Mathf.Abs(tc_positon_z - last_positon_z);


				if (Mathf.Abs(new_x - last_positon_z) < overlappingThreshold)
				{

					new_x = (last_positon_z);
					scale_x = width;

					if (continueTimes >= 6)
					{
						scale_x = scale_x + 0.05f * scale_x;
					}

					coincideEffect(last_positon_x, tc_positon_y, new_x, widthX, scale_x);



				}
				else
				{
					noCoincide();
				}


				playVoice(continueTimes);
				cube1 = GameObject.CreatePrimitive(PrimitiveType.Cube);
				cube1.name = "newcube1";
				// On this axis the kept piece takes its x position and x size from the layer below
				// (last_positon_x, widthX).
				cube1.transform.position = new Vector3(last_positon_x, last_positon_y, new_x);
				cube1.transform.localScale = new Vector3(widthX, 0.5F, scale_x);
				cube1.AddComponent<Rigidbody>();

				cube1.GetComponent<Renderer>().material.shader = getShader();
				cube1.GetComponent<Renderer>().material.color = nowColor;


				// The z overhang is built like the x one, with its Rigidbody added before the
				// joint.
				if (scale_x != width && continueTimes < 7)
				{
					if (tc_positon_z < last_positon_z)
					{
						new_x = tc_positon_z + Mathf.Abs(tc_positon_z - last_positon_z) / 2 - width / 2;
					}
					else
					{
						new_x = (tc_positon_z + last_positon_z + width) / 2;
					}
					scale_x = Mathf.Abs(tc_positon_z - last_positon_z);

					cube2 = GameObject.CreatePrimitive(PrimitiveType.Cube);

					cube2.name = "newcube2";
					cube2.transform.position = new Vector3(last_positon_x, last_positon_y, new_x);
					cube2.transform.localScale = new Vector3(widthX, 0.5F, scale_x);
					cube2.GetComponent<Renderer>().material.shader = getShader();
					cube2.GetComponent<Renderer>().material.color = nowColor;

					cube2.AddComponent<AutoDestroy>();
					cube2.AddComponent<Rigidbody>();
					FixedJoint fj = cube2.AddComponent<FixedJoint>();

					fj.breakForce = 2f;
					Rigidbody rg1 = cube1.GetComponent<Rigidbody>();
					rg1.useGravity = true;
					rg1.drag = 1000;
					fj.connectedBody = rg1;
				}
				DestroyObject(topCube);
				topCube = null;
				hasCreate = true;
			}

			// The axis alternates: after an x cut the next cube slides along z, and after a z cut
			// along x.
			if (dirationX)
			{
				newZTopCube();
			}
			else
			{
				newXTopCube();
			}
		}
		else if (Input.GetKeyDown(KeyCode.Mouse0) && isOverDelay)
		{
			// Clicks within the bottom 100 dip of the screen, converted by Label.dip2px, don't
			// restart the game.
			if(Input.mousePosition.y < Label.dip2px(100)){
				return;
			}
			isOverDelay = false;
			SceneManager.LoadScene("main");
			// isOver is static and survives the reload, so it has to be cleared by hand.
			isOver = false;
		}
	}

	/// <summary>
	/// Makes the background flat by copying Color1 into Color2. Both originals are saved first for
	/// resetScreenColor.
	/// </summary>
	public void setScreenColor()
	{
		overColor1 = mat.GetColor("_Color1");
		overColor2 = mat.GetColor("_Color2");
		mat.SetColor("_Color2", overColor1);
	}

	/// <summary>
	/// Restores the saved Color2. Calling it before setScreenColor writes the default Color (all
	/// zero).
	/// </summary>
	public void resetScreenColor()
	{
		mat.SetColor("_Color2", overColor2);
	}


	/// <summary>
	/// Invoked 2 s after a miss. It turns on Gesture input and stores the camera position at that
	/// moment as CameraControl.oldPosition.
	/// </summary>
	void setGestureEnable()
	{
		Gesture.isEnabled = true;
		CameraControl.oldPosition = GameObject.Find("Main Camera").transform.position;
	}

	/// <summary>
	/// Invoked from updateScore after a miss. It fetches ad data through MenuEvent.OnAndroid() and
	/// shows the game-over panel with its gameIn animation.
	/// </summary>
	void timedelay()
	{
		string adPicUrl = MenuEvent.OnAndroid ().Call<string> ("getAdPic");
		string link = MenuEvent.OnAndroid ().Call<string> ("getLink");
		MenuEvent.OnAndroid().Call("debug", "adPicUrl ==="+adPicUrl);
		// An ad is loaded only if a picture URL came back and the link is not empty.
		if (adPicUrl != null && !link.Equals (String.Empty)) {
			ADController.loadAD (adPicUrl, link);
		}
		Umeng.GA.FinishLevel ("game");
		GameObject.Find("Canvas").transform.Find("GameOverPanel").gameObject.SetActive(true);
		isOverDelay = true;
		GameObject.Find("Canvas").transform.Find("GameOverPanel").GetComponent<Animator>().enabled = true;
		GameObject.Find("Canvas").transform.Find("GameOverPanel").GetComponent<Animator>().SetBool("gameIn", true);
		GameObject.Find("Canvas").transform.Find("GameOverPanel").GetComponent<Animator>().Play("gameIn");
		// The panel text uses imgPanerControl.getBeyoungIndex() + 1, and the shown score is score
		// - 1, the number of layers placed.
		GameObject.Find("GameOverPanel/defeatTip").GetComponent<Text> ().text = "你打败了"+(imgPanerControl.getBeyoungIndex () + 1)+"人";
		GameObject.Find ("GameOverPanel/score").GetComponent<Text> ().text = "" + (score-1);

	}


	private void prepareFinish()
	{
		hasCreate = false;
	}



	/// <summary>
	/// Per physics step: does nothing before the game begins, and after a miss moves the camera
	/// once to frame the whole stack.
	/// </summary>
	void move()
	{
		if (!isBegin)
		{
			return;
		}
		if (isOver)
		{
			// topCube still refers to the falling cube here, because the miss path returns before
			// it is destroyed.
			if (!isLookAll)
			{
				isLookAll = true;
				CameraControl cameraControl = GameObject.Find("Main Camera").GetComponent<CameraControl>();
				if (cameraControl)
				{
					cameraControl.lookAll(new Vector3(3f, 0, 3f), topCube.transform.position.y);
				}
				Vector3 v3 = new Vector3(cameraX, 3 + topCube.transform.position.y, cameraZ);
				GameObject.Find("Main Camera").GetComponent<CameraControl>().setCameraPosition(v3);
			}

			return;
		}
		moveDistance = 0f;
		if (dirationX)
		{
			topCube.transform.Translate(speed, 0, 0);
			moveDistance = topCube.transform.position.x;
		}
		else
		{
			topCube.transform.Translate(0, 0, speed);
			moveDistance = topCube.transform.position.z;
		}
		// Reverses direction once the cube passes ±moveMaxDistance. Example: at 4.05 with speed
		// 0.11 it reaches 4.16 and turns back.
		if (moveDistance > moveMaxDistance || moveDistance < -moveMaxDistance)
		{
			speed = -speed;
		}
	}
	/// <summary>
	/// Finishes an x cut. It fixes cube1 in place, advances the score and spawns the next top cube
	/// at z = -moveMaxDistance to slide along z.
	/// </summary>
	void newZTopCube()
	{
		// Removing the Rigidbody stops cube1 from moving, so the stack doesn't shift under later
		// layers.
		Destroy(cube1.GetComponent<Rigidbody>());
		imgPanerControl.UpdateTopScore(score);
		// The post-increment shows the score before the increment, so the first placement shows 1.
		scoreText.text = "" + (score++);


		imgPanerControl.MoveShowUsers();
		imgPanerControl.segmentAnimate(score);
		// needReset becomes true after a streak of seven or more (coincideEffect calls
		// setRestTrue). The layer is then recentred at x = z = 0 with a full 3x3 size, and the
		// next cube is full size too.
		if (imgPanerControl.needReset())
		{
			imgPanerControl.setRestFalse();
			Vector3 temp = cube1.transform.position;
			temp.x = 0;
			temp.z = 0;
			cube1.transform.position = temp;
			cube1.transform.localScale = new Vector3(3, 0.5f, 3);
			
			obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			obj.name = "topCube";
			temp.y = temp.y + 0.5f;
			last_positon_x = temp.x;
			last_positon_z = temp.z;
			// The last_positon values are stored before temp.z is moved to the start edge, so they
			// keep the recentred layer centre.
			temp.z = -moveMaxDistance;
			last_positon_y = temp.y;
			width = Mathf.Abs(cube1.transform.localScale.z);
			widthX = cube1.transform.localScale.x;
			
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleDiffuse(new Vector3(last_positon_x, tc_positon_y - 0.25F, last_positon_z), 3f, 3f, 0.2F, 1f, 0.03f, 1F, 3, 0.5f, "#FFFFFFFF");
		
			obj.transform.position = temp;
			obj.transform.localScale = new Vector3(3, 0.5f, 3f);
			dirationX = false;
			hasCreate = false;
			
			obj.GetComponent<Renderer>().material.shader = getShader();
			oldTopCube = topCube;
			topCube = obj;
			getColor();
			topCube.GetComponent<Renderer>().material.color = nowColor;
		}
		else
		{
			// In the normal case the next layer takes cube1's centre and size. width becomes its z
			// size, because the next cut is along z.
			last_positon_y = cube1.transform.position.y + 0.5f;
			last_positon_x = cube1.transform.position.x;
			last_positon_z = cube1.transform.position.z;
			width = Mathf.Abs(cube1.transform.localScale.z);
			widthX = cube1.transform.localScale.x;
			
			
			obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			obj.name = "topCube";
			obj.transform.position = new Vector3(last_positon_x, last_positon_y, -moveMaxDistance);
			// The new top cube copies the x extent of the layer below and slides along z with that
			// layer's z width.
			obj.transform.localScale = new Vector3(cube1.transform.localScale.x, 0.5f, width);


			dirationX = false;
			hasCreate = false;
			
			obj.GetComponent<Renderer>().material.shader = getShader();
			oldTopCube = topCube;
			topCube = obj;
			getColor();
			topCube.GetComponent<Renderer>().material.color = nowColor;
		}
		// From a layer height of 4.25 on, the camera rises with each new top cube.
		if (last_positon_y >= 4.25f)
		{
			cameraMove();
		}
	}

	/// <summary>
	/// Mirror of newZTopCube for a z cut: the next cube starts at x = -moveMaxDistance. width takes
	/// cube1's x size and widthZ its z size.
	/// </summary>
	void newXTopCube()
	{
		Destroy(cube1.GetComponent<Rigidbody>());
		imgPanerControl.UpdateTopScore(score);
		scoreText.text = "" + (score++);

		imgPanerControl.MoveShowUsers();
		imgPanerControl.segmentAnimate(score);
		if (imgPanerControl.needReset())
		{
			imgPanerControl.setRestFalse();
			Vector3 temp = cube1.transform.position;
			temp.x = 0;
			temp.z = 0;
			cube1.transform.position = temp;
			cube1.transform.localScale = new Vector3(3, 0.5f, 3);
			obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			obj.name = "topCube";
			temp.y = temp.y + 0.5f;
			last_positon_y = temp.y;
			last_positon_x = temp.x;
			last_positon_z = temp.z;
			temp.x = -moveMaxDistance;
			width = Mathf.Abs(cube1.transform.localScale.x);
			widthZ = cube1.transform.localScale.z;
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleDiffuse(new Vector3(last_positon_x, tc_positon_y - 0.25F, last_positon_z), 3f, 3f, 0.2F, 1f, 0.03f, 1F, 3, 0.5f, "#FFFFFFFF");
			obj.transform.position = temp;
			obj.transform.localScale = new Vector3(3, 0.5f, 3f);
			dirationX = true;
			hasCreate = false;
			obj.GetComponent<Renderer>().material.shader = getShader();
			topCube = obj;
			getColor();
			topCube.GetComponent<Renderer>().material.color = nowColor;
		}
		else
		{
			last_positon_y = cube1.transform.position.y + 0.5f;
			last_positon_x = cube1.transform.position.x;
			last_positon_z = cube1.transform.position.z;
			width = Mathf.Abs(cube1.transform.localScale.x);
			widthZ = cube1.transform.localScale.z;
			obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			obj.name = "topCube";
			obj.transform.position = new Vector3(-moveMaxDistance, last_positon_y, last_positon_z);
			obj.transform.localScale = new Vector3(width, 0.5f, cube1.transform.localScale.z);
			dirationX = true;
			hasCreate = false;

			obj.GetComponent<Renderer>().material.shader = getShader();
			topCube = obj;
			getColor();
			topCube.GetComponent<Renderer>().material.color = nowColor;
		}

		if (last_positon_y >= 4.25f)
		{
			cameraMove();
		}
	}

	/// <summary>
	/// Puts the camera 4.5 above the current top cube, keeping its fixed x and z offsets.
	/// </summary>
	void cameraMove()
	{
		Vector3 v3 = new Vector3(cameraX, 4.5f + topCube.transform.position.y, cameraZ);
		GameObject.Find("Main Camera").GetComponent<CameraControl>().setCameraPosition(v3);
	}

	/// <summary>
	/// Stores a random index from 0 to 11 (Range excludes 12) in colorListIndex.
	/// </summary>
	void randomBeginColor()
	{

		int indexList = UnityEngine.Random.Range(0, 12);

		switch (indexList)
		{
			case 0:
				colorListIndex = 0;
				break;
			case 1:
				colorListIndex = 1;
				break;
			case 2:
				colorListIndex = 2;
				break;
			case 3:
				colorListIndex = 3;
				break;
			case 4:
				colorListIndex = 4;
				break;
			case 5:
				colorListIndex = 5;
				break;
			case 6:
				colorListIndex = 6;
				break;
			case 7:
				colorListIndex = 7;
				break;
			case 8:
				colorListIndex = 8;
				break;
			case 9:
				colorListIndex = 9;
				break;
			case 10:
				colorListIndex = 10;
				break;
			case 11:
				colorListIndex = 11;
				break;
		}
	}

	/// <summary>
	/// Sets nowColor by blending entry nowColorIndex toward entry nowColorIndex + 1 in ten steps (t
	/// 0.0–0.9), then moves to the next entry.
	/// </summary>
	void getColor()
	{

		// At the second-to-last index the list is reshuffled with the current colour put first, so
		// the blend continues from the same colour and index + 1 stays in range.
		if (nowColorIndex >= nowColorList.Count - 1)
		{
			string temp = nowColorList[nowColorIndex];
			shuffle(nowColorList);
			nowColorList[0] = temp;
			nowColorIndex = 0;
		}

		ColorUtility.TryParseHtmlString("" + nowColorList[nowColorIndex], out bgColor11);
		ColorUtility.TryParseHtmlString("" + nowColorList[nowColorIndex + 1], out bgColor21);
		nowColor = Color.Lerp(bgColor11, bgColor21, nowColorDegree * 0.1f);
		if (nowColorDegree >= 9)
		{
			nowColorDegree = 0;
			nowColorIndex++;
		}
		else
		{
			nowColorDegree++;
		}
	}





	/// <summary>
	/// Picks a clip by streak count: -1 (miss) gives clip8, 0 gives clip9, 1–7 give clip1–clip7,
	/// and 8 or more reuse clip7. Other negatives keep the previous clip.
	/// </summary>
	void playVoice(int num)
	{
		if (MenuEvent.isVoiceClose)
		{
			return;
		}

		if (num == -1)
		{
			audioSource.clip = clip8;
		}

		if (num == 0)
		{
			audioSource.clip = clip9;
		}
		if (num == 1)
		{
			audioSource.clip = clip1;
		}
		if (num == 2)
		{
			audioSource.clip = clip2;
		}
		if (num == 3)
		{
			audioSource.clip = clip3;
		}
		if (num == 4)
		{
			audioSource.clip = clip4;
		}
		if (num == 5)
		{
			audioSource.clip = clip5;
		}
		if (num == 6)
		{
			audioSource.clip = clip6;
		}
		if (num == 7)
		{
			audioSource.clip = clip7;
		}
		if (num >= 8)
		{
			audioSource.clip = clip7;
		}
		audioSource.Play();

	}

	/// <summary>
	/// Counts the streak and escalates the feedback. Steps 2, 4 and 5 add 0.008 to the speed
	/// magnitude and each step from 7 adds 0.012. Steps 1–3 use fixed ripples and steps 4 on use
	/// diffuse ripples with 2, 3, 4, then 5 rings.
	/// </summary>
	void coincideEffect(float x, float y, float z, float xLength, float zLength)
	{
		continueTimes++;
		if (continueTimes == 1)
		{

			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleFixed(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, "#FFFFFFFF");
		}
		else if (continueTimes == 2)
		{
			// Mathf.Sign keeps the current direction while the magnitude grows.
			speed = speed + Mathf.Sign(speed) * 0.008f;
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleFixed(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, "#FFFFFFFF");
		}
		else if (continueTimes == 3)
		{
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleFixed(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, "#FFFFFFFF");
		}
		else if (continueTimes == 4)
		{
			speed = speed + Mathf.Sign(speed) * 0.008f;
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleDiffuse(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, 1F, 2, 0.5f, "#FFFFFFFF");
		}
		else if (continueTimes == 5)
		{
			speed = speed + Mathf.Sign(speed) * 0.008f;
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleDiffuse(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, 1F, 3, 0.5f, "#FFFFFFFF");
		}
		else if (continueTimes == 6)
		{
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleDiffuse(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, 1F, 4, 0.5f, "#FFFFFFFF");
		}
		else if (continueTimes >= 7)
		{
			speed = speed + Mathf.Sign(speed) * 0.012f;
			GameObject.Find("Effect").GetComponent<RippleControl>().startRippleDiffuse(new Vector3(x, y - 0.25F, z), xLength, zLength, 0.2F, 1f, 0.03f, 1F, 5, 0.5f, "#FFFFFFFF");

			// Asks the image panel for a reset, which the next newZTopCube/newXTopCube uses to
			// restore a full 3x3 layer.
			imgPanerControl.setRestTrue();
		}
	}

	/// <summary>
	/// Runs on a miss. It updates the record label, reports the record through
	/// MenuEvent.OnAndroid(), hides the play button and schedules timedelay.
	/// </summary>
	void updateScore()
	{
		string key = "BEST：";
		// score - 1 is the layer count. Example: three placements make score 4, so 3 is compared
		// with record.
		if (score - 1 > record)
		{
			key = "NEW：";
			record = score - 1;
			showSegement(true);
		}
		else
		{
			showSegement(false);
		}
		GameObject.Find("Canvas/record").GetComponent<Text>().text = key + record;

		MenuEvent.OnAndroid().Call("UpLoadScore", record);

		GameObject.Find("Canvas").transform.Find("Panel/play").gameObject.SetActive(false);
		// Longer runs wait longer before the game-over panel: 2.5 s above 60, 2 s above 15,
		// otherwise 1.3 s.
		if (score > 60)
		{
			Invoke("timedelay", 2.5f);
		}
		else if (score > 15)
		{
			Invoke("timedelay", 2f);
		}
		else if (score >= 0)
		{
			Invoke("timedelay", 1.3f);
		}

	}

	/// <summary>
	/// Shows the rank panel only when MenuEvent.OnAndroid() returns a segment key for this score.
	/// The key is also the resource name of the rank texture.
	/// </summary>
	void showSegement(bool newsegment)
	{
		string key = MenuEvent.OnAndroid().Call<string>("getSegmentKey", score, false);
		if (key != null)
		{
			scoreText.enabled = false;
			MenuEvent.OnAndroid().Call("debug", "segment animate1111111");
			GameObject.Find("Canvas").transform.Find("sunshine").gameObject.SetActive(true);

			GameObject lastRank = GameObject.Find("Canvas").transform.Find("RankLast").gameObject;
			lastRank.SetActive(true);

			RawImage userImg = lastRank.transform.Find("userImg").GetComponent<RawImage>();
			MenuEvent.OnAndroid().Call("debug", "segment animat222");

			Text lastRankText = lastRank.transform.Find("lastRankText").GetComponent<Text>();
			userImg.texture = Resources.Load<Texture>(key);

			MenuEvent.OnAndroid().Call("debug", "segment animate33333");
			// A new record also updates the main rank image and uses the new-rank message.
			// Otherwise the message reports this run's rank.
			if (newsegment)
			{
				GameObject.Find("Canvas/rankImg").GetComponent<RawImage>().texture = Resources.Load<Texture>(key);
				lastRankText.text = "恭喜获得新段位标识至" + MenuEvent.OnAndroid().Call<string>("getSegmentName", score, false);
			}
			else
			{
				lastRankText.text = "          本次成绩段位" + MenuEvent.OnAndroid().Call<string>("getSegmentName", score, false);
			}
		}
	}

	public int getScore()
	{
		return score;
	}

	/// <summary>
	/// Ends the streak and sets the base speed by score band, e.g. 0.11 below 20, 0.12 from 40 to
	/// 64, and 0.132 from 95 on. The value is positive whatever the previous direction was.
	/// </summary>
	void noCoincide()
	{
		continueTimes = 0;
		if (score < 20)
		{
			speed = 0.11f;
		}
		else if (score < 40)
		{
			speed = 0.115f;
		}
		else if (score < 65)
		{
			speed = 0.12f;
		}
		else if (score < 75)
		{
			speed = 0.112f;
		}
		else if (score < 86)
		{
			speed = 0.12f;
		}
		else if (score < 95)
		{
			speed = 0.125f;
		}
		else
		{
			speed = 0.132f;
		}
	}

	/// <summary>
	/// Builds a new list by inserting each item at a random index, moves the original first item to
	/// another random slot, and stores the result in nowColorList.
	/// </summary>
	public void shuffle(List<string> list)
	{
		System.Random ran = new System.Random(System.Guid.NewGuid().GetHashCode());
		List<string> newList = new List<string>();

		foreach (var item in list)
		{
			// Next's upper bound is excluded, so the first item goes in at 0 and each later one
			// goes in front of an existing entry.
			newList.Insert(ran.Next(0, newList.Count), item);
		}
		// Remove drops the first matching string only, so a duplicate value would leave its other
		// copies where they are.
		newList.Remove(list[0]);
		newList.Insert(ran.Next(0, newList.Count), list[0]);
		list = newList;
		// Changing the parameter has no effect on the caller, so the result is published only
		// through this field.
		nowColorList = newList;
	}


	/// <summary>
	/// Same shuffle for the background pairs, stored in bgColorList. Remove matches by array
	/// reference, so each pair array is moved once.
	/// </summary>
	public void shufflebg(List<string[]> list)
	{
		System.Random ran = new System.Random(System.Guid.NewGuid().GetHashCode());
		List<string[]> newList = new List<string[]>();

		foreach (var item in list)
		{
			newList.Insert(ran.Next(0, newList.Count), item);
		}
		newList.Remove(list[0]);
		newList.Insert(ran.Next(0, newList.Count), list[0]);
		list = newList;
		bgColorList = newList;
	}

	/// <summary>
	/// Every cube made in code gets the "Custom/Diffuse" shader before its colour is set.
	/// </summary>
	Shader getShader()
	{
		return Shader.Find("Custom/Diffuse");
	}

}
