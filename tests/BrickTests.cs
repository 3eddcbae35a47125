/*
 * Covers the brick guide and the rest of the game's shared parts. These are the drag-and-tap
 * tutorial, buying hints with diamonds, the pause panel and the two-finger gesture. They also
 * include the JSON save with its defaults and upgrade of old saves, and the message, singleton and
 * pool examples. Each test builds what it needs through BrickScene or GameTest and advances the
 * engine by frames or seconds. It then checks scene objects, SDK goods and the file at SavePath,
 * and ends with NoScriptErrors.
 */
using System.IO;
using System.Reflection;
using EvriDor;
using EvriDor.Example;
using EvriDor.Managers;
using EvriDor.Pool;
using HedgehogTeam.EasyTouch;
using LitJson;
using lygame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BrickTests : BrickScene
{
    /// <summary>
    /// In this mode, the hint tests spend item 1001 and grant item 1002.
    /// </summary>
    const string Mode = "swjm";

    [Fact]
    public void GuideDragSnapsThenTapOnChild1Passes()
    {
        GuideScene();
        // A drop (50, 40) off the target still snaps child2 exactly onto imgPos.
        EngineHost.Drag(child2.gameObject, child2.position, imgPos.position + new Vector3(50, 40, 0));
        Assert.True(child2.position == imgPos.position);
        EngineHost.Frame();
        Assert.Equal("请点击目标区域将其置于顶层以拼接成目标图形", tips.text);
        Assert.False(finger.gameObject.activeSelf);
        Assert.True(finger2.gameObject.activeSelf);

        // Tapping child1 completes the guide. It clears isFirstPlay both in memory and in the
        // save.
        EngineHost.Click(child1.GetComponent<Button>());
        EngineHost.Frame();
        Assert.Equal("与目标图形一致,恭喜过关!", passTips.text);
        Assert.False(DataManager.Instance.GameData.isFirstPlay);
        Assert.Contains("\"isFirstPlay\":false", Saved);
        // The scene changes between 1.9 s and 2.1 s after passing.
        EngineHost.Run(1.9f);
        Assert.Equal("GuideScence", EngineHost.ActiveScene);
        EngineHost.Run(0.2f);
        Assert.Equal("BrickWorld1", EngineHost.ActiveScene);
        NoScriptErrors();
    }

    [Fact]
    public void APieceDroppedAt80OrMoreGoesBack()
    {
        GuideScene();
        Vector3 start = child2.position;
        // A drop 80 above the target puts child2 back at its start. A later tap on child1 changes
        // nothing, so no tip text appears and isFirstPlay stays true.
        EngineHost.Drag(child2.gameObject, start, imgPos.position + new Vector3(0, 80, 0));
        Assert.True(child2.position == start);
        EngineHost.Click(child1.GetComponent<Button>());
        EngineHost.Frames(3);
        Assert.Equal("", tips.text + passTips.text);
        Assert.True(DataManager.Instance.GameData.isFirstPlay);
        NoScriptErrors();
    }

    [Fact]
    public void FiftyDiamondsBuyTenHints()
    {
        BehindCheck();
        HintPanel();
        GameObject bg = GameObject.Find("HintGetPanel").transform.Find("imglHintGetBg").gameObject;
        Assert.False(bg.activeSelf);
        // Activating the background by hand stands in for opening the panel.
        bg.SetActive(true);
        // Fifty of item 1001 buy ten of item 1002: the balance goes 50 to 0, hints go 0 to 10, and
        // the panel closes.
        EngineHost.Click(Find<Button>("btnUseDiamond"));
        Assert.False(bg.activeSelf);
        Assert.Equal(0, LyGameRank.getSelfGoods(Mode, 1001, 0));
        Assert.Equal(10, LyGameRank.getSelfGoods(Mode, 1002, 0));
        Assert.Equal("0", Find<Text>("txtDiamondCount").text);
        Assert.Equal("10", Find<Text>("txtHintCount").text);
        GameObject tip = GameObject.Find("imgGetHintTrue");
        Assert.NotNull(tip);
        // The success tip hides itself about a second later.
        EngineHost.Run(1.05f);
        Assert.False(tip.activeSelf);

        bg.SetActive(true);
        EngineHost.Click(Find<Button>("btnHintClose"));
        Assert.False(bg.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void TooFewDiamondsShowTheFalseTip()
    {
        BehindCheck();
        // Spending one leaves 49, which is short of the 50 a purchase costs. Nothing is bought,
        // and the label keeps its preset "50".
        LyGameRank.useSelfGoods(Mode, 1001, 1, 0);
        HintPanel();
        GameObject bg = GameObject.Find("HintGetPanel").transform.Find("imglHintGetBg").gameObject;
        bg.SetActive(true);
        EngineHost.Click(Find<Button>("btnUseDiamond"));
        Assert.NotNull(GameObject.Find("imgGetHintFalse"));
        // GameObject.Find returns null for inactive objects, so this shows the success tip is
        // hidden.
        Assert.Null(GameObject.Find("imgGetHintTrue"));
        Assert.Equal(49, LyGameRank.getSelfGoods(Mode, 1001, 0));
        Assert.Equal(0, LyGameRank.getSelfGoods(Mode, 1002, 0));
        Assert.Equal("50", Find<Text>("txtDiamondCount").text);
        NoScriptErrors();
    }

    [Fact]
    public void PausePanelContinuesRestartsAndGoesToTheMenu()
    {
        BehindCheck();
        GameObject panel = PausePanel();
        EngineHost.Click(Find<Button>("btnContinue"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(panel.activeSelf);

        panel.SetActive(true);
        Time.timeScale = 0;
        EngineHost.Click(Find<Button>("btnAgain"));
        EngineHost.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("BrickWorld1", EngineHost.ActiveScene);
        // The panel was destroyed by the scene load, and Unity's == reports a destroyed object as
        // null.
        Assert.True(panel == null);

        PausePanel();
        EngineHost.Click(Find<Button>("btnMainScence"));
        EngineHost.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MainScence", EngineHost.ActiveScene);
        NoScriptErrors();
    }

    [Fact]
    public void TwoFingersHoldDragOffAndThePinchPutsPosUnderGrids()
    {
        Transform grids = Child("grids").transform, pos = Child("pos").transform;
        GestureCol gesture = Add<GestureCol>("Gesture");
        EngineHost.Frame();
        // This fakes a two-finger touch-down and calls the handler directly, instead of going
        // through EasyTouch's event loop.
        EasyTouch.current = new Gesture { type = EasyTouch.EvtType.On_TouchDown2Fingers };
        gesture.OnPonchAction();
        EngineHost.Frames(3);
        Assert.False(GestureCol.isDrag);
        // While two fingers hold, dragging is off and pos is reparented under grids.
        Assert.Same(grids, pos.parent);
        EasyTouch.current = null;
        EngineHost.Frame();
        // With no current touch, drag comes back on the next frame.
        Assert.True(GestureCol.isDrag);
        NoScriptErrors();
    }

    [Fact]
    public void NoSaveGivesDefaultsSavesLandOnDiskAndTheBackKeyQuits()
    {
        BehindCheck();
        Data data = DataManager.Instance.GameData;
        // With no save file, the defaults apply: both first-play flags set, the Default skin, and
        // four skin entries.
        Assert.True(data.isFirstPlay && data.isFirstBlock);
        Assert.Equal("Default", data.currentSkinID);
        Assert.Equal(4, data.skinUnlockDict.Count);
        data.lv = 7;
        DataManager.SaveByJson();
        // SaveByJson writes the file, and reading it back gives lv 7.
        Assert.Equal(7, JsonMapper.ToObject<Data>(Saved).lv);

        // Escape stands for the back key. One frame later a quit has been requested.
        EngineHost.KeyDown(KeyCode.Escape);
        EngineHost.Frame();
        Assert.True(EngineHost.QuitRequested);
        NoScriptErrors();
    }

    [Fact]
    public void AnOldSaveIsReadAndGetsTheMissingSkinKeys()
    {
        // An old save that lists only two skins.
        File.WriteAllText(SavePath, "{\"musicVolume\":0.5,\"isFirstPlay\":false,\"lv\":3,\"skinUnlockDict\":{\"Default\":true,\"Woven\":true}}");
        BehindCheck();
        Data data = JsonMapper.ToObject<Data>(Saved);
        foreach (Data d in new[] { DataManager.Instance.GameData, data })
        {
            Assert.Equal(0.5, d.musicVolume);
            Assert.False(d.isFirstPlay);
            Assert.Equal(3, d.lv);
            Assert.Equal("Default", d.currentSkinID);
            // Both the loaded data and the file written back during the start have all four skin
            // keys in this order. The added Soccer and Retro start locked, and Woven keeps its
            // unlock.
            Assert.Equal("Default,Woven,Soccer,Retro", string.Join(",", d.skinUnlockDict.Keys));
            Assert.True(d.skinUnlockDict["Woven"]);
            Assert.False(d.skinUnlockDict["Soccer"] || d.skinUnlockDict["Retro"]);
        }
        NoScriptErrors();
    }

    [Fact]
    public void MessagesReachTheReceiverAndTheSingletonLogs()
    {
        Add<ReceiverExample>("Receiver");
        Add<SenderExample>("Sender");
        Add<SingletonExample>("Singleton");
        // A single frame runs the examples' Start methods. Their Console output is captured so the
        // test can look for the messages.
        string log = Log(() => EngineHost.Frame());
        Assert.Contains("Msg is :This is a test", log);
        Assert.Contains("Msg is :1", log);
        Assert.Contains("singleton", log);
        NoScriptErrors();
    }

    [Fact]
    public void PoolExampleTakesTenBallsThatComeBackAfterThreeSeconds()
    {
        GameObject prefab = EngineHost.Prefab("Prefabs/PlayerBall_01");
        prefab.tag = "Player";
        prefab.AddComponent<PoolClearBall>();
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, -10);
        Add<PoolExample>("PoolExample");
        EngineHost.Frame();
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Player");
        // Ten balls are placed at the camera's position, named exactly as the prefab without a
        // clone suffix.
        Assert.Equal(10, balls.Length);
        Assert.All(balls, b => Assert.True(b.transform.position == cam.transform.position && b.name == "PlayerBall_01"));
        EngineHost.Run(2.9f);
        // All ten are still active at 2.9 s. By 3.1 s they are all inactive, and
        // FindGameObjectsWithTag skips inactive objects.
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("Player").Length);
        EngineHost.Run(0.2f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
        // Taking from the pool again returns one of the same ten objects, reactivated.
        GameObject again = WSingleton<WObjectPool>.Instance.GetObj("PlayerBall_01");
        Assert.Contains(again, balls);
        Assert.True(again.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void SmallBehaviours()
    {
        scoreTxtCtrl score = Add<scoreTxtCtrl>("AddScoreText");
        ParticleSystem effect = Add<ParticleSystem>("Effect");
        effect.duration = 0.3f;
        effect.gameObject.AddComponent<ParticalesCtrl>();
        BoxCollider area = Add<BoxCollider>("Area");
        area.isTrigger = true;
        area.gameObject.AddComponent<RecycleTrigger>();
        BoxCollider piece = Add<BoxCollider>("Piece");
        piece.size = new Vector3(0.2f, 0.2f, 0.2f);
        piece.gameObject.AddComponent<Rigidbody>();
        Camera cam = Add<Camera>("Camera");
        cam.backgroundColor = Color.red;
        TestScript test = cam.gameObject.AddComponent<TestScript>();

        EngineHost.Frames(15);
        // After 15 frames the score text is scaled to 0.75 and has risen to y 162.5, which is 650
        // × 0.25.
        Assert.True(score.transform.localScale == new Vector3(0.75f, 0.75f, 0));
        Assert.Equal(650 * 0.25f, score.transform.position.y, 2);
        Assert.True(effect != null && piece.gameObject.activeSelf);
        // The private texture is read by reflection. Its centre pixel (540, 960) follows the
        // camera's background colour, changing by the next frame.
        Texture2D tex = (Texture2D)typeof(TestScript).GetField("texture2D", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(test);
        Assert.Equal(Color.red, tex.GetPixel(540, 960));
        cam.backgroundColor = Color.blue;
        EngineHost.Frame();
        Assert.Equal(Color.blue, tex.GetPixel(540, 960));

        EngineHost.Run(0.5f);
        // Half a second later the score text and the 0.3 s effect have been destroyed. The piece
        // inside the trigger area has been switched off, but the area itself stays.
        Assert.True(score == null && effect == null);
        Assert.False(piece.gameObject.activeSelf);
        Assert.True(area.gameObject.activeSelf);
        NoScriptErrors();
    }
}
