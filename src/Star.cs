/*
 * A UI element (RectTransform with RawImage) that drifts, spins, grows, then shrinks and fades
 * until it destroys itself. init sets its size, start point, heading and speeds. Each FixedUpdate,
 * changeValues advances the state and update writes it to the RectTransform and the RawImage
 * alpha. Scale eases toward 1, alpha starts falling once scale passes 0.9, and after scale passes
 * 0.95 it shrinks toward 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour
{
	float anglePI;
	float width = 1;
	float height = 1;
	float scale;
	float alpha = 1;
	float x;
	float y;
	float rotate;

	float alphaSpeed = 0.01f;
	float moveSpeed = 0.01f;
	float rotateSpeed = 0.01f;
	float direction;

	float HC_SCALE_PROGRESS = 0.6f;

	bool isNeedDestroy;
	bool isScaleSubduction;
	bool isClockwise = true;
	bool isStartAlpha;

	float scaleBlowUpTime;
	float scaleBlowDownSpeed;
	float resultScale;
	float velocity;

	// Use this for initialization
	void Start()
	{
		anglePI = (float)(System.Math.PI / 180);

		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);
	}

	public void init(float width, float height, float startX, float startY, float direction, float rotate, 
		float alphaSpeed, float moveSpeed, float rotateSpeed, float scaleBlowUpTime, float scaleBlowDownSpeed, bool isClockwise)
	{
		x = startX;
		y = startY;
		this.width = width;
		this.height = height;
		this.direction = direction;
		this.rotate = rotate;
		this.alphaSpeed = alphaSpeed;
		this.moveSpeed = moveSpeed;
		this.rotateSpeed = rotateSpeed;
		this.isClockwise = isClockwise;

		this.scaleBlowUpTime = scaleBlowUpTime;
		this.scaleBlowDownSpeed = scaleBlowDownSpeed;

		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}

	void Update()
	{
}

	void FixedUpdate()
	{
		if (!isNeedDestroy)
		{

			changeValues();
			update();

		}
		else
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	void changeValues()
	{
		if (isStartAlpha) {
			alpha -= alphaSpeed;
		} else {
			alpha = 1;
		}
		// direction is in degrees from +y toward +x: 0 moves up and 90 moves right, since sin(90 -
		// d) equals cos(d).
		x += Mathf.Sin(anglePI * (direction)) * moveSpeed;
		y += Mathf.Sin(anglePI * (90 - direction)) * moveSpeed;

		rotate += isClockwise ? -rotateSpeed : rotateSpeed;

		if (scale > 0.95f) {
			isScaleSubduction = true;
		}

		if (isScaleSubduction) {

			float scaleProgress=0;

			// The shrink rate rises as scale falls from 1 toward 0.6. At scale 0.8 the factor is
			// (0.4 - 0.2) / 0.4 = 0.5 of scaleBlowDownSpeed, and below 0.6 it is the full speed.
			float scaleSubtraction=scale-HC_SCALE_PROGRESS;

			if (scaleSubtraction > 0) {
				float lastScale=1-HC_SCALE_PROGRESS;

				scaleProgress=(lastScale-scaleSubtraction)/lastScale*scaleBlowDownSpeed;
			} else {//当scale低于最小值的时候，取设定的scaleBlowDownSpeed，此时scale的减法会出现负数，整体判断时会取这个最小值判断，所以会结束动画
				scaleProgress=scaleBlowDownSpeed;
			}

			scale=Mathf.Lerp(scale,0,scaleProgress);
		} else {
			// The velocity is kept between calls, so the growth takes about scaleBlowUpTime.
			scale=Mathf.SmoothDamp(scale, 1, ref velocity, scaleBlowUpTime);

			if (scale>0.9f) {//当当前数值大于0.9f时，启动alpha的功能
				isStartAlpha=true;
			}
		}

		// Destruction happens on the next FixedUpdate, which checks this flag.
		if (alpha < 0 || scale < 0) {
			isNeedDestroy = true;
		}
	}

	void update()
	{
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		gameObject.GetComponent<RectTransform>().localScale =new Vector2(scale, scale);
		gameObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(new Vector3(0, 0, rotate));
		gameObject.GetComponent<RectTransform>().localPosition = new Vector2(x, y);

		Color c = gameObject.GetComponent<RawImage>().color;
		c.a = alpha;
		gameObject.GetComponent<RawImage>().color = c;
	}
}
