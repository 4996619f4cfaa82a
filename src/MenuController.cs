/*
 * Runs the main menu through a string state. In MAINMENU it enables the buttons cached at Start
 * once the fade image is fully clear. In OPTIONS it finds the fullscreen and sound toggles when
 * they appear, loads them once from GlobalGameSettings and then writes the fullscreen toggle back
 * every frame. Once found, the sound toggle is forwarded to GameController every frame in any
 * state, and other scripts use the search methods to lock or unlock tagged controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Compared against the literals MAINMENU and OPTIONS; any other value skips both branches, so
    /// no buttons are re-enabled.
    /// </summary>
    public string menuState;
    Button[] allButtonsMainMenu;
    UnityEngine.UI.Image fadeImg;
    Toggle FullScreenToggle;
    Toggle AudioToggle;
    GameController _gameController;
    bool setOnBeggining;

    // Start is called before the first frame update
    void Start()
    {
        fadeImg = GameObject.Find("FadeImage").GetComponent<UnityEngine.UI.Image>();
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();

        menuState = "MAINMENU";
        // Only objects that are active and tagged Button at Start are cached; buttons activated
        // later are missed by interactableChange.
        GameObject[] arrayButton = GameObject.FindGameObjectsWithTag("Button");
        allButtonsMainMenu = new Button[arrayButton.Length];
        for (int i = 0; i < allButtonsMainMenu.Length; i++)
        {
            allButtonsMainMenu[i] = arrayButton[i].GetComponent<Button>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (menuState == "MAINMENU")
        {
            // This runs every frame while the image is clear, so anything that disables these
            // buttons in MAINMENU after the fade is undone on the next frame.
            if (fadeImg.color.a <= 0f)
            {
                interactableChange(true);
            }
        }
        else if (menuState == "OPTIONS")
        {
            // Lookups repeat each frame until both toggles are found, since GameObject.Find
            // returns null for inactive or absent objects.
            if (FullScreenToggle == null || AudioToggle == null)
            {
                if (GameObject.Find("FullscreenToggle") != null)
                {
                    FullScreenToggle = GameObject.Find("FullscreenToggle").GetComponent<Toggle>();
                }
                if (GameObject.Find("SoundToggle") != null)
                {
                    AudioToggle = GameObject.Find("SoundToggle").GetComponent<Toggle>();
                }
                // setOnBeggining stops the stored settings from being reapplied on a later search,
                // which would overwrite the user's toggle changes.
                if (!setOnBeggining && FullScreenToggle != null && AudioToggle != null)
                {
                    FullScreenToggle.isOn = GlobalGameSettings.isFullScreenActive;
                    AudioToggle.isOn = GlobalGameSettings.isSoundActive;
                    setOnBeggining = true;
                    Debug.Log("PASSEI E SETEI OS BAGULHOS");
                }
            }

            if (FullScreenToggle != null)
            {
                Screen.fullScreen = FullScreenToggle.isOn;
                GlobalGameSettings.isFullScreenActive = FullScreenToggle.isOn;
            }
        }

        // This sits outside the state checks, so once found the sound toggle keeps driving
        // GameController in every state.
        if (AudioToggle != null)
        {
            _gameController.ChangeSoundsStatus(AudioToggle.isOn);
        }
    }

    public void changeMenuState(string valueToChangeTo)
    {
        menuState = valueToChangeTo;
    }

    public void interactableChange(bool valueToChangeTo)
    {
        for (int i = 0; i < allButtonsMainMenu.Length; i++)
        {
            allButtonsMainMenu[i].interactable = valueToChangeTo;
        }
    }

    /// <summary>
    /// Unlike interactableChange, this searches afresh, so it reaches the buttons that are active
    /// now rather than those active at Start.
    /// </summary>
    public void SearchAndChangeButton(bool ValueToChangeTo)
    {
        GameObject[] arrayButton = GameObject.FindGameObjectsWithTag("Button");
        Button[] buttons = new Button[arrayButton.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = arrayButton[i].GetComponent<Button>();
            buttons[i].interactable = ValueToChangeTo;
        }
    }

    public void SearchAndChangeToggleAndInputField(bool ValueToChangeTo)
    {
        GameObject[] arrayToggle = GameObject.FindGameObjectsWithTag("Toggle");
        GameObject[] arrayInputField = GameObject.FindGameObjectsWithTag("InputField");

        Toggle[] toggles = new Toggle[arrayToggle.Length];
        InputField[] inputFields;

        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i] = arrayToggle[i].GetComponent<Toggle>();
            toggles[i].interactable = ValueToChangeTo;
        }

        inputFields = new InputField[arrayInputField.Length];
        for (int i = 0; i < inputFields.Length; i++)
        {
            inputFields[i] = arrayInputField[i].GetComponent<InputField>();
            inputFields[i].interactable = ValueToChangeTo;
        }
    }
}
