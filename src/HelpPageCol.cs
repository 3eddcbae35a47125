/*
 * Drives a three-tab help panel. Start caches the child buttons and the three marker anchors by
 * name and wires each button to its handler. It then leaves only the brick text visible and
 * deactivates the whole panel, so something else must show it later. Each handler plays the shared
 * UI click sound, moves the highlight background onto its button's anchor, and swaps the game
 * picture through a sprite override loaded from Resources. It then activates exactly one of the
 * three text objects.
 */
using StackingUp.Modules;
using UnityEngine;
using EvriDor;
using EvriDor.Managers;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HelpPageCol : MonoBehaviour
{
    /// <summary>
    /// Found by name among this object's direct children in Start; if a child is renamed, Find
    /// returns null and the chained GetComponent call throws.
    /// </summary>
    private Button btnStackHelp;
    private Button btnBrickHelp;
    private Button btnBlockHelp;
    private Transform StackBtnPos;
    private Transform BrickBtnPos;
    private Transform BlockBtnPos;
    private Transform imgChooseBg;

    public GameObject txtStackHelp;
    public GameObject txtBrickHelp;
    public GameObject txtBlockHelp;
    public GameObject imgGameObj;
    private Image imgGame;

    void Start()
    {

        btnStackHelp = transform.Find("btnStackHelp").GetComponent<Button>();
        btnBrickHelp = transform.Find("btnBrickHelp").GetComponent<Button>();
        btnBlockHelp = transform.Find("btnBlockHelp").GetComponent<Button>();

        StackBtnPos = transform.Find("StackBtnPos");
        BrickBtnPos = transform.Find("BrickBtnPos");
        BlockBtnPos = transform.Find("BlockBtnPos");
        imgChooseBg = transform.Find("imgChooseBg");

        imgGame = imgGameObj.GetComponent<Image>();

        btnStackHelp.onClick.AddListener(BtnStackHelpClick);
        btnBrickHelp.onClick.AddListener(BtnBrickHelpClick);
        btnBlockHelp.onClick.AddListener(BtnBlockHelpClick);

        // Only the stack and block texts are hidden here, so the brick text is the one shown until
        // a button is clicked.
        txtStackHelp.SetActive(false);
        txtBlockHelp.SetActive(false);

        // The panel hides itself at the end of its first Start. Start runs only once, so the
        // listeners and cached references stay valid when the panel is activated again later.
        gameObject.SetActive(false);

    }

    void BtnStackHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgChooseBg.position = StackBtnPos.position;

        // overrideSprite changes what the Image draws without touching Image.sprite; if the
        // resource is not found, the load and "as Sprite" cast give null.
        imgGame.overrideSprite = Resources.Load("Icons/list_game2", typeof(Sprite)) as Sprite;

        txtStackHelp.SetActive(true);
        txtBrickHelp.SetActive(false);
        txtBlockHelp.SetActive(false);
    }

    void BtnBrickHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());

        imgChooseBg.position = BrickBtnPos.position;

        imgGame.overrideSprite = Resources.Load("Icons/list_game1", typeof(Sprite)) as Sprite;

        txtStackHelp.SetActive(false);
        txtBrickHelp.SetActive(true);
        txtBlockHelp.SetActive(false);
    }

    void BtnBlockHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());

        imgChooseBg.position = BlockBtnPos.position;

        imgGame.overrideSprite = Resources.Load("Icons/list_game3", typeof(Sprite)) as Sprite;

        txtStackHelp.SetActive(false);
        txtBrickHelp.SetActive(false);
        txtBlockHelp.SetActive(true);
    }
}
