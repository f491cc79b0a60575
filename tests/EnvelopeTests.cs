using System.Text.RegularExpressions;
using proBrain2048;
using UnityEngine;
using Xunit;

public class EnvelopeTests
{
    /// <summary>
    /// The live in-memory data, so these reads see changes before anything is saved.
    /// </summary>
    static HD_JsonData Data => Singleton<HD_DataManager>.Instance.data;

    /// <summary>Opens an envelope of the type as the game does, the shared one by its video, and returns what it paid.</summary>
    static int Open(int type)
    {
        int before = Data.moneyQuan;
        UIManager.Instance.ShowPanel<PanelRedEnvelope>().ChooseHDType(type);
        // Types 0 and 1 show an unopened envelope and pay only when it is clicked. Types 2 and 3
        // must already have paid from ChooseHDType, so no click is sent for them.
        if (type < 2) Play.Do("click bg/hd_NoOpen/btnOpen");
        return Data.moneyQuan - before;
    }

    [Fact]
    public void TheAmountFollowsTheType()
    {
        Play.Start();
        Play.Do("click bg/hd_NoOpen/btnOpen");
        // The new-player envelope pays without a video.
        Assert.DoesNotContain("rewardVideo", Play.Output.ToString());
        Assert.Contains("bg/hd_Open/txtQuan=\"660000\"", Host.Show());
        Assert.InRange(Open(1), 9000, 10999);
        Assert.InRange(Open(2), 9000, 10999);
        // Type three pays five times the one-envelope range: 5 × 9000 = 45000 and 5 × 10999 =
        // 54995.
        Assert.InRange(Open(3), 45000, 54995);
    }

    [Fact]
    public void AFullBarOpensAnEnvelopeThatPaysAfterTheVideoAndSavesTheProgress()
    {
        Play.Start("{\"hdSld\":0.9}", "{\"isNewPlayerHD\":false}");
        // One merge adds 0.1 to hdSld, so the bar goes from 0.9 to 1, opens an envelope and is
        // reset to 0.
        Play.Do("hit 0 2");
        Assert.Equal(0, GameDataManager.Instance.ReadJsonData().hdSld);
        Assert.Contains("panel PanelRedEnvelope: [bg/hd_NoOpen/btnOpen]", Host.Show());
        Play.Do("click bg/hd_NoOpen/btnOpen");
        Assert.Contains("[ad] open rewardVideo", Play.Output.ToString());
        // A second manager built fresh, so the values checked are the ones it loads rather than
        // the live singleton's.
        HD_JsonData saved = new HD_DataManager().data;
        Assert.InRange(saved.moneyQuan, 9000, 10999);
        Assert.Equal(0.05, saved.chouJiangSld, 6);
        Assert.InRange(saved.txSld[0], 0.08, 0.11);
        Assert.InRange(saved.txSld[1], 0.035, 0.04);
        Assert.Equal(new[] { 1, 1, 1 }, saved.taskCount[6..9]);
        string show = Host.Show();
        Assert.Contains($"bg/hd_Open/txtQuan=\"{saved.moneyQuan}\"", show);
        // The percent is the balance divided by 10000 to two places; for example, 9876 shows
        // "0.99%".
        Assert.Contains($"txtSld_TX=\"{saved.moneyQuan / 10000f:f2}%\"", show);
        Assert.Contains("txtSld_CJ=\"5.00%\"", show);
    }

    [Fact]
    public void ClosingAnOpenedEnvelopeFliesTheCoinToTheBalance()
    {
        Play.Start(hd: "{\"isNewPlayerHD\":false}");
        int paid = Open(2);
        Play.Do("click bg/btnClose");
        Assert.Contains("UIPool HD_Fly", Host.Show());
        Assert.Contains("bg/txtMoney=\"0\"", Host.Show());
        // The wait lets the fly effect finish before the balance label is read again.
        Play.Do("wait 0.6");
        Assert.DoesNotContain("PanelRedEnvelope", Host.Show());
        Assert.DoesNotContain("HD_Fly", Host.Show());
        Assert.Contains($"bg/txtMoney=\"{paid}\"", Host.Show());
    }

    [Fact]
    public void TheWithdrawButtonOpensPanelWithdraw()
    {
        Play.Start(hd: "{\"isNewPlayerHD\":false}");
        Open(2);
        Play.Do("click bg/hd_Open/img1/btnTX");
        string show = Host.Show();
        Assert.DoesNotContain("PanelRedEnvelope", show);
        Assert.Contains("panel PanelWithdraw:", show);
        Assert.Contains("UIPool HD_Fly", show);
    }

    [Fact]
    public void TheDrawButtonOpensPanelChouJiang()
    {
        Play.Start(hd: "{\"isNewPlayerHD\":false}");
        Open(2);
        Play.Do("click bg/hd_Open/img2/btnCJ");
        Assert.DoesNotContain("PanelRedEnvelope", Host.Show());
        Assert.Contains("panel PanelChouJiang: [bg/btnClose]", Host.Show());
        Play.Do("click bg/btnClose");
        Assert.DoesNotContain("PanelChouJiang", Host.Show());
    }

    [Fact]
    public void TheExpressAdIsPlacedFromAdPageAndClosedAndReloadedOnHide()
    {
        Play.Start();
        Assert.Contains("[ad] open express width 500 height 133 left 250 top 555", Play.Output.ToString());
        Play.Do("click bg/btnClose");
        Assert.Contains("[ad] close express", Play.Output.ToString());
        Assert.Contains("[ad] load express width 500 height 133", Play.Output.ToString());
    }

    [Fact]
    public void TheAmountsFollowTheBalanceTiersTheNewPlayerCapAndTypeThreesFiveTimes()
    {
        Play.Start(hd: "{\"moneyQuan\":339999}");
        // The new-player gift takes 339999 to 999999, while at 340000 it pays only 1.
        Assert.Equal(660000, Open(0));
        Play.Start(hd: "{\"moneyQuan\":340000}");
        Assert.Equal(1, Open(0));
        Data.moneyQuan = 750000;
        Assert.InRange(Open(2), 9000, 10999);
        // Reset before each open, because each payout raises the balance and could move it into
        // another tier.
        Data.moneyQuan = 800000;
        Assert.InRange(Open(1), 4000, 5999);
        Data.moneyQuan = 800000;
        // Five times the 4000–5999 range seen at the same balance.
        Assert.InRange(Open(3), 20000, 29995);
        Data.moneyQuan = 970001;
        Assert.Equal(1, Open(2));
    }

    [Fact]
    public void TheProgressStepsAndSlotZerosResetOnceBothWithdrawalsAreRecorded()
    {
        Play.Start(hd: "{\"isNewPlayerHD\":false,\"chouJiangSld\":0.5,\"txSld\":[0.95,0,0,0,0,0]}");
        Open(2);
        // The step shrinks as the bar fills: +0.05 from 0.5, +0.03 from 0.6 and +0.02 from 0.8.
        // Slot zero stops at 1 from 0.95.
        Assert.Equal(0.55, Data.chouJiangSld, 6);
        Assert.Equal(1, Data.txSld[0]);
        Data.chouJiangSld = 0.6;
        Open(2);
        Assert.Equal(0.63, Data.chouJiangSld, 6);
        Data.chouJiangSld = 0.8;
        Data.isWithdraw3_2 = Data.isWithdraw3_3 = true;
        Open(2);
        Assert.Equal(0.82, Data.chouJiangSld, 6);
        Assert.Equal(0, Data.txSld[0]);
        Data.isWithdraw3_3 = Data.isCanLing3_Disan = false;
        Data.txSld[0] = 0.5;
        Open(2);
        // With isWithdraw3_3 and isCanLing3_Disan cleared, slot zero is expected to stay at 0.5
        // after an envelope.
        Assert.Equal(0.5, Data.txSld[0]);
    }

    [Fact]
    public void ClosingAnUnopenedEnvelopeShowsTheInterstitialEverySecondTime()
    {
        Play.Start(hd: "{\"isNewPlayerHD\":false}");
        for (int close = 1; close <= 4; close++)
        {
            UIManager.Instance.ShowPanel<PanelRedEnvelope>().ChooseHDType(1);
            Play.Do("click bg/btnClose");
            // Integer division gives 0, 1, 1, 2 over the four closes.
            Assert.Equal(close / 2, Regex.Matches(Play.Output.ToString(), "open interstitial").Count);
        }
    }
}

public class WithdrawTests
{
    /// <summary>A new player with 5432 opens the 660000 gift, then the withdraw button.</summary>
    static void OpenWithdraw()
    {
        Play.Start(hd: "{\"moneyQuan\":5432}");
        Play.Do("click bg/hd_NoOpen/btnOpen", "click bg/hd_Open/btn_TX");
    }

    static bool Marker(string button) => GameObject.Find("Canvas").transform.Find("PanelWithdraw/bg/imgDi/btns/" + button + "/imgChoose").gameObject.activeSelf;

    [Fact]
    public void TheBalanceShowsInCoinsAndInYuanCutToTheFen()
    {
        OpenWithdraw();
        // 5432 plus the 660000 gift is 665432 coins, which divided by 10000 is 66.5432 and shows
        // as 66.54 yuan.
        Assert.Contains("bg/imgDi/txtMoney=\"665432红包币<color=#FEEE7E>（≈66.54元）</color>\"", Host.Show());
    }

    [Fact]
    public void OneMarkerShowsAmongTheThreeAmounts()
    {
        OpenWithdraw();
        Play.Do("click bg/imgDi/btns/btn50");
        Assert.Equal(new[] { false, true, false }, new[] { Marker("btn30"), Marker("btn50"), Marker("btn100") });
        Play.Do("click bg/imgDi/btns/btn100");
        Assert.Equal(new[] { false, false, true }, new[] { Marker("btn30"), Marker("btn50"), Marker("btn100") });
    }

    [Fact]
    public void ThePayoutButtonShowsTipNineForTwoSeconds()
    {
        OpenWithdraw();
        Play.Do("click bg/imgDi/btnTX");
        Assert.Contains("UIPool Tip =\"红包币不足，暂不能提现\"", Host.Show());
        // Past the two seconds the tip is shown.
        Play.Do("wait 2.1");
        Assert.DoesNotContain("UIPool Tip", Host.Show());
    }

    [Fact]
    public void CloseHidesPanelWithdraw()
    {
        OpenWithdraw();
        Play.Do("click bg/btnClose");
        Assert.DoesNotContain("PanelWithdraw", Host.Show());
        Assert.Contains("panel PanelMain", Host.Show());
    }
}
