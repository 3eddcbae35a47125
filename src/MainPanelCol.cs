/*
 * Runs the main menu. Start logs an analytics event, closes the banner ad, stops background music
 * and starts an endless background colour cycle. It then looks up tab buttons, pages and the tab
 * marker by global name, shows the goods count and wires the tab, mode, sign-in and two SDK-driven
 * buttons. The five tab handlers share one pattern: move imgJiao to the tab's anchor, activate one
 * page, show the matching imgJiao child through ActiveOne, and hide the clicked tab's button. Mode
 * buttons load a scene directly. The promo and video-share buttons appear only once their icons
 * download, which is rechecked on every enable.
 */
using StackingUp.Modules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Tools;
using UnityEngine.UI;
using lygame;
using UnityEngine.SceneManagement;

public class MainPanelCol : MonoBehaviour
{

    /// <summary>
    /// Must carry a BgGradientCtrl component; Start fetches it before starting the colour
    /// coroutine.
    /// </summary>
    public GameObject imgBg;
    private BgGradientCtrl bgGradientCtrl;
    /// <summary>
    /// Index into DataSetter.colorDataList for the palette now shown; the coroutine advances it and
    /// wraps it back to 0.
    /// </summary>
    private int colorIndex;

    /// <summary>
    /// Picks a random palette, applies it at once with SetColor, then loops: blend to the current
    /// entry, wait 8 seconds, advance with wraparound. The first ChangeColor targets the palette
    /// just set, so the first visible change comes after 8 seconds. For example, with 4 entries and
    /// a start of 2, the blends go 2, 3, 0, 1, 2 and so on. The loop has no exit and stops only
    /// when the coroutine's host is disabled or destroyed. An empty list makes the first index
    /// lookup throw.
    /// </summary>
    private IEnumerator ChangeColorEnum()
    {

        colorIndex = Random.Range(0, WSingleton<DataSetter>.Instance.colorDataList.Count);
        bgGradientCtrl.SetColor(WSingleton<DataSetter>.Instance.colorDataList[colorIndex].bgTopColor,
          WSingleton<DataSetter>.Instance.colorDataList[colorIndex].bgBottomColor);
        while (true)
        {
            print("dd");
            bgGradientCtrl.ChangeColor(WSingleton<DataSetter>.Instance.colorDataList[colorIndex].bgTopColor,
            WSingleton<DataSetter>.Instance.colorDataList[colorIndex].bgBottomColor, colorSpeed);
            yield return new WaitForSeconds(8);
            colorIndex++;
            if (colorIndex >= WSingleton<DataSetter>.Instance.colorDataList.Count)
            {
                colorIndex = 0;
            }
        }
    }

    Transform gamePos;
    Transform rankPos;
    Transform skinPos;
    Transform helpPos;
    Transform setPos;
    Transform imgJiao;
    public Transform wu;

    public Button promoButton;
    public Button videoShareBtn;

    Button btnBrick;
    Button btnStack;
    Button btnBlock;
    Button btnGame;
    Button btnRank;
    Button btnHelp;
    Button btnSet;
    Button btnSkin;
    Button btnSignIn;

    GameObject imgGame;
    GameObject imgHelp;
    GameObject imgSkin;
    GameObject imgRank;
    GameObject imgSet;
    GameObject gamePage;
    GameObject imgSignRedPot;

    Text txtGPDiamondCount;

    public GameObject rankPage;
    public GameObject skinPage;
    public GameObject helpPage;
    public GameObject setPage;

    /// <summary>
    /// Passed to BgGradientCtrl.ChangeColor as its blend speed; the units are whatever that method
    /// expects.
    /// </summary>
    private int colorSpeed = 12;

    public GameObject SignInPanel;


    /// <summary>
    /// OnEnable also runs on the first activation before Start, so the SDK buttons are re-evaluated
    /// every time the menu becomes active.
    /// </summary>
    private void OnEnable()
    {
        CheckSDKButtonStatus();
    }


    void Start()
    {
        
        LyAnalytics.eventNum("game_main");

        LyAds.closeAd("banner");
        WSingleton<SoundManager>.Instance.StopSfx(SoundManager.AudioSourceType.BgMusic);

        bgGradientCtrl = imgBg.GetComponent<BgGradientCtrl>();



        // A coroutine runs synchronously up to its first yield, so SetColor and the first
        // ChangeColor execute right here; bgGradientCtrl must already be assigned above.
        StartCoroutine(ChangeColorEnum());



        // GameObject.Find searches the whole scene and returns only active objects, so each named
        // object must exist and be active when Start runs, or the .transform and GetComponent
        // accesses throw.
        gamePos = GameObject.Find("gamePos").transform;
        rankPos = GameObject.Find("rankPos").transform;
        skinPos = GameObject.Find("skinPos").transform;
        helpPos = GameObject.Find("helpPos").transform;
        setPos = GameObject.Find("setPos").transform;
        imgJiao = GameObject.Find("imgJiao").transform;
        imgSignRedPot = GameObject.Find("imgSignRedPot");
        txtGPDiamondCount = GameObject.Find("txtGPDiamondCount").GetComponent<Text>();

        gamePage = GameObject.Find("gamePage");
        imgGame = GameObject.Find("imgGame");
        imgHelp = GameObject.Find("imgHelp");
        imgSkin = GameObject.Find("imgSkin");
        imgRank = GameObject.Find("imgRank");
        imgSet = GameObject.Find("imgSet");

        btnGame = GameObject.Find("btnGame").GetComponent<Button>();
        btnRank = GameObject.Find("btnRank").GetComponent<Button>();
        btnSkin = GameObject.Find("btnSkin").GetComponent<Button>();
        btnHelp = GameObject.Find("btnHelp").GetComponent<Button>();
        btnSet = GameObject.Find("btnSet").GetComponent<Button>();
        btnBrick = GameObject.Find("btnBrick").GetComponent<Button>();
        btnStack = GameObject.Find("btnStack").GetComponent<Button>();
        btnBlock = GameObject.Find("btnBlock").GetComponent<Button>();
        btnSignIn = GameObject.Find("btnSignIn").GetComponent<Button>();

        // Reads the player's count of goods id 1001 for this mode from the ranking SDK; the text
        // is set once here and this class does not refresh it.
        txtGPDiamondCount.text = "" + LyGameRank.getSelfGoods(Tools.mode_id, 1001, 0);

        btnGame.onClick.AddListener(BtnGameClick);
        btnRank.onClick.AddListener(BtnRankClick);
        btnSkin.onClick.AddListener(BtnSkinClick);
        btnHelp.onClick.AddListener(BtnHelpClick);
        btnSet.onClick.AddListener(BtnSetClick);

        btnBrick.onClick.AddListener(BtnBrickClick);
        btnStack.onClick.AddListener(BtnStackClick);
        btnBlock.onClick.AddListener(BtnBlockClick);

        btnSignIn.onClick.AddListener(BtnSignInClick);



        // Logs whether opening the promoted app succeeded as "1" or "0" under count_cpht, then
        // rechecks both SDK buttons so their visibility follows the SDK's current icon paths.
        promoButton.onClick.AddListener(() =>
        {
            Dictionary<string, string> dict_param = new Dictionary<string, string>();
            if (LyGames.openPromotApp())
            {
                dict_param.Add("success", "1");
            }
            else
            {
                dict_param.Add("success", "0");
            }

            LyAnalytics.eventNum("count_cpht", dict_param);
            CheckSDKButtonStatus();
        });

        // Same success flag pattern under count_whfx; on failure it also shows a toast, and unlike
        // the promo handler it does not recheck the SDK buttons.
        videoShareBtn.onClick.AddListener(() => {
            Dictionary<string, string> dict_param = new Dictionary<string, string>();
            if (LyGames.openWhShare())
            {
            dict_param.Add("success", "1");
            }
            else
            {
            dict_param.Add("success", "0");
            LyGames.showToast("此功能暂不支持");
            }

            LyAnalytics.eventNum("count_whfx", dict_param);
        });

        // The sign-in red dot is decided once here from GameSign for the current mode; nothing in
        // this class updates it afterwards.
        if (GameSign.isNeedSign(Tools.mode_id))
        {
            imgSignRedPot.SetActive(true);

        }
        else
        {
            imgSignRedPot.SetActive(false);
        }

        // Opens on the game tab, with its button hidden and its marker child shown. imgJiao is not
        // moved and the pages keep whatever active state the scene gave them.
        btnGame.gameObject.SetActive(false);
        ActiveOne("imgGame");
    }


    /// <summary>
    /// Shows the direct child of imgJiao whose name matches and hides every other child; a name
    /// with no match leaves all of them hidden. Those children move with imgJiao, which the tab
    /// handlers reposition.
    /// </summary>
    void ActiveOne(string name)
    {
        foreach (Transform child in imgJiao)
        {
            if (child.gameObject.name == name)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// First-time players go to GuideScence instead of BrickWorld1. This click sound passes false
    /// as the third PlaySfx argument, unlike the other buttons.
    /// </summary>
    void BtnBrickClick()
    {
        LyAnalytics.eventNum("count_block_mode");
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
        if (WSingleton<DataManager>.Instance.GameData.isFirstPlay)
        {
            SceneManager.LoadScene("GuideScence");
        }
        else
        {
            SceneManager.LoadScene("BrickWorld1");
        }
    }

    void BtnStackClick()
    {
        LyAnalytics.eventNum("count_stack_mode");
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("StackingUp");
    }

    void BtnBlockClick()
    {
        LyAnalytics.eventNum("count_els_mode");
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("BuildingBlock");
    }

    /// <summary>
    /// Each tab handler leaves one page active, one imgJiao child shown, and every tab button
    /// visible except the selected one, so the current tab cannot be clicked again.
    /// </summary>
    void BtnGameClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = gamePos.position;

        gamePage.SetActive(true);
        rankPage.SetActive(false);
        skinPage.SetActive(false);
        helpPage.SetActive(false);
        setPage.SetActive(false);

        ActiveOne("imgGame");

        btnGame.gameObject.SetActive(false);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(true);
    }

    void BtnRankClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = rankPos.position;

        gamePage.SetActive(false);
        rankPage.SetActive(true);
        skinPage.SetActive(false);
        helpPage.SetActive(false);
        setPage.SetActive(false);

        ActiveOne("imgRank");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(false);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(true);
    }

    void BtnSkinClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = skinPos.position;

        gamePage.SetActive(false);
        rankPage.SetActive(false);
        skinPage.SetActive(true);
        helpPage.SetActive(false);
        setPage.SetActive(false);

        ActiveOne("imgSkin");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(false);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(true);
    }

    void BtnHelpClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = helpPos.position;

        gamePage.SetActive(false);
        rankPage.SetActive(false);
        skinPage.SetActive(false);
        helpPage.SetActive(true);
        setPage.SetActive(false);

        ActiveOne("imgHelp");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(false);
        btnSet.gameObject.SetActive(true);
    }

    void BtnSetClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgJiao.position = setPos.position;

        gamePage.SetActive(false);
        rankPage.SetActive(false);
        skinPage.SetActive(false);
        helpPage.SetActive(false);
        setPage.SetActive(true);

        ActiveOne("imgSet");

        btnGame.gameObject.SetActive(true);
        btnRank.gameObject.SetActive(true);
        btnSkin.gameObject.SetActive(true);
        btnHelp.gameObject.SetActive(true);
        btnSet.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only opens SignInPanel; closing it is left to that panel.
    /// </summary>
    void BtnSignInClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SignInPanel.SetActive(true);
    }

    /// <summary>
    /// Asks the SDK for both icon paths. A null or empty path hides that button at once; otherwise
    /// a download coroutine may reveal it later. A failed download never hides a button, so one
    /// that is already visible keeps its current icon.
    /// </summary>
    void CheckSDKButtonStatus()
    {
        string promo_icon_path = LyGames.getPromotAppIconPath();
        string whshare_icon_path = LyGames.getWhShareIconPath();

        Debug.Log("PromoIcon Path: " + promo_icon_path);

        if (!string.IsNullOrEmpty(whshare_icon_path))
        {
            StartCoroutine(CheckSDKButtonCoroutine(videoShareBtn, whshare_icon_path));
        }
        else
        {
            Debug.Log("Can't get WhShareIconPath. Won't enable corresponding button.");
            videoShareBtn.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(promo_icon_path))
        {
            StartCoroutine(CheckSDKButtonCoroutine(promoButton, promo_icon_path));
        }
        else
        {
            Debug.Log("Can't get PromoIconPath. Won't enable corresponding button.");
            promoButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Polls the WWW request each frame until it finishes; on an error it disposes the request and
    /// leaves the button untouched. On success it builds a sprite covering the whole texture with a
    /// centred pivot and sizes the Image to that sprite's native size. It then activates the button
    /// if the button is not active in the hierarchy. The texture is read before Dispose.
    /// </summary>
    IEnumerator CheckSDKButtonCoroutine(Button button, string url)
    {
        WWW targetFile = new WWW(url);

        yield return new WaitUntil(() => targetFile.isDone);
        if (!string.IsNullOrEmpty(targetFile.error))
        {
            targetFile.Dispose();
            yield break;
        }

        Texture2D iconTexture = targetFile.texture;
        Sprite iconSprite = Sprite.Create(targetFile.texture, new Rect(0, 0, iconTexture.width, iconTexture.height),
            new Vector2(0.5f, 0.5f));
        targetFile.Dispose();
        Image iconImage = button.GetComponent<Image>();
        iconImage.sprite = iconSprite;
        iconImage.SetNativeSize();

        if (!button.gameObject.activeInHierarchy)
        {
            button.gameObject.SetActive(true);
            Debug.Log(button.name + " enabled.");
        }
    }
}
