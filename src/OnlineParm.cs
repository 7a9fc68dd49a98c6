/*
 * Holds the online-configurable display switches and the failure percentages for the shop pop-up.
 */
using UnityEngine;

public class OnlineParm
{
    public bool showRank;
    public bool showWinBGM;

    public int oneceFaild;
    public int increaseFalid;

}
