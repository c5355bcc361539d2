// From the splash and the menu: start, shop, settings, tutorial, Play Games, ads and saves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game's splash and menu scenes through the shared Play host with text commands such as
/// "click", "set" and "wait", then checks canvases, components, the in-memory state, the local save
/// file and the text the game printed. Start(signedIn) sets Application.isEditor so that the Play
/// Games client either signs in or refuses, which lets each sign-in-dependent path be checked both
/// ways. Each test begins from the statics and fresh temporary folder reset by Play's constructor,
/// and tests run one at a time because they share static state and Console output. Saved() reads
/// the local file back so that memory can be compared with disk.
/// </summary>
public class MenuTests : Play
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Splash_configures_play_games_and_loads_the_menu_whether_sign_in_succeeds_or_fails(bool signedIn)
    {
        // Start loads scene 0 and waits 6.5 seconds, which is past the point, checked in the next
        // test, where the menu's opening wait is lifted.
        Start(signedIn);
        Assert.Equal("menu", Scene);
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        Assert.Equal(signedIn, Social.localUser.authenticated);
        // Saved games are on: signed in, the menu opens the cloud save.
        Assert.Equal(signedIn, Said.Contains("Opened saved game FrugiSave"));
        // The slider holds 1 when authenticated and 0 otherwise, the same values the settings test
        // sets to sign out and back in.
        Assert.Equal(signedIn ? 1f : 0f, Get<Slider>("Slider").value);
    }

    [Fact]
    public void Menu_start_applies_the_first_run_defaults_saves_them_and_lifts_the_wait_after_2_seconds()
    {
        // With the editor flag set, sign-in is refused, and LoadNow is used here without Start's
        // built-in wait so the timing can be checked step by step.
        Application.isEditor = true;
        Engine.LoadNow(0);
        // At 5.9 seconds after loading, the wait canvas still covers the menu and the bar
        // raycaster is off, so clicks on the bars do nothing; at 6.1 seconds both have flipped.
        Run("wait 5.9");
        Assert.True(Shown("Canvas_Wait"));
        Assert.False(Get<GraphicRaycaster>("Canvas_Bars").enabled);
        Run("wait 0.2");
        Assert.False(Shown("Canvas_Wait"));
        Assert.True(Get<GraphicRaycaster>("Canvas_Bars").enabled);
        // With no save file in the fresh folder, the state takes the first-run values, and mute is
        // stored as the string "false" rather than a bool.
        Assert.Equal((0, 10, 1, 1, "red", "false"), (State.coins, State.gems, State.world, State.level, State.skin, State.mute));
        Assert.Equal(new[] { "red", "blue" }, State.characters_unlocked);
        Assert.Equal(("0", "10"), (Text("coin_text"), Text("gem_text")));
        // The defaults are already on disk, although nothing here called a save.
        Assert.Equal(10, Saved().gems);
        // Only the current world's effect object exists, so GameObject.Find returns null for the
        // other worlds.
        Assert.Equal("world1", Get<SpriteRenderer>("background_effect").sprite.name);
        Assert.NotNull(Find("world1_effect"));
        Assert.Null(Find("world2_effect"));
        Assert.Null(Find("world3_effect"));
        Assert.True(Menus.enabled && Get<ScenesController>("_GameEngine").enabled && Get<AudioController>("_GameEngine").enabled);
        Assert.False(Get<Toggle>("Toggle").isOn);
        Assert.Equal("1", Text("world_value"));
    }

    [Theory]
    [InlineData(2, 7)]
    [InlineData(0, 0)]
    public void Menu_start_keeps_a_saved_state_from_world_1_on_and_resets_any_other(int world, int coins)
    {
        // The save is built and written with SaveLocal before the scene starts, so only the menu's
        // load is under test.
        SaveController.current_state = new DataController();
        SaveController.current_state.initData();
        SaveController.current_state.coins = 7;
        SaveController.current_state.world = world;
        SaveController.current_state.mute = "true";
        SaveController.SaveLocal();
        Start(signedIn: false);
        // With world 2 the saved 7 coins are kept; with world 0 the state is replaced by the
        // defaults, so coins read 0.
        Assert.Equal(coins, State.coins);
        Assert.Equal(coins.ToString(), Text("coin_text"));
        // Math.Max maps world 0 to world 1, where a reset state lands.
        Assert.NotNull(Find("world" + Math.Max(world, 1) + "_effect"));
        // The toggle and the AudioSource follow the saved mute "true" only when the save was kept.
        Assert.Equal(world == 2, Get<Toggle>("Toggle").isOn);
        Assert.Equal(world == 2, Get<AudioSource>("_GameEngine").mute);
    }

    [Fact]
    public void New_game_plays_its_sound_then_loads_the_game_and_quit_plays_its_sound_then_ends()
    {
        Start();
        Run("click _GameEngine newGame");
        Assert.Equal("game", Scene);
        // Positions in the printed log show that the sound line comes before the scene-load line.
        Assert.True(Said.IndexOf("sound: newclip") < Said.IndexOf("scene 2 (game) loaded"));
        Run("click _GameEngine mainMenu", "wait 0.1", "click _GameEngine quitGame");
        // LastIndexOf finds the final "quit" line, so the quit sound must be logged before the
        // application ends.
        Assert.True(Said.IndexOf("sound: quit") < Said.LastIndexOf("quit\n"));
        Assert.True(Engine.Quitted);
    }

    [Fact]
    public void Character_select_shows_the_grid_and_selects_an_unlocked_character()
    {
        Start();
        Run("click _GameEngine select_player_on");
        Assert.True(Shown("Canvas_Select"));
        Assert.False(Shown("Canvas_Bars"));
        // Locked characters are dimmed to alpha 0.2 and show their price; green's label reads "x
        // 5", while the unlocked blue stays at full alpha.
        Assert.Equal(0.2f, Get<Image>("green").color.a);
        Assert.Equal("x 5", Find("green").transform.Find("coins_amount").GetComponent<Text>().text);
        Assert.Equal("dragon", Get<Image>("dragon").sprite.name);
        Assert.Equal(1f, Get<Image>("blue").color.a);
        // Picking an unlocked character costs nothing: it sets and saves the skin, then returns to
        // the bars and new-game canvases.
        Run("click _GameEngine player_selected blue");
        Assert.Equal("blue", State.skin);
        Assert.Equal("blue", Saved().skin);
        Assert.False(Shown("Canvas_Select"));
        Assert.True(Shown("Canvas_Bars") && Shown("Canvas_Newgame"));
        Run("click _GameEngine select_player_on", "wait 0.02");
        // After reopening, exactly one cell named "blue" exists, so opening the grid twice must
        // not add a second set of cells.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Image>(), cell => cell.name == "blue");
    }

    [Fact]
    public void Buying_takes_the_price_when_the_coins_suffice_and_changes_nothing_otherwise()
    {
        Start();
        // 305 coins cover the dragon, and the remaining 5 show its price was 300.
        State.coins = 305;
        Run("click _GameEngine select_player_on", "click _GameEngine player_selected dragon");
        Assert.Equal(5, State.coins);
        Assert.Equal((5, "dragon"), (Saved().coins, Saved().skin));
        Assert.Contains("dragon", State.characters_unlocked);
        // An owned character's price label is cleared.
        Assert.Equal("", Find("dragon").transform.Find("coins_amount").GetComponent<Text>().text);
        Assert.Contains("Event <EVENT_BUY_A_NEW_CHARACTER_ID>: 1", Said);
        Assert.Contains("Achievement unlocked: <ACHIEVEMENT_RYU_ID>", Said);
        Run("click _GameEngine select_player_on", "click _GameEngine player_selected orange");
        // With 5 coins left, orange is not bought: coins, skin and the unlocked list are
        // unchanged, and the grid stays open.
        Assert.Equal((5, "dragon"), (State.coins, State.skin));
        Assert.DoesNotContain("orange", State.characters_unlocked);
        Assert.True(Shown("Canvas_Select"));
    }

    [Fact]
    public void Settings_mute_and_save_the_toggle_and_the_slider_signs_out_and_in()
    {
        Start();
        Run("click _GameEngine settings_on");
        Assert.True(Shown("Canvas_Settings"));
        // The toggle is set before mute_settings is clicked because the click reads the toggle's
        // value and saves it as "true" or "false".
        Run("set Toggle on", "click _GameEngine mute_settings");
        Assert.True(Get<AudioSource>("_GameEngine").mute);
        Assert.Equal("true", Saved().mute);
        Run("set Toggle off", "click _GameEngine mute_settings");
        Assert.False(Get<AudioSource>("_GameEngine").mute);
        Assert.Equal("false", Saved().mute);
        // The slider value picks the action on the account button: 0 signs out, 1 signs in.
        Run("set Slider 0", "click _GameEngine google_account_settings");
        Assert.False(Social.localUser.authenticated);
        // Count scans the whole log, so a count above the earlier one shows that signing in again
        // opened the cloud save again.
        int loads = Count("Opened saved game");
        Run("set Slider 1", "click _GameEngine google_account_settings");
        Assert.True(Social.localUser.authenticated);
        Assert.True(Count("Opened saved game") > loads);
        Run("click _GameEngine settings_off");
        Assert.False(Shown("Canvas_Settings"));
        Assert.True(Shown("Canvas_Bars") && Shown("Canvas_Newgame"));
    }

    [Fact]
    public void Tutorial_credits_and_back_show_and_hide_their_canvases_and_replay_the_animators()
    {
        Start();
        // Part1 is moved to time 4 first, so the check after tuto1_on proves the animator restarts
        // at time 0.
        Get<Animator>("Part1").SetTime(4);
        Run("click _GameEngine tuto1_on");
        Assert.True(Shown("Canvas_Tuto"));
        Assert.False(Shown("Canvas_Newgame") || Shown("Canvas_Bars"));
        Assert.Equal(("tuto1", 0.0), (Get<Animator>("Part1").state, Get<Animator>("Part1").time));
        Assert.Equal("tuto27", Get<Animator>("Part2").state);
        // Each tutorial step hides the previous canvas, shows the next one and sets that page's
        // animator states.
        Run("click _GameEngine tuto2_on");
        Assert.False(Shown("Canvas_Tuto"));
        Assert.True(Shown("Canvas_Tuto2"));
        Assert.Equal("tuto3", Get<Animator>("Part3").state);
        Run("click _GameEngine tuto3_on");
        Assert.False(Shown("Canvas_Tuto2"));
        Assert.True(Shown("Canvas_Tuto3"));
        Assert.Equal(("tuto4", "tuto4"), (Get<Animator>("Part4").state, Get<Animator>("Part5").state));
        Run("click _GameEngine close_tuto");
        Assert.False(Shown("Canvas_Tuto3"));
        Assert.True(Shown("Canvas_Bars") && Shown("Canvas_Newgame"));
        Run("click _GameEngine show_credits");
        Assert.True(Shown("Canvas_Credits"));
        // back_main_menu closes the character grid and restores the main canvases, as hide_credits
        // does for the credits.
        Run("click _GameEngine hide_credits", "click _GameEngine select_player_on", "click _GameEngine back_main_menu");
        Assert.False(Shown("Canvas_Credits") || Shown("Canvas_Select"));
        Assert.True(Shown("Canvas_Bars") && Shown("Canvas_Newgame"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Play_games_screens_open_only_when_signed_in(bool signedIn)
    {
        Start(signedIn);
        // All four screens are clicked in one run; when signed out none of their log lines appear,
        // so each checks sign-in before acting.
        Run("click _GameEngine achievement_on", "click _GameEngine leaderboard_on", "click _GameEngine saveui_on", "click _GameEngine questsui_on");
        Assert.Equal(signedIn, Said.Contains("achievements: "));
        Assert.Equal(signedIn, Said.Contains("leaderboard <LEADERBOARD_RICHEST_PLAYERS_ID>: 0"));
        Assert.Equal(signedIn, Said.Contains("Select saved game: FrugiSave picked"));
        Assert.Equal(signedIn, Said.Contains("Event EVENT_ID_PLACEHOLDER: 1"));
        Assert.Equal(signedIn, Said.Contains("Quest accepted: <QUEST_BUY_2_CHARACTERS_ID>"));
    }

    [Fact]
    public void A_completed_quest_milestone_is_claimed_and_its_reward_gems_added()
    {
        Start();
        State.coins = 15;
        // The first visit to the quests screen accepts the quest, the two purchases complete it,
        // and the second visit claims the milestone.
        Run("click _GameEngine questsui_on");
        Run("click _GameEngine select_player_on", "click _GameEngine player_selected green");
        Run("click _GameEngine select_player_on", "click _GameEngine player_selected yellow");
        Run("click _GameEngine questsui_on");
        Assert.Contains("Milestone claimed: <QUEST_BUY_2_CHARACTERS_ID>", Said);
        // The reward takes gems from 10 to 15, and the new total is already saved.
        Assert.Equal(15, State.gems);
        Assert.Equal(15, Saved().gems);
        // The reward message is shown 2.2 seconds after the call, so it is visible at 2.3.
        Run("wait 2.3");
        Assert.True(Shown("Canvas_Message"));
        Assert.Equal("Congrats you've just got 5 Gem!", Text("message_text"));
    }

    [Fact]
    public void A_finished_rewarded_ad_gives_a_gem_and_hides_the_free_offer()
    {
        Start();
        // 299 plus the one-gem reward makes 300, which also unlocks the 300-gem achievement.
        State.gems = 299;
        LevelController.fail_count = 3;
        Run("click _GameEngine ShowRewardedAd");
        Assert.Equal((300, 300), (State.gems, Saved().gems));
        // A finished ad also sets the failure count back to 0.
        Assert.Equal(0, LevelController.fail_count);
        Assert.False(Get<Image>("pub_button_main").enabled || Get<Image>("pub_button_image").enabled);
        Assert.Equal("300", Text("gem_text"));
        Assert.Contains("Event <EVENT_WATCH_A_VIDEO_ID>: 1", Said);
        Assert.Contains("Achievement unlocked: <ACHIEVEMENT_300_GEMS_OBTAINED_ID>", Said);
        Run("wait 2.3");
        Assert.Equal("Congrats you've just got 1 Gem!", Text("message_text"));
    }

    [Fact]
    public void No_ad_is_shown_when_none_is_ready()
    {
        // With no game id, no ad is ready: the call logs "not ready" and gems stay at the
        // first-run 10.
        Advertisement.gameId = null;
        Start();
        Run("click _GameEngine ShowRewardedAd");
        Assert.Contains("not ready", Said);
        Assert.Equal(10, State.gems);
    }

    [Fact]
    public void Signed_in_a_save_goes_to_the_local_file_the_cloud_and_the_leaderboards_and_a_restart_loads_it()
    {
        Start();
        State.coins = 42;
        Engine.Frame(SaveController.Save);
        Assert.Equal(42, Saved().coins);
        // When signed in, a save also writes the cloud copy under the playgames folder.
        Assert.True(File.Exists(Path.Combine(folder, "playgames", "FrugiSave.save")));
        Assert.Contains("Score 42 sent to <LEADERBOARD_RICHEST_PLAYERS_ID>", Said);
        // The collection score is 2, the count of characters unlocked at first run, red and blue.
        Assert.Contains("Score 2 sent to <LEADERBOARD_CHARACTERS_COLLECTION_ID>", Said);
        // Deleting the local file before restarting shows that the 42 coins are loaded from the
        // cloud copy.
        File.Delete(SavePath);
        Start();
        Assert.Equal(42, State.coins);
    }

    [Fact]
    public void Signed_in_a_cloud_save_that_is_empty_or_cannot_be_opened_gives_way_to_the_local_file()
    {
        Start(signedIn: false);
        State.coins = 42;
        Engine.Frame(SaveController.Save);
        // The save was made while signed out, so the cloud holds nothing and the signed-in start
        // falls back to the local file.
        Start();
        Assert.Equal(42, State.coins);
        // A one-character cloud file can't be read as a save, yet the load still falls back to the
        // local file and the menu is enabled.
        File.WriteAllText(Path.Combine(folder, "playgames", "FrugiSave.save"), "x");
        Start();
        Assert.Equal(42, State.coins);
        Assert.True(Menus.enabled);
    }

    [Fact]
    public void Signed_out_a_save_stays_local_and_a_corrupt_file_gives_the_defaults()
    {
        Start(signedIn: false);
        State.coins = 42;
        Engine.Frame(SaveController.Save);
        // When signed out, no cloud folder is ever created.
        Assert.False(Directory.Exists(Path.Combine(folder, "playgames")));
        Start(signedIn: false);
        Assert.Equal(42, State.coins);
        // An unreadable local file gives the first-run defaults of 0 coins and 10 gems.
        File.WriteAllText(SavePath, "not a save");
        Start(signedIn: false);
        Assert.Equal((0, 10), (State.coins, State.gems));
    }

    [Fact]
    public void A_failed_save_says_so_and_a_failed_load_still_starts_the_menu()
    {
        Start();
        Directory.Delete(Path.Combine(folder, "sauvegardes"), true);
        // A plain file with the save folder's name makes the next local write fail.
        File.WriteAllText(Path.Combine(folder, "sauvegardes"), "no folder");
        // Muting triggers a save, and its failure is reported through the delayed message.
        Run("set Toggle on", "click _GameEngine mute_settings", "wait 2.3");
        Assert.True(Shown("Canvas_Message"));
        Assert.Equal("Saving error!", Text("message_text"));
        Run("wait 1.5", "set Slider 0", "click _GameEngine google_account_settings");
        Assert.False(Shown("Canvas_Message"));
        Directory.Delete(Path.Combine(folder, "playgames"), true);
        // The same trick on the cloud folder makes the signed-in load fail; the rising "init
        // function" count and the shown message prove the menu still starts.
        File.WriteAllText(Path.Combine(folder, "playgames"), "no folder");
        int starts = Count("init function");
        Run("set Slider 1", "click _GameEngine google_account_settings", "wait 2.3");
        Assert.True(Count("init function") > starts);
        Assert.True(Shown("Canvas_Message"));
    }

    [Fact]
    public void A_list_of_states_comes_back_equal_and_data_naming_another_type_is_refused()
    {
        DataController state = new DataController();
        state.initData();
        state.coins = 3;
        state.addCharacter("cat");
        List<DataController> back = DataController.FromBytes(DataController.ToBytes(new List<DataController> { state, new DataController() }));
        Assert.Equal((3, 10, "red"), (back[0].coins, back[0].gems, back[0].skin));
        Assert.Equal(new[] { "red", "blue", "cat" }, back[0].characters_unlocked);
        // A DataController that skips initData comes back with level -1 and world 0, so the list
        // keeps each entry apart.
        Assert.Equal((-1, 0), (back[1].level, back[1].world));
        using (MemoryStream other = new MemoryStream())
        {
            new BinaryFormatter().Serialize(other, new List<int> { 1 });
            // A valid BinaryFormatter stream of another type is refused with
            // SerializationException.
            Assert.Throws<SerializationException>(() => DataController.FromBytes(other.ToArray()));
        }
    }

    [Fact]
    public void The_client_is_a_dummy_that_fails_sign_in_in_the_editor_and_a_native_client_over_android_elsewhere()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.DebugLogEnabled = true;
        bool? signedIn = null;
        Application.isEditor = true;
        IPlayGamesClient editor = PlayGamesClientFactory.GetPlatformPlayGamesClient(config);
        Assert.IsType<DummyClient>(editor);
        editor.Authenticate(ok => signedIn = ok);
        // signedIn is nullable, so Assert.False also proves the callback ran, since a null value
        // would fail too.
        Assert.False(signedIn);
        Application.isEditor = false;
        IPlayGamesClient device = PlayGamesClientFactory.GetPlatformPlayGamesClient(config);
        // Outside the editor the factory returns a NativeClient, which signs in and logs the
        // Android setup line.
        Assert.IsType<NativeClient>(device);
        device.Authenticate(ok => signedIn = ok);
        Assert.True(signedIn);
        Assert.Contains("Android platform configured.", Said);
    }

    [Fact]
    public void A_message_shows_2_2_seconds_after_the_call_for_1_5_seconds_and_a_wait_holds_input()
    {
        Start();
        Engine.Frame(() => Menus.show_message("Hello"));
        // The message is held for 2.2 seconds: hidden at 2.1, shown at 2.3.
        Run("wait 2.1");
        Assert.False(Shown("Canvas_Message"));
        Run("wait 0.2");
        Assert.True(Shown("Canvas_Message"));
        Assert.Equal("Hello", Text("message_text"));
        // While the message is up, the bar raycaster is off.
        Assert.False(Get<GraphicRaycaster>("Canvas_Bars").enabled);
        // It stays up for 1.5 seconds, about 3.7 in all: still shown at 3.6 and gone at 3.8.
        Run("wait 1.3");
        Assert.True(Shown("Canvas_Message"));
        Run("wait 0.2");
        Assert.False(Shown("Canvas_Message"));
        Assert.True(Get<GraphicRaycaster>("Canvas_Bars").enabled);
        // wait_xsecs(3) shows the wait canvas at once, turns off the new-game raycaster and lifts
        // both between 2.9 and 3.1 seconds.
        Engine.Frame(() => Menus.wait_xsecs(3));
        Assert.True(Shown("Canvas_Wait"));
        Assert.False(Get<GraphicRaycaster>("Canvas_Newgame").enabled);
        Run("wait 2.9");
        Assert.True(Shown("Canvas_Wait"));
        Run("wait 0.2");
        Assert.False(Shown("Canvas_Wait"));
        Assert.True(Get<GraphicRaycaster>("Canvas_Newgame").enabled);
    }
}
