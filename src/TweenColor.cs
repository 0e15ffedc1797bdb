/*
 * Runs two timed fades on the attached Graphic: wait1 fades its colour to clear and back over 10
 * seconds. wait2, starting at 10 seconds, fades its alpha to 0 and back over another 10.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TweenColor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine (wait1());//设置颜色变化
		StartCoroutine (wait2());//设置渐出渐入
	}

	IEnumerator wait1 ()
	{
		//设置颜色为白色到透明到白色变化
		GetComponent<Graphic>().CrossFadeColor(Color.clear, 5f, false, true);
		yield return new WaitForSeconds (5);
		GetComponent<Graphic>().CrossFadeColor(Color.white, 5f, false, true);
	}
	IEnumerator wait2 ()
	{
		yield return new WaitForSeconds (10);
		//透明度从1变化为0持续5秒，再变回1
		GetComponent<Graphic>().CrossFadeAlpha(0f, 5, false);
		yield return new WaitForSeconds (5);
		GetComponent<Graphic>().CrossFadeAlpha(1f, 5, false);
	}
}
