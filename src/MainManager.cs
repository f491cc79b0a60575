using UnityEngine;

namespace proBrain2048
{
    /// <summary>
    /// Owns the board's BoxHandle: enters and leaves the game, calls the one-second actions, and
    /// holds, aims and launches the launcher box.
    /// </summary>
    public class MainManager : Singleton<MainManager>
    {
        private MainMono m_com;
        private BoxHandle m_boxHandle;
        private System.Action m_actOneSecond;

        public void Init(MainMono com) { __Init(com); }
        public void EnterGame() { __EnterGame(); }
        public void ExitGame() { __ExitGame(); }
        public void RegisterOneSecond(System.Action act) { m_actOneSecond += act; }
        public void UnregisterOneSecond(System.Action act) { m_actOneSecond -= act; }
        public void OneSecond() { m_actOneSecond?.Invoke(); }
        public void CheckBox(SingleBoxHandle box, Transform tran) { m_boxHandle.CheckBox(box, tran); }
        public void BombFight(SingleBoxHandle bomb) { m_boxHandle.BombFight(bomb); }
        public void OnResurgence() { m_boxHandle.OnResurgence(); }
        public void ChangeCurBoxType(BoxType type) { m_boxHandle.ChangeCurBoxType(type); __HoldCurBox(); }
        public void MoveCurBox(float screenX) { __MoveCurBox(screenX); }
        public void LaunchCurBox() { __LaunchCurBox(); }

        #region 游戏流程
        private void __Init(MainMono com)
        {
            m_com = com;
            m_boxHandle = new BoxHandle();
            m_boxHandle.SetCom(com);
            UIManager.Instance.ShowPanel<PanelMain>();
            __EnterGame();
            if (Singleton<HD_DataManager>.Instance.data.isNewPlayerHD)
            {
                UIManager.Instance.ShowPanel<PanelRedEnvelope>().ChooseHDType(0);
            }
        }

        private void __EnterGame()
        {
            GameDataManager.Instance.score = 0;
            m_boxHandle.Init();
            m_boxHandle.ReadBoxDataFromJson();
            __CreateCurBox();
            m_com.isPlaying = true;
        }

        /// <summary>
        /// Clears the board and its saved layout, so the next EnterGame lays the starting layout.
        /// </summary>
        private void __ExitGame()
        {
            m_com.isPlaying = false;
            m_boxHandle.RemoveAtAll();
            m_boxHandle.RemoveJson();
        }
        #endregion

        #region 发射盒子
        /// <summary>
        /// A random low box, 2 to 16, at the launcher.
        /// </summary>
        private void __CreateCurBox()
        {
            m_boxHandle.CreateBox(new Vector3(0, 0.5f, 0), (BoxType)Random.Range(0, 4));
            __HoldCurBox();
        }

        /// <summary>
        /// Held still with collision off and its light on while it is aimed. A changed type rebuilds
        /// the model loose, so it is held again.
        /// </summary>
        private void __HoldCurBox()
        {
            SingleBoxHandle box = m_boxHandle.GetCurBox();
            if (box != null)
            {
                box.SwitchFree(true);
                m_boxHandle.SwitchCurBoxLight(true);
            }
        }

        /// <summary>
        /// The finger's screen x maps across the lane, -1.7 at the left edge to 1.7 at the right.
        /// </summary>
        private void __MoveCurBox(float screenX)
        {
            SingleBoxHandle box = m_boxHandle.GetCurBox();
            if (box != null)
            {
                Vector3 pos = box.GetPos();
                box.SetPos(new Vector3(Mathf.Clamp((screenX / Screen.width - 0.5f) * 3.4f, -1.7f, 1.7f), pos.y, pos.z));
            }
        }

        /// <summary>
        /// The next launcher box comes half a second later, unless the game has been left or entered
        /// again meanwhile.
        /// </summary>
        private void __LaunchCurBox()
        {
            SingleBoxHandle box = m_boxHandle.GetCurBox();
            if (box == null)
            {
                return;
            }
            box.SwitchFree(false);
            box.Launch();
            m_boxHandle.SetCurBox(null);
            ToolsManager.Instance.DelayCall(0.5f, () =>
            {
                if (m_com.isPlaying && m_boxHandle.GetCurBox() == null)
                {
                    __CreateCurBox();
                }
            });
        }
        #endregion
    }
}
