/*
 * Plays the GamePlay scene end to end under xUnit and checks saved preferences, scene objects and
 * the lines the game prints. The constructor gives each test a new temporary GAME_DATA folder,
 * resets the Preferences singleton and the puck part counter, redirects Console output into a
 * buffer and starts the scene, so every test begins from the same state. Tests then advance time
 * with Engine.Run, feed input through GamePlayScene taps, clicks, trigger entries and wall hits,
 * and read results from the player, the character screen and Preferences.Instance. Parallel runs
 * are turned off because the environment variable, Console.Out and the singleton are shared by the
 * whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the GamePlay scene from a fresh data folder and plays it through the example's
/// scene builder, with its taps, clicks, physics messages and frame clock.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Holds everything written to Console after the constructor redirects it; sound, haptic and
    /// particle messages are checked against it by substring.
    /// </summary>
    readonly StringWriter printed = new StringWriter();
    /// <summary>
    /// Found once right after start; tests that reload look up or take the new objects instead of
    /// using these fields.
    /// </summary>
    readonly PlayerController player;
    readonly PlayersManagment screen;

    public GameTests()
    {
        // Points GAME_DATA at a new empty temporary folder before anything else runs, so no test
        // sees values saved by an earlier one.
        Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory().FullName);
        // The singleton lives for the whole process and would otherwise keep values set by the
        // previous test.
        Preferences.Instance.Reset();
        // Zeroes the private static partCount on PuckObject through reflection, since a static
        // would carry its count over between tests.
        typeof(PuckObject).GetField("partCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        // Redirected before the scene starts so messages printed during startup are captured too.
        Console.SetOut(printed);
        GamePlayScene.Start();
        player = Object.FindObjectOfType<PlayerController>();
        screen = Object.FindObjectOfType<PlayersManagment>();
    }

    /// <summary>
    /// Searches all output so far, so a line printed earlier in the test still matches.
    /// </summary>
    bool Printed(string line) => printed.ToString().Contains(line);

    /// <summary>
    /// The held puck is the one parented to the object named Player; Single throws on none or
    /// several, so the call also asserts exactly one is held.
    /// </summary>
    static PuckObject HeldPuck() => Object.FindObjectsOfType<PuckObject>().Single(p => p.transform.parent && p.transform.parent.name == "Player");

    /// <summary>Waits for a held puck, taps, and returns the puck once it flies.</summary>
    static PuckObject Shoot(params string[] triggers)
    {
        // Waiting 0.6 s covers the gap before the next puck is held when Shoot follows an earlier
        // shot.
        Engine.Run(0.6f);
        GamePlayScene.Tap();
        // The tap test sees the puck leave the stick 0.6 s after the tap, so 0.7 s leaves it in
        // flight.
        Engine.Run(0.7f);
        // Triggers are entered in the order given, so callers can repeat one or mix them to test
        // what a puck does after scoring or being caught.
        foreach (var trigger in triggers) GamePlayScene.Enter(trigger);
        return GamePlayScene.LaunchedPuck();
    }

    static PlayersManagment Reload()
    {
        SceneManager.LoadScene("GamePlay");
        // Runs for zero time so the scene load takes effect before the new screen is looked up.
        Engine.Run(0);
        return Object.FindObjectOfType<PlayersManagment>();
    }

    [Fact]
    public void FirstStartSeedsTheTuningValuesThatALaterStartLoads()
    {
        // A first start seeds 10 target goals, an unlock score of 100 and a hit force of 14000.
        Assert.Equal((10f, 100, 14000f), (Preferences.Instance.TargetGoals, Preferences.Instance.UnlockScore, Preferences.Instance.HitForce));
        // A changed hit force must reach SavingStartValues after a reload and must not be
        // overwritten by the default 14000.
        Preferences.Instance.HitForce = 9000;
        Reload();
        Assert.Equal(9000f, Object.FindObjectOfType<SavingStartValues>().hitForce);
        Assert.Equal(9000f, Preferences.Instance.HitForce);
    }

    [Fact]
    public void EverySettingSurvivesARestartAndResetRestoresTheDefaults()
    {
        // DeclaredOnly keeps this to the public instance properties declared on Preferences
        // itself.
        var settings = typeof(Preferences).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        foreach (var p in settings)
            p.SetValue(Preferences.Instance, p.PropertyType == typeof(string) ? "7" : Convert.ChangeType(7, p.PropertyType));
        // A second instance made through the non-public constructor can only match if every setter
        // stored its value.
        var restarted = Activator.CreateInstance(typeof(Preferences), true);
        foreach (var p in settings)
            Assert.Equal((p.Name, p.GetValue(Preferences.Instance)), (p.Name, p.GetValue(restarted)));
        Preferences.Instance.Reset();
        // Reset brings back score 0, level 1, unlock price 300 and user name Abc.
        Assert.Equal((0, 1, 300, "Abc"), (Preferences.Instance.Score, Preferences.Instance.Level, Preferences.Instance.PlayerUnlockScore, Preferences.Instance.getUserName));
    }

    [Fact]
    public void PlayStartRunsTheRigIdlesTheStickAndSlidesAPuckOnIt()
    {
        var puck = HeldPuck();
        var (z, stick, x) = (player.transform.position.z, player.stick.transform.rotation, puck.transform.localPosition.x);
        // After 0.3 s the player has moved forward, the stick is turning left of center and the
        // puck slides sideways while keeping the puck position's z to three places.
        Engine.Run(0.3f);
        Assert.True(player.transform.position.z > z);
        Assert.NotEqual(stick, player.stick.transform.rotation);
        Assert.True(player.stick.transform.localPosition.x < 0);
        Assert.NotEqual(x, puck.transform.localPosition.x);
        Assert.Equal(player.puckPosition.localPosition.z, puck.transform.localPosition.z, 3);
        Engine.Run(0.7f);
        // Once the idle motion settles, the stick rests at simpleMovementAmount and faces 0.296
        // along x.
        Assert.Equal((player.simpleMovementAmount, 0.296f), (player.stick.transform.localPosition.x, MathF.Round(player.stick.transform.forward.x, 3)));
    }

    [Fact]
    public void TapSwingsTheStickLaunchesThePuckToTheHitSideAndBringsANewOne()
    {
        var puck = HeldPuck();
        GamePlayScene.Tap();
        // At 0.42 s the stick has swung forward to x above 0.5; by 0.6 s it has swept past zero
        // and the puck is free, flying toward negative x on the default hit side.
        Engine.Run(0.42f);
        Assert.True(player.stick.transform.forward.x > 0.5f);
        Engine.Run(0.18f);
        Assert.True(player.stick.transform.forward.x < 0);
        Assert.Null(puck.transform.parent);
        Assert.True(puck.GetComponent<Rigidbody>().velocity.x < 0);
        Assert.True(Printed("haptic: impact 1") && Printed("sound: hit"));
        // A tap while the puck is in flight must not swing again: only one impact haptic line may
        // be printed.
        GamePlayScene.Tap();
        Assert.Single(printed.ToString().Split('\n'), line => line.StartsWith("haptic: impact"));
        Engine.Run(0.6f);
        var next = HeldPuck();
        var x = next.transform.localPosition.x;
        // The replacement is a new puck and already sliding along the stick 0.1 s after it is
        // held.
        Engine.Run(0.1f);
        Assert.NotEqual(puck, next);
        Assert.NotEqual(x, next.transform.localPosition.x);
    }

    [Fact]
    public void PassingAGoalChangerSwitchesTheHitSideAndReadiesTheKeeper()
    {
        var keeper = GameObject.Find("Keeper");
        // Disabled first so the test shows that passing a goal changer turns the keeper back on.
        keeper.SetActive(false);
        Assert.True(GamePlayScene.Enter("GoalChanger"));
        Assert.True(player.rightHit && keeper.activeSelf);
        // With rightHit set, the next shot flies toward positive x.
        Assert.True(Shoot().GetComponent<Rigidbody>().velocity.x > 0);
    }

    [Fact]
    public void PerfectShowsTheGrowingMultiplierAndCountsIt()
    {
        Shoot("Perfect");
        Assert.True(player.txtPerfect.activeSelf && Printed("sound: perfect"));
        // The shown multiplier is one above the count: count 1 shows X2, count 2 shows X3.
        Assert.Equal(("PERFECT X2", "1", 1), (player.txtPerfect.GetComponent<Text>().text, player.txtPerfectCount.text, Preferences.Instance.PerfectCount));
        Shoot("Perfect");
        Assert.Equal(("PERFECT X3", "2", 2), (player.txtPerfect.GetComponent<Text>().text, player.txtPerfectCount.text, Preferences.Instance.PerfectCount));
    }

    [Fact]
    public void StoredPerfectCountStopsAt30()
    {
        Preferences.Instance.PerfectCount = 30;
        Shoot("Perfect");
        // The stored count stays at 30 while the on-screen count starts from 1, so display and
        // storage are counted apart.
        Assert.Equal(("1", 30), (player.txtPerfectCount.text, Preferences.Instance.PerfectCount));
    }

    [Fact]
    public void APuckScoresOnceAndGetsOnePerfectOnlyBeforeItScoresOrIsCaught()
    {
        Shoot("GoalPoint", "GoalPoint", "Perfect");
        Shoot("Keeper", "Perfect");
        // Two GoalPoint entries add 100 only once, and Perfect after a goal or a catch adds
        // nothing; a fresh puck entering Perfect twice counts one.
        Assert.Equal((100, "0"), (Preferences.Instance.Score, player.txtPerfectCount.text));
        Shoot("Perfect", "Perfect");
        Assert.Equal("1", player.txtPerfectCount.text);
    }

    [Fact]
    public void ThirdPerfectInARowTurnsFeverOnAndSpawnsFeverPucks()
    {
        Shoot("Perfect");
        Shoot("Perfect");
        Assert.False(player.fever);
        var third = Shoot("Perfect");
        // The third perfect in a row turns fever on, tags the launched puck Fever and shows fever
        // count 1.
        Assert.True(player.fever && player.camFeverParticles.activeSelf);
        Assert.Equal(("Fever", "1"), (third.tag, player.txtFeverCount.text));
        Engine.Run(0.6f);
        Assert.Equal("Fever", HeldPuck().tag);
    }

    [Fact]
    public void ThePerfectStreakCarriesToTheNextPuck()
    {
        Shoot("Perfect");
        Engine.Run(0.6f);
        // After one perfect the next held puck shows the first two of its four power particles.
        Assert.Equal(new[] { true, true, false, false }, HeldPuck().powerParticles.Select(p => p.activeSelf));
    }

    [Fact]
    public void GoalPlaysItsEffectAndSoundAndCountsTowardTheLevel()
    {
        // With 9 of 10 target goals, one goal reaches the target: level goes to 2 and current
        // goals back to 0; the next goal makes it 1.
        Preferences.Instance.CurrentGoals = 9;
        Shoot("GoalPoint");
        Assert.True(Printed("particles: GoalEffect0") && Printed("sound: goal"));
        Assert.Equal((100, 2, 0), (Preferences.Instance.Score, Preferences.Instance.Level, Preferences.Instance.CurrentGoals));
        Shoot("GoalPoint");
        Assert.Equal((200, 2, 1), (Preferences.Instance.Score, Preferences.Instance.Level, Preferences.Instance.CurrentGoals));
    }

    [Fact]
    public void KeeperCatchesANormalPuck()
    {
        var puck = Shoot("Keeper");
        Assert.True(Printed("sound: fail") && Printed("haptic: notification 2") && player.wrongIcon.activeSelf);
        // A caught puck loses its tag and is parented to the keeper.
        Assert.Equal(("Untagged", "Keeper"), (puck.tag, puck.transform.parent.name));
    }

    [Fact]
    public void FeverPuckKnocksTheKeeperOutAndEndsFeverOnEveryPuck()
    {
        var keeper = GameObject.Find("Keeper");
        Shoot("Perfect");
        Shoot("Perfect");
        Shoot("Perfect");
        // The wait lets the next fever puck be held, so the test can check it turns back into a
        // plain Puck when fever ends.
        Engine.Run(0.6f);
        Assert.True(GamePlayScene.Enter("Keeper"));
        Engine.Run(0.2f);
        Assert.True(Printed("sound: destroy") && !keeper.activeSelf && !player.fever);
        Assert.NotNull(GameObject.Find("KeeperBroken(Clone)"));
        Assert.Equal("Puck", HeldPuck().tag);
        Engine.Run(2f);
        // The broken keeper object is gone within 2 s.
        Assert.Null(GameObject.Find("KeeperBroken(Clone)"));
    }

    [Fact]
    public void MissedPuckIsRemovedAndAFeverPuckThereEndsFever()
    {
        var puck = Shoot();
        // A missed puck still exists 0.2 s after hitting the wall and is gone by 0.35 s; a fever
        // puck ends fever at once and is gone by 0.25 s.
        Assert.True(GamePlayScene.HitWall() && Printed("haptic: notification 1"));
        Engine.Run(0.2f);
        Assert.True(puck);
        Engine.Run(0.15f);
        Assert.False(puck);
        Shoot("Perfect");
        Shoot("Perfect");
        var fever = Shoot("Perfect");
        GamePlayScene.HitWall();
        Assert.False(player.fever);
        Engine.Run(0.25f);
        Assert.False(fever);
    }

    [Fact]
    public void MissedPuckThatScoredSurvives()
    {
        var puck = Shoot();
        GamePlayScene.HitWall();
        // Scoring after the wall hit keeps the puck past the 0.35 s removal time.
        GamePlayScene.Enter("GoalPoint");
        Engine.Run(0.35f);
        Assert.True(puck);
    }

    [Fact]
    public void CharacterScreenShowsTheStoredCharacterZoneSpritesPriceAndScore()
    {
        (Preferences.Instance.PlayerNo, Preferences.Instance.ZooningValue, Preferences.Instance.Score) = (1, 1, 450);
        // Stored character 1 shows the second model, zone 1 sprites, the default price 300 and the
        // score 450.
        var screen = Reload();
        Assert.Equal(new[] { false, true, false }, screen.players.Select(p => p.activeSelf));
        Assert.Equal(("Upper1", "Lower1", "300", "450"), (screen.upperImage.sprite.name, screen.lowerImage.sprite.name, screen.unlcokScore.text, screen.txtScore.text));
    }

    [Fact]
    public void WindowCollectsTheLockedCharactersAndSelectLoadsTheChosenOne()
    {
        // Opening the window twice must not add buttons twice: only the locked Boris and Chris are
        // listed.
        Assert.True(GamePlayScene.Click("Players") && GamePlayScene.Click("Players"));
        Assert.Equal(new[] { "Boris", "Chris" }, screen.buttons.Select(b => b.name));
        Assert.True(screen.btnRandomUnlock.activeSelf);
        // Saving 1 under a character name marks it unlocked; with none locked the random unlock
        // button is hidden.
        SaveGame.Save("Boris", 1);
        SaveGame.Save("Chris", 1);
        var reloaded = Reload();
        GamePlayScene.Click("Players");
        Assert.False(reloaded.btnRandomUnlock.activeSelf);
        // Choosing Chris stores character 2 and shows the third model after a frame.
        Assert.True(GamePlayScene.Click("Chris"));
        Engine.Run(0);
        Assert.Equal(2, Preferences.Instance.PlayerNo);
        Assert.Equal(new[] { false, false, true }, Object.FindObjectOfType<PlayersManagment>().players.Select(p => p.activeSelf));
    }

    [Fact]
    public void RouletteTicksFiveTimesThenUnlocksOneLockedCharacterForThePrice()
    {
        Preferences.Instance.Score = 300;
        GamePlayScene.Click("Players");
        GamePlayScene.Click("RandomUnlock");
        // At 0.45 s the roulette still runs: a second click is refused, one button is highlighted
        // green and the score is not yet charged.
        Engine.Run(0.45f);
        Assert.False(GamePlayScene.Click("RandomUnlock"));
        Assert.Single(screen.buttons, b => b.transform.GetChild(0).GetComponent<Image>().color.Equals(Color.green));
        Assert.Equal(300, Preferences.Instance.Score);
        Engine.Run(0.1f);
        // By 0.55 s one of the two locked characters is unlocked and saved as 1; the score drops
        // 300 to 0 and the price rises to 600.
        var unlocked = Assert.Single(screen.playersButtons.Skip(1), b => b.interactable);
        Assert.Equal(1, SaveGame.Load(unlocked.name, 0));
        Assert.Equal((0, 600, "600"), (Preferences.Instance.Score, Preferences.Instance.PlayerUnlockScore, screen.unlcokScore.text));
    }

    [Fact]
    public void TwoUnlocksRaiseThePriceTwiceAndHideTheUnlockButton()
    {
        Preferences.Instance.Score = 900;
        GamePlayScene.Click("Players");
        GamePlayScene.Click("RandomUnlock");
        Engine.Run(0.6f);
        GamePlayScene.Click("RandomUnlock");
        Engine.Run(0.6f);
        // Score 900 pays 300 then 600, ending at 0 with the price raised to 900 and nothing left
        // to unlock.
        Assert.Equal((0, 900), (Preferences.Instance.Score, Preferences.Instance.PlayerUnlockScore));
        Assert.All(screen.playersButtons, b => Assert.True(b.interactable));
        Assert.False(screen.btnRandomUnlock.activeSelf);
    }

    [Fact]
    public void LockedCharactersStayLockedWithTooFewPoints()
    {
        Preferences.Instance.Score = 299;
        GamePlayScene.Click("Players");
        GamePlayScene.Click("RandomUnlock");
        Engine.Run(1f);
        // With 299 under the 300 price nothing is charged or unlocked, Boris cannot be clicked and
        // character 0 stays selected.
        Assert.Equal((299, 300), (Preferences.Instance.Score, Preferences.Instance.PlayerUnlockScore));
        Assert.False(GamePlayScene.Click("Boris"));
        Assert.Equal(0, Preferences.Instance.PlayerNo);
    }
}
