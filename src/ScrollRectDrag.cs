using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

//ScrollRect滚屏的插件
public class ScrollRectDrag : ScrollRect
{
	public GameObject Canvas;
	// Use this for initialization
	void Start()
	{
		Canvas = GameObject.Find ("Canvas");
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	//当拖动结束时执行
	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		// Gesture is switched off while a drag is in progress so the two inputs do not both
		// respond. It is turned back on here, at the end of the drag.
		Canvas.GetComponent<Gesture> ().enabled=true;
	}

	//当开始拖动时执行
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		Canvas.GetComponent<Gesture> ().enabled=false;
	}
}
