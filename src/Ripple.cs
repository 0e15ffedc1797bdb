/*
 * Draws a square frame that fades out and, for the Diffuse type, grows outward, then destroys its
 * own object. A caller configures it with init and can register an MtListener with a distance
 * threshold. Start creates the mesh components and a coloured material, and the parameterless init
 * lays out 16 vertices and 16 triangles forming the ring. Each FixedUpdate lowers alpha, redraws
 * the frame and fires the listener at most once, when the growth reaches the threshold.
 */
using UnityEngine;

public class Ripple : MonoBehaviour {
	RippleType rippleType;
	Material material;
	Mesh mesh;
	Color color;


	float borderWidth;

	string colorString = "#FFFFFFFF";
	float alpha = 1;
	float mx;
	float mz;
	float alphaSpeed;

	Vector3 diffuseDistance;
	Vector3 diffuseDistanceResult;

	/// <summary>
	/// -1 means no threshold is set; hasTis keeps mt from firing twice.
	/// </summary>
	float tisDiffuseDistance = -1;
	bool hasTis = false;

	float nax;
	float naz;

	private Vector3[] vertices = null;
	private int[] triangles = null;


	public void setBorderWidth(float borderWidth){
		this.borderWidth = borderWidth;
	}

	public void init(RippleType rippleType,float mx, float mz, float borderWidth, float alpha, float alphaSpeed,float diffuseDistance, 
					string colorString){
		this.rippleType = rippleType;
		this.mx = mx;
		this.mz = mz;
		nax = mx * 0.5f;
		naz = mz * 0.5f;
		this.borderWidth = borderWidth;
		this.alpha = alpha;
		this.colorString = colorString;
		this.alphaSpeed = alphaSpeed;
		// Only x carries the distance; it is both SmoothDamp's target and its speed cap.
		this.diffuseDistance = new Vector3(diffuseDistance, 0, 0);
	}

	// Use this for initialization
	void Start () {

		init();

        gameObject.AddComponent<Renderer>();

		gameObject.name = "ripple";

		Color color = new Color ();
		ColorUtility.TryParseHtmlString (colorString, out color);

		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
		material = gameObject.GetComponent<MeshRenderer> ().material;
		gameObject.GetComponent<MeshRenderer> ().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        gameObject.GetComponent<Renderer> ().material.shader = Shader.Find ("Legacy Shaders/Transparent/Bumped Diffuse");


			material.SetColor("_Color", color);

        mesh = GetComponent<MeshFilter>().mesh;
    }

	void Update () {
	}

	// The instanced material and mesh go with the ripple.
	void OnDestroy () {
		Destroy (material);
		Destroy (mesh);
	}
	// Update is called once per frame
	void FixedUpdate () {
		if (alpha > 0) {
			changeValues ();
			drawFram ();
		} 
		else {
			Destroy (gameObject);
		}

		if(!hasTis){
			// Checked every fixed step; fires the first time the growth reaches the threshold.
			if(tisDiffuseDistance != -1 && getDiffuseDistance() >= tisDiffuseDistance){
				hasTis = true;
				if(mtListener != null){
					mtListener.mt ();
				}
			}
		}

	}
	private void changeValues(){
		// Block only fades. Diffuse also runs SmoothDamp, whose by-reference velocity in
		// diffuseDistanceResult is the value that drawFram and getDiffuseDistance read.
		if (rippleType == RippleType.Block) {
			alpha -= alphaSpeed;
		} else if (rippleType == RippleType.Diffuse) {

			alpha -= alphaSpeed;

			Vector3 newDiffuseDistance = Vector3.SmoothDamp (
				new Vector3 (0, 0, 0),
				diffuseDistance,
				ref diffuseDistanceResult,
				1,
				diffuseDistance.x,
				Time.deltaTime
			);

		}
	}

	void init(){
		vertices = new Vector3[16];

		for (int i = 0; i < 16; i++) {
			vertices [i] = new Vector3 (0, 0, 0);
		}

		// Eight quads of two triangles each: four corner squares and four edge strips around the
		// inner rectangle, using the vertices placed in drawFram.
		triangles = new int[]{0,1,2,1,3,2, 2,3,4,2,4,5,  5,4,6,5,6,7,  5,7,8,5,8,9,  9,8,10,9,10,11,  9,11,12,9,12,13,  13,12,14,13,14,15, 13,15,0,13,0,2};
    }

	private void setValue(int cursor ,float x, float y, float z){

		vertices [cursor].x = x;
		vertices[cursor].y = y;
		vertices[cursor].z = z;


	}

	private void drawFram(){
		Color color = material.color ;
		color.a = alpha;
		material.SetColor("_Color", color);

		// The inner half-size grows by the diffuse value, and the outer edge sits borderWidth
		// further out. With mx 2, borderWidth 0.2 and no growth, the inner edge is at ±1 and the
		// outer at ±1.2.
		float dx = nax + diffuseDistanceResult.x;
		float dz = naz + diffuseDistanceResult.x;

		float endX = dx + borderWidth;
		float endZ = dz + borderWidth;

		// Vertices 0-3 form the top-left square, 4-7 the top-right, 8-11 the bottom-right and
		// 12-15 the bottom-left; shared indices join them into the ring.
		setValue (0, -endX, 0, dz);
		setValue (1, -endX, 0, endZ);
		setValue (2, -dx, 0, dz);
		setValue (3, -dx, 0, endZ);
		setValue (4, dx, 0, endZ);
		setValue (5, dx, 0, dz);
		setValue (6, endX, 0, endZ);
		setValue (7, endX, 0, dz);
		setValue (8, endX, 0, -dz);
		setValue (9, dx, 0, -dz);
		setValue (10, endX, 0, -endZ);
		setValue (11, dx, 0, -endZ);
		setValue (12, -dx, 0, -endZ);
		setValue (13, -dx, 0, -dz);
		setValue (14, -endX, 0, -endZ);
		setValue (15, -endX, 0, -dz);
		mesh.vertices = vertices;
		mesh.triangles = triangles;


	}



	public float getAlpha(){
		return alpha;
	}
	public float getDiffuseDistance(){
		return diffuseDistanceResult.x;
	}

	/// <summary>
	/// A distance of -1 leaves the callback disabled.
	/// </summary>
	public void setMtListener(float distance, MtListener mtListener){
		this.tisDiffuseDistance = distance;
		this.mtListener = mtListener;
	}
	public MtListener mtListener;
	public interface MtListener{
		void mt();
	}

}
