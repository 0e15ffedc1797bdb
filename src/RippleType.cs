/// <summary>
/// How a Ripple changes each step: a Block ripple only fades, a Diffuse one fades while it spreads.
/// </summary>
public enum RippleType {
	Block,
	Diffuse
}
