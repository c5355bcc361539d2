// The game in a level: play, timer, enemies, game over, clearing, worlds, pause and effects.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// Counts the active objects whose Collider2D sits on an object of the given name. Only the
    /// first Collider2D of each object is looked at.
    /// </summary>
    static int Named(string name) => UnityEngine.Object.FindObjectsOfType<Collider2D>().Count(c => c.name == name);

    /// <summary>
    /// The seconds left on the level timer, read from the TimeController on _GameEngine. The tests
    /// compare it before and after an action.
    /// </summary>
    static int Seconds => Get<TimeController>("_GameEngine").seconds_remain;

    /// <summary>The enemy of a world 3 level touches the ball.</summary>
    static void Killed() => Run("hit enemy Raider");

    [Fact]
    public void A_level_starts_from_its_file_with_eight_fruits_coins_power_ups_the_timer_and_the_ball()
    {
        Start();
        NewGame();
        string level = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Niveaux", "world1_level1.txt"));
        Assert.Equal(level.Count(c => c == 'x'), GameObject.FindGameObjectsWithTag("obstacle").Length);
        Assert.Equal(8, GameObject.FindGameObjectsWithTag("Fruit").Length);
        for (int i = 0; i < 8; i++) Assert.Equal("Fruit", Find(i.ToString()).tag);
        Assert.InRange(Named("coin"), 1, 4);
        // A level holds two power-ups whose kinds vary, so only their sum is fixed.
        Assert.Equal(2, Named("add_time") + Named("remove_time"));
        Assert.Equal("red", Get<SpriteRenderer>("Raider").sprite.name);
        Assert.Equal("world1", Get<SpriteRenderer>("Background").sprite.name);
        Assert.Equal("23s", Text("Time_Text"));
        Assert.True(Shown("Canvas_Intro"));
        Vector3 ball = Find("Raider").transform.position;
        Assert.Contains(ball.x, new[] { -0.5f, 0.5f });
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Collider2D>(), c => c.name != "Raider" && Vector3.Distance(c.transform.position, ball) < 0.1f);
        GameObject[] bar = GameObject.FindGameObjectsWithTag("gemmesbar");
        // The gem bar shows fruit 0's sprite and then fruit 1's sprite: the fruit to eat now and
        // the one after it. The second is drawn at half the alpha of the first (0.75 and 0.375).
        Assert.Equal(new[] { Get<SpriteRenderer>("0").sprite.name, Get<SpriteRenderer>("1").sprite.name }, bar.Select(b => b.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(new[] { 0.75f, 0.375f }, bar.Select(b => b.GetComponent<SpriteRenderer>().color.a));
        // One frame of 0.02 s is enough for the first fruit in the order to start shaking.
        Run("wait 0.02");
        Assert.True(Get<ShakeScript>("0").enabled);
        Run("wait 3");
        Assert.False(Shown("Canvas_Intro"));
    }

    [Theory]
    [InlineData(1, 2, 20)]
    [InlineData(3, 2, 15)]
    [InlineData(3, 1, 18)]
    public void The_timer_gives_21_seconds_16_from_world_3_and_3_more_on_level_1(int world, int level, int shown)
    {
        // Each expected value is one below the total the test name gives. World 1 level 2 gets 21
        // and shows 20. World 3 level 2 gets 16 and shows 15. World 3 level 1 gets 16 + 3 = 19 and
        // shows 18.
        Start();
        NewGame(world, level);
        Assert.Equal(shown + "s", Text("Time_Text"));
    }

    [Fact]
    public void The_fruit_named_by_the_cursor_is_eaten_a_wrong_one_turns_red_and_costs_a_second_and_a_coin_counts()
    {
        Start();
        NewGame(1, 2);
        // Fruit 2's sprite is read before eating, because once fruit 0 is gone the bar's second
        // slot moves on to fruit 2.
        string next = Get<SpriteRenderer>("2").sprite.name;
        Run("touch 0");
        Assert.Null(Find("0"));
        Assert.Equal(1, Get<GameEngine>("_GameEngine").cursor);
        Assert.Equal(next, GameObject.FindGameObjectsWithTag("gemmesbar")[1].GetComponent<SpriteRenderer>().sprite.name);
        int seconds = Seconds;
        // Fruit 3 is not the one the cursor names. It turns red at half alpha, the timer loses a
        // second and its text turns red, and the cursor stays at 1.
        Touch("3", true);
        Assert.Equal((1f, 0f, 0.5f), (Get<SpriteRenderer>("3").color.r, Get<SpriteRenderer>("3").color.g, Get<SpriteRenderer>("3").color.a));
        Assert.Equal(seconds - 1, Seconds);
        Assert.Equal(Color.red, Get<Text>("Time_Text").color);
        Assert.Equal(1, Get<GameEngine>("_GameEngine").cursor);
        // After the second touch with false, the wrong fruit is white again.
        Touch("3", false);
        Assert.Equal(Color.white, Get<SpriteRenderer>("3").color);
        Run("touch coin");
        Assert.Equal(1, State.coins);
        Assert.Equal("1", Text("coin_text"));
    }

    [Fact]
    public void Power_ups_add_or_take_a_second()
    {
        Start();
        NewGame(1, 2);
        foreach (string kind in new[] { "add_time", "remove_time" })
        {
            // A missing power-up kind is made from its prefab. It is renamed because Instantiate
            // appends "(Clone)" and the touch command finds objects by name.
            if (Find(kind) == null) ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + kind))).name = kind;
        }
        int seconds = Seconds;
        Run("touch add_time");
        Assert.Equal(seconds + 1, Seconds);
        Assert.Equal(Color.green, Get<Text>("Time_Text").color);
        Run("touch remove_time");
        Assert.Equal(seconds, Seconds);
    }

    [Fact]
    public void Dragging_pulls_the_ball_toward_the_finger_at_20_times_the_distance_and_at_7_for_5_seconds_after_thorns()
    {
        Start();
        NewGame(2, 2);
        Rigidbody2D body = Get<Rigidbody2D>("Raider");
        Vector3 ball = Find("Raider").transform.position;
        // The middle of the screen is the middle of the grid.
        Run("press", "drag 540 960");
        // Screen point 540,960 maps to world origin, so the velocity is (finger - ball) × 20. For
        // example, a ball at y = 2 gets y velocity -40.
        Assert.Equal((-ball.x * 20f, -ball.y * 20f), (body.velocity.x, body.velocity.y));
        Assert.NotEqual(ball.y, Find("Raider").transform.position.y);
        // Touching the thorns ("epine") turns on the epine_effect sprite. While it shows, the pull
        // factor drops to 7, compared to 3 decimals.
        Run("release", "touch epine");
        Assert.True(Get<SpriteRenderer>("epine_effect").enabled);
        ball = Find("Raider").transform.position;
        Run("press", "drag 540 960");
        Assert.Equal(-ball.y * 7f, body.velocity.y, 3);
        Run("release", "wait 5");
        Assert.False(Get<SpriteRenderer>("epine_effect").enabled);
        ball = Find("Raider").transform.position;
        // Releasing the ball zeroes its velocity and makes it kinematic. By then the drag frame
        // had already moved it one frame at the 20× speed. For example, from y = 3 it moved -60 ×
        // 0.02 = -1.2.
        Run("press", "drag 540 960", "release");
        Assert.Equal(new Vector2(0f, 0f), body.velocity);
        Assert.True(body.isKinematic);
        Assert.Equal(-ball.y * 20f * 0.02f, Find("Raider").transform.position.y - ball.y, 3);
    }

    [Fact]
    public void When_the_time_runs_out_the_game_is_over()
    {
        Start();
        NewGame(1, 2);
        // World 1 level 2 shows 20 s, so 1 s is left after 19.9 s and the next second runs out.
        Run("wait 19.9");
        Assert.Equal("1s", Text("Time_Text"));
        Run("wait 1");
        Assert.True(Shown("Canvas_GameOver"));
        Assert.Contains("sound: failure", Said);
        Assert.Null(Find("Raider"));
        Assert.Equal("∞", Text("Time_Text"));
        // This is the first failure (fail_count 1), so the free gem offer stays hidden.
        Assert.False(Get<Image>("pub_button").enabled);
        Assert.Equal(1, LevelController.fail_count);
        Assert.Contains("Event <EVENT_TIME_ENDS_ID>: 1", Said);
    }

    [Theory]
    [InlineData(2, false, 3)]
    [InlineData(3, true, 3)]
    public void The_free_gem_offer_shows_from_the_fourth_failure_on(int failures, bool offered, int counted)
    {
        Start();
        // The preset count makes this death the third or the fourth. In both rows fail_count ends
        // at 3: 2 rises to 3, and 3 stays at 3 when the offer shows.
        LevelController.fail_count = failures;
        NewGame(3, 2);
        // World 3 level 2 shows 15 s, so a 16 s wait outlasts it.
        Run("wait 16");
        Assert.True(Shown("Canvas_GameOver"));
        Assert.Equal(offered, Get<Image>("pub_button").enabled && Get<Image>("pub_diamond").enabled);
        Assert.Equal(offered ? "Get 1 Free" : "", Text("pub_text"));
        Assert.Equal(counted, LevelController.fail_count);
    }

    [Fact]
    public void An_enemy_walks_left_turns_on_obstacles_and_ends_the_game_on_touching_the_ball()
    {
        Start();
        NewGame(3, 2);
        Transform enemy = Find("enemy").transform;
        float x = enemy.position.x;
        Run("wait 1");
        // The enemy walks left at 1.6 units a second, and after hitting an obstacle it walks back
        // right at the same speed.
        Assert.Equal(x - 1.6f, enemy.position.x, 3);
        x = enemy.position.x;
        Run("hit enemy obstacle", "wait 0.98");
        Assert.Equal(x + 1.6f, enemy.position.x, 3);
        LevelController.fail_count = 3;
        Killed();
        Assert.True(Shown("Canvas_GameOver"));
        Assert.Contains("sound: failure", Said);
        Assert.Null(Find("Raider"));
        Assert.Equal("∞", Text("Time_Text"));
        Assert.Equal("Get 1 Free", Text("pub_text"));
        Assert.Contains("Achievement unlocked: <ACHIEVEMENT_KILLED_BY_ENEMY_ID>", Said);
        Assert.Contains("Event <EVENT_GET_KILLED_ID>: 1", Said);
    }

    [Fact]
    public void Continue_costs_3_gems_and_keeps_the_level_and_retry_goes_back_to_level_1()
    {
        Start();
        NewGame(3, 4);
        Killed();
        Run("click _GameEngine continue_level");
        Assert.False(Shown("Canvas_GameOver"));
        // Continuing costs 3 gems, so ending at 7 means the game began with 10. The level stays 4
        // both in memory and in the save.
        Assert.Equal((7, 4), (State.gems, State.level));
        Assert.Equal((7, 4), (Saved().gems, Saved().level));
        Run("wait 2");
        Assert.Equal(2, Count("scene 2 (game) loaded"));
        Killed();
        Run("click _GameEngine retry");
        Assert.Equal((1, 1), (State.level, Saved().level));
        Run("wait 2");
        Assert.Equal(3, Count("scene 2 (game) loaded"));
        Assert.Equal(3, State.world);
    }

    [Fact]
    public void Continue_with_fewer_than_3_gems_only_plays_the_refusal()
    {
        Start();
        State.gems = 2;
        NewGame(3, 4);
        Killed();
        // With only 2 gems, continue plays the quit sound and changes nothing. No reload follows
        // in 3 s.
        Run("click _GameEngine continue_level", "wait 3");
        Assert.Contains("sound: quit", Said);
        Assert.Equal(2, State.gems);
        Assert.True(Shown("Canvas_GameOver"));
        Assert.Equal(1, Count("scene 2 (game) loaded"));
    }

    [Fact]
    public void A_cleared_level_stops_time_and_next_level_loads_the_following_one()
    {
        Start();
        NewGame(1, 1);
        EatCoins();
        Eat(0, 8);
        Assert.True(Shown("Canvas_LevelCleared"));
        Assert.Contains("sound: level_cleared", Said);
        // Time.timeScale 0 makes each frame's deltaTime 0, so the timer holds through the 2 s
        // wait.
        Assert.Equal(0f, Time.timeScale);
        int seconds = Seconds;
        Run("wait 2");
        Assert.Equal(seconds, Seconds);
        Run("click _GameEngine next_level");
        Assert.Equal((1, 2), (State.world, State.level));
        Assert.Equal(2, Saved().level);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("Event EVENT_ID_LEVEL_PASSED: 1", Said);
        // Next level moves on to level 2 and saves it, sets timeScale back to 1, and reports the
        // event and the score. The game scene reloads one frame later with world 1 level 2's 20 s.
        Assert.Contains("Score 1020 sent to LEADERBOARD_ID", Said);
        Run("wait 0.02");
        Assert.Equal(2, Count("scene 2 (game) loaded"));
        Assert.Equal("20s", Text("Time_Text"));
    }

    [Fact]
    public void A_level_is_cleared_only_with_all_eight_fruits_eaten_and_no_coin_left()
    {
        Start();
        NewGame(1, 2);
        Eat(0, 8);
        Assert.False(Shown("Canvas_LevelCleared"));
        EatCoins();
        // The 21 s wait is longer than the 20 s timer, so the asserts show the level was cleared
        // and game over never came.
        Run("wait 21");
        Assert.True(Shown("Canvas_LevelCleared"));
        Assert.False(Shown("Canvas_GameOver"));
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 1)]
    public void After_level_10_comes_the_next_world_and_after_world_3_world_1(int world, int next)
    {
        Start();
        NewGame(world, 10);
        EatCoins();
        Eat(0, 8);
        Run("click _GameEngine next_level");
        Assert.Equal((next, 1), (State.world, State.level));
        Assert.Equal((next, 1), (Saved().world, Saved().level));
        Assert.Contains("Event EVENT_ID_BOSS_WORLD" + world + ": 1", Said);
        Assert.Contains("Achievement unlocked: ACHIEVEMENT_ID_BOSS_WORLD" + world, Said);
        Run("wait 0.02");
        Assert.Equal("world" + next, Get<SpriteRenderer>("Background").sprite.name);
    }

    [Fact]
    public void Signed_out_shop_ads_quests_continue_and_worlds_go_on_without_play_games()
    {
        Start(signedIn: false);
        int reports = Count("[Play Games]");
        // Choosing the dragon costs 300 coins (305 to 5), and the clicks raise gems by one (299 to
        // 300), all while signed out.
        State.coins = 305;
        State.gems = 299;
        Run("click _GameEngine select_player_on", "click _GameEngine player_selected dragon", "click _GameEngine ShowRewardedAd", "click _GameEngine questsui_on");
        Assert.Equal((5, 300, "dragon"), (State.coins, State.gems, State.skin));
        NewGame(3, 10);
        Killed();
        // Continue takes 3 gems (300 to 297), and clearing world 3 level 10 moves on to world 1
        // level 1. The count of "[Play Games]" lines stays at its start, so nothing is reported.
        Run("click _GameEngine continue_level", "wait 2.02");
        EatCoins();
        Eat(0, 8);
        Run("click _GameEngine next_level");
        Assert.Equal((297, 1, 1), (State.gems, State.world, State.level));
        Assert.Equal(reports, Count("[Play Games]"));
    }

    [Fact]
    public void Pause_stops_time_until_left_and_main_menu_goes_back_to_the_menu()
    {
        Start();
        NewGame(2, 5);
        Run("click _GameEngine enter_pause");
        Assert.True(Shown("Canvas_Pause"));
        // The pause panel shows level 5 and world 2, and the timer holds while paused.
        Assert.Equal(("5", "2"), (Text("level_text"), Text("world_text")));
        int seconds = Seconds;
        Run("wait 3");
        Assert.Equal(seconds, Seconds);
        Run("click _GameEngine leave_pause");
        Assert.False(Shown("Canvas_Pause"));
        Assert.Equal(1f, Time.timeScale);
        // Going to the main menu from pause also leaves timeScale at 1.
        Run("click _GameEngine enter_pause", "click _GameEngine mainMenu");
        Assert.Equal("menu", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Effects_spin_sway_and_pulse_and_the_gems_take_a_random_order_of_0_to_7()
    {
        Start();
        Transform spinner = Find("spinner").transform, logo = Find("logo").transform;
        float angle = spinner.eulerAngles.z;
        float[] scales = new float[60];
        // 60 frames are 1.2 s. The spinner turns -240 degrees in that time, which is -4 per frame
        // or -200 a second.
        for (int i = 0; i < scales.Length; i++)
        {
            Engine.Frame();
            scales[i] = logo.localScale.x;
        }
        Assert.Equal(angle - 240f, spinner.eulerAngles.z, 2);
        // The logo's scale grows, shrinks and grows again over the 60 frames.
        Assert.True(scales[10] > scales[0] && scales[25] < scales[15] && scales[45] > scales[35]);
        NewGame();
        Transform fruit = Find("0").transform;
        // After 0.7 s the first fruit leans to negative z, and 0.75 s later it has swung back up.
        Run("wait 0.7");
        float right = fruit.eulerAngles.z;
        Run("wait 0.75");
        Assert.True(right < 0f && fruit.eulerAngles.z > right);
        // ordre_gemme holds each of 0 to 7 once, in any order.
        Assert.Equal(Enumerable.Range(0, 8), Get<Gemme>("gem").ordre_gemme.OrderBy(g => g));
    }

    [Theory]
    [InlineData(1080, 1920, 0f, 0.03125f, 1f, 0.9375f)]
    [InlineData(1200, 1000, 0.25f, 0f, 0.5f, 1f)]
    public void The_camera_is_letterboxed_to_6_by_10(int width, int height, float x, float y, float w, float h)
    {
        // The view keeps a 6:10 (0.6) shape. At 1080×1920 the screen ratio is 0.5625, which is
        // below 0.6, so the width is full and the height is 0.5625 / 0.6 = 0.9375, centred at y =
        // 0.0625 / 2 = 0.03125. At 1200×1000 the ratio is 1.2, so the width is 0.6 / 1.2 = 0.5,
        // centred at x = 0.25.
        Start();
        Screen.width = width;
        Screen.height = height;
        NewGame();
        Rect rect = Get<Camera>("Main Camera").rect;
        Assert.Equal(new[] { x, y, w, h }, new[] { rect.x, rect.y, rect.width, rect.height }, (a, b) => Math.Abs(a - b) < 1e-5f);
        Assert.Equal(Color.black, Get<Camera>("Main Camera").backgroundColor);
    }
}
