/*
 * Plays the BuildingBlock scene frame by frame through EngineHost and checks the outcome. Each
 * test loads the scene, builds stacks with Cube or Column, and advances time with Frames, Run or
 * RunUntil. It then checks the game's statics, the scene objects, the SDK's goods and rank, and
 * the JSON save. Every test ends with NoScriptErrors, so any error logged by a script fails it
 * even when the asserts pass.
 */
using System.Linq;
using EvriDor.Managers;
using lygame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BlockTests : BlockScene
{
    /// <summary>
    /// Transform.Find with a plain name searches only direct children and also finds inactive ones.
    /// That lets buttons on hidden panels be reached.
    /// </summary>
    static Button Btn(GameObject panel, string name) => panel.transform.Find(name).GetComponent<Button>();
    /// <summary>
    /// GameObject.Find skips inactive objects, so this helper only works while the text's hierarchy
    /// is active. For example, txtCurrentScore is read only after overPanel shows.
    /// </summary>
    static string Txt(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// This returns the "swjm" balance of item 1001. The revive test expects 30 after a 20-item
    /// revive, so it starts each test at 50.
    /// </summary>
    static int Goods() => LyGameRank.getSelfGoods("swjm", 1001, 0);

    /// <summary>Stacks cubes at (1, y, 1) for y in from..to, then plays until the stack has been measured as asked.</summary>
    static void Column(int from, int to, System.Func<bool> until)
    {
        // Column(1, 12) puts twelve cubes at (1, 1..12, 1). RunUntil then fails the test if the
        // condition does not hold within 10 simulated seconds.
        for (int y = from; y <= to; y++) Cube(1, y, 1);
        RunUntil(until);
    }

    [Fact]
    public void ARoundSpawnsTurnsSpeedsLandsScoresAndGoesOn()
    {
        Load();
        // Two frames let the scene's scripts start and the first group spawn.
        EngineHost.Frames(2);
        Assert.Same(board.Find("game").GetComponent<BuildingBlockGameCol>(), BuildingBlockGameCol.Instance);
        GameObject[] group = Flying();
        Assert.InRange(group.Length, 3, 4);
        // Every cube has another about one unit away, so the group is one connected piece.
        Assert.All(group, c => Assert.Contains(group, d => Vector3.Distance(c.transform.position, d.transform.position) is > .9f and < 1.1f));
        Vector3 pos = GameObject.Find("pos").transform.position;
        // Sum(a) is the group's total distance to pos after a turn of a degrees about y. The
        // assert checks that no quarter turn brings the group nearer than it spawned.
        float Sum(int a) => group.Sum(c => Vector3.Distance(Quaternion.Euler(0, a, 0) * c.transform.position, pos));
        Assert.All(new[] { 90, 180, 270 }, a => Assert.True(Sum(0) <= Sum(a) + 1e-4f));
        Assert.All(tips.Cast<Transform>().Take(group.Length), t => Assert.True(t.gameObject.activeSelf && Mathf.Abs(t.position.y - .65f) < 1e-3f));

        // A rightward swipe turns the board to 270 degrees, and a tap sets the fall speed to 15.
        Swipe(100);
        EngineHost.Run(.1f);
        Assert.Equal(270, board.eulerAngles.y, 1);
        Swipe(0);
        Assert.Equal(15, CubeCol.speed);

        RunUntil(() => Flying().Length == 0);
        float landed = Time.time;
        // Each landed cube has been retagged, reparented to the board and snapped to a
        // whole-number height. The lowest cube sits on the floor at y 1.
        Assert.All(group, c => Assert.True(c.tag == "CubeFlood" && c.transform.parent == board && c.transform.position.y == Mathf.RoundToInt(c.transform.position.y)));
        Assert.Equal(1, group.Min(c => c.transform.position.y));
        Assert.Equal(group.Length, BuildingBlockGameCol.score);
        RunUntil(() => Flying().Length > 0);
        // The next group is expected about 0.8 s after landing. The window allows for the 1/60 s
        // frame step.
        Assert.InRange(Time.time - landed, .78f, .85f);
        Assert.True(cam.orthographicSize > 6 && cam.transform.position.y > 63.5f);
        Assert.Equal(group.Length + "", Txt("txtScore"));
        NoScriptErrors();
    }

    [Fact]
    public void AFullLayerOfNineClearsForNinePointsAndTheCubesAboveFallAgain()
    {
        Load();
        // This places eight scored cubes at y 1, skipping i = 4, which is the centre (0, 1, 0).
        // Landing the group completes the layer, adding 9 points to the group's own.
        for (int i = 0; i < 9; i++) if (i != 4) Cube(i % 3 - 1, 1, i / 3 - 1, true);
        EngineHost.Frames(2);
        GameObject[] group = Flying();
        RunUntil(() => BuildingBlockGameCol.score == group.Length + 9);
        Assert.True(board.Find("exp_big").gameObject.activeSelf);
        // The cube that filled the centre goes with the layer. That leaves group.Length - 1 cubes,
        // which must settle again within 1 s.
        RunUntil(() => group.Count(c => c != null && c.GetComponent<Rigidbody>().isKinematic) == group.Length - 1, 1);
        Assert.Equal(group.Length - 1, Landed());
        // Floor cubes at y 0 are mapped to 9, so the minimum is taken over stacked cubes only. It
        // shows they fell back to y 1.
        Assert.Equal(1, GameObject.FindGameObjectsWithTag("CubeFlood").Min(c => c.transform.position.y > 0 ? c.transform.position.y : 9));
        EngineHost.Run(1);
        Assert.False(board.Find("exp_big").gameObject.activeSelf);
        Assert.Equal(group.Length + 9, BuildingBlockGameCol.score);
        NoScriptErrors();
    }

    [Fact]
    public void AStackOverTwelveEndsTheRoundAndWithFewDiamondsNoReviveIsOffered()
    {
        Load();
        // This spends 31 of the 50, leaving 19, which is below the 20 a revive costs.
        LyGameRank.useSelfGoods("swjm", 1001, 31, 0);
        // Picks the ray over column (1, 1). Its first child is the warning marker.
        Transform ray = GameObject.FindGameObjectsWithTag("rayObj").First(r => r.transform.position.x == 1 && r.transform.position.z == 1).transform;
        // Twelve cubes in one column switch the warning on but do not end the round.
        Column(1, 12, () => ray.GetChild(0).gameObject.activeSelf);
        Assert.False(BuildingBlockGameCol.isGameOver);
        RunUntil(() => Flying().Length > 0);
        // The thirteenth cube ends the round straight on the game-over panel, because there are
        // too few diamonds for a revive.
        Column(13, 13, () => overPanel.activeSelf);
        Assert.False(revivePanel.activeSelf);
        Assert.False(BaseRotate.isClick);
        EngineHost.Run(2);
        Assert.Empty(Flying());
        // The final score has been sent as this week's rank score for "sdels".
        Assert.Equal(BuildingBlockGameCol.score + "", LyGameRank.getSelfRankScore("sdels", "week"));
        NoScriptErrors();
    }

    [Fact]
    public void AnOverflowOffersTheReviveThatSpendsTwentyClearsAboveSevenAndOnlyOnce()
    {
        Load();
        // With the full 50, a column 13 high brings up the revive panel instead of game over.
        Column(1, 13, () => revivePanel.activeSelf);
        Assert.False(overPanel.activeSelf);
        EngineHost.Run(.5f);
        EngineHost.Click(Btn(revivePanel, "btnRevive"));
        EngineHost.Frames(2);
        // Reviving costs 20, so 50 - 20 = 30, and the on-screen count shows the same value.
        Assert.Equal(30, Goods());
        Assert.Equal("30", Txt("txtDiamondCount"));
        Assert.False(revivePanel.activeSelf);
        // The revive removes every landed cube above y 7.
        Assert.All(GameObject.FindGameObjectsWithTag("CubeFlood"), c => Assert.True(c.transform.position.y <= 7));
        RunUntil(() => Flying().Length > 0, 1.1f);
        // A second overflow goes straight to game over. No second revive is offered and nothing
        // more is charged.
        Column(8, 13, () => overPanel.activeSelf);
        Assert.False(revivePanel.activeSelf);
        Assert.Equal(30, Goods());
        NoScriptErrors();
    }

    [Fact]
    public void DecliningTheReviveShowsTheGameOverPanelWithBestScoreRankAndButtons()
    {
        foreach (var (button, scene) in new[] { ("btnReplay", "BuildingBlock"), ("btnBack", "MainScence"), ("btnClose", "MainScence") })
        {
            // Only the first pass goes through Load. Later passes reload BuildingBlock from the
            // scene the previous button left.
            if (scene == "BuildingBlock") Load(); else EngineHost.LoadScene("BuildingBlock");
            Column(1, 13, () => revivePanel.activeSelf);
            // An extra frame passes before the click, in addition to the half second the revive
            // test waits.
            EngineHost.Frame();
            EngineHost.Click(Btn(revivePanel, "btnNoRevive"));
            EngineHost.Frames(2);
            int score = BuildingBlockGameCol.score;
            Assert.True(overPanel.activeSelf && score > 0);
            Assert.Equal(score + "", Txt("txtCurrentScore"));
            Assert.Equal("历史最高分 " + DataManager.Instance.GameData.maxScore, Txt("txtHigHestScore"));
            if (scene == "BuildingBlock")
            {
                // The save and the rank rows are checked on the first pass only, when the score
                // has just become the best.
                Assert.Contains("\"maxScore\":" + score, Saved);
                var rows = overPanel.GetComponent<BlockGameOverPanelCol>().rankRowItems.Select(r => r.GetComponent<EvriDor.Modules.RankListItem>()).ToArray();
                Assert.Equal(new[] { "1", DataManager.Instance.UserInfo.user_name, score + "" }, new[] { rows[0].numRank.text, rows[0].userName.text, rows[0].userScore.text });
                // With only one entry in the rank, rows 1 and 2 are renamed as empty slots, and
                // the last row hides its name.
                Assert.Equal(new[] { "RankItem_Empty0", "RankItem_Empty1" }, rows.Skip(1).Select(r => r.name));
                Assert.False(rows[2].userName.gameObject.activeSelf);
            }
            EngineHost.Click(Btn(overPanel, button));
            EngineHost.Frame();
            Assert.Equal(scene, EngineHost.ActiveScene);
        }
        NoScriptErrors();
    }

    [Fact]
    public void PauseStopsTimeAndContinuesRestartsOrLeaves()
    {
        Load();
        EngineHost.Frames(2);
        EngineHost.Click(btnPause);
        Transform cube = Flying()[0].transform;
        float y = cube.position.y;
        EngineHost.Frames(30);
        // With timeScale at 0, thirty frames leave the cube where it was and both rotation flags
        // off.
        Assert.True(Time.timeScale == 0 && !BaseRotate.isClick && !BaseRotate.isLuo && y == cube.position.y);
        EngineHost.Click(Btn(pausePanel, "btnContinue"));
        EngineHost.Run(.25f);
        Assert.True(Time.timeScale == 1 && BaseRotate.isClick && BaseRotate.isLuo && !pausePanel.activeSelf && cube.position.y < y);
        // Each of these buttons restores timeScale to 1 and then loads its scene.
        foreach (var (button, scene) in new[] { ("btnAgain", "BuildingBlock"), ("btnMainScence", "MainScence") })
        {
            EngineHost.Click(btnPause);
            EngineHost.Frame();
            EngineHost.Click(Btn(pausePanel, button));
            EngineHost.Frames(2);
            Assert.Equal(scene, EngineHost.ActiveScene);
            Assert.Equal(1, Time.timeScale);
        }
        NoScriptErrors();
    }

    [Fact]
    public void TheTutorialFreezesThreeCubesThenSwipeLeftThenTapThenOneNormalGroup()
    {
        Load(firstPlay: true);
        EngineHost.Frame();
        BlockGuideUICol guide = Object.FindObjectOfType<BlockGuideUICol>();
        // The tutorial group is three cubes over markers pos1, pos2 and pos4. These are indices 0,
        // 1 and 3, at xz (-1, -1), (0, -1) and (-1, 0).
        Assert.Equal(new[] { "pos1", "pos2", "pos4" }.Select(p => GameObject.Find(p).transform.position.x + "," + GameObject.Find(p).transform.position.z),
            Flying().Select(c => c.transform.position.x + "," + c.transform.position.z));
        EngineHost.Run(1.1f);
        // After 1.1 s the group is frozen, with speed 0, the mask shown and the first-step flag
        // set.
        Assert.True(CubeCol.speed == 0 && mask.activeSelf && BaseRotate.isFirst);
        Swipe(0);
        // During this step a tap and a rightward swipe are both ignored, so the board stays at 0
        // degrees.
        Swipe(100);
        Assert.Equal(0, board.eulerAngles.y, 1);
        Swipe(-100);
        EngineHost.Run(.1f);
        // Only a leftward swipe turns the board, here to 90 degrees. The guide's txtTips then
        // moves on to the next instruction.
        Assert.Equal(90, board.eulerAngles.y, 1);
        Assert.Equal("点击屏幕加速下落", guide.transform.GetChild(2).GetComponent<Text>().text);
        Swipe(0);
        // A tutorial tap sets the speed to 18, not the normal 15, and the guide closes a frame
        // later.
        Assert.Equal(18, CubeCol.speed);
        EngineHost.Frame();
        Assert.False(guide.gameObject.activeSelf);
        RunUntil(() => Landed() == 3);
        // Tutorial cubes land without scoring.
        Assert.Equal("0", Txt("txtScore"));
        EngineHost.Run(1);
        GameObject[] group = Flying();
        Assert.InRange(group.Length, 3, 4);
        // The first normal group after the tutorial has one shared ID across all its cubes.
        Assert.Single(group.Select(c => c.GetComponent<CubeCol>().ID).Distinct());
        Assert.Contains("\"isFirstBlock\":false", Saved);
        NoScriptErrors();
    }
}
