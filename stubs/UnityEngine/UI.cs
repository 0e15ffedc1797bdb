// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems): graphics with their
// colour and cross-fades, text, raw images and the scroll rect's drag hooks. Nothing is drawn.
// Written from what the scripts call; it is not Unity's code.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class PointerEventData { }
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		private Coroutine fade;

		public Color color = Color.white;

		/// <summary>Reaches the target colour over duration seconds; without useAlpha the alpha stays.</summary>
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha)
			{
				targetColor.a = color.a;
			}
			if (fade != null)
			{
				StopCoroutine(fade);
			}
			fade = StartCoroutine(crossFade(color, targetColor, duration));
		}

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color target = color;
			target.a = alpha;
			CrossFadeColor(target, duration, ignoreTimeScale, true);
		}

		IEnumerator crossFade(Color from, Color to, float duration)
		{
			for (float t = 0; t < duration; t += Time.deltaTime)
			{
				color = Color.Lerp(from, to, t / duration);
				yield return null;
			}
			color = to;
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class ScrollRect : UIBehaviour
	{
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
