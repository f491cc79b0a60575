/*
 * Wraps one box object: it loads the prefab, caches its components, swaps model or texture by
 * type, sets physics constraints, runs launch timers and destroys the box. Init marks the box
 * active and RemoveAtAll marks it inactive, which is the flag BoxHandle uses to prune. The
 * expected order is Init, then CreateMySelf, then SetType. A type change between a number and a
 * special box destroys and reloads the object, so every cached component and the Transform change.
 */
using DG.Tweening;
using UnityEngine;
using WhatLib;
namespace proBrain2048
{
    public class SingleBoxHandle
    {
        private MainMono Com;
        private GameObject m_go;
        private Transform m_tran;
        private Rigidbody m_rigi;
        private boxState m_state;
        private BoxType m_Type;
        private MyBoxCollider m_boxCollider;
        private Material m_mat;
        private Animator m_anim;
        private Collider m_Col;
        /// <summary>
        /// True from Init until RemoveAtAll; BoxHandle treats false as removed.
        /// </summary>
        private bool m_isActivity;
        private bool m_isFirstAudio;
        /// <summary>
        /// Set 0.3 s after launch; until then BoxHandle's fail and revive checks ignore the box.
        /// </summary>
        private bool m_isLaunch;
        /// <summary>
        /// Cleared on launch, so SwitchLight cannot turn the light back on for a flying box. Any
        /// model reload sets it to true again.
        /// </summary>
        private bool m_isCanLight;
        private Transform m_objGuan;
        public void SetCom(MainMono com) { Com = com; }
        public void Init() { __Init(); }
        public void RemoveAtAll() { __RemoveAtAll(); }
        public Vector3 GetPos() { return __GetPos(); }
        public Quaternion GetRota() { return __GetRota(); }
        public void SetPos(Vector3 v3) { __SetPos(v3); }
        public void CreateMySelf(Vector3 pos, Vector3 rota, Transform tran) { __CreateMySelf(pos, rota, tran); }
        public void CreateMySelf(Vector3 pos, Quaternion rota, Transform tran) { __CreateMySelf(pos, rota, tran); }
        public void Launch() { __Launch(); }
        public boxState GetState() { return m_state; }
        public void SetState(boxState state) { __SetState(state); }
        public void SetAnimEnable(bool bo) { __SetAnimEnable(bo); }
        public Transform GetTrans() { return m_tran; }
        public BoxType GetType() { return m_Type; }
        public void SetType(BoxType type) { __SetType(type); }
        public void AddForce(Vector3 force) { __AddForce(force); }
        public void SwitchFree(bool bo) { __SwitchFree(bo); }
        public void CheckBoxRange() { __CheckBoxRange(); }
        public bool GetActivity() { return m_isActivity; }
        public bool GetIsLaunch() { return m_isLaunch; }
        public bool GetIsFirstAudio() { return m_isFirstAudio; }
        public void SetIsFirstAudio(bool bo) { m_isFirstAudio = bo; }

        public void SwitchLight(bool bo) { __SwitchLight(bo); }

        private void __Init()
        {
            m_isActivity = true;
        }

        private void __CreateMySelf(Vector3 pos, Vector3 rota, Transform parent)
        {
            __CreateMySelf("Box/box", pos, Quaternion.Euler(rota), parent);
        }

        private void __CreateMySelf(Vector3 pos, Quaternion rota, Transform parent)
        {
            __CreateMySelf("Box/box", pos, rota, parent);
        }

        /// <summary>
        /// The shared builder for first creation and model swaps. It attaches a new MyBoxCollider
        /// pointing back to this handle and starts with a dynamic body, the collider enabled and
        /// the light child hidden.
        /// </summary>
        private void __CreateMySelf(string str, Vector3 pos, Quaternion rota, Transform parent)
        {
            m_go = ToolsManager.Instance.ResourcesLoad(str, pos, rota, parent);
            m_tran = m_go.transform;
            m_rigi = m_tran.GetComponent<Rigidbody>();
            m_boxCollider = m_go.AddComponent<MyBoxCollider>();
            m_boxCollider.SetBox(this);
            // Accessing .material creates a per-instance copy, so changing the number texture
            // affects only this box. The copy is destroyed with the box's object.
            m_mat = m_go.GetComponent<MeshRenderer>().material;
            m_anim = m_tran.GetComponent<Animator>();
            m_Col = m_tran.GetComponent<Collider>();
            m_rigi.isKinematic = false;
            m_Col.enabled = true;
            m_objGuan = m_tran.Find("Guan");
            if (m_objGuan)
            {
                m_objGuan.gameObject.SetActive(false);
            }
            m_isCanLight = true;
        }

        /// <summary>
        /// Returns zero once the transform is gone, so callers must read the position before
        /// removal.
        /// </summary>
        private Vector3 __GetPos()
        {
            if (m_tran)
            {
                return m_tran.position;
            }
            else
            {
                return Vector3.zero;
            }
        }

        private Quaternion __GetRota()
        {
            if (m_tran)
            {
                return m_tran.rotation;
            }
            else
            {
                return default(Quaternion);
            }
        }
        private void __SwitchLight(bool bo)
        {

            if (m_objGuan != null)
            {
                m_objGuan.gameObject.SetActive(bo && m_isCanLight);
            }
        }
        /// <summary>
        /// true: animator on, collider off, body fully frozen. false: scale reset to 1, collider
        /// on, body free; a double box keeps its rotation frozen. An inactive box or one without a
        /// body is left unchanged.
        /// </summary>
        private void __SwitchFree(bool bo)
        {
            if (!m_isActivity || m_rigi == null)
            {
                return;
            }
            if (m_anim != null)
            {
                m_anim.enabled = bo;
            }
            if (!bo)
            {
                if (m_tran)
                {
                    m_tran.localScale = Vector3.one;
                }
            }
            if (m_Col != null)
            {
                m_Col.enabled = !bo;
            }

            if (!bo)
            {
                m_rigi.constraints = RigidbodyConstraints.None;
                if (m_Type == BoxType.numDouble)
                {
                    m_rigi.constraints = RigidbodyConstraints.FreezeRotation;
                }
            }
            else
            {
                m_rigi.constraints = RigidbodyConstraints.FreezeAll;
            }
        }

        private void __SetPos(Vector3 v3)
        {
            if (m_tran != null)
            {
                m_tran.position = v3;
            }
        }

        /// <summary>
        /// Destroys both the object and its material copy and sets the box inactive; the BoxHandle
        /// collections still hold it until the next prune.
        /// </summary>
        private void __RemoveAtAll()
        {
            ToolsManager.Instance.DestroyObj(m_go);
            Object.Destroy(m_mat);
            Com = null;
            m_go = null;
            m_tran = null;
            m_rigi = null;
            m_boxCollider = null;
            m_mat = null;
            m_anim = null;
            m_isActivity = false;
        }

        /// <summary>
        /// Pushes the box along +z with a force of 1000, hides the light and opens a 0.7 s window
        /// for the miss sound. It also starts the timers for the launch flag and for the double or
        /// bomb behaviour.
        /// </summary>
        private void __Launch()
        {
            if (m_rigi != null && m_tran != null)
            {
                if (m_objGuan)
                {
                    m_objGuan.gameObject.SetActive(false);
                }
                m_rigi.AddForce(new Vector3(0, 0, 1000));
                ToolsManager.Instance.PlayAudio(18);
                __CountTuoWei();
                m_isCanLight = false;
                m_isFirstAudio = true;
                ToolsManager.Instance.DelayCall(0.3f, () =>
                {
                    m_isLaunch = true;
                });
                ToolsManager.Instance.DelayCall(0.7f, () =>
                {
                    m_isFirstAudio = false;
                });

                if (m_Type == BoxType.numDouble)
                {
                    ToolsManager.Instance.DelayCall(0.7f, () =>
                    {
                        // Shrinks to nothing over 0.5 s, then removes itself.
                        m_tran.DOScale(Vector3.zero, 0.5f).OnComplete(() => {
                            __RemoveAtAll();
                        });
                    });
                }
                else if (m_Type == BoxType.numBomb)
                {
                    // A bomb explodes 0.7 s after launch whether or not it has touched anything.
                    // If it already exploded, BombFight returns at once because the box is
                    // inactive.
                    ToolsManager.Instance.DelayCall(0.7f, () =>
                    {
                        MainManager.Instance.BombFight(this);
                    });
                }
                UIManager.Instance.Minus(1);
            }
        }

        private void __CountTuoWei()
        {
            // The trail effect is parented to the box and set to local zero so it follows the box.
            string effectStr = m_Type == BoxType.numDouble ? "shuangbei-tuowei" : "tuowei";
            ToolsManager.Instance.ShowEffect(effectStr, m_tran.position, Vector3.zero, 0.5f, m_tran).transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Static locks rotation and z movement and Free clears all constraints; any other state
        /// changes nothing.
        /// </summary>
        private void __SetState(boxState state)
        {
            if (state == boxState.Static)
            {
                if (m_rigi != null)
                {
                    m_rigi.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
                }
            }
            else if (state == boxState.Free)
            {
                if (m_rigi != null)
                {
                    m_rigi.constraints = RigidbodyConstraints.None;
                }
            }
        }

        private void __SetAnimEnable(bool bo)
        {
            if (m_anim != null)
            {
                m_anim.enabled = bo;
            }
        }

        /// <summary>
        /// The model switch compares against the old type, so m_Type must be updated after it.
        /// </summary>
        private void __SetType(BoxType type)
        {
            __SwitchModel(m_Type, type);
            m_Type = type;
        }

        /// <summary>
        /// Number to number only swaps the texture; for example type 5 loads "Num/5". A target of
        /// double or bomb reloads the heart or bomb prefab at the same pose and parent. A special
        /// box becoming a number reloads the plain box. With no transform, nothing changes.
        /// </summary>
        private void __SwitchModel(BoxType cur, BoxType target)
        {
            if (m_tran == null)
            {
                return;
            }
            if (cur < BoxType.numDouble && target < BoxType.numDouble)
            {
                m_mat.SetTexture("_MainTex", ToolsManager.Instance.ResourcesLoadTexture("Num/" + (int)target));
            }
            else if (target >= BoxType.numDouble)
            {
                Vector3 pos = m_tran.position;
                Quaternion rota = m_tran.rotation;
                Transform tran = m_tran.parent;
                ToolsManager.Instance.DestroyObj(m_go);
                Object.Destroy(m_mat);
                if (target == BoxType.numDouble)
                {
                    __CreateMySelf("Box/heart", pos, rota, tran);
                }
                else if (target == BoxType.numBomb)
                {
                    __CreateMySelf("Box/bomb", pos, rota, tran);
                }
            }
            else if (cur >= BoxType.numDouble)
            {
                if (target < BoxType.numDouble)
                {
                    ToolsManager.Instance.DestroyObj(m_go);
                    Object.Destroy(m_mat);
                    Vector3 pos = m_tran.position;
                    Quaternion rota = m_tran.rotation;
                    Transform tran = m_tran.parent;
                    __CreateMySelf("Box/box", pos, rota, tran);
                }
            }
        }

        /// <summary>
        /// Velocity is cleared first so the hop does not add to the box's current motion.
        /// </summary>
        private void __AddForce(Vector3 force)
        {
            if (m_rigi != null)
            {
                m_rigi.velocity = Vector3.zero;
                m_rigi.AddForce(force);
            }
        }

        /// <summary>
        /// Limits x to ±1.7, y to 0–5 and z to 0–15; for example (2.3, -0.4, 8) becomes (1.7, 0,
        /// 8).
        /// </summary>
        private void __CheckBoxRange()
        {
            if (m_tran != null)
            {
                Vector3 pos = m_tran.position;
                m_tran.position = new Vector3(Mathf.Clamp(pos.x, -1.7f, 1.7f), Mathf.Clamp(pos.y, 0f, 5f), Mathf.Clamp(pos.z, 0f, 15f));
            }
        }
    }
}
