using System.Collections;
using UnityEngine;

/// <summary>
/// Loads avatar pictures in the background and puts each on its image once it arrives. One
/// instance, on its own object that is kept across scene loads.
/// </summary>
public class AsyncImageDownload : MonoBehaviour {

	private static AsyncImageDownload instance;

	public static AsyncImageDownload Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject("AsyncImageDownload");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<AsyncImageDownload>();
			}
			return instance;
		}
	}

	public void SetAsyncImage(string url, UICircle image) {
		StartCoroutine(loadImage(url, image));
	}

	// A failed load leaves the image as it was.
	IEnumerator loadImage(string url, UICircle image) {
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && image != null) {
			image.texture = www.texture;
		}
	}
}
