/*
 * Runs the match flow and survives scene loads through DontDestroyOnLoad. In the menu scene (build
 * index 0) it enables the begin button only for a wave count above 1, and UpdateValues copies the
 * menu fields into the wave settings. In gameplay scenes it finds the pause, game-over and win
 * canvases once, starts the spawners, handles pause keys and shows game over when the player dies.
 * ReturnCanSpawnState drives the waves: _maxZombiesPerWave is the spawn budget left for the
 * current wave, lowered by DecreaseZombieCount. When that budget is spent and no Enemy-tagged
 * objects remain, the next wave starts or, on the last wave, the win canvas appears.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    [SerializeField] private GameObject _pauseCanvas;
    [SerializeField] private GameObject _gameOverCanvas;
    [SerializeField] private GameObject _winCanvas;

    /// <summary>
    /// One-based wave counter, shown in WaveNumberText and compared with _maxWaveNumber.
    /// </summary>
    private int _waveNumber = 1;
    private Transform[] _canvasChilds;
    private GameObject[] _panelChilds;
    private PlayerController _player;

    private int _maxZombiesPerWave;
    /// <summary>
    /// Base per-wave count saved in LoadNewScene; each new wave is built from it, and
    /// ReloadThisScene restores it.
    /// </summary>
    private int _mzpwOldValue;
    private int _maxWaveNumber;
    private int _zombiesToAdd;
    private bool _changedLevel;

    /// <summary>
    /// Starts true, so unless the menu toggle turns it off, UpdateValues overrides the fields with
    /// fixed values.
    /// </summary>
    private bool infiniteMode = true;

    private bool locatedCanvas;

    /// <summary>
    /// Set once the canvases of a gameplay scene have been found; it stops CheckForChangedScene
    /// from searching again until ReloadThisScene clears it.
    /// </summary>
    public bool errorCheck;
    [SerializeField] private MenuController _menuController;

    private bool changingScenes;
    // Start is called before the first frame update
    void Start()
    {
        _menuController = GameObject.Find("Canvas").GetComponent<MenuController>();
        Time.timeScale = 1;
        DontDestroyOnLoad(this.gameObject);
        // GlobalGameSettings is static state, so this guard seeds the defaults, gun names and
        // upgrade levels only on the first Start.
        if(!GlobalGameSettings.changed)
        {
            GlobalGameSettings.isFullScreenActive = Screen.fullScreen;
            GlobalGameSettings.isSoundActive = true;
            GlobalGameSettings.changed = true;
            GlobalGameSettings.AllGunNames[0] = "KALINOV .9";
            GlobalGameSettings.AllGunNames[1] = "AUSmp 54";
            GlobalGameSettings.AllGunNames[2] = "BUCKINGTHON 300";
            for(int i = 0; i<3;i++)
            {
                GlobalGameSettings.KalinovUpgrades[i] = 0;
                GlobalGameSettings.AUSUpgrades[i] = 0;
                GlobalGameSettings.BuckUpgrades[i] = 0;
            }
        }
        ChangeSoundsStatus(GlobalGameSettings.isSoundActive);
    }

    // Update is called once per frame
    void Update()
    {
        // The game-over handling repeats on every frame while the player is dead.
        if(_player != null && (!_player.ReturnAliveState()))
        {
            _gameOverCanvas.SetActive(true);
            DeactivateAllSpawners();
            
            var gameOverPanel = _gameOverCanvas.transform.GetChild(0).gameObject;
            
            // Passing true includes inactive descendants, and the panel itself, so every element
            // of the panel is switched on.
            _canvasChilds = gameOverPanel.GetComponentsInChildren<Transform>(true);

            _panelChilds = new GameObject[_canvasChilds.Length];

            for(int i = 0; i< _canvasChilds.Length; i++)
            {
                _panelChilds[i] = _canvasChilds[i].transform.gameObject;
                _panelChilds[i].SetActive(true);
            }
            // GameObject.Find only returns active objects, so the revive canvas is hidden only if
            // it is showing.
            GameObject reviveCanvas = GameObject.Find("ReviveCanvas");
            if(reviveCanvas != null)
            {
                reviveCanvas.SetActive(false);
            }
            Time.timeScale = 0;
        }

        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            if(_menuController.menuState == "SETTINGS")
            {
                GameObject inputNumField2 = GameObject.Find("InputField2");
                if(inputNumField2 != null)
                {
                    if(inputNumField2.transform.childCount >= 3)
                    {
                        // The child at index 2 is read first, and the child at index 1 is used
                        // when that text is empty.
                        string wavetextUsed = GameObject.Find("InputField2").transform.GetChild(2).gameObject.GetComponent<Text>().text;
                        if(wavetextUsed == "")
                        {
                            wavetextUsed = GameObject.Find("InputField2").transform.GetChild(1).gameObject.GetComponent<Text>().text;
                        }
                        // TryParse yields 0 on empty or non-numeric text, which falls into the
                        // disabled branch below. For example, "1" disables the begin button and
                        // "5" enables it unless a scene change is under way.
                        int.TryParse(wavetextUsed, out int inputFieldNum2);

                        MapSelection mapSelectionScript = GameObject.Find("MapSelection").GetComponent<MapSelection>();
                        if (inputFieldNum2 <= 1)
                        {
                            mapSelectionScript.changeBeginButtonInteractable(false);
                        }
                        else
                        {
                            if(!changingScenes)
                            {
                                mapSelectionScript.changeBeginButtonInteractable(true);
                            }
                        }
                    }
                }
            }
        }
        else if(SceneManager.GetActiveScene().buildIndex >= 1)
        {
            
            CheckForChangedScene();

            // Reapplied every frame so that AudioSources created after the last call also follow
            // the current mute setting.
            ChangeSoundsStatus(GlobalGameSettings.isSoundActive);

            if (_player.ReturnAliveState())
            {
                if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
                {
                    if (!_pauseCanvas.activeSelf)
                    {
                        // Opening the pause menu is blocked while a level change is pending or the
                        // win canvas is up; closing it always restores time.
                        if(!_changedLevel)
                        {
                            if(!_winCanvas.activeSelf)
                            {
                                _pauseCanvas.SetActive(true);
                                Time.timeScale = 0;
                            }
                        }
                    }
                    else
                    {
                        _pauseCanvas.SetActive(false);
                        Time.timeScale = 1;
                    }
                }
            }
        }
    }

    public void UpdateValues()
    {
        // Defaults come from each field's child at index 1 and are then overridden by the child at
        // index 2 when it has text. int.Parse throws on text that is not a number.
        searchForDefaultValues();

        string releveantValue1 = GameObject.Find("InputField").transform.GetChild(2).gameObject.GetComponent<Text>().text;
        if (releveantValue1 != "")
        {
            _maxZombiesPerWave = int.Parse(releveantValue1);
        }

        string releveantValue2 = GameObject.Find("InputField2").transform.GetChild(2).gameObject.GetComponent<Text>().text;
        if (releveantValue2 != "")
        {
            _maxWaveNumber = int.Parse(releveantValue2);
        }
        var zombiesToAddField = GameObject.Find("InputField3").GetComponent<InputField>();

        // When the third field is not interactable, no zombies are added between waves.
        if (zombiesToAddField.IsInteractable())
        {
            string releveantValue3 = GameObject.Find("InputField3").transform.GetChild(2).gameObject.GetComponent<Text>().text;
            if (releveantValue3 != "")
            {
                _zombiesToAdd = int.Parse(releveantValue3);
            }
        }
        else _zombiesToAdd = 0;
        

        // These fixed values win over anything typed; _maxWaveNumber is raised later as waves
        // advance.
        if (infiniteMode)
        {
            _maxWaveNumber = 2;
            _zombiesToAdd = 2;
            _maxZombiesPerWave = 10;
            Debug.Log("MAXWAVE " + _maxWaveNumber);
            Debug.Log("ZOMBIESTOADD " + _zombiesToAdd);
            Debug.Log("ZOMBIESPERWAVE " + _maxZombiesPerWave);
        }
    }

    public void ReloadThisScene()
    {
        for(int i = 0; i<3;i++)
        {
            GlobalGameSettings.KalinovUpgrades[i] = 0;
            GlobalGameSettings.AUSUpgrades[i] = 0;
            GlobalGameSettings.BuckUpgrades[i] = 0;
        }
        _changedLevel = true;
        locatedCanvas = false;
        errorCheck = false;
        int index = SceneManager.GetActiveScene().buildIndex;
        // Restores the first wave's budget from the value saved when the level was entered.
        _maxZombiesPerWave = _mzpwOldValue;
        _waveNumber = 1;
        GameObject.Find("FadeImage").GetComponent<FadeCode>().startFadeTransition(0, index);
    }

    public void LoadNewScene(int sceneIndex)
    {
        for(int i = 0;i<3;i++)
        {
            GlobalGameSettings.KalinovUpgrades[i] = 0;
            GlobalGameSettings.AUSUpgrades[i] = 0;
            GlobalGameSettings.BuckUpgrades[i] = 0;
        }
        // Keeping the current budget as the base makes it the starting count for each later wave's
        // formula.
        _mzpwOldValue = _maxZombiesPerWave;
        _changedLevel = true;

        var fadeImage = GameObject.Find("FadeImage");

        fadeImage.GetComponent<FadeCode>().startFadeTransition(0, sceneIndex);
        // Going back to the menu destroys this persistent controller; it is not reused there.
        if(sceneIndex == 0)
        {
            Destroy(this.gameObject);
            Debug.Log("WAS ABOUT TO DESTROY");
        }
        else
        {
            // If the fade reports it has not started, it is looked up again and started with mode
            // 1.
            if(!fadeImage.GetComponent<FadeCode>().returnStartState())
            {
                fadeImage = GameObject.Find("FadeImage");
                fadeImage.GetComponent<FadeCode>().startFadeTransition(1, sceneIndex);
            }
        }
    }

    public bool ReturnCanSpawnState()
    {
        bool canSpawn = false;
        // Once _waveNumber passes _maxWaveNumber, spawning is refused and nothing further changes.
        if(_waveNumber <= _maxWaveNumber)
        {
            var enemiesArray = GameObject.FindGameObjectsWithTag("Enemy");

            if (_maxZombiesPerWave > 0)
            {
                canSpawn = true;
            }
            else
            {
                // A wave ends only when its budget is spent and no Enemy-tagged object is left in
                // the scene.
                if(_maxZombiesPerWave <= 0 && enemiesArray.Length == 0)
                {
                    if(_waveNumber == _maxWaveNumber)
                    {
                        _winCanvas.SetActive(true);
                        DeactivateAllSpawners();

                        var winPanel = _winCanvas.transform.GetChild(0).gameObject;
            
                        _canvasChilds = winPanel.GetComponentsInChildren<Transform>(true);

                        _panelChilds = new GameObject[_canvasChilds.Length];

                        for (int i = 0; i< _canvasChilds.Length; i++)
                        {
                            _panelChilds[i] = _canvasChilds[i].transform.gameObject;
                            _panelChilds[i].SetActive(true);
                        }
                        // Freezing time here also stops this check from running further waves.
                        Time.timeScale = 0;
                    }
                    else
                    {
                        // With base 10, 2 added and wave 1 ending, wave 2 gets 10 + 2 × 1 = 12
                        // zombies; wave 3 then gets 10 + 2 × 2 = 14.
                        _maxZombiesPerWave = _mzpwOldValue + _zombiesToAdd * _waveNumber;
                        _waveNumber++;

                        if (infiniteMode)
                        {
                            // In infinite mode the limit is pushed past the new wave, such as to
                            // 13 after the 12-zombie wave, so the win branch is not reached.
                            _maxWaveNumber = _maxZombiesPerWave + 1;
                            Debug.Log("MAXWAVE " + _maxWaveNumber);
                        }

                        Debug.Log("WAVE: " + _waveNumber);

                        ReturnWaveNumberText();
                    }
                }
            }
        }
        return canSpawn;
    }

    private void ReturnWaveNumberText()
    {
        var waveText = GameObject.Find("WaveNumberText").GetComponent<TextMeshProUGUI>();
        waveText.text = _waveNumber.ToString();
    }

    private void WhenLoadingScene()
    {
        // Only runs after a level change has been flagged, and never in the menu scene.
        if(_changedLevel)
        {
            if(SceneManager.GetActiveScene().buildIndex != 0)
            {
                Time.timeScale = 1;
                GameObject.Find("FadeImage").GetComponent<FadeCode>().startFadeTransition(2, 0);

                // The canvases are found while still active, since GameObject.Find cannot locate
                // them once hidden, and only then are they switched off.
                if (!locatedCanvas)
                {
                    _pauseCanvas = GameObject.Find("PauseCanvas");

                    _gameOverCanvas = GameObject.Find("GameOverCanvas");

                    _winCanvas = GameObject.Find("WinCanvas");
                    locatedCanvas = true;
                    Debug.Log("PASSEI E ENCONTREI OS CANVAS");


                    if(_winCanvas != null)
                    {
                        _winCanvas.SetActive(false);
                    }
                    
                    if(_gameOverCanvas != null)
                    {
                        _gameOverCanvas.SetActive(false);
                    }

                    if(_pauseCanvas != null)
                    {
                        _pauseCanvas.SetActive(false);
                    }
                }

                // Requires a Player-tagged object in the loaded scene, or this line throws.
                _player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

                var spawners = GameObject.FindGameObjectsWithTag("Spawner");
                foreach (var spawner in spawners)
                {
                    spawner.GetComponent<SpawnerController>().ActivateSpawn();
                }

                ReturnWaveNumberText();
                // Clearing the flag lets the pause keys work again.
                _changedLevel = false;
            }
        }
    }

    /// <summary>
    /// Each int.Parse throws if the text at index 1 of its field is not a whole number.
    /// </summary>
    private void searchForDefaultValues()
    {
        string releveantValue1 = GameObject.Find("InputField").transform.GetChild(1).gameObject.GetComponent<Text>().text;

        _maxZombiesPerWave = int.Parse(releveantValue1);


        string releveantValue2 = GameObject.Find("InputField2").transform.GetChild(1).gameObject.GetComponent<Text>().text;

        _maxWaveNumber = int.Parse(releveantValue2);

        string releveantValue3 = GameObject.Find("InputField3").transform.GetChild(1).gameObject.GetComponent<Text>().text;

        _zombiesToAdd = int.Parse(releveantValue3);
    }

    public void QuitApplication()
    {
        GameObject.Find("FadeImage").GetComponent<FadeCode>().startFadeTransition(3, 0);
    }

    public void DecreaseZombieCount()
    {
        _maxZombiesPerWave--;
    }

    /// <summary>
    /// Returns true from the second wave onward.
    /// </summary>
    public bool ActivateHealthModifier()
    {
        bool toActivate = false;

        if(_waveNumber > 1)
        {
            toActivate = true;
        }

        return toActivate;
    }

    private void CheckForChangedScene()
    {
        // Polled each frame until all three canvases exist, which lets the setup wait for a newly
        // loaded scene to appear.
        if(!errorCheck)
        {
            _gameOverCanvas = GameObject.Find("GameOverCanvas");

            Debug.Log(_gameOverCanvas);

            _winCanvas = GameObject.Find("WinCanvas");

            Debug.Log(_winCanvas);

            _pauseCanvas = GameObject.Find("PauseCanvas");

            if(_winCanvas != null && _gameOverCanvas != null && _pauseCanvas != null)
            {
                _changedLevel = true;
                locatedCanvas = false;
                
                WhenLoadingScene();
                // Set after WhenLoadingScene so that the hidden canvases are not searched for
                // again.
                errorCheck = true;
            }
        }
    }

    public int ReturnWaveNumber()
    {

        return _waveNumber;
    }

    private void DeactivateAllSpawners()
    {
        var spawners = GameObject.FindGameObjectsWithTag("Spawner");
        foreach (var spawner in spawners)
        {
            spawner.GetComponent<SpawnerController>().DeActivateSpawn();
        }
    }

    public void ChangeSoundsStatus(bool toChange)
    {
        GlobalGameSettings.isSoundActive = toChange;
        // Only AudioSources present at the time of the call are muted or unmuted.
        var audioObjects = FindObjectsOfType<AudioSource>();

        for(int i = 0; i<audioObjects.Length;i++)
        {
            audioObjects[i].mute = !toChange;
        }
    }

    public void setUpChangingScenesBool(bool toChange)
    {
        changingScenes = toChange;
    }

    public bool returnChangingScenesBool()
    {
        return changingScenes;
    }

    public void ChangeInfiniteModeValue(Toggle toChange)
    {
        infiniteMode = toChange.isOn;
        Debug.Log("INFINITEMODE: " + infiniteMode);
        InputField inputField1 = GameObject.Find("InputField").GetComponent<InputField>();
        InputField inputField2 = GameObject.Find("InputField2").GetComponent<InputField>();
        InputField inputField3 = GameObject.Find("InputField3").GetComponent<InputField>();
        Toggle zombieAddToggle = GameObject.Find("ZombieAdd").transform.GetChild(0).gameObject.GetComponent<Toggle>();

        // The first two fields and the zombie-add toggle are editable only outside infinite mode.
        if(inputField1.interactable != !infiniteMode)
        {
            inputField1.interactable = !infiniteMode;
        }

        if(inputField2.interactable != !infiniteMode)
        {
            inputField2.interactable = !infiniteMode;
        }

        if(zombieAddToggle.interactable != !infiniteMode)
        {
            zombieAddToggle.interactable = !infiniteMode;
        }

        // Turning infinite mode on clears all three fields, sets the zombie-add toggle on and
        // locks the third field.
        if(infiniteMode)
        {
            inputField1.text = "";
            inputField2.text = "";
            inputField3.text = "";
            zombieAddToggle.isOn = infiniteMode;

            inputField3.interactable = !infiniteMode;
        }
        else
        {
            // Turning it off unlocks the third field only if the zombie-add toggle is on.
            if(zombieAddToggle.isOn)
            {
                inputField3.interactable = true;
            }
        }
    }
}
