/*
 * Builds the StackingUp scene in code for tests that play it. The constructor first gives the
 * prefabs the components the game looks for: stack controllers, colliders, renderers, particle
 * systems and text. It then registers Build as the scene builder and runs BehindCheck. Only after
 * that does it load the scene, so Build runs during that load and fills the protected UI, camera
 * and button fields. An optional best score is submitted before loading so the scene can read it.
 * Tests then play with TapAt, which follows the top slab under StackHolder.
 */
using EvriDor.Managers;
using PathologicalGames;
using StackingUp.Managers;
using StackingUp.Modules;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The StackingUp scene as the editor builds it, its prefabs, and taps on the moving slab.</summary>
public abstract class StackScene : GameTest
{
    /// <summary>
    /// Set by Build during the constructor's LoadScene, so null before that load.
    /// </summary>
    protected StackMainUI ui;
    protected StackGameController game;
    protected Transform camHolder;
    /// <summary>
    /// Kept so tests can click panel buttons directly; the pause and game-over panels each have
    /// their own Restart.
    /// </summary>
    protected Button resumeBtn, pauseRestartBtn, pauseMenuBtn, overRestartBtn, reviveBtn;

    protected StackScene(int bestScore = 0)
    {
        GameObject stack = EngineHost.Prefab("Prefabs/Stacks/Stack_Default");
        stack.AddComponent<StackController>();
        stack.AddComponent<BoxCollider>();
        stack.AddComponent<Rigidbody>().isKinematic = true;
        stack.AddComponent<Renderer>();
        GameObject bas = EngineHost.Prefab("Prefabs/Stacks/Stack_Base");
        bas.AddComponent<StackController>();
        // The base prefab gets a child named Top with its own controller and renderer.
        Add<StackController>("Top", bas.transform).gameObject.AddComponent<Renderer>();
        EngineHost.Prefab("Particales/MatchEffect").AddComponent<ParticleSystem>();
        EngineHost.Prefab("Particales/ComboEffect").AddComponent<ParticleSystem>();
        EngineHost.Prefab("Prefabs/UI/AddScoreText").AddComponent<Text>();
        EngineHost.RegisterScene("StackingUp", Build);
        BehindCheck();
        // Submitted before the load so the scene starts with this best already on the board.
        if (bestScore > 0) lygame.LyGameRank.submitRankScore("swjm", bestScore.ToString(), r => { });
        EngineHost.LoadScene("StackingUp");
        game = StackGameController.Instance;
        // Tests expect the round to be in the Playing state after these 2.1 s.
        EngineHost.Run(2.1f);
    }

    void Build()
    {
        ui = Add<StackMainUI>("UI_StackingUp");
        Transform t = ui.transform;
        ui.pauseButton = Add<Button>("PauseButton", t);
        ui.pauseButton.onClick.AddListener(() => { ui.SetPauseButtonClicked(true); ui.OnPause(); });
        ui.diamondText = Add<Text>("DiamondText", t);
        ui.scoreText = Add<Text>("ScoreText", t);
        ui.guideText = Add<Text>("GuideText", t);
        ui.skinUnlock = Child("SkinUnlock", t);
        ui.skinUnlockImage = Add<Image>("Image", ui.skinUnlock.transform);
        // Hidden until a skin unlocks during play.
        ui.skinUnlock.SetActive(false);
        ui.bgGradientCtrl = Add<Image>("Bg", t).gameObject.AddComponent<BgGradientCtrl>();
        ui.levelUI = Child("LevelUI", t);
        ui.pauseUI = Panel<PauseUI>("PauseUI", t);
        ui.pauseUI.resumeButton = resumeBtn = Add<Button>("Resume", ui.pauseUI.transform);
        ui.pauseUI.restartButton = pauseRestartBtn = Add<Button>("Restart", ui.pauseUI.transform);
        ui.pauseUI.mainMenuButton = pauseMenuBtn = Add<Button>("MainMenu", ui.pauseUI.transform);
        ui.gameOverUI = Panel<GameOverUI>("GameOverUI", t);
        ui.gameOverUI.restartButton = overRestartBtn = Add<Button>("Restart", ui.gameOverUI.transform);
        ui.gameOverUI.mainMenuButton = Add<Button>("MainMenu", ui.gameOverUI.transform);
        ui.gameOverUI.scoreText = Add<Text>("Score", ui.gameOverUI.transform);
        ui.gameOverUI.highestScoreText = Add<Text>("HighestScore", ui.gameOverUI.transform);
        ui.reviveUI = Panel<ReviveUI>("ReviveUI", t);
        ui.reviveUI.reviveButton = reviveBtn = Add<Button>("Revive", ui.reviveUI.transform);
        ui.reviveUI.giveUpButton = Add<Button>("GiveUp", ui.reviveUI.transform);
        ui.reviveUI.prizeText = Add<Text>("Prize", ui.reviveUI.transform);

        camHolder = Add<CameraController>("CameraHolder").transform;
        Camera cam = Add<Camera>("Main Camera", camHolder);
        // Tagged MainCamera so Camera.main finds it, and placed at (8, 9.5, 8), turned 225° about
        // Y and tilted 42.5° down, to look at the stack diagonally.
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(8f, 9.5f, 8f);
        cam.transform.localRotation = Quaternion.Euler(42.5f, 225f, 0f);
        // Empty spawn pools, one per group name the game spawns into.
        foreach (string pool in new[] { "Stacks", "Particles", "UIObjects" }) Add<SpawnPool>(pool);
        Add<StackGameController>("StackGameController");
    }

    // An inactive panel of the scene: its OnEnable runs first when it opens.
    static T Panel<T>(string name, Transform parent) where T : Component
    {
        GameObject panel = Child(name, parent);
        panel.SetActive(false);
        return panel.AddComponent<T>();
    }

    protected static GameController.GameState State => GameController.Instance.CurGameState;
    /// <summary>
    /// Found by name on each use, so it reflects the holder the game creates.
    /// </summary>
    protected static Transform Holder => GameObject.Find("StackHolder").transform;
    /// <summary>
    /// The newest child of StackHolder is the slab currently moving.
    /// </summary>
    protected static Transform Slab => Holder.GetChild(Holder.childCount - 1);

    /// <summary>Waits until the slab passes offset on its axis , then touches; returns the slab's place then.</summary>
    protected static Vector3 TapAt(float offset, float dt = 1f / 60)
    {
        // One frame reveals the slab's axis: z if its z changed, x otherwise.
        Transform s = Slab;
        Vector3 was = s.position;
        EngineHost.Frame(dt);
        bool z = s.position.z != was.z;
        // Advances until that coordinate reaches offset, capped at 6000 frames (100 s at 60 fps).
        // Because it only waits for a rising coordinate, a slab already past offset is tapped at
        // once.
        for (int i = 0; i < 6000 && (z ? s.position.z : s.position.x) < offset; i++) EngineHost.Frame(dt);
        // Recorded before the touch as the place the cut is made against.
        Vector3 at = s.position;
        EngineHost.Touch(Vector2.zero);
        // One more frame lets the touch be handled before returning.
        EngineHost.Frame();
        return at;
    }
}
