/*
 * Controls the settings page. Start finds its widgets by global name, wires the gender and confirm
 * buttons, seeds the two volume sliders from saved game data, and fills the name field and gender
 * from DataManager.UserInfo. The chosen gender is held only by the position of the imgSexChoose
 * marker, which SaveToSdk compares with the male button's position. Update pushes both slider
 * values to SoundManager every frame. Confirming validates the name, saves game data and submits
 * the user info to the ranking SDK.
 */
using UnityEngine;
using EvriDor.Managers;
using EvriDor;
using UnityEngine.UI;
using lygame;

public class SetPageCol : MonoBehaviour
{

    InputField inputName;
    Button btnMan;
    Button btnWoman;
    Button btnSure;
    /// <summary>
    /// Static fields are shared by every instance, so whichever Start runs last sets the sliders
    /// that every instance's Update reads.
    /// </summary>
    static Slider sldMusic;
    static Slider sldSoundEffect;
    Image imgHeadIcon;
    Transform imgSexChoose;


    void Start()
    {
        inputName = GameObject.Find("inputName").GetComponent<InputField>();
        btnMan = GameObject.Find("btnMan").GetComponent<Button>();
        btnWoman = GameObject.Find("btnWoman").GetComponent<Button>();
        btnSure = GameObject.Find("btnSure").GetComponent<Button>();
        sldMusic = GameObject.Find("sldMusic").GetComponent<Slider>();
        sldSoundEffect = GameObject.Find("sldSoundEffect").GetComponent<Slider>();

        imgHeadIcon = GameObject.Find("imgHeadIcon").GetComponent<Image>();
        imgSexChoose = GameObject.Find("imgSexChoose").transform;


        btnMan.onClick.AddListener(BtnManClick);
        btnWoman.onClick.AddListener(BtnWomanClick);
        btnSure.onClick.AddListener(BtnSureClick);

        sldMusic.value = (float)WSingleton<DataManager>.Instance.GameData.musicVolume;
        sldSoundEffect.value = (float)WSingleton<DataManager>.Instance.GameData.sfxVolume;



        LoadDataBySdk();
    }

    /// <summary>
    /// A sex of 0 selects the male button and head icon; any other value selects the female ones.
    /// </summary>
    void LoadDataBySdk()
    {
        inputName.text = WSingleton<DataManager>.Instance.UserInfo.user_name;
        if (WSingleton<DataManager>.Instance.UserInfo.sex == 0)
        {
            imgSexChoose.position = btnMan.transform.position;
            imgHeadIcon.overrideSprite = Resources.Load("Icons/set_male", typeof(Sprite)) as Sprite;
        }
        else
        {
            imgSexChoose.position = btnWoman.transform.position;
            imgHeadIcon.overrideSprite = Resources.Load("Icons/set_female", typeof(Sprite)) as Sprite;
        }
    }

    void BtnManClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgSexChoose.position = btnMan.transform.position;
        imgHeadIcon.overrideSprite = Resources.Load("Icons/set_male", typeof(Sprite)) as Sprite;
    }

    void BtnWomanClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        imgSexChoose.position = btnWoman.transform.position;
        imgHeadIcon.overrideSprite = Resources.Load("Icons/set_female", typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// The bad-word check runs before the empty check, each showing its own toast; only a name
    /// passing both reaches DataManager.SaveByJson and then SaveToSdk.
    /// </summary>
    void BtnSureClick()
    {
        WSingleton<SoundManager>.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        bool isbadwork = LyGames.isBadWord(inputName.text);
        if (isbadwork)
        {
            LyGames.showToast("昵称包含非法字符");
        }
        else if (string.IsNullOrEmpty(inputName.text))
        {
            LyGames.showToast("昵称不能为空");
        }
        else
        {
            DataManager.SaveByJson();
            SaveToSdk();
        }


    }

    /// <summary>
    /// Volume changes take effect only through this per-frame push, since no slider listeners are
    /// registered.
    /// </summary>
    void Update()
    {
        WSingleton<SoundManager>.Instance.AdjustMusicVolume(sldMusic.value);
        WSingleton<SoundManager>.Instance.AdjustSfxVolume(sldSoundEffect.value);
    }

    void SaveToSdk()
    {
        GameUserInfo userInfo = WSingleton<DataManager>.Instance.UserInfo;
        userInfo.user_name = inputName.text;
        // Unity's Vector3 == allows a tiny tolerance. The marker sitting on the male button gives
        // sex 0 and head_id "0"; any other position gives sex 1 and head_id "1".
        if (imgSexChoose.position == btnMan.transform.position)
        {
            userInfo.sex = 0;
            userInfo.head_id = 0 + "";
        }
        else
        {
            userInfo.sex = 1;
            userInfo.head_id = 1 + "";
        }
        WSingleton<DataManager>.Instance.UserInfo = userInfo;
        // UserInfo is already replaced locally before this submit. The callback reacts only to
        // retcode 0 with a log and toast, and any other code is silent.
        LyGameRank.submitUserInfo(EvriDor.Tools.Tools.mode_id,userInfo,delegate (int retcode) {
            if (retcode == 0)
            {
                Debug.Log("submit USER INFO SUCCESS");
                LyGames.showToast("更新成功");
            }
        });

    }



}
