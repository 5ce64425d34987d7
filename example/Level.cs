// The level "Map" and the Resources prefabs, built in code as Unity's player would load them from the project
// (engine scenes are not written here); all art is blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Level
{
    /// <summary>
    /// What the host shows and clicks, set anew each time the level loads.
    /// </summary>
    public static Menu menu;
    public static Dropdown difficulty;
    public static Slider volume;
    public static Text ammo;
    public static Image hp;
    public static GameObject menuPanel, settings;
    public static ParticleSystem snow;

    private static FireSprite tracer;
    private static Rigidbody2D bullet;

    /// <summary>
    /// Registers the scene and the prefabs, then loads "Map".
    /// </summary>
    public static void Start()
    {
        // The scene must be registered before the Engine.Load at the end of Start asks for it.
        Engine.scenes["Map"] = Map;
        Engine.Prefab(() => Effect("Fire"), "Fire");
        Engine.Prefab(() => Effect("Blood"), "Prefabs/Blood");
        // Start keeps tracer and bullet so that Map can hand them to the guns. Map only runs at
        // Engine.Load, after both are set.
        tracer = Engine.Prefab(() => Make("Tracer").With<SpriteRenderer>().With<FireSprite>()).GetComponent<FireSprite>();
        tracer.gameObject.SetActive(false);
        // A gravity scale of zero keeps the bullet on a straight line, since each physics step
        // adds gravity times this scale.
        bullet = Engine.Prefab(() => Make("Bullet").With<SpriteRenderer>().With<Rigidbody2D>(r => r.gravityScale = 0).With<BulletScript>())
            .GetComponent<Rigidbody2D>();
        for (int number = 1; number <= 4; number++)
        {
            // Each pass needs its own copy, because the lambdas run later. By then the shared loop
            // variable would read 5 for every prefab.
            int n = number;
            Engine.Prefab(() => Gun<Weapoon>(Turned(Make("Weapoon" + n)).With<SpriteRenderer>(), n, 0), "Prefabs/Weapoons/" + n);
        }
        Engine.Load("Map");
    }

    private static void Map()
    {
        // A centre of -0.5 and a height of 1 put the ground's top at y = 0, spanning x from -40 to
        // 40.
        Make("Ground", null, 0, -0.5f).With<BoxCollider2D>(c => c.size = new Vector2(80, 1));

        // A centre y of 1 and a height of 2 set the feet on the ground's top at 0. The barrel uses
        // 0.7 and 1.4 the same way.
        GameObject player = Body("Player", 0, 1, 1, 2).With<Rigidbody2D>();
        player.tag = "Player";
        Make("Camera", player.transform).With<Camera>().tag = "MainCamera";
        GameObject arm = Make("Arm", player.transform, 0, 0.5f);
        GameObject melee = Gun<Melee>(Turned(Make("Melee", arm.transform)), 1, 1, w => w.ShotDelay = 0.3f);
        GameObject canvas = Make("Canvas");
        ammo = Make("Ammo", canvas.transform).AddComponent<Text>();
        hp = Make("Hp", canvas.transform).AddComponent<Image>();
        Player playerScript = player.AddComponent<Player>()
            .Set("legs", Make("Legs", player.transform, 0, -1).transform)
            .Set("snowPoint", Make("SnowPoint", null, 5, 0).transform);
        // The script starts disabled, so movement input does nothing until the game is started.
        // The menu below is handed this script.
        playerScript.enabled = false;
        PlayerWeapoon playerWeapoon = player.AddComponent<PlayerWeapoon>()
            .Set("WeapoonObject", Make("Model", arm.transform))
            .Set("WeapoonArm", arm.transform)
            .Set("PlayerGO", player)
            .Set("ammoText", ammo)
            .Set("hpImage", hp)
            .Set("spriteRednerer", player.GetComponent<SpriteRenderer>())
            .Set("StartWeapoon", melee.GetComponent<Melee>());

        GameObject enemy = Body("Enemy", -12, 1, 1, 2).With<Rigidbody2D>();
        GameObject enemyArm = Make("EnemyArm", enemy.transform, 0, 0.5f);
        GameObject enemyGun = Gun<Weapoon>(Turned(Make("EnemyGun", enemyArm.transform)).With<SpriteRenderer>(), 3, 5, w =>
        {
            w.Range = 8;
            w.ShotDelay = 0.5f;
            w.ReloadingDelay = 2;
            w.Set("bullet", bullet);
        });
        enemy.AddComponent<Enemy>().Set("HandWeapoon", enemyGun.GetComponent<Weapoon>()).EnemyWeapon = enemyArm;

        Body("Barrel", -4, 0.7f, 1, 1.4f).With<Barrel>().tag = "barrel";
        foreach (float x in new[] { 2f, 3f })
        {
            Gun<Weapoon>(Pickup("Gun", x), 2, 10, w => { w.IsAutomatic = true; w.Range = 15; });
        }
        Gun<Scream>(Pickup("Scream", 4), 4, 1);

        GameObject gavnuki = Body("Gavnuki", 12, 1, 1, 2).With<Rigidbody2D>();
        GameObject broom = Make("Broom", gavnuki.transform, 0.5f, 0).With<SpriteRenderer>();
        // The broom is hidden at the start. The BroomEvent trigger at x = 8 reaches it through
        // broomer.
        broom.SetActive(false);
        gavnuki broomer = gavnuki.AddComponent<gavnuki>().Set("broom", broom.transform);
        // The triggers at x 6, 7 and 8 lie on the walk to the right from the start at x = 0.
        Trigger("HealEvent", 6, () => playerWeapoon.Heal(30));
        Trigger("FinishEvent", 7, playerWeapoon.SetCanFinishGame);
        Trigger("BroomEvent", 8, broomer.StartBrooming);

        Make("Bobber", null, 3, 4).With<SpriteRenderer>().With<BackAndForth>();
        snow = Make("Snow", null, 0, 6).AddComponent<ParticleController>()
            .Set("player", player.transform)
            .Set("snowSpeed", new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 2)))
            .GetComponent<ParticleSystem>();

        menuPanel = Make("MenuPanel", canvas.transform);
        settings = Make("Settings", canvas.transform);
        settings.SetActive(false);
        Dropdown dropdown = difficulty = Make("Difficulty", settings.transform).AddComponent<Dropdown>();
        Slider slider = volume = Make("Volume", settings.transform).AddComponent<Slider>().Set("m_Value", 1f);
        GameObject audio = Make("Audio").With<AudioSource>();
        AudioScript audioScript = audio.AddComponent<AudioScript>()
            .Set("audioSource", audio.GetComponent<AudioSource>())
            .Set("audioClips", new List<AudioClip> { new AudioClip { name = "BarrelBreak" }, new AudioClip { name = "небудет" } });
        // These listeners are added only once audioScript and menu exist, since the lambda and
        // method group need them.
        slider.onValueChanged.AddListener(() => audioScript.SetVolume(slider));
        menu = Make("Menu").AddComponent<Menu>()
            .Set("settings", settings)
            .Set("menu", menuPanel)
            .Set("playerScript", playerScript)
            .Set("dropdown", dropdown);
        dropdown.onValueChanged.AddListener(menu.SetDifficult);
        Make("MenuOpen").With<MenuOpen>();
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Parent comes first and localPosition second, so x and y are relative to the parent. The
        // parent setter keeps the world position, not the local one.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    private static GameObject With<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        // A component that is already there is reused, including one added by RequireComponent. A
        // second With<T> then sets it instead of adding a duplicate.
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(component);
        return go;
    }

    /// <summary>
    /// A visible object with a solid box of the given size.
    /// </summary>
    private static GameObject Body(string name, float x, float y, float width, float height)
    {
        return Make(name, null, x, y).With<SpriteRenderer>().With<BoxCollider2D>(c => c.size = new Vector2(width, height));
    }

    /// <summary>
    /// Turned -90 degrees about y under its arm, so its right axis points where the arm looks.
    /// </summary>
    private static GameObject Turned(GameObject go)
    {
        go.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        return go;
    }

    private static GameObject Gun<T>(GameObject go, int number, int rounds, Action<T> set = null) where T : Weapoon
    {
        return go.With<T>(w =>
        {
            // Ammo and magazineSize both take rounds, so each gun starts with a full magazine.
            w.Ammo = rounds;
            w.Set("number", number).Set("magazineSize", rounds).Set("tracer", tracer)
                .Set("muzzle", Make("Muzzle", go.transform, 0.8f).transform);
            set?.Invoke(w);
        });
    }

    private static GameObject Pickup(string name, float x)
    {
        GameObject go = Make(name, null, x, 0.4f).With<SpriteRenderer>().With<Item>();
        go.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        return go;
    }

    private static void Trigger(string name, float x, UnityAction action)
    {
        Make(name, null, x, 0.4f).With<MyEvent>(e =>
        {
            // Each trigger gets a new event, so one trigger never fires another's listener.
            e.myUnityEvent = new UnityEvent();
            e.myUnityEvent.AddListener(action);
        });
    }

    private static GameObject Effect(string name)
    {
        return Make(name).With<SpriteRenderer>().With<Animator>(a => a.stateLength = 0.5f)
            .With<AudioSource>(s => s.clip = new AudioClip { name = name }).With<AnimationEnd>();
    }
}
