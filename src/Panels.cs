using lygame;
using UnityEngine.UI;

namespace proBrain2048
{
    /// <summary>
    /// The play screen: the envelope balance, the launches left before the next envelope, and the
    /// two props that turn the launcher box into a bomb or a double.
    /// </summary>
    public class PanelMain : BasePanel
    {
        public Text txtMoney;
        Text txtCount;
        int m_intCount = 10;

        public PanelMain() { ABpath("Panel/PanelMain"); }
        public void Minus(int n) { __Minus(n); }

        #region 基类方法
        protected override void _OnInit()
        {
            txtMoney = m_myTran.Find("bg/txtMoney").GetComponent<Text>();
            txtCount = m_myTran.Find("bg/txtCount").GetComponent<Text>();
            txtMoney.text = Singleton<HD_DataManager>.Instance.data.moneyQuan + "";
            __Minus(0);
        }

        protected override void _AddEvent()
        {
            m_myTran.Find("bg/btnBomb").GetComponent<Button>().onClick.AddListener(() => __BtnPropClick(BoxType.numBomb));
            m_myTran.Find("bg/btnDouble").GetComponent<Button>().onClick.AddListener(() => __BtnPropClick(BoxType.numDouble));
        }
        #endregion

        void __BtnPropClick(BoxType type)
        {
            ToolsManager.Instance.PlayAudio(-1);
            MainManager.Instance.ChangeCurBoxType(type);
        }

        /// <summary>
        /// At 0 the shared envelope opens and the count starts again from 10.
        /// </summary>
        private void __Minus(int n)
        {
            m_intCount -= n;
            if (m_intCount <= 0)
            {
                m_intCount = 10;
                UIManager.Instance.ShowPanel<PanelRedEnvelope>().ChooseHDType(1);
            }
            txtCount.text = "再发射" + m_intCount + "次得红包";
        }
    }

    /// <summary>
    /// Open while a launched box rests by the launcher: revive after a rewarded video, or restart.
    /// </summary>
    public class PanelFail : BasePanel
    {
        public PanelFail() { ABpath("Panel/PanelFail"); }

        protected override void _AddEvent()
        {
            m_myTran.Find("bg/btnRevive").GetComponent<Button>().onClick.AddListener(__BtnReviveClick);
            m_myTran.Find("bg/btnRestart").GetComponent<Button>().onClick.AddListener(__BtnRestartClick);
        }

        void __BtnReviveClick()
        {
            ToolsManager.Instance.PlayAudio(-1);
            LyAds.openAd(Singleton<Const>.Instance.AdList[2], null, (bool isReward) =>
            {
                MainManager.Instance.OnResurgence();
                UIManager.Instance.HidePanel<PanelFail>();
            });
        }

        void __BtnRestartClick()
        {
            ToolsManager.Instance.PlayAudio(-1);
            UIManager.Instance.HidePanel<PanelFail>();
            MainManager.Instance.ExitGame();
            MainManager.Instance.EnterGame();
        }
    }

    /// <summary>
    /// Shown when a top box, 17, is merged or doubled and wraps back to 2.
    /// </summary>
    public class PanelMax : BasePanel
    {
        public PanelMax() { ABpath("Panel/PanelMax"); }
        protected override void _AddEvent() { m_myTran.Find("bg/btnClose").GetComponent<Button>().onClick.AddListener(() => UIManager.Instance.HidePanel<PanelMax>()); }
    }

    public class PanelChouJiang : BasePanel
    {
        public PanelChouJiang() { ABpath("Panel/PanelChouJiang"); }
        protected override void _AddEvent() { m_myTran.Find("bg/btnClose").GetComponent<Button>().onClick.AddListener(() => UIManager.Instance.HidePanel<PanelChouJiang>()); }
    }
}
