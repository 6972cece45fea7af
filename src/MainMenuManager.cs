/*
 * Runs the main menu. It counts app launches in PlayerPrefs, fades the ocean and menu music up,
 * and slides the menu panel toward a target height. FixedUpdate raises both volumes by small
 * amounts per step up to their caps, waiting before the music starts. It also moves the panel's y
 * halfway to mainMenuHeightTarget on each step. The buttons play this object's click sound, and
 * they either load scene 1 or move the target by 2100 to show or hide the credits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainMenuManager : MonoBehaviour{

    private float volume;
    private int tutorial;
    private AudioSource oceanSound;
    private AudioSource music;

    private GameObject mainMenuHolder;
    private bool play;
    private float mainMenuHeightTarget;

    private bool credits;

    /// <summary>
    /// The number of physics steps to wait before the music starts fading in.
    /// </summary>
    int i = 100;

    void Start(){
        int currentAppOpens = PlayerPrefs.GetInt("AppOpens");
        PlayerPrefs.SetInt("AppOpens", currentAppOpens + 1);
        oceanSound = GameObject.Find("ocean_mesh_plane").GetComponent<AudioSource>();
        music = GameObject.Find("MenuSong").GetComponent<AudioSource>();
        mainMenuHolder = GameObject.Find("MainMenuHolder");
    }

    private void FixedUpdate() {
        if(oceanSound.volume < 0.4f) {
            // From silence, 400 steps of 0.001 reach the 0.4 cap.
            oceanSound.volume += 0.001f;
        }
        if(i > 0) {
            i--;
        }
        else if (music.volume < 0.6f) {
            // From silence, 1200 steps of 0.0005 reach the 0.6 cap, all after the 100-step delay.
            music.volume += 0.0005f;
        }
        // Halves the gap on each step: a move of 2100 goes 1050, then 525, and so on; only y
        // changes.
        mainMenuHolder.GetComponent<RectTransform>().localPosition = Vector3.Lerp(mainMenuHolder.GetComponent<RectTransform>().localPosition, new Vector3(mainMenuHolder.GetComponent<RectTransform>().localPosition.x, mainMenuHeightTarget, mainMenuHolder.GetComponent<RectTransform>().localPosition.z), 0.5f);

    }

    public void PlayButton() {
        GetComponent<AudioSource>().Play();
        SceneManager.LoadScene(1);
    }

    public void SettingsButton() {
        GetComponent<AudioSource>().Play();
        // Stores 0 under "tut" and then loads the same scene that PlayButton loads.
        PlayerPrefs.SetInt("tut", 0);
        SceneManager.LoadScene(1);
        
    }

    public void CreditsButton() {
        if(!credits) {
            GetComponent<AudioSource>().Play();
            print("Credits");
            mainMenuHeightTarget += 2100;
            credits = true;
        }
        else {
            // A second press while the credits are shown works the same as the back button.
            CreditsBackButton();
        }
    }
    public void CreditsBackButton() {
        GetComponent<AudioSource>().Play();
        // The click sound plays even when the credits are not open, but the target changes only
        // when they are, so the panel never goes below its starting height.
        if (credits) {
            
            print("CreditsBack");
            mainMenuHeightTarget -= 2100;
            credits = false;
        }
    }

    
}
