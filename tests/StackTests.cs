/*
 * Plays StackingUp rounds in the scene built by StackScene and checks scoring, slicing, speed,
 * losing, pausing and reviving against exact numbers. Each test starts with a slab already moving
 * and uses TapAt to stop it at a chosen offset. On a full-width stack, offset 0 lines the slab up
 * with the one below, while 3.9 lies past the 3-unit slab and misses. The scores fit each perfect
 * tap adding twice its place in the streak, so n perfects in a row sum to n(n+1). StackSkinTests
 * reuses the scene with a best of 200 on the board before it loads.
 */
using EvriDor;
using EvriDor.Managers;
using lygame;
using StackingUp.Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EvriDor.Managers.GameController;

public class StackTests : StackScene
{
    /// <summary>
    /// The newest child of the level UI is the last score popup.
    /// </summary>
    Text Popup => ui.levelUI.transform.GetChild(ui.levelUI.transform.childCount - 1).GetComponent<Text>();

    [Fact]
    public void ARoundStacksPerfectSlabsScoresFollowsWithTheCameraAndUnlocksASkin()
    {
        // The base sits at y −1; the first slab moves along +x with z held at 0.
        Assert.Equal(-1f, Holder.GetChild(0).position.y, 3);
        Assert.Equal(GameState.Playing, State);
        Assert.True(ui.guideText.gameObject.activeSelf && ui.pauseButton.gameObject.activeSelf);
        Assert.Equal("50", ui.diamondText.text);
        Assert.Equal(MatColorManager.Instance.BgTopColor, ui.bgGradientCtrl.GetComponent<Image>().color);
        Vector3 was = Slab.position;
        EngineHost.Frame();
        Assert.True(Slab.position.x > was.x && Slab.position.z == 0);
        Color first = Slab.GetComponent<Renderer>().material.color;

        // The first perfect adds 2, hides the guide and saves isGuidePass; the next slab moves
        // along z and gets a new colour.
        TapAt(0);
        Assert.Equal("2", ui.scoreText.text);
        Assert.Equal("+2", Popup.text);
        Assert.False(ui.guideText.gameObject.activeSelf);
        Assert.Contains("\"isGuidePass\":true", Saved);
        was = Slab.position;
        EngineHost.Frame();
        Assert.True(Slab.position.z > was.z && Slab.position.x == 0);
        Assert.NotEqual(first, Slab.GetComponent<Renderer>().material.color);

        // Perfects 2 to 9 bring the total to 2+4+…+18 = 90; the tenth adds 20 for 110, which
        // unlocks Woven but not Soccer.
        for (int i = 2; i <= 9; i++) TapAt(0);
        Assert.Equal("90", ui.scoreText.text);
        Assert.False(ui.skinUnlock.activeSelf);
        TapAt(0);
        Assert.Equal("110", ui.scoreText.text);
        Assert.Equal("+20", Popup.text);
        Assert.True(ui.skinUnlock.activeSelf);
        Assert.Contains("\"Woven\":true,\"Soccer\":false", Saved);
        // The freeze sound's clip and pitch are expected to reflect that tenth perfect.
        AudioSource freeze = WSingleton<SoundManager>.Instance.transform.Find("StackingUp_Freeze").GetComponent<AudioSource>();
        Assert.Equal("PerfectFreeze_2", freeze.clip.name);
        Assert.Equal(4f, freeze.pitch);
        // After 2.1 s the unlock banner is gone and the camera holder has risen to y 5 with the
        // stack.
        EngineHost.Run(2.1f);
        Assert.False(ui.skinUnlock.activeSelf);
        Assert.Equal(5f, camHolder.position.y, 2);
        NoScriptErrors();
    }

    [Fact]
    public void ASliceCutsTheSlabAndDropsTheRestThirdPerfectGrowsItBack()
    {
        // Stopping 1 unit past centre keeps a part 3 − at.x wide centred at at.x / 2 and drops a
        // piece at.x wide centred at 1.5 + at.x / 2; for at.x = 1.02 that is 1.98 at 0.51 and 1.02
        // at 2.01. A cut scores 1.
        Vector3 at = TapAt(1);
        Transform s1 = Holder.GetChild(1), frag = GameObject.Find("FragmentHolder").transform.GetChild(0);
        Assert.Equal(3 - at.x, s1.localScale.x, 4);
        Assert.Equal(at.x / 2, s1.position.x, 4);
        Assert.Equal(at.x, frag.localScale.x, 4);
        Assert.Equal(1.5f + at.x / 2, frag.position.x, 4);
        Assert.False(frag.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, game.GetCurrentScore());

        // Frames of 1/600 s stop the z slab just past 0.1; landing within 0.15 of centre counts as
        // perfect here, snapping it onto the slab below at (s1.x, 0.5, 0) for +2.
        at = TapAt(0.1f, 1f / 600);
        Assert.True(at.z < 0.15f);
        Assert.Equal(new Vector3(s1.position.x, 0.5f, 0), Holder.GetChild(2).position);
        Assert.Equal(3, game.GetCurrentScore());
        // Two more perfects add 4 and 6 for 13; on the third in a row the slab grows back to a
        // full 3 × 3 at the centre (0, 1.5, 0) and gets a ComboEffect.
        TapAt(s1.position.x);
        TapAt(0);
        Transform s4 = Holder.GetChild(4);
        Assert.Equal(13, game.GetCurrentScore());
        Assert.Equal(new Vector3(3, 0.5f, 3), s4.localScale);
        Assert.Equal(new Vector3(0, 1.5f, 0), s4.position);
        Assert.NotNull(s4.Find("ComboEffect"));

        // 0.16 off is no longer perfect: the streak resets, the cut adds 1 for 14, and the slab is
        // trimmed as in the first tap.
        at = TapAt(0.16f, 1f / 600);
        Assert.Equal(0, game.GetComboCount());
        Assert.Equal(14, game.GetCurrentScore());
        Assert.Equal(3 - at.x, Holder.GetChild(5).localScale.x, 4);
        NoScriptErrors();
    }

    [Fact]
    public void BaseMoveTimeDropsEveryFiveFloorsAndJumpsBackAtEachBound()
    {
        // Auto control stacks without taps; each frame records BaseMoveTime under the floor count,
        // which is the holder's children minus the base and the moving slab.
        DataSetter.Instance.isAutoControl = true;
        var times = new System.Collections.Generic.Dictionary<int, float>();
        for (int frame = 0; frame < 100000 && Holder.childCount - 2 < 335; frame++)
        {
            EngineHost.Frame(1f / 120);
            times[Holder.childCount - 2] = game.BaseMoveTime;
        }
        // Floors 5 and 40 show the time shrinking; each later pair, 45, 160 and 335, shows it
        // jumping back up after 40, 155 and 330.
        float[] expected = { 1.55f, 1.2f, 1.4f, 0.8f, 1.3f, 0.7f, 1.3f };
        int[] floors = { 5, 40, 45, 155, 160, 330, 335 };
        for (int i = 0; i < floors.Length; i++) Assert.Equal(expected[i], times[floors[i]], 3);
        NoScriptErrors();
    }

    [Fact]
    public void AMissEndsTheRoundAndRestartBlowsTheStackAway()
    {
        Camera cam = camHolder.GetChild(0).GetComponent<Camera>();
        // Eight perfects make 2+4+…+16 = 72; tapping at 3.9 then misses the slab entirely and ends
        // the round.
        for (int i = 0; i < 8; i++) TapAt(0);
        Transform missed = Slab;
        TapAt(3.9f);
        Assert.Equal(GameState.Normal, State);
        Assert.False(missed.GetComponent<Rigidbody>().isKinematic);
        // The score goes to the week board and is stored as the stack best.
        Assert.Equal("72", LyGameRank.getSelfRankScore("swjm", "week"));
        Assert.Equal(72, DataManager.Instance.GameData.highestScore_Stack);
        // At 1.4 s the camera has zoomed out, but the game-over panel only appears by about 1.6 s.
        EngineHost.Run(1.4f);
        Assert.True(cam.orthographicSize > 5);
        Assert.False(ui.gameOverUI.gameObject.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(ui.gameOverUI.gameObject.activeSelf);
        Assert.False(ui.scoreText.gameObject.activeSelf);
        Assert.Equal("72", ui.gameOverUI.scoreText.text);
        Assert.Equal("历史最高分 72", ui.gameOverUI.highestScoreText.text);
        EngineHost.Run(1f);
        Assert.False(missed.gameObject.activeSelf);

        // Restart lets the stacked slabs fall; 1.6 s later only the base remains and the camera
        // size is reset, and 2 s more start a new round at score 0.
        EngineHost.Click(overRestartBtn);
        Assert.False(ui.gameOverUI.gameObject.activeSelf);
        Assert.False(Holder.GetChild(8).GetComponent<Rigidbody>().isKinematic);
        EngineHost.Run(1.6f);
        Assert.Equal(1, Holder.childCount);
        Assert.Equal(5f, cam.orthographicSize);
        EngineHost.Run(2f);
        Assert.Equal(GameState.Playing, State);
        Assert.Equal(0, game.GetCurrentScore());
        Assert.Equal(1.5f, camHolder.position.y);

        // The next launch, before the board answers: a lower round keeps the saved best
        DataManager.SaveByJson();
        SdkHost.Reset();
        Object.Destroy(DataManager.Instance.gameObject);
        EngineHost.Frame();
        EngineHost.LoadScene("StackingUp");
        EngineHost.Run(2.1f);
        // TapAt only waits for a rising coordinate, so the slab is first allowed back to x ≤ 0.
        RunUntil(() => Slab.position.x <= 0);
        TapAt(0);
        TapAt(3.9f);
        // One perfect then a miss scores 2, and this lower score leaves the best at 72.
        Assert.Equal(2, StackGameController.Instance.GetCurrentScore());
        Assert.Equal(72, DataManager.Instance.GameData.highestScore_Stack);
        NoScriptErrors();
    }

    [Fact]
    public void PauseStopsTheRoundItsPanelResumesRestartsOrLeaves()
    {
        EngineHost.Click(ui.pauseButton);
        // Pausing sets timeScale to 0, and a touch followed by 30 frames leaves the slab where it
        // was.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameState.Pause, State);
        Vector3 was = Slab.position;
        EngineHost.Touch(Vector2.zero);
        EngineHost.Frames(30);
        Assert.Equal(was, Slab.position);
        EngineHost.Click(resumeBtn);
        Assert.False(ui.pauseUI.gameObject.activeSelf);
        Assert.Equal(GameState.Playing, State);
        TapAt(0);
        Assert.Equal(2, game.GetCurrentScore());

        EngineHost.Click(ui.pauseButton);
        EngineHost.Frame();
        // Restarting from pause takes about 3.6 s before a new round is playing.
        EngineHost.Click(pauseRestartBtn);
        EngineHost.Run(3.6f);
        Assert.Equal(GameState.Playing, State);
        Assert.Equal(0, game.GetCurrentScore());
        EngineHost.Click(ui.pauseButton);
        EngineHost.Frame();
        // Leaving for the menu restores timeScale to 1.
        EngineHost.Click(pauseMenuBtn);
        EngineHost.Frame();
        Assert.Equal("MainScence", EngineHost.ActiveScene);
        Assert.Equal(1f, Time.timeScale);
        NoScriptErrors();
    }

    [Fact]
    public void ReviveSpendsDiamondsUntilTooFew()
    {
        // The first slab is cut before the misses begin.
        TapAt(1);
        // Diamonds left after each revive attempt at 20 each: 50 to 30 to 10, and the third
        // attempt fails at 10, leaving the round over.
        string[] left = { "30", "10", "10" };
        for (int i = 0; i < 3; i++)
        {
            TapAt(3.9f);
            // Called directly to open the panel with a cost of 20.
            ui.EnableReviveUI("20");
            Assert.Equal("20", ui.reviveUI.prizeText.text);
            EngineHost.Frame();
            EngineHost.Click(reviveBtn);
            Assert.Equal(left[i], ui.diamondText.text);
            Assert.Equal(i < 2 ? GameState.Playing : GameState.Normal, State);
        }
        Assert.Equal(3f, Holder.GetChild(1).localScale.x);
        // The refusal shows its toast as the most recent one.
        Assert.Equal("钻石不足", SdkHost.Toasts[^1]);
        NoScriptErrors();
    }
}

public class StackSkinTests : StackScene
{
    /// <summary>
    /// A best of 200 on the board before loading unlocks Woven and Soccer but not Retro.
    /// </summary>
    public StackSkinTests() : base(200) { }

    [Fact]
    public void ABestScoreUnlocksTheSkinsUpToItsValue()
    {
        var unlocked = DataManager.Instance.GameData.skinUnlockDict;
        Assert.True(unlocked["Woven"] && unlocked["Soccer"]);
        Assert.False(unlocked["Retro"]);
        NoScriptErrors();
    }
}
