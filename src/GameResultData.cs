/*
 * Decides after a defeat whether to pop up the shop. The first time it uses a configured
 * first-failure rate; after that the chance grows with the stored failure count.
 */
using System;

public class GameResultData
    {
    private static GameResultData gameResultData;
    public GameResultData()
	{
	}

    private static int oneceFaild = 70;
    private static int secondFalid = 6;
    private static int increaseFalid = 6;


    /// <summary>连续失败次数，跳商店判断
    ///    -1 使用首次失败的几率
    ///    0表示次数重置（刚弹出过一次商店）
    ///    > 0 表示为失败的轮数 用于计算几率
    ///</summary>
    public static int faildCount = -1;

    public static GameResultData getInstance()
    {
        if (gameResultData == null)
        {
            gameResultData = new GameResultData();
        }
        return gameResultData;
    }

    /// <summary>失败弹出商店判断
    /// </summary>
    /// <returns></returns>
    public static bool countFaildPopShop()
    {
        oneceFaild = DCConfigParams.getParameterInt("oneceFaildSupply",100);
        increaseFalid = DCConfigParams.getParameterInt("increaseFalidSupply", 6);
        // The second-failure base is tied to the increment, so with faildCount n the chance is
        // (n+1) times increaseFalid percent; e.g. n=2 with an increment of 6 gives 2*6+6 = 18%.
        secondFalid = increaseFalid;

        System.Random random = new System.Random();

        int randNum = random.Next(0, 100);

        // While faildCount is -1 the first-failure rate applies; with the fallback of 100, a
        // randNum in 0–99 always passes. Showing the shop resets the count to 0.
        if (faildCount == -1)
        {
            if (randNum < oneceFaild)
            {
                faildCount = 0;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (randNum < (faildCount*increaseFalid+secondFalid))
            {
                faildCount = 0;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    
}
