/*
 * Builds each scene's objects in code when the host asks for a scene by name. Build picks a
 * layout, and MainMenu and Level put it together from small factories that create a GameObject,
 * attach components and fill their fields, private ones through Set by reflection. Level wires one
 * WorldController to the player, stats bar, hotbar, death panel, boss trigger and boss, so its
 * steps run in an order where each object exists before a field refers to it. Templates that are
 * cloned later (the enemy, the spell ball, particles, the missile, the poison cloud) go through
 * Host.Prefab. Host.Prefab takes them and their children out of the host's object list, which the
 * frame loop and the collision check read.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes and assets, built in code as Unity's scene and asset files would be: objects,
/// components, the serialized fields that the scripts read, tags and listeners. Names and numbers
/// are placeholders; there is no art.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This constant is both a case label in Build and the test that switches on final-level
    /// behaviour in Level and Boss.
    /// </summary>
    public const string FinalLevel = "LevelFinal";

    public static void Build(string scene)
    {
        // A name that matches no case builds nothing, so the scene stays empty after Host.Load has
        // cleared the old objects.
        switch (scene)
        {
            case "Intro":
            case "Credits":
                GameObject outro = new GameObject(scene);
                outro.AddComponent<Animator>();
                // Intro and Credits share one object layout; the intro field is true only for
                // "Intro" and false for "Credits".
                outro.AddComponent<Outro>().intro = scene == "Intro";
                break;
            case "MainMenu":
                MainMenu();
                break;
            case "LevelBlue":
            case "LevelGreen":
            case "LevelPurple":
            case FinalLevel:
                Level(scene);
                break;
        }
    }

    private static void MainMenu()
    {
        // The menu's player has no world controller or stats bar, so Set stores null in its WC and
        // SB fields.
        Player(null, null);
        Audio();
        // The gates sit around the player's start at (0,0): left at (-4,0), up at (0,4), right at
        // (4,0), the final one at (0,-4), and Quit at (4,4).
        Gate("LevelBlue", -4, 0);
        Gate("LevelGreen", 0, 4);
        Gate("LevelPurple", 4, 0);
        GateController final = Gate(FinalLevel, 0, -4);
        final.finalGate = true;
        // Only the final gate starts with its glow child switched off.
        final.particleEffect.SetActive(false);
        // The Quit gate still gets "Quit" as its NewSceneName, next to the QuitGameGate flag.
        Gate("Quit", 4, 4).QuitGameGate = true;
    }

    private static GateController Gate(string scene, float x, float y)
    {
        // The glow child is made at the same world point as the gate, so it sits on top of it.
        GameObject g = Make("Gate " + scene, x, y, null);
        g.AddComponent<CapsuleCollider2D>();
        GateController gate = g.AddComponent<GateController>();
        gate.NewSceneName = scene;
        gate.particleEffect = Make("Glow", x, y, g.transform);
        gate.particleEffect.AddComponent<ParticleSystemRenderer>();
        return gate;
    }

    private static void Level(string scene)
    {
        WorldController wc = new GameObject("WorldController").AddComponent<WorldController>();
        wc.goal_killAllEnemies = true;
        wc.spellLibrary = Spells();
        Enemy[] enemies = Enemies();
        // There are two mirrored spawn points, each with a Patrol child: (8,0) patrolling toward
        // (8,3), and (-8,0) toward (-8,-3). Each gets its own list holding both enemy kinds.
        wc.spawnPositions = new List<WorldController.SpawnPosition> { Spawn(enemies, 8, 0, 8, 3), Spawn(enemies, -8, 0, -8, -3) };
        wc.AM = Audio();

        // The stats bar and hotbar live on the Canvas object, and all their widgets are Canvas
        // children placed at (0,0).
        GameObject canvas = new GameObject("Canvas");
        StatsBar sb = canvas.AddComponent<StatsBar>();
        Set(sb, "healthCurrentImage", Widget<Image>("Health", canvas));
        Set(sb, "healthCurrentText", Widget<TextMeshProUGUI>("Health Text", canvas));
        Set(sb, "manaCurrentImage", Widget<Image>("Mana", canvas));
        Set(sb, "manaCurrentText", Widget<TextMeshProUGUI>("Mana Text", canvas));
        // The stats bar must exist before Player runs, because Player stores it in the SB field.
        // wc.PC must be set here before the hotbar reads it further down.
        wc.PC = Player(wc, sb);

        Hotbar hotbar = canvas.AddComponent<Hotbar>();
        List<Hotbar.RuneButton> runes = new List<Hotbar.RuneButton>();
        // This loop makes three rune slots numbered 1 to 3, each with a border image and a button
        // image.
        for (int i = 1; i <= 3; i++)
        {
            runes.Add(new Hotbar.RuneButton { border = Widget<Image>("Rune Border " + i, canvas), button = Widget<Image>("Rune " + i, canvas) });
        }
        // The list object itself is stored, not a copy, so later changes to runes show up in the
        // hotbar.
        Set(hotbar, "runeButtons", runes);
        Set(hotbar, "spellImage", Widget<Image>("Spell", canvas));
        Set(hotbar, "manaCostText", Widget<TextMeshProUGUI>("Cost", canvas));
        Set(hotbar, "spellNameText", Widget<TextMeshProUGUI>("Spell Name", canvas));
        Set(hotbar, "spellDescText", Widget<TextMeshProUGUI>("Spell Description", canvas));
        Set(hotbar, "WC", wc);
        Set(hotbar, "PC", wc.PC);

        GameObject panel = new GameObject("YouDiedPanel");
        wc.YDP = panel.AddComponent<YouDiedPanel>();
        // finalBoss is true only in LevelFinal.
        wc.YDP.finalBoss = scene == FinalLevel;
        Set(wc.YDP, "panelImage", panel.AddComponent<Image>());
        TextMeshProUGUI text = Widget<TextMeshProUGUI>("Text", panel);
        text.text = "You died";
        Set(wc.YDP, "Text", text);
        Button button = Widget<Button>("Button", panel);
        // The death panel's button calls ReloadScene on the same panel.
        button.onClick.AddListener(wc.YDP.ReloadScene);
        Set(wc.YDP, "button", button);

        GameObject trigger = Make("BossTrigger", 0, 12, null);
        // The trigger is a strip 10 wide and 1 tall at y 12, covering x from -5 to 5, between the
        // spawn area near y 0 and the boss at y 20.
        trigger.AddComponent<CapsuleCollider2D>().size = new Vector2(10, 1);
        wc.bossTriggerGate = trigger.AddComponent<BossGateTrigger>();
        wc.bossTriggerGate.WC = wc;
        // The boss gate is a bare object at (0,10.5), just below the trigger strip, with no
        // components added here.
        wc.bossTriggerGate.gate = Make("BossGate", 0, 10.5f, null);

        // The boss is built last, once every WorldController field it might need has been set.
        wc.levelBoss = Boss(scene, wc);
    }

    private static PlayerController Player(WorldController wc, StatsBar sb)
    {
        GameObject g = Make("Player", 0, 0, null);
        // The player's tag is "Player", while the boss and regular enemies are tagged "Enemy".
        g.tag = "Player";
        g.AddComponent<Animator>();
        g.AddComponent<CapsuleCollider2D>();
        // The camera is a child at the player's origin, so it moves with the player.
        Make("Main Camera", 0, 0, g.transform).AddComponent<Camera>();
        // The staff sits 0.4 right of the player, and its glow sits 0.5 above the staff.
        GameObject staff = Make("Staff", 0.4f, 0, g.transform);
        Make("Staff Glow", 0.4f, 0.5f, staff.transform).AddComponent<ParticleSystemRenderer>();
        PlayerController pc = g.AddComponent<PlayerController>();
        Set(pc, "staff", staff);
        Set(pc, "staffRenderer", staff.AddComponent<SpriteRenderer>());
        Set(pc, "SR", g.AddComponent<SpriteRenderer>());
        Set(pc, "WC", wc);
        Set(pc, "SB", sb);
        // The player carries two AudioSources: the hurt source gets a named clip, and the
        // spell-cast source is left without one.
        Set(pc, "hurtPlayerAudioSource", Sound(g, "Player Hurt"));
        Set(pc, "spellCastAudioSource", Sound(g, null));
        return pc;
    }

    private static AudioManager Audio()
    {
        GameObject g = new GameObject("AudioManager");
        AudioManager am = g.AddComponent<AudioManager>();
        Set(am, "MusicSource", Sound(g, "Music"));
        Slider slider = Widget<Slider>("Volume", g);
        // Moving the slider calls SetVolume with the slider's new value.
        slider.onValueChanged.AddListener(am.SetVolume);
        Set(am, "AudioSlider", slider);
        return am;
    }

    private static BossStats Boss(string scene, WorldController wc)
    {
        // The boss starts at (0,20), north of the trigger strip and gate.
        GameObject g = Make("Boss", 0, 20, null);
        g.tag = "Enemy";
        g.AddComponent<Animator>();
        // This music source is added to the boss object but is not stored in any field here.
        Sound(g, "Boss Music");
        g.AddComponent<CapsuleCollider2D>().size = new Vector2(2, 3);
        BossStats bs = g.AddComponent<BossStats>();
        bs.baseHealth = 200;
        bs.healthRecovery = 2;
        bs.damage = 10;
        bs.speed = 4;
        // The boss health bar is a child 2 units above the boss.
        bs.healthRenderer = Make("Boss Health", 0, 22, g.transform).AddComponent<SpriteRenderer>();
        BossController bc = g.AddComponent<BossController>();
        bc.WC = wc;
        // Min and max mark a box from (-5,16) to (5,24), 10 wide and 8 tall, centred on the boss's
        // start. They are root objects, so they stay put when the boss moves.
        bc.minTransform = Make("Boss Min", -5, 16, null).transform;
        bc.maxTransform = Make("Boss Max", 5, 24, null).transform;
        Set(bc, "spriteRenderer", g.AddComponent<SpriteRenderer>());
        // Green gives a melee boss, Purple adds the poison-cloud speciality, and every other
        // scene, Blue and LevelFinal, gets missiles.
        if (scene == "LevelGreen")
        {
            bc.meleeAttack = true;
        }
        else if (scene == "LevelPurple")
        {
            GameObject cloud = new GameObject("Poison Cloud");
            cloud.AddComponent<CapsuleCollider2D>().size = new Vector2(3, 3);
            cloud.AddComponent<PoisonousCloud>();
            AmoymonSpeciality poison = g.AddComponent<AmoymonSpeciality>();
            Set(poison, "poisonousCloudPrefab", Host.Prefab(cloud));
            // The pair (3,6) goes into the private timeToSpawnMinMax field as its x and y.
            Set(poison, "timeToSpawnMinMax", new Vector2(3, 6));
        }
        else
        {
            GameObject missile = new GameObject("Missile");
            missile.AddComponent<CapsuleCollider2D>().size = new Vector2(0.5f, 0.5f);
            MissileController mc = missile.AddComponent<MissileController>();
            mc.missileSR = missile.AddComponent<SpriteRenderer>();
            // Homing missiles and missile speed by health are both switched on only in LevelFinal,
            // so Blue's boss fires plain missiles.
            mc.homing = scene == FinalLevel;
            bc.serpentPrefab = Host.Prefab(missile);
            bc.misileSpeedByHealth = scene == FinalLevel;
        }
        return bs;
    }

    private static Enemy[] Enemies()
    {
        // Both enemy kinds share this one prefab; they differ only in the Enemy assets that Foe
        // builds.
        GameObject g = new GameObject("Enemy");
        g.tag = "Enemy";
        g.AddComponent<Animator>();
        g.AddComponent<AudioSource>();
        g.AddComponent<CapsuleCollider2D>();
        EnemyController ec = g.AddComponent<EnemyController>();
        Set(ec, "enemyRenderer", g.AddComponent<SpriteRenderer>());
        Set(ec, "healthRenderer", Make("Health Bar", 0, 1, g.transform).AddComponent<SpriteRenderer>());
        // The return value is not needed, because g is the same object that gets passed to Foe.
        Host.Prefab(g);
        // Slime: green, health 50, size 1 by 1, damage 5, enrage speed 1.5. Golem: grey, health
        // 100, size 1.5 by 2, damage 10, enrage speed 2.5.
        return new[] { Foe("Slime", g, new Color(0, 1, 0), 50, 1, 1, 5, 1.5f), Foe("Golem", g, new Color(0.5f, 0.5f, 0.5f), 100, 1.5f, 2, 10, 2.5f) };
    }

    private static Enemy Foe(string name, GameObject prefab, Color color, float health, float width, float height, float damage, float enrageSpeed)
    {
        Enemy e = ScriptableObject.CreateInstance<Enemy>();
        e.name = name;
        e.prefab = prefab;
        e.enemyColor = color;
        e.baseHealth = health;
        e.enemyWidth = width;
        e.enemyHeight = height;
        e.damage = damage;
        e.enrageSpeed = enrageSpeed;
        // These values are the same for every kind: idle speed 1, sight range 4, disengage range
        // 6, and an attack cooldown of 1.
        e.idleSpeed = 1;
        e.sightRange = 4;
        e.disengageRange = 6;
        e.attackCooldown = 1;
        // The animator controller and the two clips are empty objects that carry only the enemy's
        // name.
        e.AnimatorController = new AnimatorOverrideController { name = name };
        e.unitHurt = new AudioClip { name = name + " Hurt" };
        e.unitAttack = new AudioClip { name = name + " Attack" };
        return e;
    }

    private static WorldController.SpawnPosition Spawn(Enemy[] enemies, float x, float y, float patrolX, float patrolY)
    {
        GameObject at = Make("Spawn", x, y, null);
        Make("Patrol", patrolX, patrolY, at.transform);
        // Each spawn gets a new list over the shared array, so changing one spawn's list leaves
        // the other alone.
        return new WorldController.SpawnPosition { enemyToSpawn = new List<Enemy>(enemies), transform = at.transform };
    }

    private static List<Spell> Spells()
    {
        // All four spells share this one ball prefab.
        GameObject ball = new GameObject("Spell");
        ball.AddComponent<CapsuleCollider2D>().size = new Vector2(0.5f, 0.5f);
        ball.AddComponent<SpellController>();
        Host.Prefab(ball);

        // The rune string is read by Rune, one character per rune slot.
        Spell fireball = Rune("Fireball", Spell.SpellType.throwable, "100", 10, new Color(1, 0.3f, 0), ball, "Hurls a ball of fire.");
        fireball.damage = 25;
        Spell frost = Rune("Frost Nova", Spell.SpellType.throwable, "010", 25, new Color(0, 0.6f, 1), ball, "Freezes all enemies near where it hits.");
        frost.damage = 20;
        frost.AoEdamage = true;
        Spell stoneSkin = Rune("Stone Skin", Spell.SpellType.buff, "001", 20, new Color(0.6f, 0.4f, 0.2f), ball, "Heals you and lends you speed for a while.");
        stoneSkin.health = 20;
        stoneSkin.speed = 2;
        stoneSkin.buffTime = 5;
        Spell golem = Rune("Summon Golem", Spell.SpellType.summon, "111", 40, new Color(0.5f, 0.5f, 0.5f), ball, "Calls a golem to your side.");
        return new List<Spell> { fireball, frost, stoneSkin, golem };
    }

    private static Spell Rune(string name, Spell.SpellType type, string runes, int manaCost, Color color, GameObject prefab, string description)
    {
        Spell s = ScriptableObject.CreateInstance<Spell>();
        s.name = name;
        s.type = type;
        // Each character that is '1' turns its slot on, and any other character leaves it off. For
        // example, "100" gives {true, false, false} and "111" gives all three. A string shorter
        // than 3 throws IndexOutOfRangeException.
        s.RGB = new[] { runes[0] == '1', runes[1] == '1', runes[2] == '1' };
        s.manaCost = manaCost;
        s.spellColor = color;
        s.prefab = prefab;
        s.description = description;
        // Each spell gets three particle prefabs of its own, named after the spell.
        s.spawnParticle = Particle(name + " Spawn");
        s.spellParticle = Particle(name + " Trail");
        s.destroyParticle = Particle(name + " Burst");
        s.spellSound = new AudioClip { name = name + " Sound" };
        return s;
    }

    private static GameObject Particle(string name)
    {
        GameObject g = new GameObject(name);
        g.AddComponent<ParticleSystemRenderer>();
        // Every particle prefab gets a TimeBomb with its timer set to 1.
        g.AddComponent<TimeBomb>().timer = 1;
        return Host.Prefab(g);
    }

    private static AudioSource Sound(GameObject g, string clip)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        // With a null clip the source is added without a clip.
        if (clip != null) source.clip = new AudioClip { name = clip };
        return source;
    }

    private static T Widget<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, 0, 0, parent.transform).AddComponent<T>();
    }

    private static GameObject Make(string name, float x, float y, Transform parent)
    {
        GameObject g = new GameObject(name);
        // The parent is set first, so the position that follows is the world position, not an
        // offset from the parent.
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y);
        return g;
    }

    // Sets a serialized field as the scene file would, private ones included.
    private static void Set(object target, string field, object value)
    {
        // A name that matches no field makes GetField return null, and SetValue then throws
        // NullReferenceException. Private fields declared on a base class are not found by these
        // flags.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
