/// <summary>
/// Loading indicator effect: either Rotate or Filled, numbered from zero.
/// </summary>
public enum LoadingEffectType {
	Rotate,
	Filled
}
