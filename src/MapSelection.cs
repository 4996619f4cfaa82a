/*
 * Lets the player cycle through maps and start one. ChangeIndex moves a wrapping index, and Update
 * redraws the screenshot and name for that index each frame and shows an unavailable overlay for
 * locked maps. LoadNewMap disables the menu's tagged controls and asks GameController to load the
 * chosen map's scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSelection : MonoBehaviour
{
    /// <summary>
    /// mapScreenshot, mapNames and canAcessMap are read by the same index, and the count comes from
    /// mapScreenshot, so the other two need at least as many entries.
    /// </summary>
    public Sprite[] mapScreenshot;
    public string[] mapNames;
    public bool[] canAcessMap;
    Image _mapImage;
    Text _mapName;

    int _selectedIndex;
    int _maxIndex;

    Button _beginButton;

    GameObject _unavailableMap;

    bool canChangeBeginState;

    // Start is called before the first frame update
    void Start()
    {
        _mapImage = GameObject.Find("MapImage").GetComponent<Image>();
        _mapName = GameObject.Find("MapNameText").GetComponent<Text>();
        _beginButton = GameObject.Find("BEGIN").GetComponent<Button>();

        _unavailableMap = GameObject.Find("NotAvailableSet");
        _unavailableMap.SetActive(false);

        _maxIndex = mapScreenshot.Length;
    }

    // Update is called once per frame
    void Update()
    {
        _mapImage.sprite = mapScreenshot[_selectedIndex];
        _mapName.text = mapNames[_selectedIndex];

        // A locked map disables the begin button, but the unlocked branch only hides the overlay;
        // the button comes back through changeBeginButtonInteractable.
        if (!canAcessMap[_selectedIndex])
        {
            _beginButton.interactable = false;
            _unavailableMap.SetActive(true);
        }
        else
        {
            _unavailableMap.SetActive(false);
        }
    }

    public void LoadNewMap()
    {
        MenuController menucontroller = GameObject.Find("Canvas").GetComponent<MenuController>();
        menucontroller.SearchAndChangeButton(false);
        menucontroller.SearchAndChangeToggleAndInputField(false);
        GameController gameController = GameObject.Find("GameController").GetComponent<GameController>();
        // Offset by one, since build index 0 is the scene BackToMenu loads: map 0 loads scene 1.
        gameController.LoadNewScene(_selectedIndex + 1);
    }

    public bool returnBeginButtonInteractableState()
    {
        return _beginButton.interactable;
    }

    public void ChangeIndex(bool add)
    {
        if (add)
        {
            // Wraps around: with three maps, adding at index 2 goes to 0 and subtracting at 0 goes
            // to 2.
            if (_selectedIndex < _maxIndex - 1)
            {
                ++_selectedIndex;
            }
            else
            {
                _selectedIndex = 0;
            }
        }
        else
        {
            if (_selectedIndex > 0)
            {
                --_selectedIndex;
            }
            else
            {
                _selectedIndex = _maxIndex - 1;
            }
        }

        Debug.Log("MAPINDEX: " + _selectedIndex);
    }

    public void changeBeginButtonInteractable(bool toChange)
    {
        if (canAcessMap[_selectedIndex])
        {
            _beginButton.interactable = toChange;
        }
    }
}
