/// <summary>
/// Plain data record describing one AI opponent: its race, deck and behaviour tree id lists,
/// difficulty and allowed room types.
/// </summary>
public class AIManager
{
    public int Num;            //下标
    public CardRaceType Race;
    public string Deck;        //牌组Id列表
    public string BehaviorTree;//行为数Id列表
    public int Difficulty;    //难度值
    public int[] GameMode;    //房间类型
}
