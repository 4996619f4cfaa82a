/*
 * Keeps the pause menu's fullscreen and sound toggles in step with the settings. The first Update
 * copies GlobalGameSettings into the toggles and returns, and later frames push the toggle state
 * to the screen, the settings and GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsInPauseMenu : MonoBehaviour
{
    Toggle FullScreenToggle;
    Toggle AudioToggle;
    bool _onStart;
    GameController _gameController;

    // Start is called before the first frame update
    void Start()
    {
        FullScreenToggle = GameObject.Find("FullscreenToggle").GetComponent<Toggle>();
        AudioToggle = GameObject.Find("SoundToggle").GetComponent<Toggle>();
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Returning here stops the first frame from writing toggle state back before the stored
        // values are shown.
        if (!_onStart)
        {
            FullScreenToggle.isOn = GlobalGameSettings.isFullScreenActive;
            AudioToggle.isOn = GlobalGameSettings.isSoundActive;
            _onStart = true;
            return;
        }

        if (FullScreenToggle != null)
        {
            Screen.fullScreen = FullScreenToggle.isOn;
            GlobalGameSettings.isFullScreenActive = FullScreenToggle.isOn;
        }
        if (AudioToggle != null)
        {
            _gameController.ChangeSoundsStatus(AudioToggle.isOn);
        }
    }
}
