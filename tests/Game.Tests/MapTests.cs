// Jobs J6 and J8 to J15: the map as the example lays it out, reached from the menu's BEGIN and
// played from the console.
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the map scene through a Session console: most tests call Begin to reach the map, Walk the
/// player to a crate, machine or station, send press, down, up, mouse and frames commands, then
/// read texts, lines, positions and counts back. At the stub's 0.02 s a frame, frames 50 is one
/// second and frames 110 covers the 2.2 s during which the HUD shows EQUIPPING... before READY. The
/// player starts with 500 points, two spare magazines and the KALINOV .9 in the first slot, and the
/// prices below are traced from that start.
/// </summary>
public class MapTests
{
    [Fact]
    public void J6_begin_locks_the_menu_fades_out_and_loads_the_map_with_the_hud_and_wave_1()
    {
        using var game = new Session();
        game.OpenSettings();
        game.Do("click InfiniteMode", "click BEGIN");
        // The click on BEGIN at once disables BEGIN and NEXT and locks InfiniteMode off, while the
        // scene stays 0 until the fade-out ends.
        Assert.StartsWith("BEGIN: button disabled", game.Line("BEGIN"));
        Assert.Equal("NEXT: button disabled", game.Line("NEXT"));
        Assert.Equal("InfiniteMode: toggle off locked", game.Line("InfiniteMode"));
        Assert.StartsWith("scene 0", game.Show()[0]);
        // The fade-out gets up to 80 frames, 1.6 s, to load build index 1; two more frames pass
        // before the Show list is read.
        game.Until(() => game.Show()[0].StartsWith("scene 1"), 80, "the map loaded");
        game.Do("frames 2");
        Assert.Equal("GameController", game.Show()[1]);
        foreach (string hidden in new[] { "PauseCanvas", "GameOverCanvas", "WinCanvas", "ReviveCanvas", "UpgradeCanvas", "WarningPanel" })
            Assert.Null(game.Line(hidden));
        // Every pop-up canvas starts hidden, and the HUD reads wave 1 with 500 points.
        Assert.Equal("1", game.Text("WaveNumberText"));
        Assert.Equal("500", game.Text("CurrentPointsText"));
        Assert.Equal("KALINOV .9", game.Text("GunNameText"));
        Assert.Equal("EQUIPPING...", game.Text("GunStateText"));
        game.Do("frames 110");
        Assert.Equal("READY", game.Text("GunStateText"));
        game.Until(() => game.Line("Zombie(Clone)") != null || game.Line("RangedZombie(Clone)") != null, 150, "a spawner sent a zombie");
    }

    [Fact]
    public void J8_wasd_moves_the_player_the_mouse_aims_it_and_the_camera_follows()
    {
        using var game = new Session();
        game.Begin();
        // Walking right to x 3 may overshoot by up to half a unit, and z stays 0 while only D is
        // held; five idle frames must leave the position unchanged.
        game.Walk("D", 3);
        Vector3 stopped = game.Position("Player");
        Assert.InRange(stopped.x, 3, 3.5f);
        Assert.Equal(0, stopped.z);
        game.Do("frames 5");
        Assert.Equal(stopped, game.Position("Player"));
        game.Walk("W", 2);
        Assert.True(GameObject.Find("Main Camera").transform.position.x > 0.5f);

        // The stub camera maps screen (3, -30) to world (3, 0, -30), far south of the player near
        // x 3, so the bullet must head to negative z with x between 2 and 4.5.
        game.Do("mouse 3 -30");
        game.Fire();
        game.Do("frames 10");
        Vector3 bullet = game.Position("Bullet(Clone)");
        Assert.True(bullet.z < -2, "the bullet flies south, toward the mouse: " + bullet);
        Assert.InRange(bullet.x, 2, 4.5f);

        float z = game.Position("Player").z;
        // D is held alone for 10 frames, then W joins and D is let go, so only W is held for 20
        // frames and z must gain more than 2.
        game.Do("down D", "frames 10", "down W", "up D", "frames 20", "up W", "frames 1");
        Assert.True(game.Position("Player").z > z + 2, "the player turned north: " + game.Position("Player"));
    }

    [Fact]
    public void J9_the_semi_auto_fires_one_bullet_a_click_with_a_casing_both_expire_and_the_empty_gun_clicks()
    {
        using var game = new Session();
        game.Begin();
        // One press takes the 8-round magazine to 7 and spawns one bullet, one casing (Capsule)
        // and the shot sound; 55 frames later, 1.1 s, both objects are gone.
        game.Do("mouse 0 30", "press Fire1");
        Assert.Equal("7", game.Text("AmmoText"));
        Assert.Equal(1, game.Count("Bullet(Clone)"));
        Assert.Equal(1, game.Count("Capsule(Clone)"));
        Assert.Contains("playing shot", game.Line("KALINOV"));
        game.Do("frames 55");
        Assert.Equal(0, game.Count("Bullet(Clone)"));
        Assert.Equal(0, game.Count("Capsule(Clone)"));

        // Seven more presses 14 frames apart must each add a bullet and take the ammo down by one,
        // 6 to 0; a further press plays the empty sound.
        for (int shot = 0; shot < 7; shot++)
        {
            int bullets = game.Count("Bullet(Clone)");
            game.Do("press Fire1");
            Assert.Equal((6 - shot).ToString(), game.Text("AmmoText"));
            Assert.Equal(bullets + 1, game.Count("Bullet(Clone)"));
            game.Do("frames 14");
        }
        game.Do("frames 10", "press Fire1");
        Assert.Contains("playing empty", game.Line("KALINOV"));
        Assert.Equal("0", game.Text("AmmoText"));
    }

    [Fact]
    public void J9_the_auto_gun_fires_a_stream_while_held_and_empty_clicks_again_each_second()
    {
        using var game = new Session();
        game.Begin();
        game.Walk("A", -4.6f);
        game.Do("press E", "frames 110", "mouse 0 30", "down Fire1", "frames 25");
        // Holding Fire1 for 25 frames, 0.5 s, must fire between 4 and 10 of the 30 rounds.
        Assert.InRange(int.Parse(game.Text("AmmoText")), 20, 26);
        Assert.True(game.Count("Bullet(Clone)") >= 4);

        game.Until(() => game.Text("AmmoText") == "0", 200, "the magazine emptied");
        int clicks = 0;
        bool clicking = false;
        // Over 130 frames, 2.6 s, with Fire1 still held, each change from silent to playing the
        // empty sound counts as one click, and at least two must occur.
        for (int frame = 0; frame < 130; frame++)
        {
            game.Do("frames 1");
            bool now = game.Line("AUS(Clone)").Contains("playing empty");
            if (now && !clicking) clicks++;
            clicking = now;
        }
        Assert.True(clicks >= 2, "the empty gun clicked " + clicks + " times in 2.6 s");
    }

    // The weapon crate's AUS fills the second slot; the random crate then trades it.
    static void BuyAusThenTradeIt(Session game)
    {
        game.Begin();
        game.Walk("A", -4.6f);
        game.Do("press E");
        // Back to x 0, then south to z -4.6, the random crate; E is pressed 110 frames later.
        game.Walk("D", 0);
        game.Walk("S", -4.6f);
        game.Do("frames 110", "press E", "frames 10");
    }

    [Fact]
    public void J9_the_shotgun_fires_four_bullets_a_shot()
    {
        using var game = new Session();
        BuyAusThenTradeIt(game);
        game.Do("frames 100");
        Assert.Equal("BUCKINGTHON 300", game.Text("GunNameText"));
        // The test expects the trade to give BUCKINGTHON 300: one shot takes its count to 5 and
        // puts 4 pellets in flight, each dealing 40.
        game.Do("mouse 0 -30", "press Fire1");
        Assert.Equal("5", game.Text("AmmoText"));
        Assert.Equal(4, game.Count("Bullet(Clone)"));
        foreach (BulletBehaviour pellet in Object.FindObjectsOfType<BulletBehaviour>())
            Assert.Equal(40, pellet.ReturnDamageValue());
    }

    [Fact]
    public void J10_r_refills_the_magazine_from_a_spare_after_the_reload_time()
    {
        using var game = new Session();
        game.Begin();
        game.Do("mouse 0 30");
        game.Fire();
        // R shows RELOADING... at once but leaves 7 until 50 frames, 1 s, pass; then it is 8 and
        // the spares drop from 2 to 1.
        game.Do("press R");
        Assert.Equal("RELOADING...", game.Text("GunStateText"));
        Assert.Equal("7", game.Text("AmmoText"));
        game.Do("frames 50");
        Assert.Equal("READY", game.Text("GunStateText"));
        Assert.Equal("8", game.Text("AmmoText"));
        Assert.Equal("1", game.Text("SpareMagsText"));
    }

    [Fact]
    public void Reload_needs_a_spare_magazine_and_a_magazine_that_is_not_full()
    {
        using var game = new Session();
        game.Begin();
        // R with a full magazine leaves the gun READY; two fire-and-reload rounds then use both
        // spares.
        game.Do("press R");
        Assert.Equal("READY", game.Text("GunStateText"));
        game.Do("mouse 0 30");
        for (int spare = 0; spare < 2; spare++)
        {
            game.Fire();
            game.Do("press R", "frames 50");
        }
        Assert.Equal("0", game.Text("SpareMagsText"));
        // With no spare left, R keeps READY and the magazine stays 7 a second later.
        game.Fire();
        game.Do("press R");
        Assert.Equal("READY", game.Text("GunStateText"));
        game.Do("frames 50");
        Assert.Equal("7", game.Text("AmmoText"));
    }

    [Fact]
    public void J11_the_hud_shows_the_equipped_gun_its_state_and_the_slots()
    {
        using var game = new Session();
        game.Begin();
        Assert.Equal("Slot1: State=2", game.Line("Slot1"));
        Assert.Equal("Slot2: State=0", game.Line("Slot2"));
        game.Walk("A", -4.6f);
        game.Do("press E");
        Assert.Equal("EQUIPPING...", game.Text("GunStateText"));
        Assert.Equal("AUSmp 54", game.Text("GunNameText"));
        Assert.Equal("AUTO", game.Text("FireTypeText"));
        Assert.Equal("30", game.Text("AmmoText"));
        Assert.Equal("/30", game.Text("MaxAmmoText"));
        Assert.Equal("2", game.Text("SpareMagsText"));
        Assert.Equal("GunImage: image AUSImage alpha 1", game.Line("GunImage"));
        Assert.Equal("Slot1: State=1", game.Line("Slot1"));
        Assert.Equal("Slot2: State=2", game.Line("Slot2"));
        Assert.Equal("Slot3: State=0", game.Line("Slot3"));
        game.Do("frames 110");
        Assert.Equal("READY", game.Text("GunStateText"));
    }

    [Fact]
    public void J12_q_1_and_2_switch_guns_after_the_equip_delay()
    {
        using var game = new Session();
        game.Begin();
        game.Do("press Alpha2");
        Assert.NotNull(game.Line("KALINOV"));
        game.Walk("A", -4.6f);
        // Q in the purchase's frame, while the AUS equips, keeps it; after 110 frames Q brings
        // back the KALINOV and removes the AUS object.
        game.Do("press E", "press Q");
        Assert.Equal("AUSmp 54", game.Text("GunNameText"));
        game.Do("frames 110", "press Q");
        Assert.Equal("KALINOV .9", game.Text("GunNameText"));
        Assert.Equal("EQUIPPING...", game.Text("GunStateText"));
        Assert.NotNull(game.Line("KALINOV"));
        Assert.Null(game.Line("AUS(Clone)"));
        game.Do("frames 110", "press Alpha2");
        Assert.Equal("AUSmp 54", game.Text("GunNameText"));
        game.Do("frames 110", "press Alpha1");
        Assert.Equal("KALINOV .9", game.Text("GunNameText"));
        game.Do("frames 110");
        Assert.Equal("READY", game.Text("GunStateText"));

        game.Walk("S", -12);
        game.Walk("D", 5.6f);
        // The machine at (5.6, -12) sells the ExtraSlotIcon perk, yet Alpha3 with that third slot
        // empty keeps the KALINOV.
        game.Do("press E", "press Alpha3");
        Assert.Equal("PerkImage1: image ExtraSlotIcon alpha 1", game.Line("PerkImage1"));
        Assert.NotNull(game.Line("KALINOV"));
    }

    [Fact]
    public void J13_the_crates_sell_a_magazine_and_guns_and_too_few_points_buy_nothing()
    {
        using var game = new Session();
        game.Begin();
        // The ammo crate at x 4.6 sells a spare for 100, so 500 becomes 400 and the spares go from
        // 2 to 3; the AUS then takes 200 more.
        game.Walk("D", 4.6f);
        Assert.Equal("PRESS 'E' TO BUY AMMO FOR 100 POINTS!", game.Text("WarningText"));
        game.Do("press E", "frames 10");
        Assert.Equal("3", game.Text("SpareMagsText"));
        Assert.Equal("400", game.Text("CurrentPointsText"));

        game.Walk("A", -4.6f);
        Assert.Equal("PRESS ``E`` TO BUY AUS FOR 200 POINTS!", game.Text("WarningText"));
        game.Do("press E", "frames 10");
        Assert.Equal("AUSmp 54", game.Text("GunNameText"));
        Assert.Equal("200", game.Text("CurrentPointsText"));

        game.Walk("D", 0);
        game.Walk("S", -4.6f);
        // The 250-point trade exceeds the 200 left, so the points and the AUS stay as they were.
        Assert.Equal("PRESS 'E' TO TRADE YOUR EQUIPPED GUN TO GET A RANDOM ONE FOR 250 POINTS", game.Text("WarningText"));
        game.Do("frames 100", "press E", "frames 10");
        Assert.Equal("200", game.Text("CurrentPointsText"));
        Assert.Equal("AUSmp 54", game.Text("GunNameText"));
    }

    [Fact]
    public void With_every_slot_full_a_purchase_trades_the_equipped_gun()
    {
        using var game = new Session();
        BuyAusThenTradeIt(game);
        // 500 less 200 for the AUS and 250 for the trade leaves 50; the new gun takes the AUS's
        // second slot.
        Assert.Equal("50", game.Text("CurrentPointsText"));
        Assert.Null(game.Line("AUS(Clone)"));
        Assert.Equal("BUCKINGTHON 300", game.Text("GunNameText"));
        Assert.Equal("Slot2: State=2", game.Line("Slot2"));
        Assert.Equal("Slot3: State=0", game.Line("Slot3"));
        game.Do("frames 110", "press Alpha1");
        Assert.Equal("KALINOV .9", game.Text("GunNameText"));
    }

    [Fact]
    public void J14_a_perk_machine_sells_its_perk_and_shows_its_icon()
    {
        using var game = new Session();
        game.Begin();
        game.Walk("S", -12);
        game.Walk("A", -9.6f);
        // Regeneration costs 100: life becomes 6, the first perk icon fills and the prompt closes.
        Assert.Equal("PRESS 'E' TO BUY REGENERATION FOR 100 POINTS!", game.Text("WarningText"));
        game.Do("press E", "frames 10");
        Assert.Equal("HealthSticks: Life=6", game.Line("HealthSticks"));
        Assert.Equal("PerkImage1: image RegenerationIcon alpha 1", game.Line("PerkImage1"));
        Assert.Equal("400", game.Text("CurrentPointsText"));
        Assert.Null(game.Line("WarningPanel"));
    }

    [Fact]
    public void No_more_than_four_perks_are_sold()
    {
        using var game = new Session();
        game.Begin();
        game.Walk("S", -12);
        game.Walk("A", -9.6f);
        game.Do("press E");
        // After the first perk four more machines 4 units apart are tried; the points end at 100
        // and PerkImage4 is the last icon.
        foreach (float x in new[] { -5.6f, -1.6f, 2.4f, 6.4f })
        {
            game.Walk("D", x);
            game.Do("press E");
        }
        game.Do("frames 10");
        Assert.Equal("100", game.Text("CurrentPointsText"));
        Assert.Equal("PerkImage4: image DoublePointsIcon alpha 1", game.Line("PerkImage4"));
        Assert.Null(game.Line("PerkImage5"));
    }

    [Fact]
    public void J15_the_upgrade_station_shows_the_costs_sells_an_upgrade_and_stops_the_shooting()
    {
        using var game = new Session();
        game.Begin();
        game.Walk("W", 4.6f);
        Assert.Equal("Upgrade KALINOV .9: ", game.Text("UpgradeTitle"));
        Assert.Equal("Cost: 100", game.Text("CostText"));
        Assert.Equal("DamageButton: button interactable", game.Line("DamageButton"));
        // The first damage level costs 100, so 500 becomes 400 and the next cost is 150, half as
        // much again.
        game.Do("click DamageButton", "frames 10");
        Assert.Equal("400", game.Text("CurrentPointsText"));
        Assert.Equal("Cost: 150", game.Text("CostText"));
        Assert.Equal(1, GlobalGameSettings.KalinovUpgrades[0]);

        // With the station open two Fire1 presses fire nothing, so the ammo stays 8; walking back
        // to z 2 closes the canvas.
        game.Do("mouse 0 30", "press Fire1", "press Fire1");
        Assert.Equal("8", game.Text("AmmoText"));
        game.Walk("S", 2);
        Assert.Null(game.Line("UpgradeCanvas"));
    }

    [Fact]
    public void An_upgrade_costs_half_more_each_time_stops_at_level_3_and_needs_the_points()
    {
        using var game = new Session();
        game.Begin();
        game.Walk("W", 4.6f);
        game.Do("click DamageButton", "click DamageButton");
        // Costs run 100, 150, 225, then 337, 225 times 1.5 with the half dropped; three levels
        // cost 475, leaving 25, and level 3 disables the button.
        Assert.Equal("Cost: 225", game.Text("CostText"));
        game.Do("click DamageButton", "frames 20");
        Assert.Equal("Cost: 337", game.Text("CostText"));
        Assert.Equal("25", game.Text("CurrentPointsText"));
        Assert.Equal("DamageButton: button disabled", game.Line("DamageButton"));
        Assert.Equal(3, GlobalGameSettings.KalinovUpgrades[0]);

        // With only 25 points, a recoil click buys nothing and its level stays 0.
        game.Do("click RecoilButton", "frames 20");
        Assert.Equal("25", game.Text("CurrentPointsText"));
        Assert.Equal(0, GlobalGameSettings.KalinovUpgrades[1]);
    }
}
