/*
 * Data for the star exploration map: each star's AI setup, map and completion flag, grouped under
 * a supply type in GalaxyData.
 */
using System.Collections.Generic;

public class StarData
{
    public int id;
    public int nameNum;
    public int desNum;
    public int difficulty;
    public bool complete;
    public string aitree;
    public string aideck;
    public string aicardlv;
    public string map;
    //对方种族
    public int airace;
    public string mapType;
    public int mapTypeIndex;
}

public class GalaxyData
{
    public SupplyType supply;
    public List<StarData> starDataList = new List<StarData>();
}
