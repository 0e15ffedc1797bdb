/*
 * Animates one flat square fragment that flies away from a start point, then fades, shrinks and
 * drops. Callers set the motion through the public init. Start then adds the mesh components and a
 * transparent material from colorString, and the private init lays out a 4-vertex, 2-triangle
 * quad. Each FixedUpdate, while alpha is above zero, changeValues moves the object and drawsSquare
 * rebuilds the quad at the current alpha and scale; at zero alpha, updates stop and the object
 * stays where it is.
 */
using UnityEngine;


public class Nubby : MonoBehaviour {
	private Material material;
	private Mesh mesh;
	private Color color;
	private float alphaSpeed;

	private float mx;
	private float mz;

	/// <summary>
	/// Half of mx and mz: the quad's half-extents before scaling.
	/// </summary>
	private float nax;
	private float naz;

	private Vector3 startVector3;
	private Vector3 targetVector3;

	private Vector3 resultVector3;
	private float distance;
	private float moveTime;
	private float downSpeed = 0;


	private float direction;

	private float alphaStartProgress;
	private float gravityStartProgress;

	private bool isStart = false;

	/// <summary>
	/// Horizontal distance from start to target; progress is measured against it.
	/// </summary>
	private float maxDistance;

	/// <summary>
	/// dc is the drop over the last step and lsy the y seen on the previous step; changeValues uses
	/// them to keep a fall going.
	/// </summary>
	private float dc;
	private float lsy;


	private Vector3[] vertices = null;
	private int[] triangles = null;
	public string colorString = "#FFFFFF";
	public float alpha = 1;

	/// <summary>
	/// Follows alpha once fading starts, so the quad shrinks as it fades.
	/// </summary>
	float scale = 1;

	public void init(Vector3 startVector3, float mx, float mz,float alpha, float alphaSpeed,
	                     string colorString, float downOffset, float distance, float direction, float moveTime,
						 float downSpeed, float gravityStartProgress, float alphaStartProgress){

		this.mx = mx;
		this.mz = mz;

		nax = mx * 0.5f;
		naz = mz * 0.5f;

		this.alpha = alpha;
		this.alphaSpeed = alphaSpeed;
		this.alphaStartProgress = alphaStartProgress;

		this.colorString = colorString;

        this.distance = distance;
		this.moveTime = moveTime;
		this.downSpeed = downSpeed;
		this.direction = direction;
		this.gravityStartProgress = gravityStartProgress;


		this.startVector3 = startVector3;
		transform.position = startVector3;

		// direction is in degrees, measured from +Z toward +X. Direction 90 with distance 2 gives
		// offsets x=2, z≈0, and the target also sits downOffset lower.
		float offSetX = Mathf.Sin (Mathf.PI / 180*direction) * distance;
		float offSetZ = Mathf.Cos (Mathf.PI / 180*direction) * distance;

		targetVector3 = new Vector3 (offSetX + startVector3.x, -downOffset + startVector3.y, offSetZ + startVector3.z);
		// Only x and z count, so for a positive distance this equals distance.
		maxDistance = Vector3.Distance (new Vector3 (startVector3.x, 0, startVector3.z), new Vector3 (targetVector3.x, 0, targetVector3.z));

		isStart = true;
	}
	void Start () {
		// Builds the vertex and triangle arrays before any FixedUpdate draws.
		init ();
		gameObject.name = "nubby";
		gameObject.AddComponent<MeshFilter> ();
		gameObject.AddComponent<MeshRenderer> ();
		material = gameObject.GetComponent<MeshRenderer> ().material;

		Color color = new Color ();
		ColorUtility.TryParseHtmlString (colorString, out color);

		material.SetColor("_Color", color);
		gameObject.GetComponent<Renderer> ().material.shader = Shader.Find ("Legacy Shaders/Transparent/Bumped Diffuse");

		material.SetInt ("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
		material.SetInt ("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
		material.SetInt("_ZWrite", 0);
		material.DisableKeyword("_ALPHATEST_ON");
		material.EnableKeyword("_ALPHABLEND_ON");
		material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
		// 3000 puts it in the transparent queue, drawn after opaque geometry.
		material.renderQueue = 3000;


		mesh = GetComponent<MeshFilter>().mesh;
		
	}

	void FixedUpdate () {
        if (alpha > 0) {
			changeValues ();
			drawsSquare ();
		} else {
		}
	}

	private void changeValues(){

		if (isStart) {
			// x and z follow SmoothDamp toward the target. progress is the share of horizontal
			// distance covered, e.g. 1.5 of 2 gives 0.75.
			Vector3 newPosition = Vector3.SmoothDamp (transform.position, targetVector3, ref resultVector3, moveTime);

			float nowDistance = Vector3.Distance (new Vector3 (startVector3.x, 0, startVector3.z), new Vector3 () {x = newPosition.x, y = 0, z = newPosition.z});

			float progress = nowDistance / maxDistance;
			if (alphaStartProgress < progress) {
				
				// Subtracted once per fixed step, so alpha 1 with alphaSpeed 0.05 reaches zero
				// after 20 steps.
				alpha -= alphaSpeed;
				scale = alpha;
			}

			dc = lsy - transform.position.y;
			lsy = transform.position.y;
			if (gravityStartProgress < progress) {
				// This factor climbs from 0 to 1 over the rest of the path: gravityStartProgress
				// 0.5 at progress 0.75 gives 0.5. The new y repeats the last step's drop dc and
				// adds downSpeed times the factor, so the fall speeds up while SmoothDamp's y is
				// ignored.
				float gravity = (progress - gravityStartProgress) / (1 - gravityStartProgress);
				gameObject.transform.position = new Vector3(newPosition.x, transform.position.y - dc - downSpeed * gravity, newPosition.z);
			} 
			else {
				gameObject.transform.position = newPosition;
			}
		
		
		}
	}

	private void init(){
		vertices = new Vector3[4];

		for (int i = 0; i < 4; i++) {
			vertices [i] = new Vector3 (0, 0, 0);
		}

		triangles = new int[]{0,1,2,0,2,3};

	}

	private void setValue(int cursor ,float x, float y, float z){


		vertices [cursor].x = x;
		vertices[cursor].y = y;
		vertices[cursor].z = z;
	}


	private void drawsSquare(){
		Color color = material.color;
		color.a = alpha;
		material.SetColor("_Color", color);

		// Half-size times scale: mx 1 at scale 0.5 puts the corners at ±0.25.
		float dx = nax * scale;
		float dz = naz * scale;

		setValue (0, -dx, 0, -dz);
		setValue (1, -dx, 0, dz);
		setValue (2, dx, 0, dz);
		setValue (3, dx, 0, -dz);


		mesh.vertices = vertices;
		mesh.triangles = triangles;

	}
}
