/*
 * Builds the game's shared assets into static fields and registers the menu and level builders
 * under build indices 0 and 1, so MakeAssets has to run before any scene is loaded. Every object
 * made here enters the scene list as soon as it is constructed. Engine.Prefab pulls an object and
 * its children back out, so it only serves as a template for later clones. Components get their
 * serialized values through Add, which passes name and value pairs to Engine.Set, so each name
 * must match a field of that component type or Set fails. The scene builders run on every load and
 * reuse the same asset instances.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's assets and its two scenes, built as the editor's asset, prefab and scene files
/// would hold them: objects, their components and serialized values.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are set by MakeAssets and read on each scene build, so the highscore asset given to
    /// the menu is the very object that the level's ChallengeManager gets.
    /// </summary>
    static SO_Highscore level1;
    static SO_EnemySpawner spawner;
    static GameObject rowPrefab, healthBarPrefab, stunItemPrefab;

    /// <summary>Makes the assets once and registers the scenes by build index.</summary>
    public static void MakeAssets()
    {
        level1 = ScriptableObject.CreateInstance<SO_Highscore>();
        level1.levelName = "Level 1";

        // A highscore row: its Levelname and Time children are the texts that the screen output
        // reads back by name.
        rowPrefab = Make("Row");
        Make("Levelname", rowPrefab.transform).AddComponent<TMP_Text>();
        Make("Time", rowPrefab.transform).AddComponent<TMP_Text>();
        Engine.Prefab(rowPrefab);
        healthBarPrefab = Engine.Prefab(Add<Slider>(Make("HealthBar"), "value", 1f).gameObject);
        stunItemPrefab = Make("StunItem", null, default, "StunItem");
        Add<BoxCollider>(stunItemPrefab);
        stunItemPrefab.AddComponent<SpriteRenderer>();
        Engine.Prefab(stunItemPrefab);

        // maxDistance becomes both the controller's MaxDist and the behaviour's attackDistance: 8
        // for shooters.
        var shooter = EnemyType("Shooter", EnemyController.EnemyType.SHOOTER, SO_Enemy_Behavior.EnemyBehaviorType.RANGED_AGGRESSIV, 8);
        // A charger starts its dash close enough for the dash to reach the player.
        var charger = EnemyType("Charger", EnemyController.EnemyType.CHARGER, SO_Enemy_Behavior.EnemyBehaviorType.CHARGE_AGGRESSIVE, 5);
        // Wave 1 spawns one shooter and one charger, and wave 2 spawns one shooter and two
        // chargers; only these two wave numbers have steps.
        spawner = ScriptableObject.CreateInstance<SO_EnemySpawner>();
        spawner.secondsBetweenWaves = 2;
        spawner.spawnEffect = Effect("SpawnEffect");
        spawner.steps = new List<SpawnStep>
        {
            new SpawnStep { enemyType = shooter, count = 1, wave = 1 },
            new SpawnStep { enemyType = charger, count = 1, wave = 1 },
            new SpawnStep { enemyType = shooter, count = 1, wave = 2 },
            new SpawnStep { enemyType = charger, count = 2, wave = 2 }
        };

        // The keys are the indices that LoadScene receives; Program.Start loads 0.
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Level;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the position argument as a local offset. For
    /// example, (0, 0, .6) under an enemy stays 0.6 along its local z axis. The object is active
    /// unless told otherwise.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged", bool active = true)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = position;
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Values are written after AddComponent, so they replace any defaults that the field
    /// initialisers or Engine's list setup put in.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] namesAndValues) where T : Component
        => Engine.Set(gameObject.AddComponent<T>(), namesAndValues);

    static MMF_Player Feedback(string name, Transform parent) => Make(name, parent).AddComponent<MMF_Player>();

    static GameObject Effect(string name) => Engine.Prefab(Make(name));

    static TMP_Text Text(string name, Transform parent) => Make(name, parent).AddComponent<TMP_Text>();

    static SpriteRenderer Sprite(GameObject gameObject, int order)
    {
        Add<SpriteOrderChildObject>(gameObject, "order", order);
        return gameObject.AddComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Makes a projectile prefab and an enemy prefab on each call, so shooters and chargers never
    /// share a projectile template. It wraps them in a behaviour asset with damage 10 and health
    /// 30, matching the components' values.
    /// </summary>
    static SO_Enemy_Type EnemyType(string name, EnemyController.EnemyType type, SO_Enemy_Behavior.EnemyBehaviorType behavior, float maxDistance)
    {
        var projectile = Make("Projectile");
        projectile.AddComponent<Rigidbody>();
        // A 0.3 cube trigger, because Projectile reacts in OnTriggerEnter.
        Add<BoxCollider>(projectile, "size", Vector3.one * .3f, "isTrigger", true);
        projectile.AddComponent<Projectile>();

        // The Enemy tag is what the player's tagsToHit list and the screen's enemy listing look
        // for.
        var enemy = Make(name, null, default, "Enemy");
        Add<Rigidbody>(enemy, "drag", 5f);
        enemy.AddComponent<BoxCollider>();
        Add<AIPath>(enemy, "maxSpeed", 4f);
        enemy.AddComponent<AIDestinationSetter>();
        // Before EnemyController, so that the enemy faces the player when it shoots.
        enemy.AddComponent<SpriteRotator>();
        // The child objects made inside this argument list belong to the enemy, so Engine.Prefab
        // on the enemy below takes them out of the scene with it. The effect and projectile
        // prefabs are separate roots.
        Add<EnemyController>(enemy, "movement", false, "type", type, "MaxDist", maxDistance, "damage", 10f, "speed", 10f,
            "shootingPoint", Make("ShootingPoint", enemy.transform, new Vector3(0, 0, .6f)).transform,
            "projectilePrefab", Engine.Prefab(projectile), "beforeAttackFeedback", Feedback(name + " attacks", enemy.transform),
            "visualPartsToFade", new List<SpriteRenderer> { Sprite(Make("Sprite", enemy.transform), 0) }, "fadeColor", new Color(1, 1, 1, .3f),
            "stunEffectPrefab", Effect("StunEffect"), "stunEffectPosition", Make("StunPoint", enemy.transform, Vector3.up).transform);
        Add<Health>(enemy, "health", 30, "destroyEffect", Effect("DestroyEffect"), "deathFeedback", Feedback(name + " dies", enemy.transform),
            "getHitFeedback", Feedback(name + " hurt", enemy.transform));
        enemy.AddComponent<Animator>();

        var enemyType = ScriptableObject.CreateInstance<SO_Enemy_Type>();
        enemyType.enemyName = name;
        enemyType.prefab = Engine.Prefab(enemy);
        enemyType.enemy_Behavior = ScriptableObject.CreateInstance<SO_Enemy_Behavior>();
        enemyType.enemy_Behavior.type = behavior;
        enemyType.enemy_Behavior.damage = 10;
        enemyType.enemy_Behavior.attackDistance = maxDistance;
        enemyType.enemy_Behavior.health = 30;
        return enemyType;
    }

    static void Menu()
    {
        var canvas = Make("Canvas").transform;
        var play = Make("Play", canvas).AddComponent<Button>();
        Make("Quit", canvas).AddComponent<Button>();
        // The Highscores parent and the row prefab are where the screen output later finds its Row
        // children.
        Add<MainMenu>(Make("MainMenu"), "highscoreParent", Make("Highscores", canvas).transform, "highscorePrefab", rowPrefab,
            "highscores", new List<SO_Highscore> { level1 }, "firstButton", play);
        var fullscreen = Make("Fullscreen", canvas).AddComponent<Toggle>();
        // Starts from Screen.fullScreen, which Engine.Reset sets to true.
        fullscreen.isOn = Screen.fullScreen;
        Add<SettingsMenu>(Make("Settings", canvas), "resolutionDropDown", Make("Resolution", canvas).AddComponent<TMP_Dropdown>(),
            "qualityDropDown", Make("Quality", canvas).AddComponent<TMP_Dropdown>(), "fullscreenToggle", fullscreen);
    }

    static void Level()
    {
        var canvas = Make("Canvas").transform;
        // The ghost world starts inactive and the human world active, with the human skybox in
        // place, so play begins on the human side.
        var ghostWorld = Make("GhostWorld", null, default, "Untagged", false);
        var humanWorld = Make("HumanWorld");
        var humanSky = new Material("HumanSky");
        RenderSettings.skybox = humanSky;

        var player = Make("Player", null, new Vector3(0, 1, 0), "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        // The ghost form starts inactive, with a trigger collider and the Ghost tag; the human
        // form is active.
        var ghost = Make("GhostForm", player.transform, default, "Ghost", false);
        Add<BoxCollider>(ghost, "isTrigger", true);
        Sprite(ghost, 1);
        var human = Make("HumanForm", player.transform);
        Sprite(human, 1);
        // The charge bar sits one unit above the player, and its Slider is the charge value on
        // screen.
        var chargeBar = Make("ChargeBar", player.transform, Vector3.up);
        Add<PlayerController>(player, "movementSpeed", 5f, "dodgeTime", .2f, "dodgeSpeed", 15f, "dodgeRefreshTime", 1f, "dodgeSeriesAmount", 2f,
            "dodgeEffectPrefab", Effect("DodgeEffect"), "dodgeEffectTrailPrefab", Effect("DodgeTrail"), "dodgeFeedback", Feedback("Dodge", player.transform),
            "conditionSlider", chargeBar.AddComponent<Slider>(), "conditionObject", Make("Fill", chargeBar.transform), "animator", player.AddComponent<Animator>());
        // Only objects tagged Enemy are in tagsToHit, and the stun icon starts hidden on the
        // canvas.
        Add<PlayerHit>(player, "hitCenter", Make("HitCenter", player.transform, new Vector3(0, 0, .5f)).transform, "range", 2f, "damage", 10f,
            "hitEffect", Effect("HitEffect"), "stunEffectPrefab", Effect("StunWave"), "canAttack", true, "throwbackForce", 10f, "mode", ForceMode.Impulse,
            "maxReleaseTime", 1f, "hitFeedback", Feedback("Hit", player.transform), "stunFeedback", Feedback("Stun", player.transform),
            "collectFeedback", Feedback("Collect", player.transform), "tagsToHit", new List<string> { "Enemy" }, "refreshTime", .5f,
            "stunIcon", Make("StunIcon", canvas, default, "Untagged", false));
        Add<PlayerWorldSwap>(player, "resetTime", .5f, "ghostForm", ghost, "humanForm", human,
            "swapToGhostWorldFeedback", Feedback("To ghost world", player.transform), "swapToHumanWorldFeedback", Feedback("To human world", player.transform),
            "ghostWorld", ghostWorld, "humanWorld", humanWorld, "skyBoxHumanWorld", humanSky, "skyBoxGhostWorld", new Material("GhostSky"));
        // Player health is 100, shown on the PlayerHealth slider on the canvas rather than on a
        // cloned bar.
        Add<Health>(player, "health", 100, "healthBar", Add<Slider>(Make("PlayerHealth", canvas), "value", 1f),
            "deathFeedback", Feedback("Player dies", player.transform), "getHitFeedback", Feedback("Player hurt", player.transform));
        Add<SpriteOrderObject>(player, "movableObject", true);

        var camera = Make("Main Camera", null, new Vector3(-6, 9, -6), "MainCamera");
        camera.transform.rotation = Quaternion.Euler(new Vector3(30, 45, 0));
        camera.AddComponent<Camera>();
        // The offset (-6, 8, -6) from the player's start (0, 1, 0) gives (-6, 9, -6), which is the
        // camera's own starting position.
        Add<CameraLerpFollow>(camera, "objectToFollow", player, "offset", new Vector3(-6, 8, -6));

        // The torch's light reaches over the gate: a ghost lighting it stands at the gate.
        var torch = Make("Torch", null, new Vector3(7, 1, 7));
        // Half of size 4 is 2, so the trigger spans 5 to 9 on x and z around (7, 1, 7) and covers
        // the gate's spot at (8, 1, 8).
        Add<BoxCollider>(torch, "size", new Vector3(4, 4, 4), "isTrigger", true);
        var condition = torch.AddComponent<ConditionHandler>();
        Add<Torch>(torch, "litFeedback", Feedback("Torch lit", torch.transform), "unlitFeedback", Feedback("Torch out", torch.transform));
        torch.AddComponent<SpriteRenderer>();
        torch.AddComponent<SpriteOrderObject>();
        // The gate starts inactive, so the screen reports it shut until something activates it.
        var gate = Make("Gate", null, new Vector3(8, 1, 8), "Untagged", false);
        Add<BoxCollider>(gate, "size", new Vector3(1, 4, 1), "isTrigger", true);
        var result = Make("ResultBox", canvas, default, "Untagged", false);
        // The torch's ConditionHandler is the only condition listed, and level1 is the same
        // highscore asset that the menu shows.
        var challenge = Add<ChallengeManager>(Make("ChallengeManager"), "resultBox", result, "newHighscore", Make("NewHighscore", result.transform),
            "returnToMenuButton", Make("Return", result.transform).AddComponent<Button>(), "resultHeaderText", Text("Header", result.transform),
            "resultTimeText", Text("Time", result.transform), "gate", gate, "gateActivatedFeedback", Feedback("Gate opens", null),
            "gateDeactivatedFeedback", Feedback("Gate closes", null), "highscoreObject", level1, "conditions", new List<ConditionHandler> { condition });
        Add<Gate>(gate, "challengeManager", challenge);

        // A 4 by 4 field, scaled in x and z, is the only spawn field given to the enemy manager.
        var field = Make("SpawnField", null, new Vector3(-6, 0, 8));
        field.transform.localScale = new Vector3(4, 1, 4);
        field.AddComponent<MeshRenderer>();
        var enemyUi = Add<EnemyUiHandler>(Make("EnemyUi"), "healthBarPrefab", healthBarPrefab, "uiOffset", 5f, "cameraDistanceFactor", 20f, "canvas", canvas);
        var enemyManager = Add<EnemyManager>(Make("EnemyManager"), "enemyParent", Make("Enemies").transform, "enemyUiHandler", enemyUi);
        // wave is captured by the listener: each waveCleared call raises it before asking for the
        // next wave. So the first clear requests wave 2 and the second requests wave 3, while the
        // spawner's steps name waves 1 and 2.
        int wave = 1;
        enemyManager.waveCleared.AddListener(cleared => enemyManager.createNewWave(++wave));
        enemyManager.SetSpawnInstructions(spawner, new List<GameObject> { field }, wave);

        var stunArea = Make("StunArea", null, new Vector3(3, 0, 3));
        stunArea.AddComponent<MeshRenderer>();
        // Up to 2 stun items, one every half second, go under Items, with StunArea as the spawn
        // area.
        Add<Spawner>(Make("StunSpawner"), "parent", Make("Items").transform, "spawnArea", stunArea, "prefabToSpawn", stunItemPrefab,
            "secondsBetweenSpawns", .5f, "maxSpawns", 2);
    }
}
