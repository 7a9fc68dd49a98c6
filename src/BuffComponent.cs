/*
 * Applies one timed status effect to a unit. startBuff shows the matching icon under the unit's
 * health bar, converts the percentage parameters into absolute amounts and applies the effect
 * once. Update then counts time and, for some types, reapplies the effect each frame until
 * duration runs out, restores the unit and removes the component. Poisoning is driven by a
 * one-second Invoke chain in dot instead. The caller must set buffName, buffType, the buffParm
 * values and duration before startBuff, on an object that has an ElementScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffComponent : MonoBehaviour
{
    public float duration;
    /// <summary>
    /// Seconds accumulated by Update; compared with duration for every type except Poisoning.
    /// </summary>
    private float currentDuration;
    public string buffName;
    public GameObject buff;
    public BuffType buffType;
    public Element element;
    public float buffParm1;
    public float buffParm2;

    /// <summary>
    /// Set when the effect ends, so Update stops before Destroy takes effect at the end of the
    /// frame.
    /// </summary>
    private bool buffEnd;
    public float magicNum;
    /// <summary>
    /// Counts the poison ticks delivered by dot.
    /// </summary>
    private float dotDuration;

    //Buff布局
    private Vector3[] buffPosList ={
        new Vector3(24.0f,10.3f,0.0f),
        new Vector3(12.7f,10.3f,0.0f),
        new Vector3(0.8f,10.3f,0.0f),
        new Vector3(-10.2f,10.3f,0.0f),
        new Vector3(-21.5f,10.3f,0.0f),
        new Vector3(-32.0f,10.3f,0.0f)
    };



    public void startBuff()
    {
        element = GetComponent<ElementScript>().self;
        if (buffName != null)
        {
            // The icon is the child of the health bar's Buff node whose name equals buffName.
            buff = element.soldierBlood.blood.transform.FindChild("Buff/"+buffName).gameObject;
            buff.GetComponent<Image>().enabled = true;
            // Scans icon slots from the last sibling backwards. The scan stops at once if it
            // reaches this icon already shown. Otherwise, at the first hidden slot it moves that
            // slot to the next slot's position and puts this icon at buffPosList[i] with sibling
            // index i. buffPosList holds positions for sibling indices 0 to 5.
            for (int i = buff.transform.parent.childCount - 1; i >= 0; i--)
            {
                if (buff.gameObject.name.Equals(buff.transform.parent.GetChild(i).gameObject.name) && buff.transform.parent.GetChild(i).GetComponent<Image>().enabled)
                {
                    break;
                }
                else
                {
                    if (!buff.transform.parent.GetChild(i).GetComponent<Image>().enabled)
                    {
                        if (i < buff.transform.parent.childCount - 1)
                        {
                            buff.transform.parent.GetChild(i).transform.GetComponent<RectTransform>().anchoredPosition = buff.transform.parent.GetChild(i + 1).transform.GetComponent<RectTransform>().anchoredPosition;
                        }
                        buff.gameObject.transform.GetComponent<RectTransform>().anchoredPosition = buffPosList[i];
                        buff.gameObject.transform.SetSiblingIndex(i);
                        break;
                    }
                }
            }
        }
        // The parameters arrive as percentages and become amounts: buffParm1 30 with nomarlSpeed
        // 100 becomes 30, so ReduceSpeed sets speed to 70 and Bloodthirsty sets it to 130.
        float ps=buffParm1/100f;
        float ps2=buffParm2/100f;
        buffParm1 = element.nomarlSpeed * ps;
        buffParm2 = element.attackTimeNornal * ps2;
        switch (buffType)
        {
            case BuffType.ReduceSpeed:
                element.speed = element.nomarlSpeed - buffParm1;
                break;
            case BuffType.Poisoning:
                // Poison hits once immediately, then dot repeats every second.
                element.beAttack(null, magicNum);
                Invoke("dot", 1.0f);
                break;
            case BuffType.Bloodthirsty:
                element.speed = element.nomarlSpeed + buffParm1;
                element.attackTime = element.attackTimeNornal - buffParm2;
                break;
            case BuffType.Blind:
                // Blind on a player-side unit in Defence mode stops retargeting and drops the
                // target, unless the unit is a portal, which keeps aiming at its home. Other units
                // are sent at targetHome.
                if ((element.teamType == TeamType.Player1 || element.teamType == TeamType.Player2) && GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
                {

                    element.changeTarget = false;
                    if (!element.isPortal)
                    {
                        element.target = null;
                    }
                    else
                    {
                        element.target = element.targetHome;
                    }
                }
                else
                {
                    element.target = element.targetHome;
                }
                break;
            case BuffType.Frozen:
                // Frozen stops movement and attacks and forces the idle animation; Update repeats
                // this each frame, so other code cannot undo it while it lasts.
                element.speed = 0f;
                element.canAttack = false;
                element.spriteAnimator.SetBool("aidl", true);
                element.spriteAnimator.SetBool("move", false);
                element.spriteAnimator.SetBool("attack", false);
                element.currentStatus = 2f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Example with duration 3: startBuff hits once, then dot hits at 1, 2 and 3 seconds. After the
    /// third tick dotDuration is 3, so no further Invoke is scheduled, the icon hides and the
    /// component removes itself, for four hits in total.
    /// </summary>
    public void dot()
    {
        element.beAttack(null, magicNum);
        dotDuration++;
        if (dotDuration < duration)
        {
            Invoke("dot", 1.0f);
        }
        else
        {
            if (buff != null)
            {
                buff.GetComponent<Image>().enabled = false;
            }
            element.currentBuffStatus = 102f;
            Destroy(this);
        }
    }


    void Update()
    {
        if (!buffEnd)
        {
            currentDuration += Time.deltaTime;
            switch (buffType)
            {
                case BuffType.ReduceSpeed:

                    // ReduceSpeed is applied once in startBuff and undone only here, resetting
                    // speed to nomarlSpeed rather than to any earlier value.
                    if (currentDuration >= duration)
                    {
                        buff.GetComponent<Image>().enabled = false;
                        element.speed = element.nomarlSpeed;
                        element.currentBuffStatus = 101f;
                        buffEnd = true;
                        Destroy(this);
                    }
                    break;
                case BuffType.Bloodthirsty:
                    // Bloodthirsty, Blind and Frozen rewrite their effect every frame, overriding
                    // other changes to these fields until the time is up.
                    element.speed = element.nomarlSpeed + buffParm1;
                    element.attackTime = element.attackTimeNornal - buffParm2;
                    if (currentDuration >= duration)
                    {
                        buff.GetComponent<Image>().enabled = false;
                        element.speed = element.nomarlSpeed;
                        element.attackTime = element.attackTimeNornal;
                        element.currentBuffStatus = 103f;
                        buffEnd = true;
                        Destroy(this);
                    }
                    break;
                case BuffType.Blind:
                    //是玩家自己的英雄
                    if ((element.teamType == TeamType.Player1 || element.teamType == TeamType.Player2) && GamePlayData.GetInstance().GetSelectGameType() == GameType.Defence)
                    {

                        element.changeTarget = false;
                        if (!element.isPortal)
                        {
                            element.target = null;
                        }
                        else
                        {
                            element.target = element.targetHome;
                        }
                    }
                    else
                    {
                        element.target = element.targetHome;
                    }

                    if (currentDuration >= duration)
                    {
                        buff.GetComponent<Image>().enabled = false;
                        // Retargeting is re-enabled on end; the target set during the buff is left
                        // as it is.
                        element.changeTarget = true;
                        element.currentBuffStatus = 105f;
                        buffEnd = true;
                        Destroy(this);
                    }
                    break;
                case BuffType.Frozen:
                    element.speed = 0f;
                    element.canAttack = false;
                    element.spriteAnimator.SetBool("aidl", true);
                    element.spriteAnimator.SetBool("move", false);
                    element.spriteAnimator.SetBool("attack", false);
                    element.currentStatus = 2f;
                    if (currentDuration >= duration)
                    {
                        buff.GetComponent<Image>().enabled = false;
                        // Speed and attacking are restored, while the animator flags are left in
                        // the idle pose.
                        element.speed = element.nomarlSpeed;
                        element.canAttack = true;
                        element.currentBuffStatus = 107f;
                        buffEnd = true;
                        Destroy(this);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
