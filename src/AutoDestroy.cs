using UnityEngine;

/// <summary>
/// Removes a cut-off piece once it has fallen out of sight.
/// </summary>
public class AutoDestroy : MonoBehaviour {

	public float delay = 3f;

	void Start () {
		Destroy(gameObject, delay);
	}
}
