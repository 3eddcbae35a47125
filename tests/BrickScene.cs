/*
 * Base class for the brick tests. The constructor resets the statics the brick scripts share,
 * including MsgDispatcher's private callback table, which it clears by reflection. This stops
 * listeners added in earlier tests from firing. GuideScene registers a guide scene, loads it
 * behind the loader's Init and runs one frame. HintPanel and PausePanel build their panels in
 * whatever scene is active. Log captures Console output while it runs an action.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using EvriDor;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The brick guide and panels and the example scenes, built as the editor would; statics reset.</summary>
public abstract class BrickScene : GameTest
{
    /// <summary>
    /// These instance fields are filled by the GuideScene callback, which runs during LoadScene on
    /// the same test instance.
    /// </summary>
    protected Transform imgPos, child1, child2, finger, finger2;
    protected Text tips, passTips;

    protected BrickScene()
    {
        // These statics outlive test instances. isDrag goes back to true and any touch left by an
        // earlier test is dropped.
        GuideCol.isPassYi = false;
        GestureCol.isDrag = true;
        EasyTouch.current = null;
        ((IDictionary)typeof(MsgDispatcher).GetField("msgCallbacks", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    protected static Transform At(string name, Transform parent, float x, float y)
    {
        Transform t = Child(name, parent).transform;
        t.position = new Vector3(x, y, 0);
        return t;
    }

    /// <summary>
    /// Built on GameObject.Find, so it fails with a NullReferenceException for an inactive or
    /// missing object.
    /// </summary>
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    // 引导场景：child2 拖到 imgPos 上，child1 已在目标处
    protected void GuideScene()
    {
        EngineHost.RegisterScene("GuideScence", () =>
        {
            Transform canvas = Child("Canvas").transform;
            imgPos = At("imgPos", canvas, 540, 1200);
            // child1 starts on the target at (540, 1200) and child2 starts at (540, 500).
            // imgFinger points near child2, and imgFinger2 starts hidden near the target.
            child1 = At("child1", canvas, 540, 1200);
            child1.gameObject.AddComponent<Button>();
            child2 = At("child2", canvas, 540, 500);
            child2.gameObject.AddComponent<Child2Drag>();
            finger = At("imgFinger", canvas, 600, 450);
            finger2 = At("imgFinger2", canvas, 600, 1150);
            finger2.gameObject.SetActive(false);
            tips = Add<Text>("txtTips", canvas);
            passTips = Add<Text>("txtPassTips", canvas);
            GuideCol g = canvas.gameObject.AddComponent<GuideCol>();
            g.imgPos = imgPos; g.child1 = child1; g.child2 = child2; g.imgFinger = finger; g.imgFinger2 = finger2;
            g.txtTips = tips; g.txtPassTips = passTips;
        });
        BehindCheck();
        EngineHost.LoadScene("GuideScence");
        EngineHost.Frame();
    }

    // 提示购买面板（关卡界面的一部分）
    protected void HintPanel()
    {
        // The test sees imglHintGetBg inactive after this method's frame, so the panel starts
        // hidden.
        Transform panel = Add<HintGetPanelCol>("HintGetPanel").transform;
        Transform bg = Child("imglHintGetBg", panel).transform;
        Add<Button>("btnHintClose", bg);
        Add<Button>("btnUseDiamond", bg);
        Child("imgGetHintTrue", panel);
        Child("imgGetHintFalse", panel);
        // The label is preset to 50. The tests see it become "0" after a purchase or stay at "50"
        // when one is refused.
        Add<Text>("txtDiamondCount").text = "50";
        Add<Text>("txtHintCount").text = "0";
        EngineHost.Frame();
    }

    protected static GameObject PausePanel()
    {
        Transform panel = Add<PuasePanelCol>("PuasePanel").transform;
        Add<Button>("btnContinue", panel);
        Add<Button>("btnAgain", panel);
        Add<Button>("btnMainScence", panel);
        EngineHost.Frame();
        // Time is stopped after the start frame, as a pause would leave it. The panel's buttons
        // are expected to set it back to 1.
        Time.timeScale = 0;
        return panel.gameObject;
    }

    protected static string Log(Action run)
    {
        StringWriter w = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(w);
        // The finally block puts Console.Out back even if the action throws. That way a failing
        // test does not silence output for later tests.
        try { run(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }
}
