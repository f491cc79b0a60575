/*
 * Keeps every box on the field and runs the game rules between them: creating each new launched
 * box, merging boxes on contact, the double and bomb effects, scoring, and passing a level.
 * Collisions reach __CheckBox from MyBoxCollider through MainManager.CheckBox. m_listBox and
 * m_DicBox hold the same live boxes, and __ClearNotActivity rebuilds both together. A
 * once-per-second tick prunes removed boxes, runs the fail check and saves the layout, and
 * ReadBoxDataFromJson rebuilds that layout later. SetCom and Init must run before CreateBox or
 * ReadBoxDataFromJson, and after RemoveAtAll both collections are null.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using WhatLib;

namespace proBrain2048
{
    public class BoxHandle
    {
        /// <summary>
        /// Maps a box's Transform to its handle, so the Transform from a collision can be turned
        /// back into the box that was hit.
        /// </summary>
        private Dictionary<Transform, SingleBoxHandle> m_DicBox;//场上盒子
        /// <summary>
        /// Ordered view of the same boxes as m_DicBox, used for scans; both must be replaced
        /// together or a lookup can find a box the scans no longer see.
        /// </summary>
        private List<SingleBoxHandle> m_listBox;//场上盒子
        /// <summary>
        /// The box created most recently; it is left out of the saved layout and is the one whose
        /// light and type the public wrappers change.
        /// </summary>
        private SingleBoxHandle m_CurBox;
        /// <summary>
        /// Assigned 0.3 s after each creation, from whatever m_CurBox is when the delay fires.
        /// </summary>
        private SingleBoxHandle m_CurAudioBox;//临时记录
        MainMono Com;
        private GameData gameData;
        public void SetCom(MainMono com) { Com = com; }
        public void Init() { __Init(); }
        public void RemoveAtAll() { __RemoveAtAll(); }
        public SingleBoxHandle CreateBox(Vector3 pos, BoxType type) { return __CreateBox(pos, type); }
        public void CheckBox(SingleBoxHandle box, Transform tran) { __CheckBox(box, tran); }
        public void ChangeCurBoxType(BoxType type) { __ChangeCurBoxType(type); }
        public SingleBoxHandle GetCurBox() { return m_CurBox; }
        public void SetCurBox(SingleBoxHandle box) { m_CurBox = box; }
        public void BombFight(SingleBoxHandle bomb) { __BombFight(bomb); }
        public void OnResurgence() { __OnResurgence(); }
        public void SwitchCurBoxLight(bool bo) { if (m_CurBox != null) m_CurBox.SwitchLight(bo); }

        public void ReadBoxDataFromJson() { __ReadBoxDataFromJson(); }
        public void RemoveJson() { __RemoveJson(); }

        private void __Init()
        {
            gameData = GameDataManager.Instance.data;
            m_DicBox = new Dictionary<Transform, SingleBoxHandle>();
            m_listBox = new List<SingleBoxHandle>();
            // The tick stays registered until __RemoveAtAll unregisters it; calling Init twice
            // registers it twice.
            MainManager.Instance.RegisterOneSecond(__OneSecond);
        }



        private SingleBoxHandle __CreateBox(Vector3 pos, BoxType type)
        {
            // A null list means Init has not run or RemoveAtAll has cleared the field, so no box
            // is made and callers get null.
            if (m_listBox != null)
            {
                SingleBoxHandle box = new SingleBoxHandle();
                box.Init();
                box.CreateMySelf(pos, Vector3.zero, Com.m_tranBoxGroup);
                box.SetType(type);

                m_CurBox = box;
                m_listBox.Add(box);
                // Dictionary.Add throws on a duplicate key, so each box needs its own Transform.
                m_DicBox.Add(box.GetTrans(), box);

                // The lambda reads m_CurBox when it fires, so if another box was created within
                // 0.3 s, that newer box is the one recorded.
                ToolsManager.Instance.DelayCall(0.3f, () => {
                    m_CurAudioBox = m_CurBox;
                });
                return box;
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// box is the box whose collider fired and tran is what it touched. A matching number
        /// merges into box, a double box upgrades the other box, and a bomb explodes. If none of
        /// these happens, a one-time miss sound may play.
        /// </summary>
        private void __CheckBox(SingleBoxHandle box, Transform tran)
        {
            if (box != null && tran != null)
            {
                bool isSameType = false;

                // A Transform that is not registered, for example one already pruned, skips all
                // three cases and leaves only the miss-sound check.
                if (m_DicBox.ContainsKey(tran))
                {
                    SingleBoxHandle other = m_DicBox[tran];
                    if (other != null)
                    {
                        BoxType curType = box.GetType();
                        BoxType otherType = other.GetType();

                        // Only types whose numeric value is below 18 merge by equality; each merge
                        // also advances tasks 3, 4 and 5.
                        if ((int)curType < 18 && curType == otherType)
                        {
                            Singleton<HD_DataManager>.Instance.UpdateTask(3);
                            Singleton<HD_DataManager>.Instance.UpdateTask(4);
                            Singleton<HD_DataManager>.Instance.UpdateTask(5);
                            GameDataManager.Instance.__AddHD_Sld();

                            // The top value wraps back to num2 and shows PanelMax instead of
                            // stepping past the end of the enum.
                            if (curType >= BoxType.num262144)
                            {
                                curType = BoxType.num2;
                                UIManager.Instance.ShowPanel<PanelMax>();
                            }
                            else
                            {
                                // Steps to the next enum value; the surviving box keeps its
                                // physics body and only changes type.
                                curType++;
                            }
                            if (PlayerPrefs.GetString("ShakeSwitch") == "true")
                            {
                                lygame.LyGames.vibrate(90, -1);
                            }
                            ToolsManager.Instance.ShowEffect("baozha", box.GetPos());
                            // The touched box is destroyed and the colliding box stays on as the
                            // merged result.
                            other.RemoveAtAll();
                            box.SetType(curType);
                            __AudioHandle(curType);
                            // Pruning first takes the destroyed box out of both collections before
                            // __FindSameBox scans them.
                            __ClearNotActivity();
                            __CountScore(curType,box.GetPos());
                            __CountGetting(curType);
                            __FindSameBox(box);
                            isSameType = true;
                            //过关
                            int passVal = gameData.lv + 4;
                            if (passVal >= 17)
                            {
                                passVal = 17;
                            }
                            if ((int)curType >= passVal)
                            {
                                Debug.Log("过关");
                                __PassLv(box.GetTrans());
                            }
                        }
                        else if (curType == BoxType.numDouble)
                        {
                            ToolsManager.Instance.ShowEffect("shuangbei-baozha", other.GetPos() + new Vector3(0, 1, -1));
                            box.RemoveAtAll();
                            if (otherType >= BoxType.num262144)
                            {
                                otherType = BoxType.num2;
                                UIManager.Instance.ShowPanel<PanelMax>();
                            }
                            else
                            {
                                otherType++;
                            }
                            other.SetType(otherType);
                            __ClearNotActivity();
                            ToolsManager.Instance.PlayAudio(19);
                            __FindSameBox(other);
                            isSameType = true;
                        }
                        else if (curType == BoxType.numBomb)
                        {
                            __BombFight(box);
                            isSameType = true;
                        }
                    }
                }

                //no音效
                if (box.GetType() < BoxType.numDouble && box.GetIsFirstAudio() && !isSameType)
                {
                    box.SetIsFirstAudio(false);
                    ToolsManager.Instance.PlayAudio(20);
                }
            }
        }

        /// <summary>
        /// The level is raised and saved before the animation starts. Physics on the winning box is
        /// frozen so that only the tweens move it: shake, rise, Win1, fly forward, Win2, then
        /// __Pass after 2.2 s.
        /// </summary>
        private void __PassLv(Transform tran)
        {
            gameData.lv += 1;
            Com.isPlaying = false;
            GameDataManager.Instance.SaveByJson();
            tran.rotation = Quaternion.identity;
            tran.GetComponent<Rigidbody>().Sleep();
            tran.GetComponent<Collider>().enabled = false;
            tran.GetComponent<Rigidbody>().isKinematic = true;

            //popBox起跳
            tran.DOShakeScale(2f, 0.8f, 10, 90, true);
            tran.DOMove(new Vector3(0, 2, 7), 0.5f).OnComplete(() => {
                PoolManager.Pools["ObjPool"].Spawn("Win1").transform.position = tran.position;
                tran.DOMove(new Vector3(0, 0, 12.26f), 2f).SetEase(Ease.InCubic).OnComplete(() =>
                {
                    PoolManager.Pools["ObjPool"].Spawn("Win2").transform.position = tran.position;
                    ToolsManager.Instance.DelayCall(2.2f, __Pass);
                });
            });
        }

        /// <summary>
        /// Leaves the game, slides the plane off to x = -12 over 1 s, puts it back at the origin
        /// and enters the game again.
        /// </summary>
        private void __Pass()
        {
            MainManager.Instance.ExitGame();
            Com.plane.DOMove(new Vector3(-12, 0, 0), 1f).OnComplete(() =>
            {
                Com.plane.transform.position = Vector3.zero;
                MainManager.Instance.EnterGame();
            });
        }

        /// <summary>
        /// Nudges the merged box toward the first other active box of the same value: 50 times the
        /// horizontal offset plus a fixed upward force of 300, so it hops toward its likely next
        /// merge. Only the first match is used.
        /// </summary>
        private void __FindSameBox(SingleBoxHandle Cur)
        {
            if (m_listBox != null && m_listBox.Count > 0)
            {
                BoxType targetType = Cur.GetType();
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    if (m_listBox[i] != Cur && m_listBox[i].GetActivity() && m_listBox[i].GetType() == targetType)
                    {
                        Vector3 directionToAdd = (m_listBox[i].GetPos() - Cur.GetPos()) * 50;
                        directionToAdd.y = 300;
                        Cur.AddForce(directionToAdd);
                        break;
                    }
                }
            }
        }

        private void __CountGetting(BoxType curType)
        {
            if (curType >= BoxType.num512)//奖励功能
            {
                Random.Range(0f, 100f);
            }
        }

        /// <summary>
        /// Score is 2 to the power of the type value plus one; for a merged value of 3 that is 2^4
        /// = 16. It goes both to money and to the session score, and a new best score is saved at
        /// once.
        /// </summary>
        private void __CountScore(BoxType curType , Vector3 pos)
        {
            int score = (int)Mathf.Pow(2, ((int)curType + 1));
            DataManager.Instance.IncomeExpensesMoney(score);
            GameDataManager.Instance.score += score;
            if(GameDataManager.Instance.score > GameDataManager.Instance.data.bestScore)
            {
                GameDataManager.Instance.data.bestScore = GameDataManager.Instance.score;
                GameDataManager.Instance.SaveByJson();
            }
            ToolsManager.Instance.ShowTextEffect("Source", pos, Vector3.zero, 3, null,"+"+score);
        }

        /// <summary>
        /// Merge sounds are indexed by type value minus one, so type 4 plays clip 3.
        /// </summary>
        private void __AudioHandle(BoxType curType)
        {
            ToolsManager.Instance.PlayAudio((int)curType - 1);
        }

        /// <summary>
        /// Does nothing for an inactive bomb, so the second trigger, from contact or from the 0.7 s
        /// timer, is ignored. The position is read before removal because GetPos returns zero once
        /// the transform is cleared.
        /// </summary>
        private void __BombFight(SingleBoxHandle bomb)
        {
            if (bomb.GetActivity())
            {
                ToolsManager.Instance.PlayAudio(23);
                ToolsManager.Instance.ShowEffect("zhadanbaozha", bomb.GetPos());
                Vector3 posTemp = bomb.GetPos();
                bomb.RemoveAtAll();
                __CheckBomb(posTemp);
                __ClearNotActivity();
            }
        }

        /// <summary>
        /// Every active box within 2 units of the blast is scored at its own value and removed. The
        /// bomb itself is already inactive and is not counted.
        /// </summary>
        private void __CheckBomb(Vector3 pos)
        {
            if (m_listBox != null && m_listBox.Count > 0)
            {
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    // With a 2-unit radius, a box whose centre is 1.9 units from the blast is
                    // caught and one at 2.0 is not.
                    if (m_listBox[i].GetActivity() && m_listBox[i].GetTrans() != null && Vector3.Distance(pos, m_listBox[i].GetPos()) < 2f)
                    {
                        __CountScore(m_listBox[i].GetType(), m_listBox[i].GetPos());
                        m_listBox[i].RemoveAtAll();
                    }
                }
                __ClearNotActivity();
            }
        }

        /// <summary>
        /// Rebuilds new collections instead of removing entries during iteration, which keeps the
        /// list and the dictionary matched. Boxes that are inactive or have no Transform are
        /// dropped. If the fields were null, both become empty collections again.
        /// </summary>
        private void __ClearNotActivity()
        {
            Dictionary<Transform, SingleBoxHandle> dicTemp = new Dictionary<Transform, SingleBoxHandle>();
            List<SingleBoxHandle> listBoxTemp = new List<SingleBoxHandle>();
            if (m_listBox != null && m_listBox.Count > 0)
            {
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    if (m_listBox[i].GetActivity() && m_listBox[i].GetTrans() != null)
                    {
                        dicTemp.Add(m_listBox[i].GetTrans(), m_listBox[i]);
                        listBoxTemp.Add(m_listBox[i]);
                    }
                }
            }
            m_DicBox = dicTemp;
            m_listBox = listBoxTemp;
        }

        /// <summary>
        /// Boxes removed since the last second, such as a double box that shrank away, are pruned
        /// before the fail check, which would read them as resting at zero.
        /// </summary>
        private void __OneSecond()
        {
            __ClearNotActivity();
            __CheckBoxHandle();
            __SaveBoxData2Json();
        }

        /// <summary>
        /// Each box is first clamped into the play volume. Any launched box that then rests with z
        /// below 1.5 shows PanelFail, once per such box per tick.
        /// </summary>
        private void __CheckBoxHandle()
        {
            if (m_listBox != null && m_listBox.Count > 0)
            {
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    if (m_listBox[i] != null)
                    {
                        m_listBox[i].CheckBoxRange();
                        if (m_listBox[i].GetIsLaunch() && m_listBox[i].GetPos().z < 1.5)
                        {
                            UIManager.Instance.ShowPanel<PanelFail>();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a revive, launched boxes clamped to z below 3.5 are removed, so none is left under
        /// the 1.5 fail line for the next tick.
        /// </summary>
        private void __OnResurgence()
        {
            if (m_listBox != null && m_listBox.Count > 0)
            {
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    if (m_listBox[i] != null)
                    {
                        m_listBox[i].CheckBoxRange();
                        if (m_listBox[i].GetIsLaunch() && m_listBox[i].GetPos().z < 3.5)
                        {
                            m_listBox[i].RemoveAtAll();
                        }
                    }
                }
                __ClearNotActivity();
            }
        }


        private void __AddEvent()
        {

        }

        /// <summary>
        /// Changing the type can rebuild the box's object, so a Transform cached elsewhere may stop
        /// matching this box.
        /// </summary>
        private void __ChangeCurBoxType(BoxType type)
        {
            if (m_CurBox != null)
            {
                m_CurBox.SetType(type);
            }
        }

        /// <summary>
        /// Unregisters the tick first, so it does not run on null collections. Destroys every box
        /// and nulls all fields, so CreateBox returns null until the collections exist again.
        /// </summary>
        private void __RemoveAtAll()
        {
            MainManager.Instance.UnregisterOneSecond(__OneSecond);
            if (m_listBox != null && m_listBox.Count > 0)
            {
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    m_listBox[i].RemoveAtAll();
                }
            }
            m_DicBox = null;
            m_listBox = null;
            m_CurBox = null;
            m_CurAudioBox = null;
        }

        /// <summary>
        /// Clears the saved data object and writes it out, so the next ReadBoxDataFromJson falls
        /// back to an initial layout.
        /// </summary>
        private void __RemoveJson()
        {
            GameDataManager.Instance.data.RemoveAtAll();
            GameDataManager.Instance.SaveByJson();
        }

        /// <summary>
        /// The three saved lists are read in parallel by index, so ListRota and ListType must be at
        /// least as long as ListPos. Rotations are stored as x, y, z, w. With no saved positions,
        /// an initial layout is used instead.
        /// </summary>
        private void __ReadBoxDataFromJson()
        {
            GameData temp = GameDataManager.Instance.ReadJsonData();
            if (temp != null && temp.ListPos != null && temp.ListPos.Count > 0)
            {
                List<double[]> ListPos = temp.ListPos;
                List<double[]> ListRota = temp.ListRota;
                List<int> ListType = temp.ListType;
                for (int i = 0; i < ListPos.Count; i++)
                {
                    Vector3 pos = new Vector3((float)ListPos[i][0], (float)ListPos[i][1], (float)ListPos[i][2]);
                    Quaternion rota = new Quaternion((float)ListRota[i][0], (float)ListRota[i][1], (float)ListRota[i][2], (float)ListRota[i][3]);
                    __JsonCreateBox(pos, rota, (BoxType)ListType[i]);
                }
            }
            else
            {
                InitBoxData[] listInitBox = __GetInitList();
                for (int i = 0; i < listInitBox.Length; i++)
                {
                    __JsonCreateBox(listInitBox[i].pos, Quaternion.Euler(listInitBox[i].rota), listInitBox[i].type);
                }
            }
        }

        /// <summary>
        /// A PlayerPrefs counter runs 1, 2, 3, 4, 1 and so on, with an unset value of 0 treated as
        /// 1. For example, a stored 4 returns case 4 and stores 1 for the next call.
        /// </summary>
        private InitBoxData[] __GetInitList()
        {
            int boxInt = PlayerPrefs.GetInt("MyInitList");
            if (boxInt == 0)
            {
                boxInt = 1;
            }

            if (boxInt < 4)
            {
                PlayerPrefs.SetInt("MyInitList", boxInt + 1);
            }
            else
            {
                PlayerPrefs.SetInt("MyInitList", 1);
            }

            switch (boxInt)
            {
                case 1:
                    return CommonHandle.InitBoxList1;
                case 2:
                    return CommonHandle.InitBoxList1;
                case 3:
                    return CommonHandle.InitBoxList1;
                case 4:
                    return CommonHandle.InitBoxList1;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Restored boxes are free-moving with the animator off, and unlike CreateBox they do not
        /// become the current box.
        /// </summary>
        private void __JsonCreateBox(Vector3 pos, Quaternion rota, BoxType type)
        {
            if (m_listBox != null)
            {
                SingleBoxHandle box = new SingleBoxHandle();
                box.Init();
                box.CreateMySelf(pos, rota, Com.m_tranBoxGroup);
                box.SetType(type);
                box.SetState(boxState.Free);
                box.SetAnimEnable(false);
                m_listBox.Add(box);
                m_DicBox.Add(box.GetTrans(), box);
            }
        }

        /// <summary>
        /// Runs every tick after pruning. The current box is left out, and when the field is empty
        /// nothing is written, so the previous save stays on disk.
        /// </summary>
        private void __SaveBoxData2Json()
        {
            __ClearNotActivity();
            if (m_listBox != null && m_listBox.Count > 0)
            {
                GameData temp = GameDataManager.Instance.data;
                if (temp == null)
                {
                    return;
                }
                List<double[]> ListPos = new List<double[]>();
                List<double[]> ListRota = new List<double[]>();
                List<int> ListType = new List<int>();
                for (int i = 0; i < m_listBox.Count; i++)
                {
                    if (m_listBox[i].GetActivity() && m_listBox[i] != m_CurBox)
                    {
                        Vector3 pos = m_listBox[i].GetPos();
                        ListPos.Add(new double[] { pos.x, pos.y, pos.z });
                        Quaternion rota = m_listBox[i].GetRota();
                        ListRota.Add(new double[] { rota.x, rota.y, rota.z, rota.w });
                        ListType.Add((int)m_listBox[i].GetType());
                    }
                }
                temp.ListPos = ListPos;
                temp.ListRota = ListRota;
                temp.ListType = ListType;
                GameDataManager.Instance.SaveByJson();
            }
        }
    }

    /// <summary>
    /// Describes one box of an initial layout; rota holds Euler angles that are turned into a
    /// quaternion when the box is built.
    /// </summary>
    public class InitBoxData
    {
        public Vector3 pos;
        public Vector3 rota;
        public BoxType type;
        public InitBoxData(Vector3 pos1, Vector3 rota1, BoxType type1)
        {
            pos = pos1;
            rota = rota1;
            type = type1;
        }
    }

    /// <summary>
    /// Added to each box object by SingleBoxHandle; it passes contacts with objects tagged "Box" to
    /// MainManager.CheckBox together with its own box.
    /// </summary>
    public class MyBoxCollider : MonoBehaviour
    {
        private SingleBoxHandle m_box;

        public void SetBox(SingleBoxHandle box) { m_box = box; }
        private void OnCollisionEnter(Collision other)
        {
            if (other.gameObject.tag == "Box")
            {
                MainManager.Instance.CheckBox(m_box ,other.transform);
            }
        }

        private void OnCollisionExit(Collision other)
        {
            if (other.gameObject.tag == "Box")
            {

            }
        }
    }
}
