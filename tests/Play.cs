// What every test shares: a new run of the example host's scenes with its own persistentDataPath,
// the static state the game keeps reset, and what the game printed.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected readonly string folder = Directory.CreateTempSubdirectory("game-").FullName;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Engine.Reset();
        Scenes.Register();
        SaveController.current_state = null;
        LevelController.fail_count = 0;
        Social.Active = null;
        Application.isEditor = false;
        Advertisement.gameId = "stand-in";
        Screen.width = 1080;
        Screen.height = 1920;
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    /// <summary>The player starts the game: splash, then the menu once its wait is over. Signed out, the editor's client refuses the sign-in.</summary>
    protected static void Start(bool signedIn = true)
    {
        Application.isEditor = !signedIn;
        Engine.LoadNow(0);
        Run("wait 6.5");
    }

    /// <summary>From the menu into a level of the given world, as a save would hold it.</summary>
    protected static void NewGame(int world = 1, int level = 1)
    {
        State.world = world;
        State.level = level;
        Run("click _GameEngine newGame", "wait 0.02");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    protected static void Eat(int from, int to)
    {
        for (int i = from; i < to; i++) Run("touch " + i);
    }

    protected static void EatCoins()
    {
        while (GameObject.Find("coin") != null) Run("touch coin");
    }

    /// <summary>The ball enters or leaves a trigger, within a frame.</summary>
    protected static void Touch(string name, bool enter) => Engine.Frame(() => Engine.Trigger(Find("Raider"), Find(name), enter));

    protected string Said => output.ToString();

    protected int Count(string text) => Said.Split(text).Length - 1;

    protected static DataController State => SaveController.current_state;

    protected string SavePath => Path.Combine(folder, "sauvegardes", "savedGames.gd");

    protected DataController Saved()
    {
        using (FileStream file = File.OpenRead(SavePath)) return (DataController)new BinaryFormatter().Deserialize(file);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static bool Shown(string canvas) => Get<Canvas>(canvas).enabled;

    protected static string Text(string name) => Get<Text>(name).text;

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static MenusController Menus => Get<MenusController>("_GameEngine");
}
