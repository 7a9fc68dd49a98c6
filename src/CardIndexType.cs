/// <summary>
/// Card index positions, numbered One = 1 through Three = 3.
/// </summary>
public enum CardIndexType{
	One = 1,
	Two ,
	Three
}
