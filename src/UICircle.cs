using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Round avatar graphic: its texture drawn inside a circle.
/// </summary>
public class UICircle : MaskableGraphic {

	private Texture m_Texture;

	public Texture texture {
		get {
			return m_Texture;
		}
		set {
			SetPropertyUtilityExt.SetClass(ref m_Texture, value);
		}
	}
}
