/*
 * Spawns short visual effects and drives them. Start builds a pool of 60 Nubby components, 15 in
 * each of four lists, and startChip reinitialises these as chips thrown from the four edges of a
 * rectangle, so startChip needs Start to have run first. The other methods create Ripple objects
 * that either fade in place or spread outward. A spreading ripple repeats through an MtListener
 * that holds a RippleInfo: each mt call spawns the next ring with time one lower, until time is 1
 * or less.
 */
using System.Collections;
using UnityEngine;

public class RippleControl : MonoBehaviour {

	public int px;

	/// <summary>
	/// One pool per edge, as addChip picks them: list 1 serves direction 0, list 2 serves 90, list
	/// 3 serves 180 and list 4 serves 270.
	/// </summary>
	private ArrayList NubbyList1=new ArrayList();
	private ArrayList NubbyList2=new ArrayList();
	private ArrayList NubbyList3=new ArrayList();
	private ArrayList NubbyList4=new ArrayList();

	// Use this for initialization
	void Start () {

		// Each loop fills one pool with 15 Nubby objects; startChip uses indices 0 to 11 of them,
		// since its count is 12.
		for (int i=0;i<15;i++){
			GameObject g=new GameObject();
			g.AddComponent<Nubby>();
			Nubby n=g.GetComponent<Nubby>();
			NubbyList1.Add(n);
		}

		for (int i=0;i<15;i++){
			GameObject g=new GameObject();
			g.AddComponent<Nubby>();
			Nubby n=g.GetComponent<Nubby>();
			NubbyList2.Add(n);
		}

		for (int i=0;i<15;i++){
			GameObject g=new GameObject();
			g.AddComponent<Nubby>();
			Nubby n=g.GetComponent<Nubby>();
			NubbyList3.Add(n);
		}

		for (int i=0;i<15;i++){
			GameObject g=new GameObject();
			g.AddComponent<Nubby>();
			Nubby n=g.GetComponent<Nubby>();
			NubbyList4.Add(n);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate(){
		if(Input.GetKeyDown(KeyCode.Mouse0)){
		}
	}

	/// <summary>
	/// Throws 12 chips from each edge of an mx by mz rectangle centred on centerVector3: the z+
	/// edge (0), x+ edge (90), z- edge (180) and x- edge (270). The position along an edge is
	/// random; e.g. centre x 0 and mx 2 give a half-width of 1, so chips on the z edges land
	/// anywhere in x from -1 to 1.
	/// </summary>
	public void startChip(Vector3 centerVector3,float mx, float mz){
		float x =  mx * 0.5f;
		float z =  mz * 0.5f;
		float y = centerVector3.y;
		float count = 12;

		float width = 0.1f;
		float height = 0.1f;
		float offsetRange = 0.3f;
		float distance = 1f;
		float moveTime = 0.5f;
		float alphaStartProgress = 0.5f;
		float gravityStartProgress = 0.7f;
		float alphaSpeed = 0.02f;
		float downSpeed = 0.001f;

		float ppx;
		float ppz;
		float ppy;

		float pDownOffset;

		for (int i = 0; i < count; i++) {
			
			// Each chip gets its own downOffset in the range -0.3 to 0.3.
			pDownOffset=Random.Range(-offsetRange,offsetRange);
			ppz=centerVector3.z+z;
			ppx=Random.Range(centerVector3.x-x,centerVector3.x+x);
			ppy=y;

			// Index i picks the pooled Nubby, so calling startChip again reinitialises the same
			// objects.
			addChip(new Vector3(ppx,ppy,ppz),width, height, 1f, alphaSpeed, "#FFFFFF", pDownOffset, distance, 0f, moveTime, downSpeed, gravityStartProgress, alphaStartProgress,i);
		}

		for (int i = 0; i < count; i++) {

			pDownOffset=Random.Range(-offsetRange,offsetRange);
			ppz=Random.Range(centerVector3.z-z,centerVector3.z+z);
			ppx=centerVector3.x+x;
			ppy=y;

			addChip(new Vector3(ppx,ppy,ppz),width, height, 1f, alphaSpeed, "#FFFFFF", pDownOffset, distance, 90f, moveTime, downSpeed, gravityStartProgress, alphaStartProgress,i);
		}

		for (int i = 0; i < count; i++) {

			pDownOffset=Random.Range(-offsetRange,offsetRange);
			ppz=centerVector3.z-z;
			ppx=Random.Range(centerVector3.x-x,centerVector3.x+x);
			ppy=y;

			addChip(new Vector3(ppx,ppy,ppz),width, height, 1f, alphaSpeed, "#FFFFFF", pDownOffset, distance, 180f, moveTime, downSpeed, gravityStartProgress, alphaStartProgress,i);
		}

		for (int i = 0; i < count; i++) {

			pDownOffset=Random.Range(-offsetRange,offsetRange);
			ppz=Random.Range(centerVector3.z-z,centerVector3.z+z);
			ppx=centerVector3.x-x;
			ppy=y;

			addChip(new Vector3(ppx,ppy,ppz),width, height, 1f, alphaSpeed, "#FFFFFF", pDownOffset, distance, 270f, moveTime, downSpeed, gravityStartProgress, alphaStartProgress,i);
		}
	}

	/// <summary>
	/// Ripple that stays in place: Block type, diffuse distance 0 and no listener.
	/// </summary>
	public void startRippleFixed(Vector3 centerVector3,float xLength,float zLength,float borderWidth,float startAlpha,float alphaSpeed,string colorString){
		GameObject g=new GameObject();
		g.AddComponent<Ripple>();

		g.transform.position=centerVector3;

		Ripple r=g.GetComponent<Ripple>();
		r.init (RippleType.Block, xLength, zLength,borderWidth,startAlpha,alphaSpeed,0,colorString);
	}

	public void startRippleDiffuse(Vector3 centerVector3,float xLength,float zLength,float borderWidth,float startAlpha,float alphaSpeed,float diffuseDistance,int time,float intervalDistance,string colorString){

		// A time of 1 or less becomes 0 with no interval, so the listener's time > 1 check never
		// passes and only this one ring is made.
		if (time <= 1) {
			addRippleDiffuse (centerVector3, xLength, zLength, borderWidth, startAlpha, alphaSpeed, diffuseDistance, 0, 0f,colorString);
		}else{
			addRippleDiffuse (centerVector3, xLength, zLength, borderWidth, startAlpha, alphaSpeed, diffuseDistance, time, intervalDistance,colorString);
		}
	}

	/// <summary>
	/// Only the exact values 0, 90, 180 and 270 select a pool, and i must index within that pool's
	/// 15 entries.
	/// </summary>
	public void addChip(Vector3 startVector3,float mx, float mz, float alpha, float alphaSpeed, string colorString, float downOffset, float distance, float direction, float moveTime, float downSpeed, float gravityStartProgress, float alphaStartProgress,int i){

		Nubby n=null;
		if (direction == 0) {
			n = (Nubby)NubbyList1 [i];
		} else if (direction == 90) {
			n = (Nubby)NubbyList2 [i];
		} else if (direction == 180) {
			n = (Nubby)NubbyList3 [i];
		} else if (direction == 270) {
			n = (Nubby)NubbyList4 [i];
		}

		n.init(startVector3,mx,mz,alpha,alphaSpeed,colorString,downOffset,distance,direction,moveTime,downSpeed,gravityStartProgress,alphaStartProgress);
	}

	/// <summary>
	/// Static so that MtListener can call it without a RippleControl instance. Every ring gets its
	/// own new GameObject at the centre.
	/// </summary>
	public static void addRippleDiffuse(Vector3 centerVector3,float xLength,float zLength,float borderWidth,float startAlpha,float alphaSpeed,float diffuseDistance,int time,float intervalDistance,string colorString){
		GameObject g=new GameObject();
		g.AddComponent<Ripple>();

		g.transform.position=centerVector3;

		Ripple r=g.GetComponent<Ripple>();
		RippleInfo rippleInfo=new RippleInfo (centerVector3, xLength, zLength, borderWidth, startAlpha, alphaSpeed, diffuseDistance, colorString, time, intervalDistance);
		r.setMtListener (intervalDistance, new MtListener (rippleInfo));
		r.init (RippleType.Diffuse, xLength, zLength,borderWidth,startAlpha,alphaSpeed,diffuseDistance,colorString);
	}

	/// <summary>
	/// Trace, assuming each ring's mt runs once: time 3 decrements to 2 and spawns ring 2, ring 2
	/// decrements to 1 and spawns ring 3, and ring 3 stops. That gives three rings.
	/// </summary>
	public class MtListener : Ripple.MtListener{

		RippleInfo rippleInfo;

		public MtListener(RippleInfo rippleInfo){
			this.rippleInfo = rippleInfo;
		}

		public void mt(){
			if (rippleInfo.time > 1) {
				rippleInfo.time--;
				RippleControl.addRippleDiffuse (rippleInfo.centerVector3, rippleInfo.xLength, rippleInfo.zLength, rippleInfo.borderWidth, rippleInfo.startAlpha, rippleInfo.alphaSpeed, rippleInfo.diffuseDistance, rippleInfo.time, rippleInfo.intervalDistance,rippleInfo.colorString);
			}
		}
	}

	/// <summary>
	/// Settings for one spreading ripple; MtListener.mt decrements time and passes the other fields
	/// on unchanged.
	/// </summary>
	public class RippleInfo{
		public Vector3 centerVector3;

		public float xLength;
		public float zLength;
		public float borderWidth;
		public float startAlpha;
		public float alphaSpeed;
		public float diffuseDistance;
		public string colorString;

		public int time;
		public float intervalDistance;

		public RippleInfo(Vector3 centerVector3,float xLength,float zLength,float borderWidth,float startAlpha,float alphaSpeed,float diffuseDistance,string colorString,int time,float intervalDistance){
			this.centerVector3 = centerVector3;
			this.xLength = xLength;
			this.zLength = zLength;
			this.borderWidth = borderWidth;
			this.startAlpha = startAlpha;
			this.alphaSpeed = alphaSpeed;
			this.diffuseDistance = diffuseDistance;
			this.colorString = colorString;
			this.time = time;
			this.intervalDistance = intervalDistance;
		}
	}
}
