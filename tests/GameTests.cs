/*
 * Plays the launcher game through the Play and Host test drivers: it lays the boxes, aims and
 * launches, merges, uses bombs and double boxes, and fails, revives and passes levels. Each test
 * starts a session with Play.Start and moves boxes or touches with Play.Do. It then checks box
 * positions, velocities and panels from Host.Show and Host.Box, and the saved data from
 * GameDataManager.
 */
using System.Linq;
using proBrain2048;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Box i as Host numbers it in Host.Show.
    /// </summary>
    static Vector3 Pos(int i) => Host.Box(i).position;
    static Vector3 Velocity(int i) => Host.Box(i).GetComponent<Rigidbody>().velocity;

    [Fact]
    public void StartLaysTheStartingBoxesAHeldLauncherBoxPanelMainAndTheNewPlayerEnvelope()
    {
        Play.Start();
        string show = Host.Show();
        Assert.Contains("box 4: Num/3 (0.60, 0.50, 10.00)", show);
        Assert.Contains("box 5: ", show);
        Assert.Equal(0, Pos(5).z);
        Assert.False(Host.Box(5).GetComponent<Collider>().enabled);
        Assert.True(Host.Box(5).Find("Guan").gameObject.activeSelf);
        Assert.Contains("panel PanelMain: bg/txtMoney=\"0\" bg/txtCount=\"再发射10次得红包\"", show);
        Assert.Contains("panel PanelRedEnvelope: [bg/hd_NoOpen/btnOpen]", show);
    }

    [Fact]
    public void DragAimsAcrossTheLaneAndReleaseLaunchesWithTrailSoundCountdownAndANextBox()
    {
        Play.Start();
        Play.Do("drag 1080");
        // A drag to 1080, the full screen width, aims to x 1.7, the same lane edge the clamp uses.
        Assert.Equal(1.7f, Pos(5).x, 3);
        Play.Do("release");
        Assert.Equal(20, Velocity(5).z, 3);
        Assert.True(Host.Box(5).GetComponent<Collider>().enabled);
        Assert.NotNull(Host.Box(5).Find("tuowei"));
        Assert.Contains("[sound] Audio/18", Play.Output.ToString());
        Assert.Contains("再发射9次得红包", Host.Show());
        // Once the launched box has been moved clear and 0.6 s have passed, the next box waits at
        // z 0.
        Play.Do("move 5 1 0.5 9", "wait 0.6");
        Assert.Equal(0, Pos(6).z);
    }

    [Fact]
    public void EqualBoxesMergeScoreAndHopTowardTheNextEqualBox()
    {
        Play.Start();
        Play.Do("hit 0 2");
        string show = Host.Show();
        Assert.Contains("box 0: Num/1", show);
        Assert.DoesNotContain("box 5:", show);
        Assert.Contains("score 4  best 4  level 1  coins 4", show);
        Assert.Contains("ObjPool Source =\"+4\"", show);
        Assert.Equal(4, GameDataManager.Instance.ReadJsonData().bestScore);
        Assert.Equal(new[] { 1, 1, 1 }, Singleton<HD_DataManager>.Instance.data.taskCount.Skip(3).Take(3));
        // The same 0.1 step that fills the envelope bar.
        Assert.Equal(0.1, GameDataManager.Instance.ReadJsonData().hdSld);
        // box 1, the other num4, stands to the right
        Assert.True(Velocity(0).x > 1);
        Assert.Equal(6, Velocity(0).y, 3);
    }

    [Fact]
    public void AMergeReachingLevelPlusFourPassesSlidesTheBoardOutAndStartsTheNextLevel()
    {
        Play.Start(Play.TwoBoxes(1, 4));
        Play.Do("hit 0 1");
        Assert.Equal(2, GameDataManager.Instance.ReadJsonData().lv);
        // After 5 s the board has slid left, and one more second lays out the next level.
        Play.Do("drag 0", "release", "wait 5");
        Assert.Contains("ObjPool Win2", Host.Show());
        Assert.True(GameObject.Find("plane").transform.position.x < -1);
        Play.Do("wait 1");
        string show = Host.Show();
        Assert.Contains("box 4: Num/3 (0.60, 0.50, 10.00)", show);
        Assert.Contains("box 5: ", show);
        Assert.DoesNotContain("box 6: ", show);
        Assert.Contains("level 2", show);
        Assert.Equal(0, GameObject.Find("plane").transform.position.x);
    }

    [Fact]
    public void ADoubleBoxRaisesTheBoxItHitsOrShrinksAwayWithoutFailing()
    {
        Play.Start();
        Play.Do("click bg/btnDouble", "drag 540", "release");
        Assert.Contains("box 5: heart", Host.Show());
        Play.Do("hit 5 1");
        Assert.Contains("box 1: Num/2", Host.Show());
        Assert.DoesNotContain("box 5: ", Host.Show());
        Play.Do("wait 0.6", "click bg/btnDouble", "drag 540", "release", "move 5 0 0.5 9", "wait 3");
        string show = Host.Show();
        Assert.DoesNotContain("heart", show);
        Assert.DoesNotContain("PanelFail", show);
    }

    [Fact]
    public void ABombScoresAndRemovesTheBoxesWithinTwoOnContactOrAfterSevenTenths()
    {
        Play.Start();
        // The bomb is placed 2.25 from each box at z 8, since √(1.2² + 1.9²) ≈ 2.25. Only the 0.7
        // s timer can set it off, so it is still there at 0.6 s and gone by 0.8 s.
        Play.Do("click bg/btnBomb", "drag 540", "release", "move 5 0 0.5 6.1", "wait 0.6");
        Assert.Contains("box 5: bomb", Host.Show());
        Play.Do("wait 0.2");
        string show = Host.Show();
        Assert.Contains("box 0: Num/0 (-1.20, 0.50, 8.00)\nbox 1: Num/0 (1.20, 0.50, 8.00)", show.Replace("\r", ""));
        Assert.Contains("score 4 ", show);
        Assert.Contains("ObjPool zhadanbaozha", show);
        // Box 4 here is the new bomb, moved 1 from the box at (−1.2, 0.5, 8). The contact then
        // removes that box, and the box at x 1.2 becomes box 0.
        Play.Do("wait 0.5", "click bg/btnBomb", "drag 540", "release", "move 4 -1.2 0.5 7", "hit 4 0");
        Assert.DoesNotContain("bomb", Host.Show());
        Assert.Contains("box 0: Num/0 (1.20, 0.50, 8.00)", Host.Show());
    }

    [Fact]
    public void ALaunchedBoxRestingBelowTheFailLineFailsAndRestartLaysTheStartingBoxes()
    {
        Play.Start();
        // z 1.4 is below the 1.5 fail line, and the wait lets the box count as resting.
        Play.Do("hit 0 2", "drag 540", "release", "move 4 0 0.5 1.4", "wait 1");
        Assert.Contains("panel PanelFail: [bg/btnRevive] [bg/btnRestart]", Host.Show());
        Play.Do("click bg/btnRestart");
        string show = Host.Show();
        Assert.DoesNotContain("PanelFail", show);
        Assert.Contains("box 0: Num/0 (-1.20, 0.50, 8.00)", show);
        Assert.Contains("box 5: ", show);
        Assert.Contains("score 0  best 4", show);
    }

    [Fact]
    public void TheLayoutIsSavedEachSecondAndRestoredWithItsRotationsAndTypes()
    {
        string dir = Play.Start();
        Play.Do("move 3 -1 0.5 11");
        // Turning 30° about y gives a y component of sin 15° ≈ 0.2588.
        Host.Box(3).rotation = Quaternion.Euler(new Vector3(0, 30, 0));
        Play.Do("wait 1");
        Play.Start(dir: dir);
        string show = Host.Show();
        Assert.Contains("box 3: Num/2 (-1.00, 0.50, 11.00)", show);
        Assert.Contains("box 4: Num/3 (0.60, 0.50, 10.00)", show);
        Assert.Equal(0.2588f, Host.Box(3).rotation.y, 3);
        Assert.Equal(0, Host.Box(4).rotation.y);
        Assert.Equal(0, Pos(5).z);
        Assert.DoesNotContain("box 6: ", show);
    }

    [Fact]
    public void TheFailLineIsAtOnePointFiveAndReviveClearsLaunchedBoxesBelowThreePointFive()
    {
        Play.Start();
        Play.Do("drag 540", "release", "move 5 0 0.5 1.6", "wait 0.6");
        Play.Do("drag 540", "release", "move 6 0 0.5 3.4", "wait 0.6");
        Play.Do("drag 540", "release", "move 7 0 0.5 3.6", "wait 1");
        Assert.DoesNotContain("PanelFail", Host.Show());
        // Revive removes the boxes at 1.4 and 3.4, both below 3.5. It keeps the one at 3.6, which
        // is then numbered 5.
        Play.Do("move 5 0 0.5 1.4", "wait 1", "click bg/btnRevive");
        string show = Host.Show();
        Assert.Contains("[ad] open rewardVideo", Play.Output.ToString());
        Assert.DoesNotContain("PanelFail", show);
        Assert.Contains("box 5: Num/", show);
        Assert.Equal(3.6f, Pos(5).z, 3);
        Assert.Contains("box 4: Num/3 (0.60, 0.50, 10.00)", show);
    }

    [Fact]
    public void EachSecondClampsBoxesIntoTheLane()
    {
        Play.Start();
        Play.Do("move 0 5 9 20", "move 1 -5 -1 -1", "wait 1");
        // x is clamped to ±1.7, y to 0–5 and z to 0–15, so (5, 9, 20) becomes (1.7, 5, 15) and
        // (−5, −1, −1) becomes (−1.7, 0, 0).
        Assert.Equal("(1.70, 5.00, 15.00)", Pos(0).ToString());
        Assert.Equal("(-1.70, 0.00, 0.00)", Pos(1).ToString());
    }

    [Fact]
    public void ThePassTargetIsLevelPlusFourHeldAtSeventeen()
    {
        // Read as a level and a box value, as the test's name suggests, level 13 needs 13 + 4 =
        // 17, which merging two 16s reaches. At level 20 the target stays 17, so 15s fail and 16s
        // pass.
        Play.Start(Play.TwoBoxes(13, 16));
        Play.Do("hit 0 1");
        Assert.Equal(14, GameDataManager.Instance.data.lv);
        Play.Start(Play.TwoBoxes(20, 15));
        Play.Do("hit 0 1");
        Assert.Equal(20, GameDataManager.Instance.data.lv);
        Play.Start(Play.TwoBoxes(20, 16));
        Play.Do("hit 0 1");
        Assert.Equal(21, GameDataManager.Instance.data.lv);
    }

    [Fact]
    public void TwoTopBoxesWrapToTwoAndShowPanelMax()
    {
        // Two 17s, the top value, merge back down to Num/0 and score 2.
        Play.Start(Play.TwoBoxes(1, 17));
        Play.Do("hit 0 1");
        string show = Host.Show();
        Assert.Contains("box 0: Num/0", show);
        Assert.Contains("panel PanelMax: [bg/btnClose]", show);
        Assert.Contains("score 2  best 2  level 1", show);
        Play.Do("click bg/btnClose");
        Assert.DoesNotContain("PanelMax", Host.Show());
        Play.Start(Play.TwoBoxes(1, 17));
        Play.Do("click bg/btnDouble", "drag 540", "release", "hit 2 1");
        show = Host.Show();
        Assert.Contains("box 1: Num/0", show);
        Assert.Contains("panel PanelMax: [bg/btnClose]", show);
    }
}
