/*
 * Builds the main menu scene by hand for tests, so the menu scripts find the objects they look up
 * by name and the fields that would be set in the inspector. The constructor registers the
 * builder, the skin item prefab with its children, and the effect and wait prefabs. It also
 * registers three list_game icons. Every object made through C is recorded in objs under its name,
 * so tests reach it with O, B and Tap. Build clears objs on each load, then creates the canvas,
 * pools, tabs, panels and pages, and finally MainPanel, which it wires to the pages.
 */
using System;
using System.Collections.Generic;
using EvriDor.Modules;
using PathologicalGames;
using StackingUp.Modules;
using UnityEngine;
using UnityEngine.UI;

/// <summary>MainScence as the editor builds it: the objects the menu scripts find by name, inspector wiring, prefabs.</summary>
public abstract class MenuScene : GameTest
{
    /// <summary>
    /// If C is called twice with the same name, the later object replaces the earlier one in the
    /// table.
    /// </summary>
    protected readonly Dictionary<string, GameObject> objs = new Dictionary<string, GameObject>();

    protected MenuScene()
    {
        EngineHost.RegisterScene("MainScence", Build);
        EngineHost.Prefab("Particales/brick world_eff/qandao");
        EngineHost.Prefab("Prefabs/Birck/skinWait");
        GameObject item = EngineHost.Prefab("Prefabs/Birck/skinItem");
        // The skin item prefab gets btnMask and imgChoosePos children, plus its own Image, Button
        // and SkinItemBtnClick.
        C("btnMask", item.transform, typeof(Image), typeof(Button));
        C("imgChoosePos", item.transform);
        item.AddComponent<Image>(); item.AddComponent<Button>(); item.AddComponent<SkinItemBtnClick>();
        // The icons are empty sprites registered as the assets list_game1 to list_game3.
        for (int i = 1; i <= 3; i++) EngineHost.RegisterAsset("Icons/list_game" + i, Sprite.Create(null, new Rect(), Vector2.zero));
    }

    // 进入主菜单：签名校验之后的 Init，再一帧让各脚本 Start
    protected void Load()
    {
        // A null ActiveScene means nothing has loaded yet in this test, so the menu is reached
        // through BehindCheck. Otherwise only MainScence is reloaded, and no second GameLoader is
        // made.
        if (EngineHost.ActiveScene == null) BehindCheck(); else EngineHost.LoadScene("MainScence");
        EngineHost.Frame();
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException instead of returning null.
    /// </summary>
    protected GameObject O(string name) => objs[name];
    protected Button B(string name) => objs[name].GetComponent<Button>();
    /// <summary>
    /// One frame after the click lets whatever the handler started take effect before the test
    /// checks.
    /// </summary>
    protected void Tap(string name) { EngineHost.Click(B(name)); EngineHost.Frame(); }

    protected GameObject C(string name, Transform parent, params Type[] types)
    {
        return objs[name] = Child(name, parent, types);
    }

    /// <summary>
    /// Every field of the row gets its own child, with the avatar nested under its frame. This
    /// serves both the pooled rank prefab and the user's own row.
    /// </summary>
    static RankListItem Row(GameObject go)
    {
        RankListItem r = go.AddComponent<RankListItem>();
        r.boxImage = go.AddComponent<Image>();
        r.crownRank = Child("crown", go.transform).AddComponent<Image>();
        r.numRank = Child("num", go.transform).AddComponent<Text>();
        r.avatarFrame = Child("frame", go.transform).AddComponent<Image>();
        r.avatar = Child("avatar", r.avatarFrame.transform).AddComponent<Image>();
        r.userName = Child("name", go.transform).AddComponent<Text>();
        r.userScore = Child("score", go.transform).AddComponent<Text>();
        return r;
    }

    void Build()
    {
        // The table is cleared so its entries point at this load's objects and not at the last
        // scene's destroyed ones.
        objs.Clear();
        Transform root = C("Canvas", null).transform;
        // Rank rows come from a SpawnPool named UIObjects, which holds a pool for the RankListItem
        // prefab.
        SpawnPool pool = C("UIObjects", null).AddComponent<SpawnPool>();
        GameObject rowPrefab = EngineHost.Prefab("UI/RankListItem");
        rowPrefab.AddComponent<RectTransform>();
        Row(rowPrefab);
        pool.CreatePrefabPool(new PrefabPool(rowPrefab.transform));

        string[] tabs = { "Game", "Rank", "Skin", "Help", "Set" };
        Transform jiao = C("imgJiao", root).transform;
        for (int i = 0; i < tabs.Length; i++)
        {
            // Each of the five tabs gets a marker at x = 100 × index: gamePos at 0, rankPos at 100
            // and so on up to setPos at 400. Each also gets an img child under imgJiao and a btn
            // button.
            C(tabs[i].ToLower() + "Pos", root).transform.position = new Vector3(100 * i, 0, 0);
            C("img" + tabs[i], jiao);
            C("btn" + tabs[i], root, typeof(Button));
        }
        foreach (string n in new[] { "btnBrick", "btnStack", "btnBlock", "btnSignIn", "promoButton", "videoShareBtn" }) C(n, root, typeof(Button));
        C("imgSignRedPot", root);
        C("txtGPDiamondCount", root, typeof(Text));
        C("imgBg", root, typeof(Image), typeof(BgGradientCtrl));

        Transform game = C("gamePage", root).transform;
        C("StartPage", game, typeof(ScrollRect), typeof(StartPageScrollView));
        C("toLeft", game); C("toRight", game);

        // 签到面板
        Transform sign = C("SignInPanel", root).transform;
        C("btnSignInClose", sign, typeof(Button)); C("btnSginInDay", sign, typeof(Button)); C("imgSignMask", sign);
        Transform days = C("SignInDay", sign).transform;
        // Seven day slots, day0 to day6, each with a reward text and a done marker.
        for (int i = 0; i < 7; i++)
        {
            Transform d = C("day" + i, days, typeof(Image)).transform;
            C("reward" + i, d, typeof(Text)); C("done" + i, d);
        }
        sign.gameObject.AddComponent<SignInPanelCol>();

        // 排行页
        Transform rank = C("rankPage", root).transform;
        // The page starts hidden, and RankUI's fields are filled here as the inspector would.
        rank.gameObject.SetActive(false);
        RankUI ui = rank.gameObject.AddComponent<RankUI>();
        ui.rankList = C("rankList", rank, typeof(RectTransform)).transform;
        ui.userRankWindow = C("userRankWindow", rank);
        Row(ui.userRankWindow);
        ui.btnStackRank = C("btnStackRank", rank, typeof(Button)).GetComponent<Button>();
        ui.btnBlockRank = C("btnBlockRank", rank, typeof(Button)).GetComponent<Button>();
        (ui.imgStackPos = C("imgStackPos", rank).transform).position = new Vector3(0, 50, 0);
        (ui.imgBlockPos = C("imgBlockPos", rank).transform).position = new Vector3(200, 50, 0);
        ui.imgRankChooseBg = C("imgRankChooseBg", rank);
        ui.chooseImage = C("chooseImage", rank, typeof(Image)).GetComponent<Image>();

        // 皮肤页
        Transform skin = C("skinPage", root).transform;
        skin.gameObject.SetActive(false);
        // skinGrids is nested under ScrollView.
        C("skinGrids", C("ScrollView", skin).transform);
        C("imgChoose", skin);
        Transform tips = C("imgLockTips", skin).transform;
        C("txtSkinLock", tips, typeof(Text)); C("imgSkinLock", tips, typeof(Image)); C("btnLockClose", tips, typeof(Button));
        skin.gameObject.AddComponent<SkinPageCol>();

        // 帮助页：开场激活，Start 中自行隐藏
        Transform help = C("helpPage", root).transform;
        string[] games = { "Stack", "Brick", "Block" };
        // This makes the Stack, Brick and Block help buttons, their markers at x 0, 100 and 200 (y
        // 200), and their text objects.
        for (int i = 0; i < 3; i++)
        {
            C("btn" + games[i] + "Help", help, typeof(Button));
            C(games[i] + "BtnPos", help).transform.position = new Vector3(100 * i, 200, 0);
            C("txt" + games[i] + "Help", help);
        }
        C("imgChooseBg", help);
        C("imgHelpGame", help, typeof(Image));
        HelpPageCol hp = help.gameObject.AddComponent<HelpPageCol>();
        // O reads the objects just made in this Build, so these fields point at the current scene.
        hp.txtStackHelp = O("txtStackHelp"); hp.txtBrickHelp = O("txtBrickHelp"); hp.txtBlockHelp = O("txtBlockHelp"); hp.imgGameObj = O("imgHelpGame");

        // 设置页
        Transform set = C("setPage", root).transform;
        set.gameObject.SetActive(false);
        C("inputName", set, typeof(InputField));
        // The sex buttons sit at x 0 and x 100 on y 300.
        C("btnMan", set, typeof(Button)).transform.position = new Vector3(0, 300, 0);
        C("btnWoman", set, typeof(Button)).transform.position = new Vector3(100, 300, 0);
        C("btnSure", set, typeof(Button));
        C("sldMusic", set, typeof(Slider)); C("sldSoundEffect", set, typeof(Slider));
        C("imgHeadIcon", set, typeof(Image)); C("imgSexChoose", set);
        set.gameObject.AddComponent<SetPageCol>();

        // MainPanel is made last, so every page and button it is given already exists.
        MainPanelCol main = C("MainPanel", root).AddComponent<MainPanelCol>();
        main.imgBg = O("imgBg");
        main.promoButton = B("promoButton"); main.videoShareBtn = B("videoShareBtn");
        main.rankPage = rank.gameObject; main.skinPage = skin.gameObject; main.helpPage = help.gameObject; main.setPage = set.gameObject;
        main.SignInPanel = sign.gameObject;
    }
}
