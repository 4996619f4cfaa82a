/*
 * Adds hover and click feedback to a UI button. Hovering scales it up by 5% and plays onSelect,
 * leaving scales it back, and clicking stops every sound and plays onClick. After a click, Update
 * waits for the click sound to end before acting. It then swaps menuChangeGO1 for menuChangeGO2 if
 * ChangeMenuState(true) was set, and for an InGameButton it disables every object tagged Button.
 * The button named BEGIN follows a separate path gated by MapSelection and GameController.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonEffects : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler
{
    Button _thisButton;
    AudioSource _thisAudioSource;

    public bool InGameButton;
    /// <summary>
    /// Set by a normal click. Nothing in the class clears it, so once it is set, the disabling in
    /// Update repeats every frame after the sound ends.
    /// </summary>
    bool InGameButtonDo;

    public AudioClip onSelect;
    public AudioClip onClick;

    //This variable is here because some menus are different and when you press a button you don't want to change menu state right away
    public GameObject menuChangeGO1;
    public GameObject menuChangeGO2;
    bool changeMenuState;
    /// <summary>
    /// Set by a click, so the menu swap in Update waits for an actual click and not just for
    /// ChangeMenuState.
    /// </summary>
    bool afterClick;

    //To not spam if you have calls on the PointerClick
    bool canPlay;

    // Start is called before the first frame update
    void Start()
    {
        _thisButton = this.gameObject.GetComponent<Button>();
        _thisAudioSource = this.gameObject.GetComponent<AudioSource>();

        canPlay = true;
    }

    void Update()
    {
        //Happens after clicking on the button and menu change
        if(changeMenuState && afterClick)
        {
            // Waiting for isPlaying to turn false lets the click sound finish before the menu
            // holding this button is hidden.
            if(!_thisAudioSource.isPlaying)
            {
                menuChangeGO1.SetActive(false);
                menuChangeGO2.SetActive(true);
                StopAllSounds();
                changeMenuState = false;
                afterClick = false;
            }
        }

        if(InGameButton && InGameButtonDo)
        {
            if(!_thisAudioSource.isPlaying)
            {
                // Every object tagged Button must carry a Button component.
                var buttons = GameObject.FindGameObjectsWithTag("Button");

                foreach (GameObject _button in buttons)
                {
                    _button.GetComponent<Button>().interactable = false;
                }
            }
        }
    }

    //Functions that could be used on the EventTrigger (buttons)
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(_thisButton.interactable)
        {
            if(this.gameObject.activeSelf)
            {
                // Scale is multiplied and divided by the same 1.05, so 1 becomes 1.05 on enter and
                // returns to 1 on exit.
                this.gameObject.transform.localScale *= 1.05f;
                if(!changeMenuState)
                {
                    PlayAudioSource(onSelect);
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(_thisButton.interactable)
        {
            if(this.gameObject.activeSelf)
            {
                // This check keeps the button from shrinking below 1 when an exit comes without a
                // matching enter, such as after a click has already shrunk it.
                if(this.gameObject.transform.localScale.x > 1f)
                {
                    this.gameObject.transform.localScale /= 1.05f;
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {        
        // Objects are told apart by name, so renaming the BEGIN object moves it onto the normal
        // path.
        if(this.gameObject.name != "BEGIN")
        {
            if(_thisButton.interactable)
            {
                if(this.gameObject.activeSelf)
                {    
                    StopAllSounds();
                    if(this.gameObject.transform.localScale.x > 1f)
                    {
                        this.gameObject.transform.localScale /= 1.05f;
                    }

                    PlayAudioSource(onClick);
                    afterClick = true;
                    InGameButtonDo = true;
                }
            }
        }
        else
        {
            //If i pressed "begin" and everything is not ok we just do nothing
            MapSelection _mapSelectionScript = GameObject.Find("MapSelection").GetComponent<MapSelection>();
            GameController _gameController = GameObject.Find("GameController").GetComponent<GameController>();

            if(this.gameObject.activeSelf)
            {
                // canPlay is never set back to true in this class, so BEGIN plays its click and
                // sets afterClick only once per component. It does not set InGameButtonDo.
                if(_mapSelectionScript.returnBeginButtonInteractableState() || _gameController.returnChangingScenesBool())
                {
                    if(canPlay)
                    {
                        StopAllSounds();
                        if(this.gameObject.transform.localScale.x > 1f)
                        {
                            this.gameObject.transform.localScale /= 1.05f;
                        }

                        PlayAudioSource(onClick);
                        afterClick = true;
                        canPlay = false;
                    }
                }
            }
        }
    }

    //Called when clicked on a new button and need to play the audio before changin between menu.
    public void ChangeMenuState(bool toChange)
    {
        // While this is true, hovering does not play the select sound.
        changeMenuState = toChange;
    }

    //This function will stop this button's sound if it is playing and will play "toPlay" sound
    void PlayAudioSource(AudioClip toPlay)
    {
        // Stopping first means a new clip always starts from the beginning.
        if(_thisAudioSource.isPlaying)
        {
            _thisAudioSource.Stop();
        }

        _thisAudioSource.clip = toPlay;
        _thisAudioSource.Play();
    }

    void StopAllSounds()
    {
        // FindObjectsOfType returns only active AudioSources, so this silences every active one in
        // the scene, including this button's own.
        AudioSource[] goWithAudioSource = FindObjectsOfType<AudioSource>();
        for(int i=0; i < goWithAudioSource.Length; i++)
        {
            if(goWithAudioSource[i].gameObject.GetComponent<AudioSource>())
            {
                goWithAudioSource[i].gameObject.GetComponent<AudioSource>().Stop();
            }
        }
    }
}
