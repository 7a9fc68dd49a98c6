/// <summary>
/// Copying the struct copies its numbers, but the extValue array stays shared.
/// </summary>
public struct CardLevelData{
	public int level;
	public int upgCard;
	public int upgCoin;
	
	public int atk;
	public int hp;
	
	public float destructNum;
	public float buffDuration;
	public float magicNum;

	//墙和炸药塔的拓展字段
	//墙10 位数量， 几个位置 12345
	public string[] extValue;

	//营火 治疗石  村长
	// 在非集火下的优先级
	public float baseThreat;
}
