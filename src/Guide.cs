/// <summary>
/// Configuration for one tutorial match: the linked exploration task, the AI opponent id, the
/// experience reward, base and tower hit points, tower attack speed and the match length in
/// seconds.
/// </summary>
public class Guide
{
    public int id;            //ID
    public int ExploreTask;	//引导任务Id
    public int AIID;			//机器人ID
    public int Exp;			//奖励经验值
    public float BaseHp;		//基地血量
    public float TowerHp;		//塔血量
    public float TowerAtt;	//塔攻速
    public float GameTime;    //比赛时长（单位：秒)

    public Guide(int id, int ExploreTask, int AIID, int Exp, float BaseHp, float TowerHp, float TowerAtt, float GameTime)
    {
        this.id = id;
        this.ExploreTask = ExploreTask;
        this.AIID = AIID;
        this.Exp = Exp;
        this.BaseHp = BaseHp;
        this.TowerHp = TowerHp;
        this.TowerAtt = TowerAtt;
        this.GameTime = GameTime;
    }
}
