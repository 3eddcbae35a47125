/*
 * Pause panel whose three buttons resume play, restart BrickWorld1 or go to MainScence. Each click
 * first sets Time.timeScale back to 1, so the game or the loaded scene runs at normal speed.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using EvriDor.Managers;
using EvriDor;

public class PuasePanelCol : MonoBehaviour
{

    Button btnContinue;
    Button btnAgain;
    Button btnMainScence;

    /// <summary>
    /// The three buttons must be active when Start runs, since GameObject.Find skips inactive
    /// objects.
    /// </summary>
    void Start()
    {
        btnContinue = GameObject.Find("btnContinue").GetComponent<Button>();
        btnAgain = GameObject.Find("btnAgain").GetComponent<Button>();
        btnMainScence = GameObject.Find("btnMainScence").GetComponent<Button>();

        btnContinue.onClick.AddListener(delegate ()
        {
           
            Time.timeScale = 1;
            WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
            // Resuming only hides this panel and leaves the scene as it is.
            this.gameObject.SetActive(false);
        });
        btnAgain.onClick.AddListener(delegate ()
        {
            
            Time.timeScale = 1;
            WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
            SceneManager.LoadScene("BrickWorld1");
        });
        btnMainScence.onClick.AddListener(delegate ()
        {
            // Only the path to the main scene closes the banner ad.
            lygame.LyAds.closeAd("banner");
            Time.timeScale = 1;
            WSingleton<SoundManager>.Instance.PlaySfx(EvriDor.Managers.SoundManager.AudioSourceType.UI, SoundManager.BrickMusic.btnMusic.ToString(), false);
            SceneManager.LoadScene("MainScence");
        });

        
    }
}
