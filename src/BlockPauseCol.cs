/*
 * Pause panel: showing it freezes game time, and hiding it restores time, sets BaseRotate.isLuo
 * and re-allows BaseRotate.isClick after a short delay. Its buttons resume, restart or go to the
 * main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EvriDor;
using EvriDor.Managers;
using lygame;

public class BlockPauseCol : MonoBehaviour {

    public Button btnContinue;
    public Button btnAgain;
    public Button btnMainScence;

    void OnEnable() {
        // A timeScale of 0 stops scaled time until OnDisable sets it back to 1.
        Time.timeScale = 0;
    }

    void Start() {
        btnContinue.onClick.AddListener(BtnContinueClick);
        btnAgain.onClick.AddListener(BtnAgainClick);
        btnMainScence.onClick.AddListener(BtnMainScenceClick);
    }

    private void BtnContinueClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        // Resuming only hides the panel; OnDisable does the unfreezing.
        this.gameObject.SetActive(false);
    }

    private void BtnAgainClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("BuildingBlock");
    }

    private void BtnMainScenceClick() {
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        SceneManager.LoadScene("MainScence");
    }

    public void MaskLuoClick()
    {
        // Opens the pause ad and counts an analytics event only when the ad reports success.
        LyAds.openAd("pause", (bool isSuccess) =>
        {
            if (isSuccess)
            {
                LyAnalytics.eventNum("count_els_pasue");
            }
        }, null);
        SoundManager.Instance.PlaySfx(SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString());
        BaseRotate.isLuo = false;
    }
    void OnDisable()
    {
        Time.timeScale = 1;
        BaseRotate.isLuo = true;
        // Time is restored first because Invoke runs on scaled time; the string must match the
        // YesClick method name.
        Invoke("YesClick", 0.2f);
    }
    public void Click()
    {
        BaseRotate.isClick = false;
    }
    private void YesClick()
    {
        BaseRotate.isClick = true;
    }
}
