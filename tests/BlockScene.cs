/*
 * Builds the BuildingBlock scene by hand for tests and keeps its objects in static fields. The
 * constructor registers the prefabs the game scripts load: the flying cube, the tutorial guide and
 * the two explosion effects. It also registers the scene builder and puts the game scripts' static
 * flags back to their start values. Load runs the loader's Init, then loads the scene, and each
 * load calls Build again to make a fresh board, markers, camera and UI panels. Cube, Flying,
 * Landed and Swipe let tests set up stacks, count cubes by tag and imitate drags.
 */
using EvriDor.Modules;
using StackingUp.Modules;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The BuildingBlock scene as the editor sets it up, its prefabs, and the static state its scripts keep.</summary>
public class BlockScene : GameTest
{
    /// <summary>
    /// Build is a static scene callback, so it can only hand objects to tests through statics.
    /// Every LoadScene of BuildingBlock replaces them with the new scene's objects.
    /// </summary>
    protected static Transform board, tips;
    protected static Camera cam;
    protected static GameObject overPanel, revivePanel, pausePanel, mask;
    protected static Button btnPause;

    protected BlockScene()
    {
        // The CubeFly prefab has the tag Flying() searches for and the CubeCol script.
        // Cube(scored: true) instantiates this same prefab.
        GameObject cube = EngineHost.Prefab("Prefabs/BuildingBlock/CubeFly");
        cube.tag = "CubeFly";
        cube.AddComponent<BoxCollider>();
        cube.AddComponent<Rigidbody>().useGravity = false;
        cube.AddComponent<MeshRenderer>();
        cube.AddComponent<CubeCol>();
        GameObject guide = EngineHost.Prefab("Prefabs/BuildingBlock/blockFirstPlay");
        guide.AddComponent<BlockGuideUICol>();
        // Children are added in this order: fingerPos, imgFinger, txtTips, imgFinger2. That makes
        // txtTips child index 2, which the tutorial test reads with GetChild(2).
        Child("fingerPos", guide.transform); Child("imgFinger", guide.transform);
        Add<Text>("txtTips", guide.transform); Child("imgFinger2", guide.transform).SetActive(false);
        EngineHost.Prefab("Particales/kubic/exp_little").AddComponent<ParticleSystem>();
        EngineHost.Prefab("Particales/kubic/exp_big").AddComponent<ParticleSystem>();
        // The builder is stored rather than run now. The hierarchy is rebuilt on every load of
        // BuildingBlock, including the reloads after btnReplay and btnAgain.
        EngineHost.RegisterScene("BuildingBlock", Build);
        // These statics outlive both scenes and test instances. Without this reset, one test's
        // score, isGameOver or speed would carry into the next test.
        BuildingBlockGameCol.score = 0; BuildingBlockGameCol.isFly = BuildingBlockGameCol.isCreate = BuildingBlockGameCol.isGameOver = false;
        BuildingBlockGameCol.isRevive = BuildingBlockGameCol.gameJieSuan = BuildingBlockGameCol.isChangeCamera = false;
        CubeCol.speed = 0; CubeTipsCol.isActive = false;
        BaseRotate.isFirst = BaseRotate.isRotate = false; BaseRotate.isLuo = true;
        BlockGuideUICol.isSecond = BlockGuideUICol.isThree = false;
    }

    /// <summary>Starts behind the signature check and loads the block scene (tutorial or not).</summary>
    protected static void Load(bool firstPlay = false)
    {
        BehindCheck();
        // This is set after BehindCheck, so whatever value was loaded or defaulted there is
        // replaced before the scene's scripts start.
        EvriDor.Managers.DataManager.Instance.GameData.isFirstBlock = firstPlay;
        EngineHost.LoadScene("BuildingBlock");
    }

    static void Build()
    {
        Transform parent = Child("parent").transform;
        board = Add<BaseRotate>("base", parent).transform;
        // This lays a 3x3 floor at y 0, with x = i % 3 - 1 and z = i / 3 - 1. For example, i = 0
        // gives (-1, 0, -1), i = 4 gives (0, 0, 0) and i = 8 gives (1, 0, 1). These nine CubeFlood
        // objects are the ones Landed subtracts.
        for (int i = 0; i < 9; i++) Cube(i % 3 - 1, 0, i / 3 - 1);
        BuildingBlockGameCol game = Add<BuildingBlockGameCol>("game", board);
        Add<ExpBigCol>("exp_big", board).gameObject.SetActive(false);
        Transform spheres = Child("spheres").transform;
        spheres.position = Vector3.up;
        for (int i = 0; i < 27; i++)
        {
            Transform s = Child((i + 1) + "", spheres).transform;
            // Sphere i sits at x = i % 3 - 1, y = i / 9 and z = i / 3 % 3 - 1, under a parent at y
            // 1. For example, i = 3 gives local (-1, 0, 0), and its "pos4" child ends at world
            // (-1, 9, 0).
            s.localPosition = new Vector3(i % 3 - 1, i / 9, i / 3 % 3 - 1);
            Child("pos" + (i + 1), s).transform.localPosition = Vector3.up * 8;
            // Only the first nine indices, one for each floor column, also get a rayObj. It sits
            // at height 20 over that column and has an inactive "warning" child.
            if (i > 8) continue;
            GameObject ray = Child("rayObj");
            ray.tag = "rayObj";
            ray.transform.position = new Vector3(i % 3 - 1, 20, i / 3 - 1);
            Child("warning", ray.transform).SetActive(false);
        }
        Child("spheresPos").transform.position = Vector3.up;
        // Tests measure the spawned group's distance from this point, at (0, 1, -4), to check
        // which way the group faces.
        game.pos = Child("pos");
        game.pos.transform.position = new Vector3(0, 1, -4);
        cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 63.5f, -60);
        tips = Add<CubeTipsCol>("tips").transform;
        // There are four inactive tip markers, one for each cube of a group of up to four.
        for (int i = 0; i < 4; i++) Child("tip", tips).SetActive(false);
        Transform ui = Child("Canvas").transform;
        Add<Text>("txtScore", ui); Add<Text>("txtDiamondCount", ui);
        game.imgBg = Add<Image>("imgBg", ui).gameObject;
        game.imgBg.AddComponent<BgGradientCtrl>();
        game.BgColorStart = new[] { Color.red, Color.blue };
        game.BgColorEnd = new[] { Color.white, Color.black };
        game.myMaterial = new[] { new Material(), new Material() };
        // The chained assignment gives the game and the tests the same mask object.
        game.imgMask = mask = Child("imgMask", ui);
        mask.SetActive(false);
        BlockGameOverPanelCol over = Add<BlockGameOverPanelCol>("GameOverPanel", ui);
        overPanel = over.gameObject;
        foreach (string n in new[] { "txtCurrentScore", "txtHigHestScore" }) Add<Text>(n, overPanel.transform);
        foreach (string n in new[] { "btnReplay", "btnBack", "btnClose" }) Add<Button>(n, overPanel.transform);
        // All three rank rows get their Text and Image fields filled. The game-over test reads the
        // texts of row 0 and the names of rows 1 and 2.
        over.rankRowItems = new GameObject[3];
        over.avatarSprites = new[] { new Sprite() };
        for (int i = 0; i < 3; i++)
        {
            RankListItem row = Add<RankListItem>("row", overPanel.transform);
            row.numRank = Add<Text>("num", row.transform);
            row.avatarFrame = Add<Image>("frame", row.transform);
            row.avatar = Add<Image>("avatar", row.avatarFrame.transform);
            row.userName = Add<Text>("name", row.transform);
            row.userScore = Add<Text>("score", row.transform);
            over.rankRowItems[i] = row.gameObject;
        }
        game.GameOverPanel = overPanel;
        overPanel.SetActive(false);
        revivePanel = game.UseDiamondPanel = Add<BlockUseRevivePanel>("UseDiamondPanel", ui).gameObject;
        Add<Button>("btnRevive", revivePanel.transform); Add<Button>("btnNoRevive", revivePanel.transform);
        revivePanel.SetActive(false);
        BlockPauseCol pause = Add<BlockPauseCol>("PausePanel", ui);
        pausePanel = pause.gameObject;
        pause.btnContinue = Add<Button>("btnContinue", pausePanel.transform);
        pause.btnAgain = Add<Button>("btnAgain", pausePanel.transform);
        pause.btnMainScence = Add<Button>("btnMainScence", pausePanel.transform);
        pausePanel.SetActive(false);
        btnPause = Add<Button>("btnPause", ui);
        // These three runtime listeners stand in for the inspector wiring. A single click on
        // btnPause runs all of them in the order they were added.
        btnPause.onClick.AddListener(pause.Click);
        btnPause.onClick.AddListener(pause.MaskLuoClick);
        btnPause.onClick.AddListener(() => pausePanel.SetActive(true));
    }

    /// <summary>A landed cube of the board: the floor at y 0, or a stack a test sets up (a landed CubeFly when scored).</summary>
    protected static GameObject Cube(float x, float y, float z, bool scored = false)
    {
        // A scored cube is a CubeFly instance, with its CubeCol and Rigidbody, parented to the
        // board. Any other cube is a bare object that gets only a BoxCollider. Both kinds are
        // retagged CubeFlood, so they count as landed.
        GameObject c = scored ? Object.Instantiate(Resources.Load<GameObject>("Prefabs/BuildingBlock/CubeFly"), board) : Child("CubeFlood", board);
        c.tag = "CubeFlood";
        c.transform.position = new Vector3(x, y, z);
        if (!scored) c.AddComponent<BoxCollider>();
        else
        {
            // The instance is left as a cube that has finished dropping. It is kinematic, which is
            // the same state the clearing test counts as settled.
            c.GetComponent<CubeCol>().childXiaLuo = false;
            c.GetComponent<Rigidbody>().isKinematic = true;
        }
        return c;
    }

    protected static GameObject[] Flying() => GameObject.FindGameObjectsWithTag("CubeFly");
    /// <summary>
    /// The nine floor cubes from Build are subtracted, so this reads 0 right after a load.
    /// </summary>
    protected static int Landed() => GameObject.FindGameObjectsWithTag("CubeFlood").Length - 9;

    protected static void Swipe(float dx)
    {
        // Each swipe presses at (500, 800) and releases dx to the right, with a frame after each
        // step. A dx of 0 acts as a tap.
        EngineHost.MouseDown(new Vector2(500, 800)); EngineHost.Frame();
        EngineHost.MouseUp(new Vector2(500 + dx, 800)); EngineHost.Frame();
    }
}
