/*
 * Shows a reward envelope panel. ChooseHDType picks a reward from the stored balance and the
 * envelope type. The open button credits that reward through __ActiveOpenedHD, either directly or
 * after a rewarded ad. _OnInit caches the panel's children and the shared HD_JsonData, then sizes
 * and opens an express ad; _RemoveAtAll closes that ad and loads it again. Crediting also advances
 * the chouJiangSld and txSld progress values and saves the data. ChooseHDType reads fields that
 * _OnInit sets, so _OnInit has to run first.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace proBrain2048
{
    public class PanelRedEnvelope : BasePanel
    {
        /// <summary>
        /// Shared save data from HD_DataManager. The balance, progress values and flags read and
        /// written by this panel all live here, and SaveByJson persists them.
        /// </summary>
        private HD_JsonData hD_JsonData;

        int openPanel = -1;

        public PanelRedEnvelope()
        {
            ABpath("Panel/PanelRedEnvelope");
            Debug.Log("有到这************");
        }

        //以下写面板上的东西
        GameObject hd_NoOpen;
        GameObject hd_Open;
        Button btnClose;
        Button btnTX;
        Button btn_TX;
        Button btnCJ;
        Button btnOpen;

        Text txtQuan;
        Text txtTX;
        Text txtSld_TX;
        Text txtSld_CJ;

        Image imgSld_TX;
        Image imgSld_CJ;
        /// <summary>
        /// The reward picked by ChooseHDType. __ActiveOpenedHD shows it and adds it to the stored
        /// balance.
        /// </summary>
        int moneyQuan;
        /// <summary>
        /// Set to true by __ActiveOpenedHD. The close and withdraw handlers use it to choose
        /// between the fly effect and the close counter.
        /// </summary>
        bool isOpenHD;
        /// <summary>
        /// The type passed to ChooseHDType. Type 0 is credited straight from the open button; every
        /// other type goes through a rewarded ad.
        /// </summary>
        int hd_type;

        /// <summary>
        /// Express-ad rectangle in thousandths of the screen, filled by __Calculation and passed to
        /// openExpressAd and loadExpressAd.
        /// </summary>
        int percentWidth;
        int percentHeight;
        int percentLeft;
        int percentTop;
        //0:新人 1：分享 2：视频 3：转盘
        public void ChooseHDType(int type = 1, int openPanelID = 0)
        {
            // Types 0 and 1 show the unopened view: type 0 with its second child, type 1 with its
            // first. Any other type never shows that view and is credited at the end of this call.
            openPanel = openPanelID;
            hd_type = type;
            if (type == 0)//新人礼包
            {
                hd_NoOpen.SetActive(true);
                hd_NoOpen.transform.GetChild(0).gameObject.SetActive(false);
                hd_NoOpen.transform.GetChild(1).gameObject.SetActive(true);
                hd_Open.SetActive(false);
                // The new-player gift is 660000 unless that would take the balance to 1000000 or
                // more, in which case it drops to 1; e.g. a balance of 300000 gets 660000, but
                // 340000 gets 1.
                if (hD_JsonData.moneyQuan + 660000 >= 1000000)
                {
                    moneyQuan = 1;
                }
                else
                {
                    moneyQuan = 660000;
                }
            }
            else if (type == 1)//分享双倍
            {
                hd_NoOpen.SetActive(true);
                hd_NoOpen.transform.GetChild(0).gameObject.SetActive(true);
                hd_NoOpen.transform.GetChild(1).gameObject.SetActive(false);
                hd_Open.SetActive(false);
                // The share reward shrinks as the balance nears 1000000. Up to 750000 it is 9000
                // to 10999, since the integer Random.Range excludes its upper bound. A balance of
                // 800000 gives 4000 to 5999, and anything above 970000 gives just 1.
                if (hD_JsonData.moneyQuan <= 750000)
                {
                    moneyQuan = Random.Range(9000, 11000);
                }
                else if (hD_JsonData.moneyQuan > 750000 && hD_JsonData.moneyQuan <= 820000)
                {
                    moneyQuan = Random.Range(4000, 6000);
                }
                else if (hD_JsonData.moneyQuan > 820000 && hD_JsonData.moneyQuan <= 870000)
                {
                    moneyQuan = Random.Range(2000, 4000);
                }
                else if (hD_JsonData.moneyQuan > 870000 && hD_JsonData.moneyQuan <= 920000)
                {
                    moneyQuan = Random.Range(500, 1500);
                }
                else if (hD_JsonData.moneyQuan > 920000 && hD_JsonData.moneyQuan <= 950000)
                {
                    moneyQuan = Random.Range(300, 800);
                }
                else if (hD_JsonData.moneyQuan > 950000 && hD_JsonData.moneyQuan <= 970000)
                {
                    moneyQuan = Random.Range(100, 200);
                }
                else
                {
                    moneyQuan = 1;
                }
            }
            else
            {
                // Same bands as the share type. Type 3 then multiplies the result by five, so a
                // balance of 900000 gives 500 to 1499 and then 2500 to 7495.
                if (hD_JsonData.moneyQuan <= 750000)
                {
                    moneyQuan = Random.Range(9000, 11000);
                }
                else if (hD_JsonData.moneyQuan > 750000 && hD_JsonData.moneyQuan <= 820000)
                {
                    moneyQuan = Random.Range(4000, 6000);
                }
                else if (hD_JsonData.moneyQuan > 820000 && hD_JsonData.moneyQuan <= 870000)
                {
                    moneyQuan = Random.Range(2000, 4000);
                }
                else if (hD_JsonData.moneyQuan > 870000 && hD_JsonData.moneyQuan <= 920000)
                {
                    moneyQuan = Random.Range(500, 1500);
                }
                else if (hD_JsonData.moneyQuan > 920000 && hD_JsonData.moneyQuan <= 950000)
                {
                    moneyQuan = Random.Range(300, 800);
                }
                else if (hD_JsonData.moneyQuan > 950000 && hD_JsonData.moneyQuan <= 970000)
                {
                    moneyQuan = Random.Range(100, 200);
                }
                else
                {
                    moneyQuan = 1;
                }

                if (type == 3)
                {
                    moneyQuan = moneyQuan * 5;
                }

                // These types are credited and saved right away, before any button on the panel is
                // pressed.
                __ActiveOpenedHD();
            }
        }

        #region 基类方法
        protected override void _OnInit()
        {
            // Taken first because ChooseHDType, __ActiveOpenedHD and __TXSld all read and write
            // this object.
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;
            // Paths are relative to the panel root. If a child is missing, Find returns null and
            // the following gameObject or GetComponent access throws.
            hd_NoOpen = m_myTran.Find("bg/hd_NoOpen").gameObject;
            hd_Open = m_myTran.Find("bg/hd_Open").gameObject;

            btnClose = m_myTran.Find("bg/btnClose").GetComponent<Button>();
            txtQuan = m_myTran.Find("bg/hd_Open/txtQuan").GetComponent<Text>();
            txtTX = m_myTran.Find("bg/hd_Open/img1/txtTX").GetComponent<Text>();
            txtSld_TX = m_myTran.Find("bg/hd_Open/img1/txtSld_TX").GetComponent<Text>();
            txtSld_CJ = m_myTran.Find("bg/hd_Open/img2/txtSld_CJ").GetComponent<Text>();
            imgSld_TX = m_myTran.Find("bg/hd_Open/img1/imgSld_TX").GetComponent<Image>();
            imgSld_CJ = m_myTran.Find("bg/hd_Open/img2/imgSld_CJ").GetComponent<Image>();
            btnTX = m_myTran.Find("bg/hd_Open/img1/btnTX").GetComponent<Button>();
            btnCJ = m_myTran.Find("bg/hd_Open/img2/btnCJ").GetComponent<Button>();
            btn_TX = m_myTran.Find("bg/hd_Open/btn_TX").GetComponent<Button>();
            btnOpen = m_myTran.Find("bg/hd_NoOpen/btnOpen").GetComponent<Button>();

            // __Calculation must fill the percent fields before __OpenExpressAd passes them on. In
            // the other order the ad would open with the C# default of 0 for every value.
            __Calculation();
            __OpenExpressAd();
        }

        protected override void _AddEvent()
        {
            btnClose.onClick.AddListener(__BtnCloseClick);
            // Both withdraw buttons share one handler, so they behave the same.
            btnTX.onClick.AddListener(__BtnTXClick);
            btn_TX.onClick.AddListener(__BtnTXClick);
            btnOpen.onClick.AddListener(_OpenRedEnvelope);
            btnCJ.onClick.AddListener(__BtnCJClick);
            
        }
        #endregion
        #region 按钮点击  
        void __BtnCJClick()
        {
            // Nothing is credited or counted here, unlike the close and withdraw handlers.
            ToolsManager.Instance.PlayAudio(-1);
            UIManager.Instance.HidePanel<PanelRedEnvelope>();
            UIManager.Instance.ShowPanel<PanelChouJiang>(panelLevel.Normal);
           
        }
        /// <summary>
        /// 提现按钮点击
        /// </summary>
        void __BtnTXClick()
        {
            ToolsManager.Instance.PlayAudio(-1);
            UIManager.Instance.HidePanel<PanelRedEnvelope>();
            // Once the reward is credited, a pooled fly effect travels from the reward text to the
            // main panel's money text. ShowPanel<PanelMain> is called to get that text's position.
            if (isOpenHD)
            {
                HD_FlyCtrl hD_FlyCtrl = PoolManager.Pools["UIPool"].Spawn("HD_Fly").GetComponent<HD_FlyCtrl>();
                hD_FlyCtrl.Fly(txtQuan.transform.position, UIManager.Instance.ShowPanel<PanelMain>(panelLevel.Normal).txtMoney.transform.position);
            }
            else
            {
                // When the envelope is unopened, each press adds one to closeHDcount, and every
                // second press opens AdList[1]. So counts 1 and 3 open nothing, while 2 and 4 open
                // the ad.
                Singleton<HD_DataManager>.Instance.closeHDcount++;
                if (Singleton<HD_DataManager>.Instance.closeHDcount%2==0)//第一次不打开
                {
                    Debug.Log("打开关闭红包差评");
                    lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);
                }

            }
            // The withdraw panel opens in both cases, after the fly effect or the ad call.
            UIManager.Instance.ShowPanel<PanelWithdraw>(panelLevel.Normal);
        }

       
        /// <summary>
        /// 关闭按钮点击
        /// </summary>
        void __BtnCloseClick()
        {
            ToolsManager.Instance.PlayAudio(-1);

            UIManager.Instance.HidePanel<PanelRedEnvelope>();
            // Same logic as the withdraw handler, without opening the withdraw panel. closeHDcount
            // is shared, so closes and withdraw presses count toward the same every-second ad.
            if (isOpenHD)
            {
                HD_FlyCtrl hD_FlyCtrl = PoolManager.Pools["UIPool"].Spawn("HD_Fly").GetComponent<HD_FlyCtrl>();
                hD_FlyCtrl.Fly(txtQuan.transform.position, UIManager.Instance.ShowPanel<PanelMain>(panelLevel.Normal).txtMoney.transform.position);
            }
            else
            {
                Singleton<HD_DataManager>.Instance.closeHDcount++;
                if (Singleton<HD_DataManager>.Instance.closeHDcount % 2 == 0)//第一次不打开
                {
                    Debug.Log("打开关闭红包差评");
                    lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);
                }

            }
            
            
        }

        /// <summary>
        /// 开红包按钮点击
        /// </summary>
        void _OpenRedEnvelope()
        {
            ToolsManager.Instance.PlayAudio(-1);

            // The new-player gift is credited at once. Other types are credited only from the
            // ad-closed callback.
            if (hd_type == 0)
            {
                __ActiveOpenedHD();   
            }
            else
            {
                // If the ad fails to open, only a toast is shown, and the envelope stays in its
                // unopened view.
                lygame.OpenAdResultCallback openResultCallback = new lygame.OpenAdResultCallback((bool isSuccess) =>
                {
                    if (!isSuccess)
                    {
                        lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                    }
                });
                // Crediting happens when the ad closes, so the view switches to the opened state
                // only after the ad is gone.
                lygame.OnAdClosedCallback closedCallback = new lygame.OnAdClosedCallback((bool isReward) =>
                {

                    __ActiveOpenedHD();  
                });
                lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], openResultCallback, closedCallback);
            }
        }

        #region 激活红包
        /// <summary>
        /// 激活
        /// </summary>
        void __ActiveOpenedHD()
        {
            // Clearing isNewPlayerHD and saving at once marks the new-player gift as taken.
            if (hd_type == 0)
            {
                hD_JsonData.isNewPlayerHD = false;
                Singleton<HD_DataManager>.Instance.SaveByJson();
            }
            isOpenHD = true;
            // __TXSld advances chouJiangSld and txSld before the bars below display them.
            __TXSld();
            Singleton<HD_DataManager>.Instance.UpdateTask(6);
            Singleton<HD_DataManager>.Instance.UpdateTask(7);
            Singleton<HD_DataManager>.Instance.UpdateTask(8);
            // The reward text is set before moneyQuan is added to the balance. Both bars then use
            // the new balance and progress, and everything is saved once at the end.
            txtQuan.text = moneyQuan + "";
            hD_JsonData.moneyQuan += moneyQuan;
            // chouJiangSld is a fraction, so the fill takes it directly and the label multiplies
            // it by 100: 0.35 is shown as 35.00%.
            imgSld_CJ.fillAmount = (float)hD_JsonData.chouJiangSld;
            txtSld_CJ.text = (hD_JsonData.chouJiangSld * 100).ToString("f2") + "%";
            // The withdraw bar is the balance measured against 1000000. For 650000, dividing by
            // 10000 gives 65 (label 65.00%), and dividing again by 100 gives a fill of 0.65.
            imgSld_TX.fillAmount = hD_JsonData.moneyQuan / 10000f/100f;
            txtSld_TX.text = (hD_JsonData.moneyQuan / 10000f).ToString("f2") + "%";
            Singleton<HD_DataManager>.Instance.SaveByJson();
            // The views are swapped last, so the opened view appears with its texts already filled
            // in.
            hd_NoOpen.SetActive(false);
            hd_Open.SetActive(true);
        }
       
        #region 计算提现进度
        private void __TXSld()
        {
            // chouJiangSld grows by smaller steps as it rises: 0.05 up to 0.5, 0.03 up to 0.7, and
            // 0.02 beyond. For example, 0.48 becomes 0.53, then 0.56. No cap is applied here.
            if (hD_JsonData.chouJiangSld <= 0.5f)
            {
                hD_JsonData.chouJiangSld += 0.05f;
            }
            else if (hD_JsonData.chouJiangSld <= 0.7f)
            {
                hD_JsonData.chouJiangSld += 0.03f;
            }
            else
            {
                hD_JsonData.chouJiangSld += 0.02f;
            }

            // txSld[0] grows only while isCanLing3_Disan is set, and every band adds 8% to 11%.
            if (hD_JsonData.isCanLing3_Disan)
            {
                if (hD_JsonData.txSld[0] <= 0.65f)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else if (hD_JsonData.txSld[0] <= 0.75)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else if (hD_JsonData.txSld[0] <= 0.85f)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else if (hD_JsonData.txSld[0] <= 0.9)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else if (hD_JsonData.txSld[0] <= 0.95)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else if (hD_JsonData.txSld[0] <= 0.97f)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else if (hD_JsonData.txSld[0] <= 0.99f)
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
                else
                {
                    hD_JsonData.txSld[0] += Random.Range(8f, 11f) / 100f;
                }
            }

            // Once both withdraw flags are set, txSld[0] goes back to 0 on each call, whatever was
            // just added.
            if (hD_JsonData.isWithdraw3_2 && hD_JsonData.isWithdraw3_3)
            {
                hD_JsonData.txSld[0] = 0;
            }

            // Caps txSld[0] at 1. txSld[1] to txSld[5] are not capped in this method.
            if (hD_JsonData.txSld[0] > 1)
            {
                hD_JsonData.txSld[0] = 1;
            }
            // txSld[1] to txSld[5] each gain a random percentage that shrinks as the value rises.
            // txSld[1] at 0.6 gains 3.5% to 4%, at 0.8 gains 1% to 2%, and above 0.97 only 0.01%
            // to 0.02%.
            if (hD_JsonData.txSld[1] <= 0.65f)
            {
                hD_JsonData.txSld[1] += Random.Range(3.5f, 4f) / 100f;
            }
            else if (hD_JsonData.txSld[1] <= 0.75)
            {
                hD_JsonData.txSld[1] += Random.Range(2f, 3f) / 100f;
            }
            else if (hD_JsonData.txSld[1] <= 0.85f)
            {
                hD_JsonData.txSld[1] += Random.Range(1f, 2f) / 100f;
            }
            else if (hD_JsonData.txSld[1] <= 0.9)
            {
                hD_JsonData.txSld[1] += Random.Range(0.5f, 1f) / 100f;
            }
            else if (hD_JsonData.txSld[1] <= 0.95)
            {
                hD_JsonData.txSld[1] += Random.Range(0.5f, 0.8f) / 100f;
            }
            else if (hD_JsonData.txSld[1] <= 0.97f)
            {
                hD_JsonData.txSld[1] += Random.Range(0.1f, 0.2f) / 100f;
            }
            else if (hD_JsonData.txSld[1] <= 0.99f)
            {
                hD_JsonData.txSld[1] += Random.Range(0.01f, 0.02f) / 100f;
            }
            else
            {
                hD_JsonData.txSld[1] += Random.Range(0.01f, 0.02f) / 100f;
            }

            // txSld[2] gains 2% to 2.5% up to 0.65, and above 0.97 a fixed 0.001%.
            if (hD_JsonData.txSld[2] <= 0.65f)
            {
                hD_JsonData.txSld[2] += Random.Range(2f, 2.5f) / 100f;
            }
            else if (hD_JsonData.txSld[2] <= 0.75)
            {
                hD_JsonData.txSld[2] += Random.Range(0.8f, 1.5f) / 100f;
            }
            else if (hD_JsonData.txSld[2] <= 0.85f)
            {
                hD_JsonData.txSld[2] += Random.Range(0.5f, 1f) / 100f;
            }
            else if (hD_JsonData.txSld[2] <= 0.9)
            {
                hD_JsonData.txSld[2] += Random.Range(0.1f, 0.5f) / 100f;
            }
            else if (hD_JsonData.txSld[2] <= 0.95)
            {
                hD_JsonData.txSld[2] += Random.Range(0.1f, 0.3f) / 100f;
            }
            else if (hD_JsonData.txSld[2] <= 0.97f)
            {
                hD_JsonData.txSld[2] += Random.Range(0.05f, 0.1f) / 100f;
            }
            else if (hD_JsonData.txSld[2] <= 0.99f)
            {
                hD_JsonData.txSld[2] += 0.001f / 100f;
            }
            else
            {
                hD_JsonData.txSld[2] += 0.001f / 100f;
            }

            // Uses the same bands as txSld[2], but starts at 1% to 1.5%.
            if (hD_JsonData.txSld[3] <= 0.65f)
            {
                hD_JsonData.txSld[3] += Random.Range(1f, 1.5f) / 100f;
            }
            else if (hD_JsonData.txSld[3] <= 0.75)
            {
                hD_JsonData.txSld[3] += Random.Range(0.8f, 1.5f) / 100f;
            }
            else if (hD_JsonData.txSld[3] <= 0.85f)
            {
                hD_JsonData.txSld[3] += Random.Range(0.5f, 1f) / 100f;
            }
            else if (hD_JsonData.txSld[3] <= 0.9)
            {
                hD_JsonData.txSld[3] += Random.Range(0.1f, 0.5f) / 100f;
            }
            else if (hD_JsonData.txSld[3] <= 0.95)
            {
                hD_JsonData.txSld[3] += Random.Range(0.1f, 0.3f) / 100f;
            }
            else if (hD_JsonData.txSld[3] <= 0.97f)
            {
                hD_JsonData.txSld[3] += Random.Range(0.05f, 0.1f) / 100f;
            }
            else if (hD_JsonData.txSld[3] <= 0.99f)
            {
                hD_JsonData.txSld[3] += 0.001f / 100f;
            }
            else
            {
                hD_JsonData.txSld[3] += 0.001f / 100f;
            }

            // Gains 0.5% to 1% for every value up to 0.85, then follows the same tail as txSld[2].
            if (hD_JsonData.txSld[4] <= 0.65f)
            {
                hD_JsonData.txSld[4] += Random.Range(0.5f, 1f) / 100f;
            }
            else if (hD_JsonData.txSld[4] <= 0.75)
            {
                hD_JsonData.txSld[4] += Random.Range(0.5f, 1f) / 100f;
            }
            else if (hD_JsonData.txSld[4] <= 0.85f)
            {
                hD_JsonData.txSld[4] += Random.Range(0.5f, 1f) / 100f;
            }
            else if (hD_JsonData.txSld[4] <= 0.9)
            {
                hD_JsonData.txSld[4] += Random.Range(0.1f, 0.5f) / 100f;
            }
            else if (hD_JsonData.txSld[4] <= 0.95)
            {
                hD_JsonData.txSld[4] += Random.Range(0.1f, 0.3f) / 100f;
            }
            else if (hD_JsonData.txSld[4] <= 0.97f)
            {
                hD_JsonData.txSld[4] += Random.Range(0.05f, 0.1f) / 100f;
            }
            else if (hD_JsonData.txSld[4] <= 0.99f)
            {
                hD_JsonData.txSld[4] += .001f / 100f;
            }
            else
            {
                hD_JsonData.txSld[4] += 0.001f / 100f;
            }

            // The slowest schedule: 0.3% to 0.8% up to 0.65, then 0.1% to 0.5% up to 0.9.
            if (hD_JsonData.txSld[5] <= 0.65f)
            {
                hD_JsonData.txSld[5] += Random.Range(0.3f, 0.8f) / 100f;
            }
            else if (hD_JsonData.txSld[5] <= 0.75)
            {
                hD_JsonData.txSld[5] += Random.Range(0.1f, 0.5f) / 100f;
            }
            else if (hD_JsonData.txSld[5] <= 0.85f)
            {
                hD_JsonData.txSld[5] += Random.Range(0.1f, 0.5f) / 100f;
            }
            else if (hD_JsonData.txSld[5] <= 0.9)
            {
                hD_JsonData.txSld[5] += Random.Range(0.1f, 0.5f) / 100f;
            }
            else if (hD_JsonData.txSld[5] <= 0.95)
            {
                hD_JsonData.txSld[5] += Random.Range(0.1f, 0.3f) / 100f;
            }
            else if (hD_JsonData.txSld[5] <= 0.97f)
            {
                hD_JsonData.txSld[5] += Random.Range(0.05f, 0.1f) / 100f;
            }
            else if (hD_JsonData.txSld[5] <= 0.99f)
            {
                hD_JsonData.txSld[5] += 0.001f / 100f;
            }
            else
            {
                hD_JsonData.txSld[5] += 0.001f / 100f;
            }
        }
        #endregion

        #endregion

       
        #endregion
        protected override void _RemoveAtAll()
        {
            // Closes the express ad through __CloseExpressAd, which also loads it again.
            __CloseExpressAd();
        }

        #region 广告相关
        private void __Calculation()
        {
            // The AdPage size is scaled to pixels by Screen.width/1080 and Screen.height/2248
            // separately. A width of 900 on a 720-pixel-wide screen gives 600 px.
            RectTransform rect = m_myTran.Find("AdPage").GetComponent<RectTransform>();

            Vector2 screenSize = new Vector2(Screen.width, Screen.height);

            //广告区域(px)
            float adWidth = rect.sizeDelta.x * (Screen.width / 1080f);
            float adHeight = rect.sizeDelta.y * (Screen.height / 2248f);
            //计算出左上角(px)
            float left = (screenSize.x - adWidth) / 2 + 62f;
            // The top edge: half the screen height minus 16 px.
            float top = screenSize.y / 2 - 16f;
            //按百分比设置

            //区分华为
            if ((float)Screen.height / Screen.width < 1.77f)
            {
                // Values are per mille, and this branch scales the width by 0.9, e.g. an ad half
                // the screen wide gives 450 (500 on the other branch).
                percentWidth = (int)(adWidth / Screen.width * 0.9f * 1000);
                // Screens with a height/width ratio under 1.77 take this branch: 1280 by 800 (1.6)
                // does, 1920 by 1080 (about 1.778) does not. Left and top here come from the
                // values above, which add 62 px and subtract 16 px.
                percentHeight = (int)(adHeight / Screen.height * 1000);
                percentLeft = (int)(left / Screen.width * 1000);
                percentTop = (int)(top / Screen.height * 1000);
            }
            else
            {
                // Here width is not scaled, left is the centred ad's edge, and top sits 106 px
                // below the middle. On 2248 by 1080 with a 900 px ad, left = 90/1080*1000 = 83 and
                // top = 1230/2248*1000 = 547.
                percentWidth = (int)(adWidth / Screen.width * 1000);
                percentHeight = (int)(adHeight / Screen.height * 1000);
                percentLeft = (int)((screenSize.x - adWidth) / 2 / Screen.width * 1000);
                percentTop = (int)((screenSize.y / 2 + 106) / Screen.height * 1000);
            }
            
        }
        private void __OpenExpressAd()
        {
            // Opens the ad named "express" at the rectangle from __Calculation. The result is only
            // logged, and the closed callback does nothing.
            lygame.OpenAdResultCallback openCallback = new lygame.OpenAdResultCallback((bool isSuccess) =>
            {
                if (!isSuccess)
                {
                    Debug.Log("加载广告失败");
                }
                else
                {
                    Debug.Log("加载广告成功");
                }
            });
            lygame.OnAdClosedCallback closedCallback = new lygame.OnAdClosedCallback((bool isReward) =>
            {

            });
            lygame.LyAds.openExpressAd("express", percentWidth, percentHeight, percentLeft, percentTop, openCallback, closedCallback);
        }

        private void __LoadExpressAd()
        {
             
            // Passes the same width and height but no position; only openExpressAd places the ad.
            lygame.LyAds.loadExpressAd("express", percentWidth, percentHeight);
        }

        private void __CloseExpressAd()
        {
            // Closes the ad, then loads it again at the stored size.
            lygame.LyAds.closeAd("express");
            Debug.Log("关闭广告后直接再加载广告");
            __LoadExpressAd();
        }
        #endregion

    }
}
