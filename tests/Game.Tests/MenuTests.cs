// Jobs J1 to J5 and J7: the menu scene as the example lays it out, driven from the console.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the menu scene through a Session console, clicking, hovering and typing into buttons,
/// toggles and fields by name and checking the lines they print back. At 0.02 s a frame, the
/// fade-in ends between 40 and 60 frames, and a panel swap takes up to 20. Settings are checked in
/// GlobalGameSettings and Screen after each toggle.
/// </summary>
public class MenuTests
{
    [Fact]
    public void J1_the_fade_in_ends_and_the_main_menu_buttons_become_interactable()
    {
        using var game = new Session();
        game.Do("frames 40");
        // At 40 frames, 0.8 s, the fade still blocks the buttons; by 60 all three accept clicks
        // and the fade image's alpha is below zero.
        Assert.Equal("PLAY: button disabled", game.Line("PLAY"));
        game.Do("frames 20");
        Assert.Equal("PLAY: button interactable", game.Line("PLAY"));
        Assert.Equal("OPTIONS: button interactable", game.Line("OPTIONS"));
        Assert.Equal("QUIT: button interactable", game.Line("QUIT"));
        Assert.StartsWith("FadeImage: image none alpha -", game.Line("FadeImage"));
    }

    [Fact]
    public void J2_hover_scales_and_plays_select_then_a_click_plays_click_and_swaps_the_panels()
    {
        using var game = new Session();
        game.Do("frames 60", "hover PLAY");
        // Hovering scales the button to 1.05 and plays the select sound; leaving drops the scale.
        Assert.Equal("PLAY: button interactable, playing select, scale 1.05", game.Line("PLAY"));
        game.Do("leave PLAY");
        Assert.DoesNotContain("scale", game.Line("PLAY"));

        game.Do("click PLAY");
        // The click sound plays at once, but the main menu stays until the settings panel replaces
        // it within 20 frames.
        Assert.Equal("PLAY: button interactable, playing click", game.Line("PLAY"));
        Assert.NotNull(game.Line("MainMenu"));
        game.Do("frames 20");
        Assert.Null(game.Line("MainMenu"));
        Assert.NotNull(game.Line("SettingsMenu"));

        game.Do("click BACK", "frames 20");
        Assert.NotNull(game.Line("MainMenu"));
        Assert.Null(game.Line("SettingsMenu"));
    }

    [Fact]
    public void J3_the_options_toggles_set_fullscreen_and_sound_and_sound_off_mutes_every_source()
    {
        using var game = new Session();
        game.Do("frames 60", "click OPTIONS", "frames 20");
        Assert.Equal("SoundToggle: toggle on", game.Line("SoundToggle"));
        Assert.Equal("BACK: button interactable", game.Line("BACK"));

        // Sound off mutes BACK's audio source a frame later and clears isSoundActive; switching it
        // on removes the mute.
        game.Do("click SoundToggle", "frames 1");
        Assert.Equal("BACK: button interactable, muted", game.Line("BACK"));
        Assert.False(GlobalGameSettings.isSoundActive);
        game.Do("click SoundToggle", "frames 1");
        Assert.Equal("BACK: button interactable", game.Line("BACK"));

        game.Do("click FullscreenToggle", "frames 1");
        Assert.Equal("FullscreenToggle: toggle off", game.Line("FullscreenToggle"));
        Assert.False(Screen.fullScreen);
        Assert.False(GlobalGameSettings.isFullScreenActive);
    }

    [Fact]
    public void J4_next_and_previous_cycle_the_maps_and_the_locked_one_disables_begin()
    {
        using var game = new Session();
        game.OpenSettings();
        Assert.Equal("MapNameText: text \"OUTPOST\"", game.Line("MapNameText"));
        Assert.Equal("MapImage: image OutpostScreenshot alpha 1", game.Line("MapImage"));
        Assert.Null(game.Line("NotAvailableSet"));
        Assert.Equal("BEGIN: button interactable", game.Line("BEGIN"));

        // NEXT steps from OUTPOST to the locked BUNKER, which shows the not-available notice and
        // disables BEGIN; a second NEXT wraps to OUTPOST and PREVIOUS wraps back.
        game.Do("click NEXT");
        Assert.Equal("MapNameText: text \"BUNKER\"", game.Line("MapNameText"));
        Assert.Equal("MapImage: image BunkerScreenshot alpha 1", game.Line("MapImage"));
        Assert.NotNull(game.Line("NotAvailableSet"));
        Assert.Equal("BEGIN: button disabled", game.Line("BEGIN"));

        game.Do("click NEXT");
        Assert.Equal("MapNameText: text \"OUTPOST\"", game.Line("MapNameText"));
        Assert.Equal("BEGIN: button interactable", game.Line("BEGIN"));
        game.Do("click PREVIOUS");
        Assert.Equal("MapNameText: text \"BUNKER\"", game.Line("MapNameText"));
    }

    [Fact]
    public void A_click_on_begin_for_the_locked_map_loads_nothing()
    {
        using var game = new Session();
        game.OpenSettings();
        // BEGIN is disabled for the locked map, so its click does nothing and scene 0 stays for
        // 100 frames, 2 s.
        game.Do("click NEXT", "click BEGIN", "frames 100");
        Assert.StartsWith("scene 0", game.Show()[0]);
        Assert.Equal("BEGIN: button disabled", game.Line("BEGIN"));
    }

    [Fact]
    public void J5_infinite_mode_locks_the_fields_and_the_wave_count_gates_begin()
    {
        using var game = new Session();
        game.OpenSettings();
        // Infinite mode starts on with the fields locked; clicking it unlocks them, and
        // ZombieAddToggle off locks only the third field.
        Assert.Equal("InputField: field \"\" locked", game.Line("InputField"));
        Assert.Equal("ZombieAddToggle: toggle on locked", game.Line("ZombieAddToggle"));

        game.Do("click InfiniteMode");
        Assert.Equal("InputField: field \"\"", game.Line("InputField"));
        Assert.Equal("InputField2: field \"\"", game.Line("InputField2"));
        Assert.Equal("InputField3: field \"\"", game.Line("InputField3"));
        game.Do("click ZombieAddToggle");
        Assert.Equal("InputField3: field \"\" locked", game.Line("InputField3"));
        game.Do("click ZombieAddToggle");
        Assert.Equal("InputField3: field \"\"", game.Line("InputField3"));

        game.Do("type InputField2 12", "type InputField 8");
        // Turning infinite mode back on clears the typed values and locks the fields, so further
        // typing is refused.
        game.Do("click InfiniteMode");
        Assert.Equal("InputField: field \"\" locked", game.Line("InputField"));
        Assert.Equal("InputField2: field \"\" locked", game.Line("InputField2"));
        Assert.Equal("ZombieAddToggle: toggle on locked", game.Line("ZombieAddToggle"));
        Assert.Equal("InputField is not interactable\n", game.Do("type InputField 3"));
    }

    [Fact]
    public void A_wave_count_of_one_or_less_disables_begin_and_an_empty_field_falls_back_to_the_default()
    {
        using var game = new Session();
        game.OpenSettings();
        // With infinite mode off, a wave count of 1 or 0 disables BEGIN and 2 enables it; an
        // emptied field leaves BEGIN enabled.
        game.Do("click InfiniteMode", "type InputField2 1");
        Assert.Equal("BEGIN: button disabled", game.Line("BEGIN"));
        game.Do("type InputField2 0");
        Assert.Equal("BEGIN: button disabled", game.Line("BEGIN"));
        game.Do("type InputField2 2");
        Assert.Equal("BEGIN: button interactable", game.Line("BEGIN"));
        game.Do("type InputField2 1", "type InputField2");
        Assert.Equal("InputField2: field \"\"", game.Line("InputField2"));
        Assert.Equal("BEGIN: button interactable", game.Line("BEGIN"));
    }

    [Fact]
    public void J7_quit_fades_out_and_ends_the_program()
    {
        using var game = new Session();
        // 30 frames after QUIT the fade alpha is still below 1 and no quit is asked; 30 frames
        // more and it is.
        game.Do("frames 60", "click QUIT", "frames 30");
        Assert.False(StandIn.QuitRequested);
        Assert.StartsWith("FadeImage: image none alpha 0.", game.Line("FadeImage"));
        game.Do("frames 30");
        Assert.True(StandIn.QuitRequested);
    }
}
