// Build index 1, the map, laid out and wired as the editor would. Seen from above, one unit a
// pixel: the player starts at (0, 0) in a room whose entry walls stand north at (0, 20) and east
// at (20, 0); the shop stands around the start, the perk machines in a row at z = -12, and the
// zombies come from outside, beyond the walls.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Layout;

public static class MapScene
{
    public const int TriggerLayer = 8, ZombieLayer = 9, EntryTargetLayer = 10, RestLayer = 11;

    /// <summary>
    /// The prefabs come first, because every gun holds the bullet and capsule prefabs and the
    /// crates hold the gun prefabs. After them come the camera, the player, the canvases, the
    /// zombies with their spawners, the walls and rest points, and last the shop zones.
    /// </summary>
    public static void Build()
    {
        // The bullet sits on TriggerLayer with a trigger sphere of radius 0.2, speed 2 and
        // duration 1.
        var bullet = StandIn.Prefab(Make("Bullet", null, layer: TriggerLayer));
        bullet.AddComponent<BulletBehaviour>().bulletSpeed = 2;
        bullet.GetComponent<BulletBehaviour>().duration = 1;
        bullet.AddComponent<Rigidbody>();
        Sphere(bullet, 0.2f, true);
        var capsule = StandIn.Prefab(Make("Capsule", null));
        capsule.AddComponent<CapsuleBehaviour>().timeToDestroy = 1;
        capsule.AddComponent<Rigidbody>();
        // This KALINOV is only the prefab offered by the random crate. The player's own KALINOV is
        // a second, separate tree from a second Kalinov call below.
        var kalinov = StandIn.Prefab(Kalinov(bullet, capsule));
        var aus = StandIn.Prefab(Gun("AUS", 1, 25, 0.1f, 30, 1.5f, 0.05f, "AUTO", bullet, capsule));
        var buck = StandIn.Prefab(Gun("BUCK", 2, 40, 0.8f, 6, 2, 0.1f, "SHOTGUN", bullet, capsule));

        var camera = Make("Main Camera", null, 0, -13.5f, "MainCamera");
        // Make always puts y at 0, so the height comes from setting position afterwards. With no
        // parent this puts the camera at (0, 30, -13.5), 30 units above the plane and 13.5 behind
        // the start.
        camera.transform.position = new Vector3(0, 30, -13.5f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();

        var player = Make("Player", null, tag: "Player");
        var playerController = player.AddComponent<PlayerController>();
        playerController.speed = 10;
        playerController.maxSpeed = 10;
        playerController.health = 3;
        playerController.timeForRegen = 2;
        playerController.TimeToDeathPublic = 10;
        // 1 << 11 = 2048, the bit for RestLayer, which is the layer RestPoint gives the three rest
        // spheres.
        playerController.layerMaskToRest = 1 << RestLayer;
        player.AddComponent<Rigidbody>().drag = 5;
        Sphere(player, 0.5f, false);
        // GunPos lies at local (0, 0, 0.5), the same spot the starting gun is moved to below.
        Make("GunPos", player, 0, 0.5f);
        var startingGun = Kalinov(bullet, capsule);
        // The gun is parented with worldPositionStays false, so its local position is kept; the
        // next line then replaces it with (0, 0, 0.5), in front of the player.
        startingGun.transform.SetParent(player.transform, false);
        startingGun.transform.localPosition = new Vector3(0, 0, 0.5f);
        // The list has three entries, one per HUD slot animator made in Hud; at the start only the
        // first holds a gun and the other two are null.
        playerController.playerGuns = new List<GameObject> { startingGun, null, null };

        Hud();
        ReviveCanvas();
        EndCanvas("PauseCanvas", "PausePanel", "PAUSED", true);
        EndCanvas("GameOverCanvas", "GameOverPanel", "GAME OVER", false);
        EndCanvas("WinCanvas", "WinPanel", "YOU SURVIVED", false);
        // With a null parent, the opaque black fade image becomes a root object of its own.
        Fade(null);
        Upgrades();

        var projectile = StandIn.Prefab(Make("ZombieProjectile", null, layer: TriggerLayer));
        // The zombie projectile is slower than the player's bullet (1 against 2) but lasts twice
        // as long (2 against 1), and its trigger is wider at 0.3.
        projectile.AddComponent<BulletBehaviourZombie>().bulletSpeed = 1;
        projectile.GetComponent<BulletBehaviourZombie>().duration = 2;
        projectile.AddComponent<Rigidbody>();
        Sphere(projectile, 0.3f, true);
        // Index 0 is the melee zombie (type 0, health 100, no projectile) and index 1 the ranged
        // one (type 1, health 60) holding the projectile prefab. Both spawners share this one
        // array.
        var zombies = new[] { StandIn.Prefab(Zombie("Zombie", 0, 100, null)), StandIn.Prefab(Zombie("RangedZombie", 1, 60, projectile)) };
        Spawner("NorthSpawner", -15, 20, zombies);
        Spawner("EastSpawner", 25, -20, zombies);

        EntryWall("NorthWall", 0, 20, 0);
        // AngleAxis(90, up) turns local +z (0, 0, 1) into world +x (1, 0, 0). So the east wall's
        // outside point lands at (24, 0, 0) and its inside point at (16, 0, 0), while the unturned
        // north wall gets (0, 0, 24) and (0, 0, 16).
        EntryWall("EastWall", 20, 0, 90);
        RestPoint(-30, 30);
        RestPoint(30, 30);
        RestPoint(0, -35);

        // The shop ring around the start: ammo crate at (6, 0, 0), weapon crate at (-6, 0, 0),
        // random crate at (0, 0, -6) and upgrade station at (0, 0, 6).
        Zone("AmmoCrate", 6, 0).AddComponent<AmmoCrate>().ammoCost = 100;
        var weaponCrate = Zone("WeaponCrate", -6, 0).AddComponent<WeaponCrate>();
        weaponCrate.moneyCost = 200;
        weaponCrate.Gun = aus;
        var randomCrate = Zone("RandomWeaponCrate", 0, -6).AddComponent<RandomWeaponCrate>();
        randomCrate.moneyCost = 250;
        // These are the three prefabs built at the top, not the gun object the player starts with.
        randomCrate.Gun = new[] { aus, buck, kalinov };
        string[] perks = { "REGENERATION", "SPEED SHOT", "FAST HANDS", "DOUBLE POINTS", "EXTRA SLOT", "SECOND CHANCE" };
        for (int i = 0; i < perks.Length; i++)
        {
            // Machine i sits at x = -10 + 4i, so the six stand at -10, -6, -2, 2, 6 and 10 along z
            // = -12. PerkIndex i is also the index Hud uses for the matching icon, so both lists
            // must keep one order.
            var machine = Zone("PerkMachine" + (i + 1), -10 + 4 * i, -12).AddComponent<PerkMachine>();
            machine.PerkIndex = i;
            machine.PerkName = perks[i];
            machine.PerkCost = 100;
        }
    }

    /// <summary>
    /// This is called once for the prefab and once for the player's gun, and each call builds a
    /// fresh object with its own children.
    /// </summary>
    static GameObject Kalinov(GameObject bullet, GameObject capsule)
    {
        return Gun("KALINOV", 0, 50, 0.2f, 8, 1, 0.02f, "SEMI-AUTO", bullet, capsule);
    }

    // Child 0 the bullet spawn point, child 1 the muzzle flash, child 2 the capsule point.
    static GameObject Gun(string name, int type, float damage, float rateOfFire, float maxAmmo, float reloadTime, float spread,
        string fireType, GameObject bullet, GameObject capsule)
    {
        // gunType is 0 for KALINOV, 1 for AUS and 2 for BUCK, the same order as the three
        // moneyPerUpgrade arrays in Upgrades.
        var gun = Make(name, null, tag: "Gun");
        var controller = gun.AddComponent<GunController>();
        controller.gunType = type;
        controller.damage = damage;
        controller.rateOfFire = rateOfFire;
        controller.maxAmmo = maxAmmo;
        controller.reloadTime = reloadTime;
        controller.spreadValue = spread;
        controller.extraMags = 2;
        controller.shootTypeString = fireType;
        controller.gunImage = new Sprite(name + "Image");
        controller.bulletPrefab = bullet;
        controller.bulletCapsule = capsule;
        // Three clips in the order shot, empty, reload, made as new objects for each gun.
        controller.AllGunSounds = new[] { new AudioClip("shot", 0.1f), new AudioClip("empty", 0.1f), new AudioClip("reload", 0.5f) };
        gun.AddComponent<GunTimer>();
        gun.AddComponent<Animator>();
        gun.AddComponent<AudioSource>();
        Make("BulletSpawn", gun, 0, 0.5f);
        // The muzzle flash shares the bullet spawn's spot, (0, 0, 0.5) in front of the gun; the
        // capsule point sits at (0.2, 0, 0.2), off to the side.
        Make("MuzzleFlash", gun, 0, 0.5f).AddComponent<ParticleSystem>();
        Make("CapsulePoint", gun, 0.2f, 0.2f);
        return gun;
    }

    static void Hud()
    {
        var canvas = Make("Canvas", null, tag: "WeaponsHud");
        var hud = canvas.AddComponent<WeaponsHud>();
        hud.textGameObjects = new[]
        {
            Tmp("SpareMagsText", canvas, ""), Tmp("MaxAmmoText", canvas, ""), Tmp("AmmoText", canvas, ""),
            Tmp("GunStateText", canvas, ""), Tmp("GunNameText", canvas, ""), Tmp("FireTypeText", canvas, "")
        };
        hud.GunImage = Picture("GunImage", canvas, null);
        // One slot animator per entry of the player's three-gun list.
        hud.selectedGunIndex = new[] { Make("Slot1", canvas).AddComponent<Animator>(), Make("Slot2", canvas).AddComponent<Animator>(),
            Make("Slot3", canvas).AddComponent<Animator>() };
        string[] perks = { "RegenerationIcon", "SpeedShotIcon", "FastHandsIcon", "DoublePointsIcon", "ExtraSlotIcon", "SecondChanceIcon" };
        hud.allPerksSprites = new Sprite[perks.Length];
        hud.allPerksImage = new Image[perks.Length];
        // Sprites and images share index i with the perk names in Build, from REGENERATION at 0 to
        // SECOND CHANCE at 5. Every image starts with no sprite.
        for (int i = 0; i < perks.Length; i++)
        {
            hud.allPerksSprites[i] = new Sprite(perks[i]);
            hud.allPerksImage[i] = Picture("PerkImage" + (i + 1), canvas, null);
        }
        // The points, health, warning and wave objects are held by no HUD field here; they hang
        // under the canvas only under their names.
        Tmp("CurrentPointsText", canvas, "0");
        Make("HealthSticks", canvas).AddComponent<Animator>();
        Tmp("WarningText", Make("WarningPanel", canvas), "");
        Tmp("WaveNumberText", canvas, "");
    }

    static void ReviveCanvas()
    {
        var canvas = Make("ReviveCanvas", null);
        var panel = Make("RevivePanel", canvas);
        Tmp("ReviveTitle", panel, "YOU ARE DOWN");
        Tmp("RevivePrompt", panel, "PRESS 'E' TO GET UP");
        Tmp("TimerRevive", panel, "");
        var cutout = Make("ReviveFadeImage", canvas).AddComponent<CutoutMaskUI>();
        // Alpha 0 leaves the cutout fully transparent at the start, unlike the opaque black fade
        // image.
        cutout.color = new Color(0, 0, 0, 0);
    }

    // Child 0 the panel of buttons; the pause panel also has a resume button and the options.
    static void EndCanvas(string name, string panelName, string title, bool pause)
    {
        var canvas = Make(name, null);
        var functions = canvas.AddComponent<EndMenuButtonFunctions>();
        var panel = Make(panelName, canvas);
        Tmp(panelName + "Title", panel, title);
        // Only the pause canvas gets RESUME, so its panel holds the title, RESUME, RESTART, MENU
        // and PauseOptions in that order; the other two panels hold only the title, RESTART and
        // MENU.
        if (pause)
        {
            var resume = Button("RESUME", panel);
            // The two listeners run in the order added: the time scale goes back to 1 first, then
            // the pause canvas hides itself.
            resume.onClick.AddListener(() => functions.SetTimeScale(1));
            resume.onClick.AddListener(() => canvas.SetActive(false));
        }
        Button("RESTART", panel).onClick.AddListener(functions.RestartScene);
        Button("MENU", panel).onClick.AddListener(functions.BackToMenu);
        if (pause)
        {
            var options = Make("PauseOptions", panel);
            options.AddComponent<OptionsInPauseMenu>();
            Toggle("FullscreenToggle", options, true);
            Toggle("SoundToggle", options, true);
        }
    }

    // The station's trigger, and its canvas: child 1 the title, children 2 to 4 the upgrade
    // buttons, each with its cost text as child 1.
    static void Upgrades()
    {
        var station = Zone("WeaponUpgrades", 0, 6).AddComponent<UpgradeGunScript>();
        station.DamageToIncrease = 10;
        station.RecoilToDecrease = 0.01f;
        station.MagSizeToIncrease = 2;
        // Each gun gets three costs of 100, in arrays named for KALINOV, AUS and BUCK.
        station.moneyPerUpgradeKalinov = new[] { 100, 100, 100 };
        station.moneyPerUpgradeAUS = new[] { 100, 100, 100 };
        station.moneyPerUpgradeBuck = new[] { 100, 100, 100 };
        var canvas = Make("UpgradeCanvas", null);
        Picture("UpgradeBackground", canvas, null);
        Tmp("UpgradeTitle", canvas, "");
        foreach (string name in new[] { "DamageButton", "RecoilButton", "MagSizeButton" })
        {
            // button is declared inside the loop, so each listener captures its own button and
            // passes it to UpgradeButton. That button's Label is child 0, and the CostText added
            // next becomes child 1.
            var button = Button(name, canvas);
            Label("CostText", button.gameObject, "");
            button.onClick.AddListener(() => station.UpgradeButton(button));
        }
    }

    static GameObject Zone(string name, float x, float z)
    {
        // Every shop zone is a root object on TriggerLayer at (x, 0, z), with a trigger sphere of
        // radius 1.
        var zone = Make(name, null, x, z, layer: TriggerLayer);
        Sphere(zone, 1, true);
        return zone;
    }

    // The attack clip keys AnimationMidPoint half way and ResetAttackTrigger at its end.
    static GameObject Zombie(string name, int type, float health, GameObject projectile)
    {
        var zombie = Make(name, null, tag: "Enemy", layer: ZombieLayer);
        var controller = zombie.AddComponent<ZombieController>();
        controller.ZombieType = type;
        controller.health = health;
        // 256 | 512 | 1024 | 2048 = 3840, the bits of layers 8 to 11, so the trigger, zombie,
        // entry-target and rest layers all fall in this mask.
        controller.layerToIgnore = (1 << TriggerLayer) | (1 << ZombieLayer) | (1 << EntryTargetLayer) | (1 << RestLayer);
        // 1 << 10 = 1024, the layer given to each entry wall's Target child.
        controller.layerMaskToEntryWall = 1 << EntryTargetLayer;
        zombie.AddComponent<NavMeshAgent>().speed = 4;
        zombie.AddComponent<Rigidbody>();
        Sphere(zombie, 0.5f, false);
        var animator = zombie.AddComponent<Animator>();
        animator.AddClip("AttackTrigger", 0.5f, (0.25f, "AnimationMidPoint", true), (0.5f, "ResetAttackTrigger", true));
        // The attack zone sits at (0, 0, 0.5) in front of the zombie, with a trigger of radius 1.2
        // and an attackTimer of 1. For the melee zombie, Projectile is null.
        var attackZone = Make("AttackZone", zombie, 0, 0.5f, layer: ZombieLayer);
        var attack = attackZone.AddComponent<ZombieAttack>();
        attack.attackDamage = 1;
        attack.attackTimer = 1;
        attack.Projectile = projectile;
        attackZone.AddComponent<GunTimer>();
        Sphere(attackZone, 1.2f, true);
        Make("ShootingPos", zombie, 0, 1);
        return zombie;
    }

    static void Spawner(string name, float x, float z, GameObject[] zombies)
    {
        // Both spawners get the same zombies array and a timeToSpawnAnother of 3.
        var spawner = Make(name, null, x, z, "Spawner").AddComponent<SpawnerController>();
        spawner.zombiePrefab = zombies;
        spawner.timeToSpawnAnother = 3;
    }

    // Child 0 the zombies' target, then the planks, three posts, and child 5 the entry points
    // with the point inside as its child 1. Local +z points out of the room.
    static void EntryWall(string name, float x, float z, float turn)
    {
        var wall = Make(name, null, x, z, "EntryWall", TriggerLayer);
        // The wall has no parent, so setting rotation sets its local rotation directly; the turn
        // decides where the entry points land in the world.
        wall.transform.rotation = Quaternion.AngleAxis(turn, Vector3.up);
        var wallCode = wall.AddComponent<WallCode>();
        wallCode.Health = 5;
        wallCode.GainPerPlankFixed = 10;
        // A trigger of radius 2.5 around the wall's centre.
        Sphere(wall, 2.5f, true);
        wall.AddComponent<AudioSource>().clip = new AudioClip("hammer", 0.3f);
        wall.AddComponent<GunTimer>();
        Sphere(Make("Target", wall, layer: EntryTargetLayer), 0.5f, true);
        var planks = Make("Planks", wall);
        // Plank i sits at local x = -2 + (i - 1), that is -2, -1, 0, 1 and 2. The posts on the
        // next line stand at -2, 0 and 2, so the planks span the gap between the outer posts.
        for (int i = 1; i <= 5; i++) Make("Plank" + i, planks, -2 + i - 1, 0);
        for (int i = 1; i <= 3; i++) Make("Post" + i, wall, -2 + 2 * (i - 1), 0);
        var entry = Make("EntryPoints", wall);
        Make("OutsidePoint", entry, 0, 4);
        // Both points lie 4 units along the wall's local z, outside at +4 and inside at -4, so
        // after the turn each stays on its own side of either wall.
        Make("InsidePoint", entry, 0, -4);
    }

    static void RestPoint(float x, float z)
    {
        // Each rest point is a radius-1 trigger on RestLayer, the layer in the player's
        // layerMaskToRest and in the zombies' layerToIgnore.
        Sphere(Make("PositionToRest", null, x, z, "PositionToRest", RestLayer), 1, true);
    }
}
