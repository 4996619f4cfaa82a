// Build index 0, the menu, laid out and wired as the editor would: the main, options and
// settings panels under the Canvas and the fade image last.
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static class MenuScene
{
    /// <summary>
    /// These clips are shared by every menu button, so all of them hold the same two clip objects.
    /// </summary>
    static readonly AudioClip SelectSound = new AudioClip("select", 0.2f);
    static readonly AudioClip ClickSound = new AudioClip("click", 0.3f);

    public static void Build()
    {
        var gameController = new GameObject("GameController").AddComponent<GameController>();
        var canvas = new GameObject("Canvas");
        var menu = canvas.AddComponent<MenuController>();
        // The three panels become the Canvas's children 0 to 2, and the Fade call at the end adds
        // the fade image after them.
        var mainMenu = Make("MainMenu", canvas);
        var optionsMenu = Make("OptionsMenu", canvas);
        var settingsMenu = Make("SettingsMenu", canvas);

        // PLAY opens the settings panel under state "SETTINGS". Like OPTIONS and QUIT, it starts
        // not interactable.
        PanelButton("PLAY", mainMenu, menu, "SETTINGS", settingsMenu).interactable = false;
        PanelButton("OPTIONS", mainMenu, menu, "OPTIONS", optionsMenu).interactable = false;
        var quit = MenuButton("QUIT", mainMenu);
        quit.interactable = false;
        quit.onClick.AddListener(gameController.QuitApplication);

        Toggle("FullscreenToggle", optionsMenu, true);
        Toggle("SoundToggle", optionsMenu, true);
        PanelButton("BACK", optionsMenu, menu, "MAINMENU", mainMenu);

        var maps = Make("MapSelection", settingsMenu).AddComponent<MapSelection>();
        maps.mapScreenshot = new[] { new Sprite("OutpostScreenshot"), new Sprite("BunkerScreenshot") };
        maps.mapNames = new[] { "OUTPOST", "BUNKER" };
        // The three arrays are parallel by index: OUTPOST at 0 is open and BUNKER at 1 is not.
        maps.canAcessMap = new[] { true, false };
        Picture("MapImage", settingsMenu, null);
        Label("MapNameText", settingsMenu, "");
        Label("NotAvailableSet", settingsMenu, "NOT AVAILABLE YET");
        MenuButton("PREVIOUS", settingsMenu).onClick.AddListener(() => maps.ChangeIndex(false));
        MenuButton("NEXT", settingsMenu).onClick.AddListener(() => maps.ChangeIndex(true));
        // The defaults live only in each field's placeholder (6 zombies, 3 waves, 2 added per
        // wave), and the typed text starts empty.
        NumberField("InputField", settingsMenu, "ZOMBIES PER WAVE", "6");
        NumberField("InputField2", settingsMenu, "WAVES", "3");
        var zombiesToAdd = NumberField("InputField3", settingsMenu, "ZOMBIES ADDED PER WAVE", "2");
        var zombieAdd = Toggle("ZombieAddToggle", Make("ZombieAdd", settingsMenu), true);
        zombieAdd.interactable = false;
        // Turning the toggle on or off makes the added-per-wave field interactable or not.
        zombieAdd.onValueChanged.AddListener(isOn => zombiesToAdd.interactable = isOn);
        var infiniteMode = Toggle("InfiniteMode", settingsMenu, true);
        // The listener ignores isOn and passes the toggle itself.
        infiniteMode.onValueChanged.AddListener(isOn => gameController.ChangeInfiniteModeValue(infiniteMode));
        var begin = MenuButton("BEGIN", settingsMenu);
        // The three listeners run in the order added: the values are read, the scene-change flag
        // is set, and only then is the map loaded.
        begin.onClick.AddListener(gameController.UpdateValues);
        begin.onClick.AddListener(() => gameController.setUpChangingScenesBool(true));
        begin.onClick.AddListener(maps.LoadNewMap);
        PanelButton("BACK", settingsMenu, menu, "MAINMENU", mainMenu);

        Fade(canvas);
        // Only the main panel is left active at the start.
        optionsMenu.SetActive(false);
        settingsMenu.SetActive(false);
    }

    static Button MenuButton(string name, GameObject parent)
    {
        var button = Button(name, parent);
        // Every menu button is tagged "Button" and gets the shared select and click clips plus an
        // AudioSource.
        button.gameObject.tag = "Button";
        var effects = button.gameObject.AddComponent<ButtonEffects>();
        effects.onSelect = SelectSound;
        effects.onClick = ClickSound;
        button.gameObject.AddComponent<AudioSource>();
        return button;
    }

    // A button that swaps its own panel for another once its click sound has played.
    static Button PanelButton(string name, GameObject panel, MenuController menu, string state, GameObject next)
    {
        var button = MenuButton(name, panel);
        var effects = button.GetComponent<ButtonEffects>();
        effects.menuChangeGO1 = panel;
        effects.menuChangeGO2 = next;
        // The state string and the target panel are passed separately, so callers must pair them,
        // as "SETTINGS" with settingsMenu and "MAINMENU" with mainMenu.
        button.onClick.AddListener(() => menu.changeMenuState(state));
        button.onClick.AddListener(() => effects.ChangeMenuState(true));
        return button;
    }

    // Child 0 a label, child 1 the placeholder with the default, child 2 the typed text.
    static InputField NumberField(string name, GameObject parent, string label, string byDefault)
    {
        var field = Make(name, parent, tag: "InputField").AddComponent<InputField>();
        Label("Label", field.gameObject, label);
        Label("Placeholder", field.gameObject, byDefault);
        field.textComponent = Label("Text", field.gameObject, "");
        // Every number field starts not interactable, and its textComponent is the third label.
        field.interactable = false;
        return field;
    }
}
