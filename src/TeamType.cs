/// <summary>
/// Starts at 1, so a default value of 0 matches no team.
/// </summary>
public enum TeamType {
    Player1 = 1,	//主基地 己方
    Player2,			//主基地 己方
    AI1,			//主基地 敌方
    AI2			// 主基地 敌方
}
