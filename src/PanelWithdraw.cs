/*
 * Shows the withdraw panel. _OnInit shows the shared HD_JsonData balance together with that
 * balance divided by 10000. It also wires three amount buttons so that only the pressed one shows
 * its first child. The withdraw button only plays a sound and spawns a pooled tip. The WeChat flow
 * logs in through LyAccount and sends the parsed openId to WeChatSingleton's login; on code 0 it
 * requests a payout. A successful payout of type 2 or 3 sets a withdraw flag, resets txSld[0] and
 * saves.
 */
using lygame;
using System.Collections.Generic;
using PathologicalGames;
using WeChatNetwork;
using UnityEngine;
using UnityEngine.UI;

namespace proBrain2048
{
    public class PanelWithdraw : BasePanel
    {
        /// <summary>
        /// The three amount buttons in child order; __BtnTXs indexes them 0 to 2.
        /// </summary>
        private List<Button> btns = null;
        private HD_JsonData hD_JsonData;
        /// <summary>
        /// 微信登录id
        /// </summary>
        private int m_intMyOpenId;

        public PanelWithdraw()
        {
            ABpath("Panel/PanelWithdraw");
            Debug.Log("有到这************");
        }

        //以下写面板上的东西
        Button btnClose;
        Button btnTX;
        Transform Content;
        Transform btnAll;

        Text txtMoney;
        #region 基类方法
        protected override void _OnInit()
        {
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;
            btns = new List<Button>();
            btnClose = m_myTran.Find("bg/btnClose").GetComponent<Button>();
            Content = m_myTran.Find("bg/Scroll View/Viewport/Content");
            btnAll = m_myTran.Find("bg/imgDi/btns");
            btnTX = m_myTran.Find("bg/imgDi/btnTX").GetComponent<Button>();
            txtMoney = m_myTran.Find("bg/imgDi/txtMoney").GetComponent<Text>();
            // The amount is cut to whole hundredths. 123456 / 10000 = 12.3456; times 100 is
            // 1234.56, cast to 1234, times 0.01 gives 12.34.
            string moneyCN =((int)(Singleton<HD_DataManager>.Instance.data.moneyQuan /10000f*100)*0.01f).ToString("f2");
            txtMoney.text = hD_JsonData.moneyQuan + "红包币<color=#FEEE7E>（≈" + moneyCN + "元）</color>";
            // Reads the first three children of btnAll. btn is declared inside the loop, so each
            // listener captures its own button.
            for (int i = 0; i < 3; i++)
            {
                Button btn = btnAll.GetChild(i).GetComponent<Button>();
                btn.onClick.AddListener(delegate { __BtnTXs(btn); });
                btns.Add(btn);
            }
        }

        protected override void _AddEvent()
        {
            btnClose.onClick.AddListener(__BtnCloseClick);
            btnTX.onClick.AddListener(__BtnTXClick);
        }
        #endregion

        #region 按钮点击  
        /// <summary>
        /// 提现按钮点击
        /// </summary>
        void __BtnTXClick()
        {
            // Only plays the click sound and shows a pooled tip; no payout starts from this
            // button.
            ToolsManager.Instance.PlayAudio(-1);
            PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(9);
        }
        


        /// <summary>
        /// 提现钱按钮点击
        /// </summary>
        void __BtnTXs(Button btn)
        {
            // Shows the first child of the pressed button and hides it on the other two, so only
            // the pressed one keeps its mark.
            for (int i = 0; i < 3; i++)
            {
                btns[i].transform.GetChild(0).gameObject.SetActive(btn == btns[i]);
            }
        }

        /// <summary>
        /// 关闭按钮点击
        /// </summary>
        void __BtnCloseClick()
        {
            ToolsManager.Instance.PlayAudio(-1);
            UIManager.Instance.HidePanel<PanelWithdraw>();
        }
        #endregion
        protected override void _RemoveAtAll()
        {
        }

        #region 微信提现
        /// <summary>
        /// 登录
        /// </summary>
        private void __LoginWeChat(int type)
        {
            Debug.Log("开始跳转");
            
            // Without "wx" login support, a toast is shown and nothing else happens.
            if (LyAccount.isSupportLogin("wx"))
            {
                OnLoginSuccessListener loginSuccessListener = new OnLoginSuccessListener((LoginInfo data) =>
                {
                    // If openId is not an integer, int.TryParse leaves m_intMyOpenId at 0, and
                    // that 0 is what gets sent to the server.
                    int.TryParse(data.openId,out m_intMyOpenId);
                    __UsedOpenId2Server(m_intMyOpenId, type);
                   
                });
                OnLoginFailListener loginFailListener = new OnLoginFailListener((string data) =>
                {

                    LyGames.showToast("登录微信失败");
                    Debug.Log("登录微信失败:" + data);
                });
                LyAccount.login("wx", loginSuccessListener, loginFailListener);
            }
            else
            {
                LyGames.showToast("本机不支持登录微信");
            }
            
        }

        void __UsedOpenId2Server(int openId, int type) {
            WeChatSingleton.Instance.WeChatLogin(openId.ToString(), (WeChatStruct info) =>
            {

                if (info != null)
                {
                    Debug.Log("服务器登录返回：" + info.code + "  id: " + info.data.user_id + "  Msg:" + info.msg);
                    // A total_amount of 190 or more only shows a toast. The code check below still
                    // runs, so code 0 still goes on to the payout.
                    if (info.data.total_amount >= 190)
                    {
                        LyGames.showToast("提现超过总额");
                    }
                    if (info.code == 0)
                    {
                        __ServerTakeBonus(openId, type);
                    }
                    else
                    {
                        LyGames.showToast("错误码" + info.code);
                    }
                }
                else
                {
                    LyGames.showToast("登录返回无数据");
                }

            });
        }

        /// <summary>
        /// 实现提现
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="type"></param>
        void __ServerTakeBonus(int userId, int type)
        {
            // Every request asks for a fixed 30, whichever amount button is marked.
            int money = 30;
            Debug.Log("开始提现");
            WeChatSingleton.Instance.WeChatTakeBonus(userId, money, true, (WeChatStruct info) =>
            {
                Debug.Log("服务器登录返回：" + info.code + "  Msg:" + info.msg);
                if (info.code == 0)
                {
                    LyGames.showToast("提现成功");
                    // Type 2 also clears isCanLing3_Disan, which stops txSld[0] growing in
                    // PanelRedEnvelope's __TXSld. Once the type 2 and type 3 flags are both set,
                    // __TXSld resets txSld[0] to 0 on every later envelope.
                    if (type == 2)
                    {
                        hD_JsonData.isWithdraw3_2 = true;
                        hD_JsonData.isCanLing3_Disan = false;
                        hD_JsonData.txSld[0] = 0;
                        Singleton<HD_DataManager>.Instance.SaveByJson();
                    }
                    else if (type == 3)
                    {
                        hD_JsonData.txSld[0] = 0;
                        hD_JsonData.isWithdraw3_3 = true;
                        Singleton<HD_DataManager>.Instance.SaveByJson();
                    }
                }
                else
                {
                    LyGames.showToast("提现失败");
                }

            });
        }
        #endregion
    }
}
