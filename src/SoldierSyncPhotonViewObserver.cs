/*
 * Keeps every team's soldier list in step across Photon peers by packing each soldier into a
 * compact binary record and applying received records to the local soldiers. Each record starts
 * with one header byte whose bits say which fields follow: 1 position, 2 health, 4 status, 8
 * target position, 16 buff status, 32 shield and 64 shield maximum. OnPhotonSerializeView sends
 * one byte array per team from the writing peer and decodes them into soldierDictSync on the
 * others. Update then matches those decoded records to the live soldiers by team and list index
 * and moves, turns, animates and updates the health bars. In AI mode the encoded bytes are
 * appended to the game data instead.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using Photon;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;


public class SoldierSyncPhotonViewObserver : Photon.MonoBehaviour
{

    /// <summary>
    /// 对象传输数据
    /// </summary>
    const int m_headByteLen = 1;
    /// <summary>
    /// Byte sizes of each record field, in the order the header bits are tested: positions and
    /// target positions are three Int16 values (6 bytes), health is a float and status an int (4
    /// bytes each), and buff, shield and shield maximum are Int16 values (2 bytes each).
    /// RecordLength and both serializer passes rely on these matching what Protocol.Serialize
    /// writes.
    /// </summary>
    const byte m_posByteLen = 6;
    const byte m_healthByteLen = 4;
    const byte m_statusByteLen = 4;
    const byte m_buffstatusByteLen = 2;
    const byte m_targetPosByteLen = 6;
    const byte m_shieldByteLen = 2;
    const byte m_shieldMaxByteLen = 2;


    /// <summary> 收到的生命 </summary>
    float health;
    /// <summary> 收到的生命上限 </summary>
    float healthMax;
    /// <summary> 健康本身的脚本反射 </summary>
    ElementScript elementScript;
    /// <summary> 健康变化记录 </summary>
    float preHealth;
    public bool isForceSend = false;

    /// <summary>
    /// Latest snapshot per team. On the sending side it holds the live lists themselves; on a
    /// receiving peer it holds decoded SoldierBase records that only carry values. Update pairs
    /// entry i here with entry i of the live list, so both sides must keep the same order.
    /// </summary>
    Dictionary<TeamType, List<Element>> soldierDictSync = new Dictionary<TeamType, List<Element>>();
    /// <summary>
    /// Marker for a position or target that was not in the record; Update skips applying any field
    /// equal to it.
    /// </summary>
    static Vector3 INVALID_POS = new Vector3(9999, 9999, 9999);


    //在buff栏的位置
    private Vector3[] buffPosList = new Vector3[]
    {
            new Vector3(14.8f,0,30f),//第一位
           new Vector3(27.4f,0,30f),//第二位
         new Vector3(41f,0,30f),//第三位
        new Vector3(54.8f,0,30f),//第四位
                 new Vector3(69.9f,0,30f),//第五位
                 new Vector3(83.7f,0,30f),//第六位
    };

    /// <summary>
    /// Registers the list type with Photon under type code 87, then seeds soldierDictSync with the
    /// live list references so the count check in Update passes before any data arrives.
    /// </summary>
    void Start()
    {
        // The code and both delegates must be registered the same way on every peer, or a received
        // List<Element> cannot be decoded.
        PhotonPeer.RegisterType(typeof(List<Element>), 87, SerializeSoldier, DeserializeSoldier);
        soldierDictSync.Clear();
        // Copies references, not lists, so each entry still follows later changes to the live
        // list.
        foreach (KeyValuePair<TeamType, List<Element>> row in Manager.getInstance().gameManager.soldierManager.soldierDic)
        {
            soldierDictSync.Add(row.Key, row.Value);
        }
    }

    /// <summary>
    /// Runs each frame. Outside AI mode it applies soldierDictSync to the live soldiers; in AI mode
    /// it encodes the current state into the game data.
    /// </summary>
    void Update()
    {
        if (JalnoBexManager.defaultManager.isAI == false)
        {
            foreach (KeyValuePair<TeamType, List<Element>> row in Manager.getInstance().gameManager.soldierManager.soldierDic)
            {
                // Teams whose snapshot count differs from the live count are skipped for this
                // frame, because records are matched only by index.
                if (soldierDictSync.ContainsKey(row.Key) && row.Value.Count == soldierDictSync[row.Key].Count)
                {
                    for (int i = 0; i < row.Value.Count; i++)
                    {
                        // Movement, facing, buffs and animation are applied only on non-master
                        // peers; the health and shield steps further down run on every peer.
                        if (PhotonNetwork.isMasterClient == false)
                        {
                            // Compares the exact runtime type name, so a class derived from Tower
                            // does not count as a tower here.
                            if (row.Value[i].GetType().ToString().Equals("Tower") == true)
                            {
                                // A tower whose record has no target is turned to its default
                                // direction: Player1 towers look 100 units along +x, Player2
                                // towers along -x. The fixed Rotate(90, 0, 180) follows every
                                // LookAt in this method so the sprite ends up in the same
                                // orientation each time.
                                if (soldierDictSync[row.Key][i].targetPos.x == INVALID_POS.x && soldierDictSync[row.Key][i].targetPos.x == INVALID_POS.x)
                                {
                                    Vector3 currentPos = row.Value[i].modelObject.transform.position;
                                    //doKill塔朝向
                                    if (row.Value[i].teamType == TeamType.Player1)
                                    {
                                        row.Value[i].spriteAnimator.transform.LookAt(currentPos + new Vector3(100, 0, 0));
                                    }
                                    else if (row.Value[i].teamType == TeamType.Player2)
                                    {
                                        row.Value[i].spriteAnimator.transform.LookAt(currentPos + new Vector3(-100, 0, 0));
                                    }
                                    row.Value[i].spriteAnimator.transform.Rotate(new Vector3(90, 0, 180));
                                }

                            }

                            //位置
                            if (row.Value[i].GetType().ToString().Equals("Tower") == false && soldierDictSync[row.Key][i].currentPos != INVALID_POS)
                            {
                                if (row.Value[i].spriteAnimator != null && Mathf.Abs(Vector3.Distance(row.Value[i].spriteAnimator.transform.parent.localPosition, soldierDictSync[row.Key][i].currentPos)) > 1)
                                {
                                }
                                // The lerp starts from the current x and y but already uses the
                                // received z, so z snaps at once while x and y close 10% of the
                                // gap each frame. For example, a local x of 0 and a received x of
                                // 100 give 10, then 19 on the next frame.
                                Vector3 angle = row.Value[i].modelObject.transform.localPosition;
                                row.Value[i].modelObject.transform.localPosition = Vector3.Lerp(new Vector3(angle.x, angle.y, soldierDictSync[row.Key][i].currentPos.z), soldierDictSync[row.Key][i].currentPos, 0.1f);
                            }

                            //目标
                            if (soldierDictSync[row.Key][i].targetPos != INVALID_POS)
                            {
                                row.Value[i].targetPos = soldierDictSync[row.Key][i].targetPos;
                            }

                            //buff
                            switch ((BuffStatus)soldierDictSync[row.Key][i].currentBuffStatus)
                            {
                                case BuffStatus.ReduceSpeed:
                                    if (row.Value[i].reduceSpeedSR != null)
                                    {
                                        row.Value[i].reduceSpeedSR.enabled = true;
                                        buffSort(row.Value[i].reduceSpeedSR.gameObject);

                                    }
                                    break;
                                case BuffStatus.UnReduceSpeed:
                                    if (row.Value[i].reduceSpeedSR != null)
                                    {
                                        row.Value[i].reduceSpeedSR.enabled = false;

                                    }
                                    break;
                                case BuffStatus.Poisoning:
                                    if (row.Value[i].poisoningSR != null)
                                    {
                                        row.Value[i].poisoningSR.enabled = true;
                                        buffSort(row.Value[i].poisoningSR.gameObject);

                                    }
                                    break;
                                case BuffStatus.UnPoisoning:
                                    if (row.Value[i].poisoningSR != null)
                                    {
                                        row.Value[i].poisoningSR.enabled = false;

                                    }
                                    break;
                                case BuffStatus.Bloodthirsty:
                                    if (row.Value[i].bloodthirstySR != null)
                                    {
                                        row.Value[i].bloodthirstySR.enabled = true;
                                        buffSort(row.Value[i].bloodthirstySR.gameObject);

                                    }
                                    break;
                                case BuffStatus.UnBloodthirsty:
                                    if (row.Value[i].bloodthirstySR != null)
                                    {
                                        row.Value[i].bloodthirstySR.enabled = false;

                                    }
                                    break;
                                case BuffStatus.Blind:
                                    if (row.Value[i].blindSR != null)
                                    {
                                        row.Value[i].blindSR.enabled = true;
                                        buffSort(row.Value[i].blindSR.gameObject);

                                    }
                                    break;
                                case BuffStatus.UnBlind:
                                    if (row.Value[i].blindSR != null)
                                    {
                                        row.Value[i].blindSR.enabled = false;

                                    }
                                    break;
                                case BuffStatus.Frozen:
                                    if (row.Value[i].FrozenSR != null)
                                    {
                                        row.Value[i].FrozenSR.enabled = true;
                                        buffSort(row.Value[i].FrozenSR.gameObject);

                                    }
                                    break;
                                case BuffStatus.UnFrozen:
                                    if (row.Value[i].FrozenSR != null)
                                    {
                                        row.Value[i].FrozenSR.enabled = false;

                                    }
                                    break;
                                case BuffStatus.Shield:
                                    if (row.Value[i].shieldSR != null)
                                    {
                                        row.Value[i].shieldSR.enabled = true;
                                        buffSort(row.Value[i].shieldSR.gameObject);

                                    }
                                    break;
                                case BuffStatus.UnShield:
                                    if (row.Value[i].shieldSR != null)
                                    {
                                        row.Value[i].shieldSR.enabled = false;
                                        // Removing the shield clears both shield counts and takes
                                        // the new maximum from the record. preShieldNum is then
                                        // set to 0 so the next non-zero shield value triggers
                                        // changeBlood again.
                                        row.Value[i].elementScript.shieldNum = 0;
                                        row.Value[i].shieldNum = 0;

                                        row.Value[i].shieldNumMax = soldierDictSync[row.Key][i].shieldNumMax;
                                        row.Value[i].elementScript.shieldNumMax = soldierDictSync[row.Key][i].shieldNumMax;

                                        if (row.Value[i].elementScript.shieldNum != row.Value[i].elementScript.preShieldNum)
                                        {
                                            row.Value[i].elementScript.changeBlood();
                                        }
                                        row.Value[i].elementScript.preShieldNum = 0;

                                    }
                                    break;
                            }

                            //状态，先检验状态再执行动画
                            switch ((SoldierStatus)soldierDictSync[row.Key][i].currentStatus)
                            {
                                case SoldierStatus.Move:
                                    if (row.Value[i].spriteAnimator != null && row.Value[i].GetType().ToString().Equals("Tower") == false)
                                    {
                                        // Compares whole units only, so a soldier whose received
                                        // and local x both truncate to 12 (for example 12.3 and
                                        // 12.9) keeps its current facing and animation.
                                        if ((int)soldierDictSync[row.Key][i].currentPos.x != (int)row.Value[i].modelObject.transform.localPosition.x)
                                        {
                                            // The facing point uses the received x and y with the
                                            // model's current z and is converted from the parent's
                                            // local space to world space before LookAt.
                                            Vector3 tempVector = new Vector3(soldierDictSync[row.Key][i].currentPos.x, soldierDictSync[row.Key][i].currentPos.y, row.Value[i].modelObject.transform.localPosition.z);
                                            Vector3 tempPos = row.Value[i].modelObject.transform.parent.transform.TransformPoint(tempVector);
                                            row.Value[i].spriteAnimator.transform.parent.LookAt(tempPos);
                                            row.Value[i].spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));

                                            row.Value[i].spriteAnimator.SetBool("aidl", false);
                                            row.Value[i].spriteAnimator.SetBool("move", true);
                                            row.Value[i].spriteAnimator.SetBool("attack", false);
                                            row.Value[i].spriteAnimator.SetBool("setUp", false);

                                            if (row.Value[i].shadowAnimator != null)
                                            {
                                                row.Value[i].shadowAnimator.SetBool("aidl", false);
                                                row.Value[i].shadowAnimator.SetBool("move", true);
                                                row.Value[i].shadowAnimator.SetBool("attack", false);
                                                row.Value[i].shadowAnimator.SetBool("setUp", false);
                                            }
                                        }
                                    }
                                    break;
                                case SoldierStatus.Attack:
                                    if (row.Value[i].spriteAnimator != null)
                                    {
                                        // targetPos is treated as local to the model's parent.
                                        // Towers turn the sprite itself, while other soldiers turn
                                        // the sprite's parent.
                                        Vector3 tempPos = row.Value[i].modelObject.transform.parent.transform.TransformPoint(row.Value[i].targetPos);
                                        // The attack flag is read before it is set below, so the
                                        // attack sound plays only on the frame a soldier switches
                                        // into attacking.
                                        bool wasAttacking = row.Value[i].spriteAnimator.GetBool("attack");

                                        if (row.Value[i].GetType().ToString().Equals("Tower"))
                                        {
                                            row.Value[i].spriteAnimator.transform.LookAt(tempPos);
                                            row.Value[i].spriteAnimator.transform.Rotate(new Vector3(90, 0, 180));

                                        }
                                        else
                                        {
                                            row.Value[i].spriteAnimator.transform.parent.LookAt(tempPos);
                                            row.Value[i].spriteAnimator.transform.parent.Rotate(new Vector3(90, 0, 180));

                                        }





                                        row.Value[i].spriteAnimator.SetBool("move", false);
                                        row.Value[i].spriteAnimator.SetBool("aidl", false);
                                        row.Value[i].spriteAnimator.SetBool("setUp", false);
                                        row.Value[i].spriteAnimator.SetBool("attack", true);

                                        if (row.Value[i].shadowAnimator != null)
                                        {
                                            row.Value[i].shadowAnimator.SetBool("move", false);
                                            row.Value[i].shadowAnimator.SetBool("aidl", false);
                                            row.Value[i].shadowAnimator.SetBool("setUp", false);
                                            row.Value[i].shadowAnimator.SetBool("attack", true);
                                        }
                                        //播放攻击声音
                                        if (!wasAttacking)
                                        {
                                            // The effect is looked up by the soldier's runtime
                                            // type name.
                                            AudioManager.defaultManager.PlayEffect(row.Value[i].GetType().ToString());
                                        }
                                    }
                                    break;
                                case SoldierStatus.Aidl:
                                    if (row.Value[i].spriteAnimator != null)
                                    {
                                        row.Value[i].spriteAnimator.SetBool("move", false);
                                        row.Value[i].spriteAnimator.SetBool("aidl", true);
                                        row.Value[i].spriteAnimator.SetBool("setUp", false);
                                        row.Value[i].spriteAnimator.SetBool("attack", false);

                                        if (row.Value[i].shadowAnimator != null)
                                        {
                                            row.Value[i].shadowAnimator.SetBool("move", false);
                                            row.Value[i].shadowAnimator.SetBool("aidl", true);
                                            row.Value[i].shadowAnimator.SetBool("setUp", false);
                                            row.Value[i].shadowAnimator.SetBool("attack", false);
                                        }
                                    }
                                    break;
                                // SetUp leaves the attack flag as it was, unlike the other three
                                // states.
                                case SoldierStatus.SetUp:
                                    if (row.Value[i].spriteAnimator != null)
                                    {
                                        row.Value[i].spriteAnimator.SetBool("aidl", false);
                                        row.Value[i].spriteAnimator.SetBool("setUp", true);
                                        row.Value[i].spriteAnimator.SetBool("move", false);

                                        if (row.Value[i].shadowAnimator != null)
                                        {
                                            row.Value[i].shadowAnimator.SetBool("aidl", false);
                                            row.Value[i].shadowAnimator.SetBool("setUp", true);
                                            row.Value[i].shadowAnimator.SetBool("move", false);
                                        }
                                    }
                                    break;
                            }
                        }


                        //血量
                        if (soldierDictSync[row.Key][i].health != 0)
                        {
                            row.Value[i].elementScript.health = soldierDictSync[row.Key][i].health;
                            row.Value[i].health = soldierDictSync[row.Key][i].health;
                            if (row.Value[i].elementScript.health != row.Value[i].elementScript.preHealth)
                            {
                                row.Value[i].elementScript.changeBlood();
                            }
                            row.Value[i].elementScript.preHealth = row.Value[i].health;
                        }

                        //护盾
                        if (soldierDictSync[row.Key][i].shieldNum != 0)
                        {
                            row.Value[i].elementScript.shieldNum = soldierDictSync[row.Key][i].shieldNum;
                            row.Value[i].shieldNum = soldierDictSync[row.Key][i].shieldNum;

                            row.Value[i].shieldNumMax = soldierDictSync[row.Key][i].shieldNumMax;
                            row.Value[i].elementScript.shieldNumMax = soldierDictSync[row.Key][i].shieldNumMax;

                            if (row.Value[i].elementScript.shieldNum != row.Value[i].elementScript.preShieldNum)
                            {
                                row.Value[i].elementScript.changeBlood();
                            }
                            row.Value[i].elementScript.preShieldNum = row.Value[i].shieldNum;
                        }
                    }


                }
            }
        }
        else
        {
            // AI mode: every frame appends one encoded array per team to gameData. Because
            // encoding updates the pre* fields, health, buff and shield changes appear only in the
            // first array after they happen.
            foreach (KeyValuePair<TeamType, List<Element>> row in Manager.getInstance().gameManager.soldierManager.soldierDic)
            {
                byte[] datas = SerializeSoldier(row.Value);
                JalnoBexManager.defaultManager.gameData.Add(datas);
                soldierDictSync[row.Key] = row.Value;
            }
        }


    }

    /// <summary>
    /// Photon's periodic sync callback. Any call sets isConnect. The writer sends one array per
    /// team and the reader reads one per team, so both peers must iterate soldierDic over the same
    /// teams in the same order.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        Manager.getInstance().isConnect = true;
        if (stream.isWriting)
        {
            byte key = 0;
            foreach (KeyValuePair<TeamType, List<Element>> row in Manager.getInstance().gameManager.soldierManager.soldierDic)
            {
                byte[] datas = SerializeSoldier(row.Value);
                stream.SendNext(datas);
                // The writer keeps the live list in the snapshot, so its own Update finds equal
                // counts and reapplies its own health and shield values.
                soldierDictSync[row.Key] = row.Value;
            }

        }
        else
        {
            foreach (KeyValuePair<TeamType, List<Element>> row in Manager.getInstance().gameManager.soldierManager.soldierDic)
            {
                // A value that is not a byte array becomes null and decodes to an empty list. That
                // team's count then mismatches, and Update skips it.
                byte[] datas = stream.ReceiveNext() as byte[];
                soldierDictSync[row.Key] = (List<Element>)DeserializeSoldier(datas);
            }

        }
    }

    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {

    }

    /// <summary>
    /// Encodes one team's list in two passes. The first pass sets each header and reserves zero
    /// bytes for every field that will be written. The second pass fills those bytes with
    /// Protocol.Serialize, which moves index forward. Encoding updates the elements' pre* fields,
    /// so each call uses up the pending health, buff and shield changes.
    /// </summary>
    public static byte[] SerializeSoldier(object customobject)
    {
        List<Element> teamSoldierList = (List<Element>)customobject;

        List<byte> zipBytes = new List<byte>();
        int length = 0;

        // length always points at the current soldier's header byte, because it is set to the list
        // size after each soldier's bytes are added.
        for (int i = 0; i < teamSoldierList.Count; i++)
        {
            for (int j = 0; j < m_headByteLen; j++)
            {
                zipBytes.Add((byte)0);
            }

            //位置信息
            teamSoldierList[i].prePos = teamSoldierList[i].currentPos;
            // Position (bit 1), status (bit 4) and shield maximum (bit 64) are set for every
            // soldier, so each record is at least 1+6+4+2 = 13 bytes and the header is at least
            // 69.
            zipBytes[length] = (byte)(zipBytes[length] | 1);
            for (int j = 0; j < m_posByteLen; j++)
            {
                zipBytes.Add((byte)0);
            }

            //生命
            if (teamSoldierList[i].preHealth != teamSoldierList[i].health)
            {
                teamSoldierList[i].preHealth = teamSoldierList[i].health;
                zipBytes[length] = (byte)(zipBytes[length] | 2);
                for (int j = 0; j < m_healthByteLen; j++)
                {
                    zipBytes.Add((byte)0);
                }
            }

            //状态
            teamSoldierList[i].preStatus = teamSoldierList[i].currentStatus;
            zipBytes[length] = (byte)(zipBytes[length] | 4);
            for (int j = 0; j < m_statusByteLen; j++)
            {
                zipBytes.Add((byte)0);
            }

            // && binds tighter than ||, so the target is sent when the soldier has a target with a
            // model, or when the soldier is a Tower even without one.
            if (teamSoldierList[i].target != null && teamSoldierList[i].target.modelObject != null || teamSoldierList[i].GetType().ToString().Equals("Tower"))
            {
                //目标位置
                teamSoldierList[i].preTargetPos = teamSoldierList[i].targetPos;
                zipBytes[length] = (byte)(zipBytes[length] | 8);
                for (int j = 0; j < m_targetPosByteLen; j++)
                {
                    zipBytes.Add((byte)0);
                }
            }

            //buff状态
            if (teamSoldierList[i].preBuffStatus != teamSoldierList[i].currentBuffStatus)
            {
                teamSoldierList[i].preBuffStatus = teamSoldierList[i].currentBuffStatus;
                zipBytes[length] = (byte)(zipBytes[length] | 16);
                for (int j = 0; j < m_buffstatusByteLen; j++)
                {
                    zipBytes.Add((byte)0);
                }
            }

            //护盾
            if (teamSoldierList[i].preShieldNum != teamSoldierList[i].shieldNum)
            {
                teamSoldierList[i].preShieldNum = teamSoldierList[i].shieldNum;
                zipBytes[length] = (byte)(zipBytes[length] | 32);
                for (int j = 0; j < m_shieldByteLen; j++)
                {
                    zipBytes.Add((byte)0);
                }
            }

            //护盾最大值
            zipBytes[length] = (byte)(zipBytes[length] | 64);
            for (int j = 0; j < m_shieldMaxByteLen; j++)
            {
                zipBytes.Add((byte)0);
            }


            length = zipBytes.Count;
        }

        byte[] dest = new byte[zipBytes.Count];
        for (int i = 0; i < zipBytes.Count; i++)
        {
            dest[i] = zipBytes[i];
        }

        int index = 0;
        // The second pass walks the records in the same order and reads each header back from dest
        // to choose what to write.
        for (int i = 0; i < teamSoldierList.Count; i++)
        {
            int head = index; index++;


            if ((dest[head] & 1) > 0)
            {
                // Convert.ToInt16 rounds to the nearest integer, with halves going to the even
                // value (2.5 becomes 2), and throws OverflowException outside -32768 to 32767.
                // Decoded positions are therefore always whole numbers.
                Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].currentPos.x), dest, ref index);
                Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].currentPos.y), dest, ref index);
                Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].currentPos.z), dest, ref index);
            }

            if ((dest[head] & 2) > 0)
            {
                Protocol.Serialize(teamSoldierList[i].health, dest, ref index);
            }


            if ((dest[head] & 4) > 0)
            {
                Protocol.Serialize(teamSoldierList[i].currentStatus, dest, ref index);
            }

            if ((dest[head] & 8) > 0)
            {
                // When no target is found at write time, zeros fill the six reserved bytes so the
                // record still matches its header length.
                if (teamSoldierList[i].target != null && teamSoldierList[i].target.modelObject != null || teamSoldierList[i].GetType().ToString().Equals("Tower"))
                {

                    Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].targetPos.x), dest, ref index);
                    Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].targetPos.y), dest, ref index);
                    Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].targetPos.z), dest, ref index);
                }
                else
                {
                    Protocol.Serialize(System.Convert.ToInt16(0), dest, ref index);
                    Protocol.Serialize(System.Convert.ToInt16(0), dest, ref index);
                    Protocol.Serialize(System.Convert.ToInt16(0), dest, ref index);
                }
            }

            if ((dest[head] & 16) > 0)
            {
                Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].currentBuffStatus), dest, ref index);
            }

            if ((dest[head] & 32) > 0)
            {
                Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].shieldNum), dest, ref index);
            }

            if ((dest[head] & 64) > 0)
            {
                Protocol.Serialize(System.Convert.ToInt16(teamSoldierList[i].shieldNumMax), dest, ref index);
            }

        }

        return dest;
    }


    /// <summary>
    /// Decodes the byte arrays written by SerializeSoldier into new SoldierBase objects that only
    /// carry values. A null array gives an empty list.
    /// </summary>
    public static object DeserializeSoldier(byte[] bytes)
    {
        List<Element> teamSoldierList = new List<Element>();

        if (bytes == null)
        {
            return teamSoldierList;
        }

        int index = 0;
        while (index < bytes.Length)
        {
            // Stops at a record whose header asks for more bytes than remain, so a cut-off tail is
            // dropped instead of read past the end.
            if (bytes.Length - index < RecordLength(bytes[index]))
            {
                break;
            }

            int head = index; index++;

            Element currentElement = new SoldierBase();

            //位置信息
            if ((bytes[head] & 1) > 0)
            {
                Int16 posx;
                Int16 posy;
                Int16 posz;
                Protocol.Deserialize(out posx, bytes, ref index);
                Protocol.Deserialize(out posy, bytes, ref index);
                Protocol.Deserialize(out posz, bytes, ref index);
                currentElement.currentPos.x = posx;
                currentElement.currentPos.y = posy;
                currentElement.currentPos.z = posz;

                Debug.Log(posx + "currentPosX");
            }
            else
            {
                // Fields that are missing get markers Update can recognise: INVALID_POS for
                // positions and -1 for status. Buff and shield are left as the new SoldierBase
                // sets them.
                currentElement.currentPos = INVALID_POS;
            }

            //生命
            if ((bytes[head] & 2) > 0)
            {
                Protocol.Deserialize(out currentElement.health, bytes, ref index);
            }

            //状态
            if ((bytes[head] & 4) > 0)
            {
                Protocol.Deserialize(out currentElement.currentStatus, bytes, ref index);
            }
            else
            {
                currentElement.currentStatus = -1;
            }

            //目标位置信息
            if ((bytes[head] & 8) > 0)
            {
                Int16 targetposx;
                Int16 targetposy;
                Int16 targetposz;
                Protocol.Deserialize(out targetposx, bytes, ref index);
                Protocol.Deserialize(out targetposy, bytes, ref index);
                Protocol.Deserialize(out targetposz, bytes, ref index);
                currentElement.targetPos.x = targetposx;
                currentElement.targetPos.y = targetposy;
                currentElement.targetPos.z = targetposz;
            }
            else
            {
                currentElement.targetPos = INVALID_POS;
            }

            //buff状态
            if ((bytes[head] & 16) > 0)
            {
                Int16 buffStatus;

                Protocol.Deserialize(out buffStatus, bytes, ref index);
                currentElement.currentBuffStatus = buffStatus;
            }

            //护盾
            if ((bytes[head] & 32) > 0)
            {
                Int16 shiledNum;

                Protocol.Deserialize(out shiledNum, bytes, ref index);
                currentElement.shieldNum = shiledNum;
            }

            //护盾最大值
            if ((bytes[head] & 64) > 0)
            {
                Int16 shiledNum;

                Protocol.Deserialize(out shiledNum, bytes, ref index);
                currentElement.shieldNumMax = shiledNum;
            }

            teamSoldierList.Add(currentElement);
        }
        return teamSoldierList;
    }


    /// <summary>
    /// Total size of one record for a given header. For example, header 69 (bits 1, 4 and 64) gives
    /// 1 + 6 + 4 + 2 = 13 bytes.
    /// </summary>
    private static int RecordLength(byte head)
    {
        int len = m_headByteLen;
        if ((head & 1) > 0) len += m_posByteLen;
        if ((head & 2) > 0) len += m_healthByteLen;
        if ((head & 4) > 0) len += m_statusByteLen;
        if ((head & 8) > 0) len += m_targetPosByteLen;
        if ((head & 16) > 0) len += m_buffstatusByteLen;
        if ((head & 32) > 0) len += m_shieldByteLen;
        if ((head & 64) > 0) len += m_shieldMaxByteLen;
        return len;
    }

    /// <summary>
    /// Packs shown buff icons into the leading bar slots. It walks the icon's siblings in order and
    /// stops at the first enabled sibling with the same name, which may be the icon itself since
    /// callers enable it first. It also stops at the first disabled sibling, which it swaps with
    /// the icon. Every sibling needs a SpriteRenderer, and buffPosList has only six slots.
    /// </summary>
    private void buffSort(GameObject buff)
    {

        //遍历buff栏子页对象，如果需要添加buff对象的名字为空，则可以添加
        for (int i = 0; i < buff.transform.parent.childCount; i++)
        {
            //如果添加图标已经存在，则不再添加，跳出循环
            if (buff.gameObject.name.Equals(buff.transform.parent.GetChild(i).gameObject.name) && buff.transform.parent.GetChild(i).GetComponent<SpriteRenderer>().enabled == true)
            {
                break;
            }

            if (buff.transform.parent.GetChild(i).GetComponent<SpriteRenderer>().enabled == false)
            {

                // Example: poison is shown in slot 0 and frozen is hidden in slot 1. When blind is
                // enabled, frozen moves to child 2's position, and blind takes buffPosList[1] and
                // sibling index 1.
                if (i < buff.transform.parent.childCount - 1)
                {
                    buff.transform.parent.GetChild(i).transform.localPosition = buff.transform.parent.GetChild(i + 1).transform.localPosition;
                }
                buff.gameObject.transform.localPosition = buffPosList[i];
                //動態改變順序
                buff.gameObject.transform.SetSiblingIndex(i);
                break;
            }
        }

    }




}
