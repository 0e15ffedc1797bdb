/*
 * A UI chip that flies out from a start point, bends under a growing gravity term, fades, and
 * destroys itself. init sets its size, colour, heading and timings and places it; after that, each
 * FixedUpdate runs changeValues and then update. changeValues acts only when mtProgress is 0, and
 * mtProgress cycles 0 to 5, so movement and fading advance every sixth tick. update writes
 * position and alpha on every tick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UI {

	/// <summary>
	/// The chip drawn on the UI (RectTransform, RawImage); the mesh chip in world space is the
	/// Nubby of src/Nubby.cs.
	/// </summary>
	public class Nubby : MonoBehaviour {

		private float anglePI;
		private float x;
		private float y;

		private float width=1;
		private float height=1;

		private float direction;
		private String colorString;
		private float downOffset;
		private float alpha=1;
		private float alphaSpeed=0.01f;
		private float distance=1;
		private float moveTime=3;
		private float downSpeed;
		private float gravityStartProgress=0.7f;
		private float alphaStartProgress=0.7f;

		private int mtProgress;
		private int mtDistance;
		private int mtCount;
		private float gravity=0f;
		private float dx=0;
		private float dy=0;

		private bool isMoveFinish;
		private bool isFinish;
		private bool isAlphaNeedChange;
		private bool isMoveNeedChange;
		private bool isGravity;

		// Use this for initialization
		void Start () {
			anglePI=(float)(Math.PI/180);
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 0);
		}

		public void init(Vector3 startVector3,float width,float height,float alpha,float alphaSpeed,String colorString,float downOffset,float distance,float direction,float moveTime,float downSpeed,float gravityStartProgress,float alphaStartProgress){
			this.width=width;
			this.height=height;
			this.alpha=alpha;
			this.colorString=colorString;
			this.downOffset=downOffset;
			this.x=startVector3.x;
			this.y=startVector3.y;
			this.direction=direction;
			this.distance=distance;
			this.moveTime=moveTime;
			this.downSpeed=downSpeed;
			this.gravityStartProgress=gravityStartProgress;
			this.alphaStartProgress=alphaStartProgress;
			this.alphaSpeed=alphaSpeed;

			// Move length in ticks, truncated: distance 1 with moveTime 0.5 gives 2. mtCount rises
			// on every tick, but this limit is checked only on acting ticks.
			mtDistance=(int)(this.distance/moveTime);
			// Gravity per step is one fiftieth of downSpeed's magnitude; e.g. 0.001 gives 0.00002.
			gravity=Mathf.Abs (downSpeed/50);

			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
			transform.GetComponent<RectTransform> ().localScale= new Vector2 (1,1);
			transform.GetComponent<RectTransform> ().localRotation= Quaternion.Euler (new Vector3 (0,0,0));
			gameObject.GetComponent<RawImage> ().color = Extension.HTMLString2Color (colorString,Mathf.RoundToInt(alpha*255));
			transform.GetComponent<RectTransform> ().localPosition = new Vector2 (x,y);
		}

		// Update is called once per frame
		void Update () {
		}

		void FixedUpdate () {
			if(!isFinish){
				mtCount++;

				changeValues();
				update ();

				mtProgress++;

				if(mtProgress>5){
					mtProgress=0;
				}
				isFinish=isMoveFinish;
			}else{
				UnityEngine.Object.Destroy(gameObject);
			}
		}

		void changeValues () {
			if(mtProgress==0){
				dx=UnityEngine.Random.Range(-0.1f,0.1f);
				dy=UnityEngine.Random.Range(0.9f,1f);

				transform.GetComponent<RectTransform> ().localRotation= Quaternion.Euler (new Vector3 (0,0,direction+0f));

				if(mtCount<=mtDistance){
					x=x+Mathf.Sin (anglePI * direction) * dx;
					y=y+Mathf.Sin (anglePI * (90 - direction)) * dy;
					direction+=0.1f;
				}else{
					isMoveFinish=true;
				}
				// Past the gravity fraction of mtDistance, downOffset grows each step and the
				// heading turns by downSpeed. It turns one way while downOffset is at least 0 and
				// the other way below 0.
				if (mtCount>mtDistance*gravityStartProgress) {
					isGravity=true;
					downOffset+=gravity;
					if (downOffset>=0) {
						direction += downSpeed;
					} else {
						direction -= downSpeed;
					}
				}else{
					isGravity=false;
				}
				// Past the alpha fraction, alpha falls each step, and a negative alpha also ends
				// the chip.
				if(mtCount>mtDistance*alphaStartProgress){
					alpha-=alphaSpeed;
					if (alpha < 0f) {
						isMoveFinish=true;
					}
				}
			}
		}

		void OnDestroy(){
		}

		void update (){
			gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
			// downOffset is subtracted from y, so a growing offset lowers the chip.
			transform.GetComponent<RectTransform> ().localPosition = new Vector2 (x, y- downOffset);

			Color c = gameObject.GetComponent<RawImage> ().color;
			c.a = alpha;
			gameObject.GetComponent<RawImage> ().color = c;
		}
	}
}
