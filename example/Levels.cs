using System;
using System.Collections.Generic;
using System.IO;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The Lobby and Level scenes and their prefabs. The stand-in has no collision response, so bodies
/// that would rest on the floor (player, barrels, trap doors) have the y gravity off.
/// </summary>
public static partial class Scenes
{
    /// <summary>The Level's MapGenerator seed: one seed gives one map.</summary>
    public const int LevelSeed = 4242;

    /// <summary>
    /// Each name is joined with suffixes to form field names: "damage" gives the ShopMenu fields
    /// damageText, damagePriceText and damageButton, and the PlayerStats field damageText.
    /// </summary>
    private static readonly string[] Stats = { "damage", "attack", "movement", "jump", "levitation", "health", "mana" };

    /// <summary>The project's one input actions asset: every scene's player shares it, so it outlives their scenes.</summary>
    private static InputActionAsset controls;

    /// <summary>
    /// The Prefabs root of the newest Level; Prefabs() replaces it each time a Level is built.
    /// </summary>
    private static GameObject prefabSet;

    private static GameObject[] Lobby()
    {
        (GameObject loader, GameObject canvas, GameObject pauseMenu) = Common<LobbyMenu>();

        GameObject shopPanel = Child("ShopPanel", canvas, false);
        ShopMenu shopMenu = shopPanel.AddComponent<ShopMenu>();
        foreach (string stat in Stats)
        {
            shopMenu.Set(stat + "Text", Text(stat + "Value", shopPanel));
            shopMenu.Set(stat + "PriceText", Text(stat + "Price", Child(stat + "PriceRow", shopPanel)));
            shopMenu.Set(stat + "Button", Child(stat + "Button", shopPanel));
        }

        GameObject shop = Root("Shop");
        // The shop at x 10 and the cave at x -10 both lie inside the Lobby floor, which spans -20
        // to 20 on x and z.
        shop.transform.position = new Vector3(10, 0, 0);
        Box(shop, new Vector3(4, 2, 4));
        shop.AddComponent<Shop>().Set("shopPanel", shopPanel);
        GameObject cave = Root("Cave");
        cave.transform.position = new Vector3(-10, 0, 0);
        Box(cave, new Vector3(4, 2, 4));
        cave.AddComponent<Cave>();
        GameObject floor = Root("Floor", "MeshDisplay", "Floor");
        Box(floor, new Vector3(40, 0.01f, 40));

        return new[] { loader, canvas, Cameras(), floor, shop, cave, Player(pauseMenu, null, null) };
    }

    private static GameObject[] Level()
    {
        // Built first, because every Prefab call below, including those inside Player, parents to
        // this root.
        GameObject prefabs = Prefabs();
        (GameObject loader, GameObject canvas, GameObject pauseMenu) = Common<LevelMenu>();
        GameObject levelManager = Root("LevelManager");
        levelManager.AddComponent<LevelManager>();

        // A second LevelMenu; it reaches PlayerHit as gameOverMenu through Player.
        GameObject gameOver = Child("GameOver", canvas, false);
        gameOver.AddComponent<LevelMenu>();
        GameObject hp = Child("HP", canvas);
        hp.AddComponent<HPFill>().Set("slider", hp.AddComponent<Slider>());
        GameObject mana = Child("Mana", canvas);
        mana.AddComponent<ManaFill>().Set("slider", mana.AddComponent<Slider>());
        Child("LevelCounter", canvas).AddComponent<LevelCounter>().Set("levelText", Text("Level", canvas));

        GameObject cameras = Cameras();
        // Passing prefabs makes Player add the attack, item and hit scripts; the stats and weapon
        // panels go onto the returned player afterwards.
        GameObject player = Player(pauseMenu, prefabs, gameOver);
        GameObject statsPanel = Child("PlayerStats", canvas, false);
        PlayerStats statsScript = player.AddComponent<PlayerStats>().Set("playerStatsPanel", statsPanel);
        foreach (string stat in Stats) statsScript.Set(stat + "Text", Text(stat, statsPanel));
        GameObject weaponPanel = Child("WeaponStats", canvas, false);
        WeaponStats weaponScript = player.AddComponent<WeaponStats>().Set("weaponStatPanel", weaponPanel);
        // These names serve both as WeaponStats field names and as the names of their Text
        // objects.
        foreach (string field in new[] { "itemName", "damage", "fireRate", "projectileSpeed" })
            weaponScript.Set(field, Text(field, weaponPanel));

        GameObject navMesh = Root("NavMesh");
        navMesh.AddComponent<NavMeshSurface>();
        navMesh.AddComponent<NavMeshManager>();
        GameObject objects = Root("ObjectSpawner");
        ObjectSpawner objectSpawner = objects.AddComponent<ObjectSpawner>();
        objectSpawner.Set("acidGenerator", AcidGenerator(prefabs))
            .Set("trapDoor", Prefab(prefabs, "TrapDoor", body: true).AddComponent<TrapDoor>().gameObject)
            .Set("coinPile", Prefab(prefabs, "CoinPile").AddComponent<CoinPile>().gameObject)
            .Set("entryPortal", Prefab(prefabs, "EntryPortal"))
            .Set("exitPortal", ExitPortal(prefabs))
            .Set("barrel", Barrel(prefabs))
            .Set("cannon", Cannon(prefabs))
            .Set("objects", new List<GameObject> { Obstacle(prefabs, "Rock", 1), Obstacle(prefabs, "Pillar", 2) });
        GameObject enemies = Root("EnemySpawner");
        // One DragonBall prefab serves both enemy kinds and the boss's Dragon.
        GameObject ball = Prefab(prefabs, "DragonBall", "DragonBall", body: true);
        ball.AddComponent<DragonBall>();
        GameObject burst = Prefab(prefabs, "Burst");
        // EnemyParent below takes this object's ParticleSystem as particleBurst, so the effect
        // must exist before Enemy is called.
        Effect(burst, 1);
        burst.AddComponent<Burst>();
        enemies.AddComponent<EnemySpawner>().Set("bossPrefab", Boss(prefabs, ball)).Set("enemies", new List<GameObject>
        {
            Enemy<EnemyMeleeNormal, EnemyMeleeFlipped>(prefabs, "MeleeEnemy", ball, burst),
            Enemy<EnemyRangedNormal, EnemyRangedFlipped>(prefabs, "RangedEnemy", ball, burst),
        });

        GameObject map = Root("Map");
        // The fixed seed makes every Level the same map; the spawners are passed as transforms.
        map.AddComponent<MapGenerator>().Set("mode", Mode.Mesh).Set("seed", LevelSeed)
            .Set("objectSpawner", objects.transform).Set("enemySpawner", enemies.transform);
        GameObject wallMesh = Prefab(prefabs, "MapMesh", "MeshDisplay", "Wall", box: false);
        wallMesh.AddComponent<MeshFilter>();
        wallMesh.AddComponent<MeshRenderer>();
        // box: false because the default unit collider does not fit a floor; the 10×0.01×10 one is
        // added next. It is put on the Floor layer, which the player's floorMask selects.
        GameObject floor = Prefab(prefabs, "Floor", "MeshDisplay", "Floor", box: false);
        Box(floor, new Vector3(10, 0.01f, 10));
        map.AddComponent<MeshCreator>().Set("target", wallMesh).Set("floor", floor);
        GameObject texture = Prefab(prefabs, "MapTexture", "TextureDisplay", box: false);
        texture.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        map.AddComponent<TextureCreator>().Set("target", texture);

        return new[] { loader, levelManager, canvas, cameras, player, navMesh, objects, enemies, map };
    }

    /// <summary>A prefab: kept under the never-activated Prefabs root.</summary>
    private static GameObject Prefab(GameObject prefabs, string name, string tag = "Untagged", string layer = "Default", bool box = true, bool body = false)
    {
        GameObject go = Child(name, prefabs, true, tag, layer);
        // The default collider is a unit cube standing on the pivot, with center y 0.5.
        if (box) Box(go, Vector3.one);
        if (body) go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    private static BoxCollider Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        // Centering at half height puts the bottom of the box on the pivot. A height of 2 gives
        // center y 1 and a box from 0 to 2; a floor 0.01 high spans 0 to 0.01.
        box.center = new Vector3(0, size.y / 2, 0);
        return box;
    }

    /// <summary>
    /// A Prefabs root kept over scene loads, as Unity keeps its assets, so that scripts leaving the
    /// Level can still copy them; the set of the Level before goes once its objects are gone.
    /// </summary>
    private static GameObject Prefabs()
    {
        // Replaces the previous Level's set, so only the newest Level's prefabs stay loaded.
        UnityEngine.Object.Destroy(prefabSet);
        prefabSet = Root("Prefabs");
        UnityEngine.Object.DontDestroyOnLoad(prefabSet);
        return prefabSet;
    }

    /// <summary>A particle effect that removes its object once it has played.</summary>
    private static void Effect(GameObject go, float duration)
    {
        // MainModule is a struct, but its setters write through to the particle system, so setting
        // this local copy is enough.
        ParticleSystem.MainModule main = go.AddComponent<ParticleSystem>().main;
        main.duration = duration;
        main.stopAction = ParticleSystemStopAction.Destroy;
    }

    /// <summary>What the Lobby and the Level share: the data loader, and a canvas with the coin counter and a pause menu.</summary>
    private static (GameObject loader, GameObject canvas, GameObject pauseMenu) Common<TMenu>() where TMenu : Component
    {
        GameObject loader = Root("DataLoader");
        loader.AddComponent<DataLoader>();
        GameObject canvas = Root("Canvas");
        GameObject pauseMenu = Child("PauseMenu", canvas, false);
        // LobbyMenu in the Lobby, LevelMenu in the Level.
        pauseMenu.AddComponent<TMenu>();
        Child("CoinCounter", canvas).AddComponent<CoinCounter>().Set("counterText", Text("Coins", canvas));
        return (loader, canvas, pauseMenu);
    }

    /// <summary>Both views look down on the map from above; in the flipped one +z is up on the screen.</summary>
    private static GameObject Cameras()
    {
        GameObject cameras = Root("Cameras");
        var views = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            views[i] = Child(i == 0 ? "NormalCamera" : "FlippedCamera", cameras);
            views[i].transform.position = new Vector3(0, 60, 0);
            // Euler(90, 0, 0) turns forward to -y and up to +z. From 60 above the origin, each
            // view therefore looks straight down with +z at the top of the screen.
            views[i].transform.rotation = Quaternion.Euler(90, 0, 0);
            views[i].AddComponent<Camera>();
        }
        // camera1 is the normal view, camera2 the flipped one.
        cameras.AddComponent<CameraManager>().Set("camera1", views[0]).Set("camera2", views[1]);
        return cameras;
    }

    /// <summary>
    /// The player, with the one PlayerInput and the scripts that read it (the flip and pause managers);
    /// in the Level (with prefabs) also its attack, items and hits.
    /// </summary>
    private static GameObject Player(GameObject pauseMenu, GameObject prefabs, GameObject gameOver)
    {
        // Loaded once from the file beside the executable and reused by every later Player call;
        // File.ReadAllText throws if the file is missing.
        controls ??= InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerControls.inputactions")));
        GameObject player = Root("Player", "Player");
        player.AddComponent<PlayerInput>().actions = controls;
        player.AddComponent<FlipManager>();
        player.AddComponent<PauseManager>().Set("pauseMenu", pauseMenu);
        Box(player, new Vector3(1, 2, 1));
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<Gravity>();
        player.AddComponent<Animator>();
        // GetMask gives an int bit mask; the cast makes Set receive a LayerMask.
        player.AddComponent<PlayerController>().Set("floorMask", (LayerMask)LayerMask.GetMask("Floor"));
        // The Lobby passes no prefabs and gets a player without attack, items or hit handling.
        if (prefabs == null) return player;

        GameObject projectile = Prefab(prefabs, "Projectile", "Projectile", body: true);
        projectile.AddComponent<Projectile>();
        GameObject display = Prefab(prefabs, "ProjectileDisplay", box: false);
        display.AddComponent<ProjectileDisplay>();
        GameObject spawner = Child("ProjectileSpawner", player);
        // One unit up, at mid-height of the 2-high body, and one unit ahead.
        spawner.transform.localPosition = new Vector3(0, 1, 1);
        player.AddComponent<PlayerAttack>().Set("projectile", projectile).Set("projectileDisplay", display)
            .Set("projectileSpawner", spawner.transform);
        // One display child per staff, in Staffs order.
        player.AddComponent<PlayerInteraction>().Set("itemDisplays", Array.ConvertAll(Staffs, s => Child(s, player, false)));
        // A ScriptableObject is made with CreateInstance, not with new.
        player.AddComponent<PlayerHit>().Set("damageList", ScriptableObject.CreateInstance<DamageList>()).Set("gameOverMenu", gameOver);
        return player;
    }

    /// <summary>
    /// Shared by the player's item displays and the barrel's staff prefabs, so the same index names
    /// the same staff in both.
    /// </summary>
    private static readonly string[] Staffs = { "Water Staff", "Fire Staff", "Arcane Staff" };

    private static GameObject Barrel(GameObject prefabs)
    {
        GameObject barrel = Prefab(prefabs, "Barrel", "Barrel", body: true);
        GameObject debris = Prefab(prefabs, "DestroyedBarrel");
        debris.AddComponent<DestroyedBarrel>();
        GameObject[] items = Array.ConvertAll(Staffs, s =>
        {
            GameObject staff = Prefab(prefabs, s, "PrimaryItem");
            staff.AddComponent<PrimaryItem>().Set("initScale", 1f).stats = new PrimaryStats(s, 100, 2, 100);
            return staff;
        });
        barrel.AddComponent<Barrel>().Set("destroyedBarrel", debris).Set("items", items);
        return barrel;
    }

    private static GameObject AcidGenerator(GameObject prefabs)
    {
        GameObject pool = Prefab(prefabs, "AcidPool", "AcidPool");
        pool.AddComponent<AcidPool>();
        GameObject drop = Prefab(prefabs, "AcidDrop", "AcidDrop", body: true);
        drop.AddComponent<Gravity>();
        drop.AddComponent<AcidDrop>().Set("acidDecals", new[] { pool });
        GameObject generator = Prefab(prefabs, "AcidGenerator");
        GameObject spawner = Child("Spawner", generator);
        // Two units above the pivot, which is one above the top of the generator's unit collider.
        spawner.transform.localPosition = new Vector3(0, 2, 0);
        generator.AddComponent<AcidGenerator>().Set("acidSpawner", spawner.transform).Set("acidDrop", drop);
        return generator;
    }

    private static GameObject ExitPortal(GameObject prefabs)
    {
        GameObject portal = Prefab(prefabs, "ExitPortal");
        Child("Model", portal).AddComponent<MeshRenderer>();
        portal.AddComponent<ExitPortal>();
        return portal;
    }

    private static GameObject Cannon(GameObject prefabs)
    {
        GameObject ball = Prefab(prefabs, "CannonBall", "CannonProjectile", body: true);
        ball.AddComponent<CannonProjectile>();
        GameObject cannon = Prefab(prefabs, "Cannon");
        GameObject spawner = Child("Spawner", cannon);
        // One unit ahead of the pivot, half a unit in front of the cannon's unit collider.
        spawner.transform.localPosition = new Vector3(0, 0, 1);
        cannon.AddComponent<Cannon>().Set("projectileSpawner", spawner.transform).Set("projectile", ball);
        return cannon;
    }

    private static GameObject Obstacle(GameObject prefabs, string name, int around)
    {
        GameObject obstacle = Prefab(prefabs, name, "Object");
        // global:: names the game's own Object class, not UnityEngine.Object.
        obstacle.AddComponent<global::Object>().around = around;
        return obstacle;
    }

    private static GameObject Enemy<TNormal, TFlipped>(GameObject prefabs, string name, GameObject ball, GameObject burst)
        where TNormal : EnemyBase where TFlipped : EnemyBase
    {
        // The root has no collider; each view's body below gets its own 1×2×1 box.
        GameObject enemy = Prefab(prefabs, name, box: false);
        EnemyParent parent = enemy.AddComponent<EnemyParent>();
        parent.Set("normalChild", EnemyBody<TNormal>(enemy, "Normal", ball))
            .Set("flippedChild", EnemyBody<TFlipped>(enemy, "Flipped", ball))
            .Set("particleBurst", burst.GetComponent<ParticleSystem>());
        return enemy;
    }

    /// <summary>One view's body: the animation events arrive at its model, whose SendEvent passes them on.</summary>
    private static GameObject EnemyBody<T>(GameObject enemy, string name, GameObject ball) where T : EnemyBase
    {
        GameObject body = Child(name, enemy);
        Box(body, new Vector3(1, 2, 1));
        NavMeshAgent agent = body.AddComponent<NavMeshAgent>();
        GameObject model = Child("Model", body);
        Animator animator = model.AddComponent<Animator>();
        GameObject weapon = Child("Weapon", body, true, "EnemyWeapon");
        BoxCollider weaponCollider = Box(weapon, Vector3.one);
        // Starts off; the script holds it as attackCollider.
        weaponCollider.enabled = false;
        T script = body.AddComponent<T>();
        script.Set("agent", agent).Set("animator", animator).Set("parent", enemy).Set("attackCollider", weaponCollider);
        weapon.AddComponent<EnemyWeapon>().enemyBase = script;
        model.AddComponent<SendEvent>().Set("target", script);
        // Only the ranged scripts get a projectile and a spawner.
        if (script is EnemyRangedNormal || script is EnemyRangedFlipped)
            script.Set("projectile", ball).Set("projectileSpawner", Child("Spawner", body).transform);
        return body;
    }

    private static GameObject Boss(GameObject prefabs, GameObject ball)
    {
        GameObject explosion = Prefab(prefabs, "Explosion", box: false);
        Effect(explosion, 2);
        explosion.AddComponent<Explosion>();
        Box(Child("Collider", explosion, true, "Explosion"), Vector3.one);
        GameObject dragon = Prefab(prefabs, "Dragon");
        dragon.AddComponent<Dragon>().Set("agent", dragon.AddComponent<NavMeshAgent>())
            .Set("animator", dragon.AddComponent<Animator>()).Set("dragonBallPrefab", ball);

        GameObject boss = Prefab(prefabs, "BlackKnight");
        GameObject weapon = Child("Weapon", boss, true, "BossWeapon");
        GameObject body = Child("Body", boss, true, "BossBody");
        BoxCollider weaponCollider = Box(weapon, Vector3.one);
        BoxCollider bodyCollider = Box(body, new Vector3(1.2f, 2.2f, 1.2f));
        // Both colliders start off; attack1 uses the weapon's, attack3 the body's, and attack2 has
        // none.
        weaponCollider.enabled = bodyCollider.enabled = false;
        BlackKnight knight = boss.AddComponent<BlackKnight>();
        knight.Set("agent", boss.AddComponent<NavMeshAgent>()).Set("animator", boss.AddComponent<Animator>())
            .Set("explosionPrefab", explosion).Set("dragonPrefab", dragon);
        // attack1 (0 to 4) and attack3 (0 to 8) overlap; attack2 takes 8 to 30, meeting attack3 at
        // 8.
        knight.attack1 = new BlackKnight.Attack { index = 1, attackCollider = weaponCollider, attackRange = new Interval<float>(0, 4) };
        knight.attack2 = new BlackKnight.Attack { index = 2, attackDamage = 20, attackRange = new Interval<float>(8, 30) };
        knight.attack3 = new BlackKnight.Attack { index = 3, attackCollider = bodyCollider, attackRange = new Interval<float>(0, 8) };
        weapon.AddComponent<KnightWeapon>().blackKnight = knight;
        body.AddComponent<KnightBody>().blackKnight = knight;
        return boss;
    }
}
