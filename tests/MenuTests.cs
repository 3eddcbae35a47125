/*
 * Drives the main menu scene through taps, drags and simulated time, and checks what each page
 * shows and what it writes back. Tests call Load(), and some call it again after changing
 * GameData, the rank board or SdkHost.Today so the menu rebuilds from that state. Diamonds, the
 * saved JSON and board scores carry across those reloads within a test, as the sign-in counts
 * going from 60 to 80 show. A fresh player is expected to start at 50 diamonds. Every test ends
 * with NoScriptErrors().
 */
using EvriDor.Managers;
using EvriDor.Modules;
using lygame;
using StackingUp.Modules;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : MenuScene
{
    /// <summary>
    /// Shortcut to the live save data; tests write into it between loads, for example isFirstPlay
    /// and skinUnlockDict, to steer what the menu does next.
    /// </summary>
    static Data GameData => DataManager.Instance.GameData;
    /// <summary>
    /// Fetches the Text component of a named object, used to read labels such as the diamond count.
    /// </summary>
    Text T(string name) => O(name).GetComponent<Text>();

    [Fact]
    public void MainMenuShowsDiamondsSwitchesTabsCyclesColoursAndSnapsTheStartPage()
    {
        // A fresh player starts at 50 diamonds with today's sign-in unclaimed, so the sign-in red
        // dot is on.
        Load();
        Assert.Equal("50", T("txtGPDiamondCount").text);
        Assert.True(O("imgSignRedPot").activeSelf);
        Assert.False(O("promoButton").activeSelf);
        Assert.False(O("videoShareBtn").activeSelf);
        Assert.False(O("btnGame").activeSelf);

        // Switching to the rank tab hides the game page, moves the corner marker imgJiao onto
        // rankPos and swaps the tab button for its highlighted image.
        Tap("btnRank");
        Assert.True(O("rankPage").activeSelf);
        Assert.False(O("gamePage").activeSelf);
        Assert.Equal(O("rankPos").transform.position, O("imgJiao").transform.position);
        Assert.True(O("imgRank").activeSelf);
        Assert.False(O("imgGame").activeSelf);
        Assert.False(O("btnRank").activeSelf);
        Tap("btnGame");
        Assert.False(O("rankPage").activeSelf);

        // 背景色每8秒换下一组
        BgGradientCtrl bg = O("imgBg").GetComponent<BgGradientCtrl>();
        // Finds where the current top colour sits in the configured list and takes the entry after
        // it, wrapping round; in a list of 5 at index 4 the target is entry 0.
        var colors = DataSetter.Instance.colorDataList;
        int i = colors.FindIndex(c => c.bgTopColor == bg.topColor);
        Color next = colors[(i + 1) % colors.Count].bgTopColor;
        // 8.5 s passes the 8 s switch point, so the gradient is mid-transition; the test only
        // requires the colour to be closer to the next entry than the old one was, not to have
        // arrived.
        EngineHost.Run(8.5f);
        Assert.True(bg.GetGradientUpdateStatus());
        Assert.True(Dist(bg.topColor, next) < Dist(colors[i].bgTopColor, next));

        // 拖过一半：吸附到第二页，显示向左箭头
        StartPageScrollView view = O("StartPage").GetComponent<StartPageScrollView>();
        // A 600-pixel leftward drag from x 900 to 300 goes past half a page, and 3 s lets the snap
        // settle.
        EngineHost.Drag(O("StartPage"), new Vector2(900, 960), new Vector2(300, 960));
        EngineHost.Run(3f);
        // Position 1 is the right end of the scroll range, matching page index 1; there the left
        // arrow shows and the right arrow hides.
        Assert.Equal(1f, O("StartPage").GetComponent<ScrollRect>().horizontalNormalizedPosition, 2);
        Assert.Equal(1, view.GetCurrPosIndex());
        Assert.True(O("toLeft").activeSelf);
        Assert.False(O("toRight").activeSelf);
        NoScriptErrors();
    }

    /// <summary>
    /// Sum of the absolute red, green and blue differences, ignoring alpha; (1, 0, 0) against (0.5,
    /// 0.5, 0) gives 1.
    /// </summary>
    static float Dist(Color a, Color b) => Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);

    [Fact]
    public void GameButtonsLoadTheirScenes()
    {
        Load();
        // On a first play the brick button goes to the guide scene instead of the game; clearing
        // isFirstPlay lets each button reach its own scene.
        Tap("btnBrick");
        Assert.Equal("GuideScence", EngineHost.ActiveScene);
        GameData.isFirstPlay = false;
        foreach (var (btn, scene) in new[] { ("btnBrick", "BrickWorld1"), ("btnStack", "StackingUp"), ("btnBlock", "BuildingBlock") })
        {
            // Reloaded on each pass because tapping a game button leaves the menu.
            Load();
            Tap(btn);
            Assert.Equal(scene, EngineHost.ActiveScene);
        }
        NoScriptErrors();
    }

    [Fact]
    public void SigningInAddsTheDaysDiamondsAfterTheEffectAndCloses()
    {
        Load();
        Assert.True(O("SignInPanel").activeSelf);
        // Each of the seven day slots shows its reward from DataSetter as plain text.
        for (int i = 0; i < 7; i++) Assert.Equal("" + DataSetter.Instance.signInDiamondRewards[i], T("reward" + i).text);
        Assert.False(O("done0").activeSelf);

        // Claiming disables the button, clears the red dot and ticks day 0 at once, but the count
        // stays at 50 while imgSignMask plays; only after about 2 s does it reach 60 and the panel
        // close.
        Tap("btnSginInDay");
        Assert.False(B("btnSginInDay").interactable);
        Assert.False(O("imgSignRedPot").activeSelf);
        Assert.True(O("done0").activeSelf);
        Assert.True(O("imgSignMask").activeSelf);
        Assert.Equal("50", T("txtGPDiamondCount").text);
        EngineHost.Run(2.1f);
        Assert.Equal("60", T("txtGPDiamondCount").text);
        // The same 60 is held on the rank service as goods id 1001 of mode swjm.
        Assert.Equal(60, LyGameRank.getSelfGoods("swjm", 1001, 0));
        Assert.False(O("SignInPanel").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void SignInDoneTodayNextDayAndAMissedDay()
    {
        Load();
        // Claims day one first (50 to 60) so the reloads below start from a signed-in day.
        Tap("btnSginInDay");
        EngineHost.Run(2.1f);

        // 今天已签：按钮关闭，面板隐藏；打开后仍不可签
        Load();
        // After a same-day reload the panel stays closed; btnSignIn can still open it, but the
        // claim button stays disabled.
        Assert.False(O("SignInPanel").activeSelf);
        Assert.False(O("imgSignRedPot").activeSelf);
        Tap("btnSignIn");
        Assert.True(O("SignInPanel").activeSelf);
        Assert.False(B("btnSginInDay").interactable);
        Tap("btnSignInClose");
        Assert.False(O("SignInPanel").activeSelf);

        // 第二天：第一天已签，签第二天得20
        SdkHost.Today = SdkHost.Today.AddDays(1);
        // One day later day 0 stays ticked and day 1 is claimable; its reward takes the count from
        // 60 to 80.
        Load();
        Assert.True(O("SignInPanel").activeSelf);
        Assert.True(O("done0").activeSelf);
        Assert.False(O("done1").activeSelf);
        Tap("btnSginInDay");
        EngineHost.Run(2.1f);
        Assert.Equal("80", T("txtGPDiamondCount").text);

        // 断签两天以上：从第一天重新开始
        SdkHost.Today = SdkHost.Today.AddDays(3);
        // Three days after that the streak restarts: day 0 is unticked and claiming it adds day
        // one's 10, so 80 becomes 90.
        Load();
        Assert.False(O("done0").activeSelf);
        Tap("btnSginInDay");
        EngineHost.Run(2.1f);
        Assert.Equal("90", T("txtGPDiamondCount").text);
        NoScriptErrors();
    }

    /// <summary>
    /// The i-th row under the rank list.
    /// </summary>
    RankListItem Row(int i) => O("rankList").transform.GetChild(i).GetComponent<RankListItem>();

    [Fact]
    public void RankPageShowsTheWeekListsAndThePlayersRow()
    {
        // Scores go on both boards before the menu loads, 42 on swjm and 7 on sdels, so the player
        // tops each list.
        LyGameRank.submitRankScore("swjm", "42", r => { });
        LyGameRank.submitRankScore("sdels", "7", r => { });
        Load();
        string me = LyGameRank.getSelfInfo("swjm").user_name;
        Tap("btnRank");
        // The list holds six rows; rows beyond the entries on the board keep their name hidden.
        Assert.Equal(6, O("rankList").transform.childCount);
        // First place shows a crown instead of a number.
        Assert.True(Row(0).crownRank.gameObject.activeSelf);
        Assert.False(Row(0).numRank.gameObject.activeSelf);
        Assert.Equal(me, Row(0).userName.text);
        Assert.Equal("42", Row(0).userScore.text);
        Assert.False(Row(1).userName.gameObject.activeSelf);
        // userRankWindow uses RankListItem for the player's own line below the list.
        RankListItem own = O("userRankWindow").GetComponent<RankListItem>();
        Assert.Equal("1", own.numRank.text);
        Assert.Equal("42", own.userScore.text);

        // Switching boards redraws the same six rows with the sdels score and moves the selector
        // image onto imgBlockPos.
        Tap("btnBlockRank");
        Assert.Equal(6, O("rankList").transform.childCount);
        Assert.Equal("7", Row(0).userScore.text);
        Assert.Equal("7", own.userScore.text);
        Assert.Equal(O("imgBlockPos").transform.position, O("imgRankChooseBg").transform.position);

        // 离开排行页：条目回收到池
        Tap("btnGame");
        // Leaving the rank page moves all six rows into the UIObjects pool, emptying the list.
        Assert.Equal(0, O("rankList").transform.childCount);
        Assert.Equal(6, O("UIObjects").transform.childCount);
        NoScriptErrors();
    }

    [Fact]
    public void AnEmptyRankBoardShowsEmptyRowsAndUnranked()
    {
        Load();
        Tap("btnRank");
        Assert.Equal(6, O("rankList").transform.childCount);
        // With nobody on the board, all six rows are blanks.
        for (int i = 0; i < 6; i++) Assert.False(Row(i).userName.gameObject.activeSelf);
        RankListItem own = O("userRankWindow").GetComponent<RankListItem>();
        // The player's own line shows the unranked label with a score of 0.
        Assert.Equal("未上榜", own.numRank.text);
        Assert.Equal("0", own.userScore.text);
        NoScriptErrors();
    }

    /// <summary>
    /// The i-th cell of the skin grid.
    /// </summary>
    Transform Skin(int i) => O("skinGrids").transform.GetChild(i);

    [Fact]
    public void SkinPageListsSkinsAndChoosingOneSavesIt()
    {
        Load();
        // Soccer is unlocked before the page opens so the grid draws it unmasked.
        GameData.skinUnlockDict["Soccer"] = true;
        Tap("btnSkin");
        // The grid is expected to hold one child more than there are skins.
        Assert.Equal(DataSetter.Instance.skinDataList.Count + 1, O("skinGrids").transform.childCount);
        // For the first four skins, the btnMask overlay shows exactly when the skin is locked.
        for (int i = 0; i < 4; i++)
            Assert.Equal(!GameData.skinUnlockDict[DataSetter.Instance.skinDataList[i].skinID], Skin(i).Find("btnMask").gameObject.activeSelf);
        // The choice marker is reparented into the chosen cell; Default at index 0 starts chosen.
        Assert.Equal(Skin(0), O("imgChoose").transform.parent);

        // Clicking the unlocked cell at index 2 (Soccer here) moves the marker, sets currentSkinID
        // and writes it into the saved JSON.
        EngineHost.Click(Skin(2).GetComponent<Button>());
        Assert.Equal(Skin(2), O("imgChoose").transform.parent);
        Assert.Equal("Soccer", GameData.currentSkinID);
        Assert.Contains("\"currentSkinID\":\"Soccer\"", Saved);
        NoScriptErrors();
    }

    [Fact]
    public void ALockedSkinShowsItsConditionAndStaysUnchosen()
    {
        Load();
        Tap("btnSkin");
        // Clicking a locked cell's mask opens the lock tip with that skin's unlock text and leaves
        // Default chosen.
        EngineHost.Click(Skin(1).Find("btnMask").GetComponent<Button>());
        Assert.True(O("imgLockTips").activeSelf);
        Assert.Equal(DataSetter.Instance.skinDataList[1].unlockConditionText, T("txtSkinLock").text);
        Assert.Equal("Default", GameData.currentSkinID);
        Tap("btnLockClose");
        Assert.False(O("imgLockTips").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void HelpTabsSwitchTextAndPicture()
    {
        Load();
        Assert.False(O("helpPage").activeSelf);
        Tap("btnHelp");
        // Brick help is the tab shown on opening.
        Assert.True(O("txtBrickHelp").activeSelf);
        Assert.False(O("txtStackHelp").activeSelf);
        Image pic = O("imgHelpGame").GetComponent<Image>();
        // Each tuple holds a tab button, the one text it should leave visible, and the
        // Icons/list_game number expected for the picture.
        foreach (var (btn, txt, icon) in new[] { ("btnBlockHelp", "txtBlockHelp", 3), ("btnBrickHelp", "txtBrickHelp", 1), ("btnStackHelp", "txtStackHelp", 2) })
        {
            Tap(btn);
            foreach (string t in new[] { "txtStackHelp", "txtBrickHelp", "txtBlockHelp" }) Assert.Equal(t == txt, O(t).activeSelf);
            Assert.Equal(Resources.Load<Sprite>("Icons/list_game" + icon), pic.overrideSprite);
            // Strips the btn prefix and Help suffix: btnBlockHelp has 12 characters, so
            // Substring(3, 5) gives Block and the selector should sit on BlockBtnPos.
            Assert.Equal(O(btn.Substring(3, btn.Length - 7) + "BtnPos").transform.position, O("imgChooseBg").transform.position);
        }
        NoScriptErrors();
    }

    [Fact]
    public void SettingsShowTheUserSetVolumesAndSave()
    {
        Load();
        GameUserInfo user = LyGameRank.getSelfInfo("swjm");
        Tap("btnSet");
        // The name field is filled from the rank service's user info, and the sex marker starts on
        // btnMan.
        Assert.Equal(user.user_name, O("inputName").GetComponent<InputField>().text);
        Assert.Equal(O("btnMan").transform.position, O("imgSexChoose").transform.position);
        Tap("btnWoman");
        Assert.Equal(O("btnWoman").transform.position, O("imgSexChoose").transform.position);

        // Slider values reach the audio sources and GameData after a frame: music drives BgMusic
        // and effects drive UI.
        O("sldMusic").GetComponent<Slider>().value = 0.25f;
        O("sldSoundEffect").GetComponent<Slider>().value = 0.5f;
        EngineHost.Frame();
        Transform sources = SoundManager.Instance.transform;
        Assert.Equal(0.25f, sources.Find("BgMusic").GetComponent<AudioSource>().volume);
        Assert.Equal(0.5f, sources.Find("UI").GetComponent<AudioSource>().volume);
        // 0.25 is exact in binary, so the float compares equal to the double.
        Assert.Equal(0.25, GameData.musicVolume);

        O("inputName").GetComponent<InputField>().text = "Tom";
        // Confirming sends the name Tom, sex 1 from the woman button and head id 1 to the service,
        // shows the success toast and saves musicVolume.
        Tap("btnSure");
        Assert.Equal("更新成功", SdkHost.Toasts[^1]);
        user = LyGameRank.getSelfInfo("swjm");
        Assert.Equal(("Tom", 1, "1"), (user.user_name, user.sex, user.head_id));
        Assert.Contains("\"musicVolume\":0.25", Saved);
        NoScriptErrors();
    }

    [Fact]
    public void ABlockedWordOrAnEmptyNameIsRefused()
    {
        Load();
        string name = LyGameRank.getSelfInfo("swjm").user_name;
        Tap("btnSet");
        InputField input = O("inputName").GetComponent<InputField>();
        // A blocked word and then an empty name are each refused with their own toast, read back
        // as the last two in order; the stored name stays unchanged.
        input.text = "admin";
        Tap("btnSure");
        input.text = "";
        Tap("btnSure");
        Assert.Equal(new[] { "昵称包含非法字符", "昵称不能为空" }, SdkHost.Toasts.GetRange(SdkHost.Toasts.Count - 2, 2));
        Assert.Equal(name, LyGameRank.getSelfInfo("swjm").user_name);
        NoScriptErrors();
    }
}
