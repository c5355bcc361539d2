// The example host's scenes: the objects of scenes 0, 1 and 2 and the prefabs that the scripts
// load, built as the editor's scene files would hold them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register hands three scene builders to Engine.AddScene by name without running them, then makes
/// the prefabs at once; the builders create GameObjects through the small helpers here.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("splash", Splash);
        Engine.AddScene("menu", Menu);
        Engine.AddScene("game", Game);
        Prefabs();
    }

    /// <summary>
    /// A null tag keeps the default tag and a null parent leaves the object at the root; the
    /// constructor adds one component for each type.
    /// </summary>
    static GameObject Make(string name, GameObject parent, string tag, params Type[] types)
    {
        GameObject o = new GameObject(name, types);
        if (tag != null) o.tag = tag;
        if (parent != null) o.transform.SetParent(parent.transform);
        return o;
    }

    /// <summary>
    /// RectTransform goes first: Ui("x", p, typeof(Image)) builds {RectTransform, Image}, with no
    /// tag.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, params Type[] types)
    {
        Type[] all = new Type[types.Length + 1];
        all[0] = typeof(RectTransform);
        types.CopyTo(all, 1);
        return Make(name, parent, null, all);
    }

    /// <summary>
    /// Each canvas is a root object tagged "canvas"; a hidden one has only its Canvas component
    /// disabled, so its GameObject stays active and can be found by name.
    /// </summary>
    static GameObject Canvas(string name, bool shown)
    {
        GameObject o = Make(name, null, "canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        o.GetComponent<Canvas>().enabled = shown;
        return o;
    }

    /// <summary>
    /// Returns the Text rather than the object, so callers can set its text, as Prefabs does with
    /// "?".
    /// </summary>
    static Text Label(string name, GameObject parent, string tag = null)
    {
        GameObject o = Ui(name, parent, typeof(Text));
        if (tag != null) o.tag = tag;
        return o.GetComponent<Text>();
    }

    /// <summary>
    /// Returns the same object so calls nest around Make or Ui; for an object without a T,
    /// GetComponent gives null and the assignment throws.
    /// </summary>
    static GameObject Off<T>(GameObject o) where T : Behaviour
    {
        o.GetComponent<T>().enabled = false;
        return o;
    }

    /// <summary>_GameEngine with the scripts, an AudioSource and blank clips named after AudioController's fields.</summary>
    static GameObject GameEngineObject(params Type[] scripts)
    {
        GameObject o = Make("_GameEngine", null, null, scripts);
        o.AddComponent(typeof(AudioSource));
        AudioController audio = o.GetComponent<AudioController>();
        // Every public field of type AudioClip gets a blank clip named after the field, so none is
        // null; AudioController must be among the scripts, or audio is null and setting an
        // instance field on it throws.
        foreach (FieldInfo f in typeof(AudioController).GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(audio, new AudioClip { name = f.Name });
        }
        return o;
    }

    /// <summary>
    /// Each label is named and tagged with the same string, so "coin_text" is both its name and its
    /// tag.
    /// </summary>
    static void Counters(GameObject parent, params string[] tags)
    {
        foreach (string tag in tags) Label(tag, parent, tag);
    }

    static void WorldEffects()
    {
        for (int w = 1; w <= 3; w++) Make("world" + w + "_effect", null, "world_effect", typeof(SpriteRenderer));
    }

    static void Animated(GameObject canvas, params string[] parts)
    {
        foreach (string part in parts) Ui(part, canvas, typeof(Image), typeof(Animator));
    }

    static void Splash()
    {
        Make("GGS", null, null, typeof(GGSController));
    }

    static void Menu()
    {
        // Of the six scripts, MenusController, ScenesController and AudioController start
        // disabled; InitData, SelectPlayer and AdsController start enabled.
        GameObject engine = GameEngineObject(typeof(InitData), typeof(MenusController), typeof(ScenesController), typeof(AudioController), typeof(SelectPlayer), typeof(AdsController));
        Off<MenusController>(engine);
        Off<ScenesController>(engine);
        Off<AudioController>(engine);
        Ui("spinner", Canvas("Canvas_Wait", false), typeof(Image), typeof(RotateScript));
        GameObject select = Canvas("Canvas_Select", false);
        Ui("characters", select);
        Off<Image>(Ui("select", select, typeof(Image)));
        // coin_text and gem_text are made twice in the menu, under Canvas_Select and Canvas_Bars,
        // so a lookup by that name or tag can meet either.
        Counters(select, "coin_text", "gem_text");
        Counters(Canvas("Canvas_Bars", true), "coin_text", "gem_text");
        // Canvas_Newgame and Canvas_Bars are the only menu canvases shown at the start.
        GameObject newgame = Canvas("Canvas_Newgame", true);
        Label("world_value", newgame);
        Ui("logo", newgame, typeof(Image), typeof(ZoomScript));
        Ui("pub_button_main", newgame, typeof(Image));
        Ui("pub_button_image", newgame, typeof(Image));
        GameObject settings = Canvas("Canvas_Settings", false);
        Ui("Slider", settings, typeof(Slider));
        Ui("Toggle", settings, typeof(Toggle));
        Animated(Canvas("Canvas_Tuto", false), "Part1", "Part2");
        Animated(Canvas("Canvas_Tuto2", false), "Part3");
        Animated(Canvas("Canvas_Tuto3", false), "Part4", "Part5");
        Canvas("Canvas_Credits", false);
        Label("message_text", Canvas("Canvas_Message", false));
        Make("background_effect", null, null, typeof(SpriteRenderer));
        WorldEffects();
    }

    static void Game()
    {
        // LevelController and GameEngine start disabled; the other five scripts start enabled.
        GameObject engine = GameEngineObject(typeof(GameEngineInitialisation), typeof(LevelController), typeof(GameEngine), typeof(TimeController), typeof(AudioController), typeof(MenusController), typeof(AdsController));
        Off<LevelController>(engine);
        Off<GameEngine>(engine);
        GameObject cam = Make("Main Camera", null, "MainCamera", typeof(Camera), typeof(CameraResize));
        cam.transform.position = new Vector3(0f, 0f, -10f);
        // Raider, tagged Player, is the ball that the host's press, drag, release and touch
        // commands act on; its body is kinematic.
        GameObject raider = Make("Raider", null, "Player", typeof(PlayerController), typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer));
        raider.GetComponent<Rigidbody2D>().isKinematic = true;
        // These links are set by hand, as the editor's scene files would hold them.
        raider.GetComponent<PlayerController>().cam = cam.GetComponent<Camera>();
        raider.GetComponent<PlayerController>().player = raider.transform;
        Make("Background", null, null, typeof(SpriteRenderer));
        Off<SpriteRenderer>(Make("epine_effect", null, null, typeof(SpriteRenderer)));
        WorldEffects();
        // Canvas_Hud is the only game canvas shown at the start.
        GameObject hud = Canvas("Canvas_Hud", true);
        Label("Time_Text", hud);
        Label("world_value", hud);
        Counters(hud, "coin_text", "gem_text");
        GameObject intro = Canvas("Canvas_Intro", false);
        Off<Animator>(Ui("intro_text", intro, typeof(Image), typeof(Animator)));
        Ui("intro_image", intro, typeof(Image));
        GameObject over = Canvas("Canvas_GameOver", false);
        Off<Image>(Ui("pub_button", over, typeof(Image)));
        Label("pub_text", over);
        Off<Image>(Ui("pub_diamond", over, typeof(Image)));
        Canvas("Canvas_LevelCleared", false);
        Counters(Canvas("Canvas_Pause", false), "level_text", "world_text", "coin_text", "gem_text");
        Label("message_text", Canvas("Canvas_Message", false));
        Canvas("Canvas_Wait", false);
        Make("gem", null, null, typeof(Gemme));
    }

    static void Prefabs()
    {
        // Each of the eight fruits is tagged Fruit, gets a sprite named after itself, and is
        // registered under "Prefabs/" plus its name, with ShakeScript disabled.
        foreach (string fruit in new[] { "pomme", "ananas", "orange", "raisin", "banane", "kiwi", "citron", "pomme_verte" })
        {
            GameObject f = Make(fruit, null, "Fruit", typeof(SpriteRenderer), typeof(Collider2D), typeof(ShakeScript));
            f.GetComponent<SpriteRenderer>().sprite = new Sprite { name = fruit };
            Engine.AddPrefab("Prefabs/" + fruit, Off<ShakeScript>(f));
        }
        foreach (string item in new[] { "coin", "add_time", "remove_time" })
            Engine.AddPrefab("Prefabs/" + item, Make(item, null, null, typeof(SpriteRenderer), typeof(Collider2D)));
        // For w from 1 to 3 this adds obstacle, epine and enemy prefabs, e.g. Prefabs/obstacle2;
        // only the obstacles carry a tag.
        for (int w = 1; w <= 3; w++)
        {
            Engine.AddPrefab("Prefabs/obstacle" + w, Make("obstacle" + w, null, "obstacle", typeof(SpriteRenderer), typeof(Collider2D)));
            Engine.AddPrefab("Prefabs/epine" + w, Make("epine" + w, null, null, typeof(SpriteRenderer), typeof(Collider2D)));
            Engine.AddPrefab("Prefabs/enemy" + w, Make("enemy" + w, null, null, typeof(EnemyController), typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer)));
        }
        // The locked card has two labels: coins_amount, whose text is not set here, and
        // interrogation, showing "?".
        GameObject locked = Ui("locked", null, typeof(Image));
        Label("coins_amount", locked);
        Label("interrogation", locked).text = "?";
        Engine.AddPrefab("UI_Prefabs/locked", locked);
        Engine.AddPrefab("UI_Prefabs/unlocked", Ui("unlocked", null, typeof(Image)));
    }
}
