/// <summary>
/// Currency entry that pairs a numeric type with its display name.
/// </summary>
public struct Currency{
	public int type_num;
	public string name;
}
