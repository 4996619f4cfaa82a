// Jobs J16 to J25: zombies, waves, repair, death, revive, pause and the end buttons, from the
// menu's BEGIN through the map as the example lays it out.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WaveTests
{
    /// <summary>
    /// True when some zombie stands with z in the narrow band just under 20, where it halts at the
    /// north wall; J17 shows that once the wall's planks are gone a zombie passes below z 18.
    /// </summary>
    static bool AtTheNorthWall(Session game)
    {
        return game.Zombies().Any(z => z.at.z <= 20.01f && z.at.z > 19.9f);
    }

    [Fact]
    public void J16_a_cleared_wave_starts_the_next_with_more_tougher_faster_zombies_and_the_last_one_wins()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 3, zombiesToAdd: 1);
        // Waiting for the zombie to stop at the wall puts it within the 21-unit reach that
        // KillZombies needs before it shoots.
        game.Until(() => AtTheNorthWall(game), 600, "the first zombie reached the north wall");
        Assert.Single(game.Zombies());
        game.KillZombies();
        // One more frame lets the wave number text catch up with the wave that the last kill
        // started.
        game.Do("frames 1");
        Assert.Equal("2", game.Text("WaveNumberText"));

        game.Until(() => game.Zombies().Count == 2, 200, "wave 2 sent two zombies");
        // Reads the engine's objects directly rather than the console screen, because health and
        // agent speed are not printed there.
        foreach (GameObject zombie in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            // Wave 2 expects 110 for a Zombie(Clone) and 70 for any other zombie with the Enemy
            // tag, the ranged kind.
            Assert.Equal(zombie.name == "Zombie(Clone)" ? 110 : 70, zombie.GetComponent<ZombieController>().health);
            Assert.Equal(6, zombie.GetComponent<NavMeshAgent>().speed);
        }
        Assert.Null(game.Line("WinCanvas"));
        // Both zombies must be inside the walls' reach first; otherwise KillZombies spends its
        // shot budget on waiting frames and may fail with zombies still left.
        game.Until(() => game.Zombies().All(z => z.at.magnitude < 21), 400, "both zombies reached the walls");
        game.KillZombies();
        game.Do("frames 1");
        Assert.Equal("3", game.Text("WaveNumberText"));

        game.Until(() => game.Zombies().Count == 3, 300, "wave 3 sent three zombies");
        Assert.Null(game.Line("WinCanvas"));
        game.KillZombies();
        game.Do("frames 1");
        // Clearing the last of the three waves shows the win canvas, and the header line shows
        // time stopped at scale 0.
        Assert.NotNull(game.Line("WinCanvas"));
        Assert.Equal("scene 1, time scale 0", game.Show()[0]);
    }

    [Fact]
    public void Infinite_mode_sends_ten_zombies_in_its_first_wave()
    {
        using var game = new Session();
        // Unlike Begin, this does not click InfiniteMode, so infinite mode stays on and the typed
        // wave settings are never used.
        game.OpenSettings();
        game.Do("click BEGIN");
        game.Until(() => game.Zombies().Count == 10, 1000, "ten zombies came");
        // After 200 more frames there are still ten zombies on wave 1, so no zombie beyond the
        // first ten arrives while they live.
        game.Do("frames 200");
        Assert.Equal(10, game.Zombies().Count);
        Assert.Equal("1", game.Text("WaveNumberText"));
    }

    [Fact]
    public void J17_a_zombie_knocks_out_the_nearest_wall_plank_by_plank_comes_through_and_goes_for_the_player()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        // The zombie comes from the north, so z below 25 means it is close to the north wall; all
        // five planks still stand at that point.
        game.Until(() => game.Zombies().Count == 1 && game.Zombies()[0].at.z < 25, 600, "the zombie neared the nearest wall, north");
        Assert.Equal(5, game.Planks("NorthWall"));
        game.Until(() => game.Planks("NorthWall") == 4, 80, "one plank knocked out");
        // Only the nearest wall loses planks, so the east wall still has all five.
        Assert.Equal(5, game.Planks("EastWall"));
        game.Until(() => game.Planks("NorthWall") == 0, 300, "every plank knocked out");
        game.Until(() => game.Zombies()[0].at.z < 18, 100, "the zombie came through");
        game.Until(() => game.Zombies()[0].at.magnitude < 2.5f, 400, "the zombie reached the player");
    }

    [Fact]
    public void J18_melee_hits_and_the_ranged_zombies_projectiles_take_health()
    {
        using var game = new Session();
        // Uses the default settings of 6 zombies, 3 waves and 2 added per wave, so that a ranged
        // zombie takes part.
        game.Begin();
        game.Until(() => game.Line("ZombieProjectile(Clone)") != null, 800, "a ranged zombie fired");
        Assert.Equal("HealthSticks: Life=3", game.Line("HealthSticks"));
        // While the projectile is in flight every zombie is more than 5 away, so the loss from 3
        // to 2 below can only come from the projectile.
        Assert.All(game.Zombies(), z => Assert.True(z.at.magnitude > 5));
        game.Until(() => game.Line("ZombieProjectile(Clone)") == null, 60, "the projectile arrived");
        // The health sticks update one frame after the projectile is gone.
        game.Do("frames 1");
        Assert.Equal("HealthSticks: Life=2", game.Line("HealthSticks"));

        game.Until(() => game.Zombies().Any(z => z.name == "Zombie(Clone)" && z.at.magnitude < 2.5f), 400, "a zombie reached the player");
        // Any change from Life=2 counts, which is enough to show that the melee zombie's hit took
        // health.
        game.Until(() => game.Line("HealthSticks") != "HealthSticks: Life=2", 60, "the zombie hit");
    }

    [Fact]
    public void J19_a_killed_zombie_gives_its_points_and_the_counter_runs_up()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        game.Until(() => AtTheNorthWall(game), 600, "the zombie reached the north wall");
        game.KillZombies();
        // With a start of 500 points, the single kill adds 25.
        Assert.Equal("525", game.Text("CurrentPointsText"));
    }

    [Fact]
    public void J19_double_points_doubles_the_reward()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        // Walks the route to the double points perk (south to z -12, east to x 1.6), buys it with
        // E and returns to the centre before the zombie arrives.
        game.Walk("S", -12);
        game.Walk("D", 1.6f);
        game.Do("press E");
        game.Walk("W", 0);
        game.Until(() => AtTheNorthWall(game), 600, "the zombie reached the north wall");
        game.KillZombies();
        Assert.Equal("PerkImage1: image DoublePointsIcon alpha 1", game.Line("PerkImage1"));
        // The point counter runs up rather than jumping, so a few frames pass before the total is
        // read.
        game.Do("frames 5");
        Assert.Equal("450", game.Text("CurrentPointsText"));
    }

    [Fact]
    public void J20_holding_e_at_a_damaged_wall_puts_a_plank_back_for_points()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        // Waiting for two planks to go and then killing leaves the wall damaged and no longer
        // under attack.
        game.Until(() => game.Planks("NorthWall") == 3, 800, "two planks knocked out");
        game.KillZombies();
        // The count is read after the kill because more planks may have fallen before the zombie
        // died.
        int planks = game.Planks("NorthWall");
        // z 17.2 is just inside the north wall, close enough for the repair prompt.
        game.Walk("W", 17.2f);
        Assert.Equal("HOLD 'E' TO FIX THE PLANKS (WALL MUST NOT BE UNDER ATTACK)", game.Text("WarningText"));
        // About 105 frames of holding E puts back one plank.
        game.Do("down E", "frames 105");
        Assert.Equal(planks + 1, game.Planks("NorthWall"));
        game.Do("up E", "frames 15");
        // 535 is 525 after the kill (as in J19) plus 10 for the single plank.
        Assert.Equal("535", game.Text("CurrentPointsText"));
    }

    [Fact]
    public void A_wall_under_attack_is_not_repaired()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        game.Walk("W", 17.2f);
        game.Until(() => AtTheNorthWall(game), 600, "the zombie reached the north wall");
        game.Do("down E");
        // Checks every frame that the plank count never rises while E is held and the zombie
        // attacks.
        for (int frame = 0; frame < 150; frame++)
        {
            int before = game.Planks("NorthWall");
            game.Do("frames 1");
            Assert.True(game.Planks("NorthWall") <= before);
        }
        Assert.True(game.Planks("NorthWall") <= 2);
        // 500 is the starting total: no kill and no repair paid anything.
        Assert.Equal("500", game.Text("CurrentPointsText"));
    }

    [Fact]
    public void J21_at_no_health_the_game_over_canvas_shows_and_time_stops()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        game.Until(() => game.Line("GameOverCanvas") != null, 1500, "the zombie killed the player");
        Assert.Equal("HealthSticks: Life=0", game.Line("HealthSticks"));
        Assert.Equal("scene 1, time scale 0", game.Show()[0]);
        Assert.Equal("RESTART: button interactable", game.Line("RESTART"));
        // With time scale 0 the zombie must stay exactly where it is over the next 100 frames.
        Vector3 zombie = game.Zombies()[0].at;
        game.Do("frames 100");
        Assert.Equal(zombie, game.Zombies()[0].at);
    }

    static void GoDownWithRevive(Session game)
    {
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        // Route to the second chance perk: south to z -12, east to x 9.6, buy with E, then west to
        // z -9 to meet the zombie.
        game.Walk("S", -12);
        game.Walk("D", 9.6f);
        game.Do("press E", "frames 1");
        Assert.Equal("PerkImage1: image SecondChanceIcon alpha 1", game.Line("PerkImage1"));
        game.Walk("W", -9);
        game.Until(() => game.Line("ReviveCanvas") != null, 1500, "the player went down");
    }

    [Fact]
    public void J22_with_revive_the_player_goes_down_zombies_rest_and_e_gets_up_without_perks()
    {
        using var game = new Session();
        GoDownWithRevive(game);
        Assert.Null(game.Line("GameOverCanvas"));
        // Going down with revive keeps time running at scale 1, unlike game over.
        Assert.Equal("scene 1, time scale 1", game.Show()[0]);
        Assert.Equal("PRESS 'E' TO GET UP", game.Text("RevivePrompt"));
        Assert.StartsWith("ReviveFadeImage: image none alpha 0 stencil NotEqual", game.Line("ReviveFadeImage"));
        Vector3 player = game.Position("Player");
        float near = (game.Zombies()[0].at - player).magnitude;
        game.Do("frames 50");
        // After 50 frames the countdown has fallen from about 10 into the range 8.5 to 9.5.
        Assert.InRange(float.Parse(game.Text("TimerRevive"), System.Globalization.CultureInfo.InvariantCulture), 8.5f, 9.5f);
        // The zombie moves more than 2 units further away while the player is down.
        Assert.True((game.Zombies()[0].at - player).magnitude > near + 2, "the zombie walks off to rest");

        // Getting up restores all three health sticks, removes the perk and puts back the KALINOV
        // .9 gun.
        game.Do("press E");
        Assert.Null(game.Line("ReviveCanvas"));
        Assert.Equal("HealthSticks: Life=3", game.Line("HealthSticks"));
        Assert.Null(game.Line("PerkImage1"));
        Assert.Equal("KALINOV .9", game.Text("GunNameText"));
        game.Walk("S", -12);
        game.Do("press E");
        game.Walk("W", -10);
        game.Do("press E", "frames 1");
        Assert.Equal("PerkImage1: image SecondChanceIcon alpha 1", game.Line("PerkImage1"));
        game.Until(() => game.Line("ReviveCanvas") != null, 1500, "the player went down again");
        // Going down a second time starts the countdown again near 10 instead of carrying on from
        // the first one.
        Assert.InRange(float.Parse(game.Text("TimerRevive"), System.Globalization.CultureInfo.InvariantCulture), 9.9f, 10);
    }

    [Fact]
    public void J25_the_cutout_mask_draws_with_a_not_equal_stencil()
    {
        using var game = new Session();
        GoDownWithRevive(game);
        Assert.EndsWith("stencil NotEqual", game.Line("ReviveFadeImage"));
        game.Do("frames 60");
        // After 60 frames the fade image's alpha has risen from 0 to 0.1, and it still draws with
        // the NotEqual stencil.
        Assert.EndsWith("alpha 0.1 stencil NotEqual", game.Line("ReviveFadeImage"));
    }

    [Fact]
    public void The_revive_countdown_running_out_ends_the_game()
    {
        using var game = new Session();
        GoDownWithRevive(game);
        // When the countdown ends the revive canvas is replaced by game over, and time stops.
        game.Until(() => game.Line("GameOverCanvas") != null, 600, "the countdown ran out");
        Assert.Null(game.Line("ReviveCanvas"));
        Assert.Equal("scene 1, time scale 0", game.Show()[0]);
    }

    [Fact]
    public void J23_p_pauses_and_resumes_and_the_pause_options_set_fullscreen_and_sound()
    {
        using var game = new Session();
        game.Begin();
        game.Do("press P");
        Assert.Equal("scene 1, time scale 0", game.Show()[0]);
        Assert.NotNull(game.Line("PauseCanvas"));
        Assert.Equal("SoundToggle: toggle on", game.Line("SoundToggle"));
        game.Do("click SoundToggle", "click FullscreenToggle", "frames 1");
        // Muting sound marks the KALINOV gun muted, and it stays muted after resuming.
        Assert.Equal("KALINOV: muted", game.Line("KALINOV"));
        Assert.False(Screen.fullScreen);
        game.Do("press P");
        Assert.Equal("scene 1, time scale 1", game.Show()[0]);
        Assert.Null(game.Line("PauseCanvas"));
        Assert.Equal("KALINOV: muted", game.Line("KALINOV"));

        // Escape also opens the pause canvas, and its RESUME button closes it the same way that P
        // does.
        game.Do("press Escape", "click RESUME");
        Assert.Equal("scene 1, time scale 1", game.Show()[0]);
        Assert.Null(game.Line("PauseCanvas"));
    }

    [Fact]
    public void J24_restart_reloads_the_map_at_wave_1_with_the_gun_upgrades_reset()
    {
        using var game = new Session();
        game.Begin();
        // z 4.6 is close enough to the upgrade station for its DamageButton and CostText to work.
        game.Walk("W", 4.6f);
        game.Do("click DamageButton");
        Assert.Equal(1, GlobalGameSettings.KalinovUpgrades[0]);
        game.Do("press P", "click RESTART");
        // The reload counts as done only when the old zombies and the pause canvas are gone and
        // the new gun reports READY.
        game.Until(() => game.Line("Zombie(Clone)") == null && game.Line("PauseCanvas") == null && game.Text("GunStateText") == "READY",
            300, "the map reloaded");
        Assert.Equal(0, GlobalGameSettings.KalinovUpgrades[0]);
        Assert.Equal("1", game.Text("WaveNumberText"));
        Assert.Equal("500", game.Text("CurrentPointsText"));
        Assert.Equal("scene 1, time scale 1", game.Show()[0]);
        game.Walk("W", 4.6f);
        // The upgrade cost is back at 100 because the reset cleared the bought damage level.
        Assert.Equal("Cost: 100", game.Text("CostText"));
        game.Until(() => game.Zombies().Count > 0, 200, "the spawners run again");
    }

    [Fact]
    public void J24_menu_returns_to_a_working_menu()
    {
        using var game = new Session();
        game.Begin(zombiesPerWave: 1, waves: 2, zombiesToAdd: 1);
        game.Until(() => game.Line("GameOverCanvas") != null, 1500, "the zombie killed the player");
        game.Do("click MENU");
        game.Until(() => game.Show()[0].StartsWith("scene 0"), 80, "the menu loaded");
        game.Do("frames 60");
        Assert.Equal("scene 0, time scale 1", game.Show()[0]);
        // Exactly one GameController line must be on the menu screen after leaving the map.
        Assert.Single(game.Show(), "GameController");
        Assert.Equal("PLAY: button interactable", game.Line("PLAY"));
        game.Do("click PLAY", "frames 20", "click BEGIN");
        game.Until(() => game.Show()[0].StartsWith("scene 1"), 80, "a new game began");
        game.Do("frames 5");
        Assert.Equal("1", game.Text("WaveNumberText"));
        Assert.Equal("HealthSticks: Life=3", game.Line("HealthSticks"));
    }
}
