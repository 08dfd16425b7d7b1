/*
 * Builds the GamePlay scene from code and drives it from outside with the taps, trigger and
 * collision messages and clicks that the engine does not make itself. Start registers Build as the
 * scene's builder, so each LoadScene("GamePlay"), the one in GameManager.GameOver included,
 * rebuilds the same objects; it then runs one frame so their Awake and Start calls happen. Build
 * wires the manager object, the player, the goal with its tagged trigger children and the
 * character screen, and reuses one puck prefab kept out of the scene across loads. Tap, Enter,
 * HitWall and Click reach objects through the live scene, and Status reads Preferences and the
 * player into one line.
 */
using System.Collections.Generic;
using System.Linq;
using BayatGames.SaveGameFree.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds the GamePlay scene in code, as Unity would load it from the scene file,
/// and hands in the player's taps and clicks and the physics' trigger and collision messages.
/// The example and the tests both run the game through it.
/// </summary>
public static class GamePlayScene
{
    /// <summary>
    /// One button, model and saved unlock per name; a button's index here is the number it hands to
    /// SelectPlayer.
    /// </summary>
    static readonly string[] Characters = { "Alex", "Boris", "Chris" };
    /// <summary>
    /// Sets how many goal effects the puck gets and how many upper and lower sprites the screen
    /// gets.
    /// </summary>
    const int Zones = 2;
    /// <summary>
    /// Cached across scene loads: ToAsset took it out of the scene list, so LoadScene's Destroy
    /// pass never reaches it.
    /// </summary>
    static GameObject puckPrefab;

    /// <summary>Registers the builder and loads the scene; its objects start on the first frame.</summary>
    public static void Start()
    {
        // Set before loading because LoadScene looks the builder up by name; later loads reuse the
        // same entry.
        SceneManager.builders["GamePlay"] = Build;
        SceneManager.LoadScene("GamePlay");
        // Run(0) runs exactly one frame: end is the time minus half a frame, so the loop stops
        // after its first pass.
        Engine.Run(0);
    }

    /// <summary>
    /// Parenting goes through the Transform setter, which keeps the world position, so a new child
    /// stays at the world origin unless placed afterwards, as PuckPosition is.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Placeholder sprites with no image, named by index, for example Upper0 and Upper1.
    /// </summary>
    static Sprite[] BlankSprites(string name) => Enumerable.Range(0, Zones).Select(i => new Sprite { name = name + i }).ToArray();

    /// <summary>The puck prefab, an asset built once: the flying and held looks, four power particles, a goal effect a zone.</summary>
    static GameObject PuckPrefab()
    {
        // Uses Object's bool test, so the cache counts only while the prefab is not destroyed.
        if (puckPrefab) return puckPrefab;
        var go = Make("Puck", null, "Puck");
        var puck = go.AddComponent<PuckObject>();
        go.AddComponent<Rigidbody>();
        Make("Flying", go.transform, active: false);
        Make("Held", go.transform);
        // The four power particles start inactive; the goal effects stay active and each carries a
        // ParticleSystem.
        puck.powerParticles = Enumerable.Range(0, 4).Select(i => Make("Power" + i, go.transform, active: false)).ToArray();
        puck.goalEffects = Enumerable.Range(0, Zones).Select(i => Make("GoalEffect" + i, go.transform).AddComponent<ParticleSystem>()).ToArray();
        puck.destroyBody = Engine.ToAsset(Make("KeeperBroken"));
        // ToAsset also drops every child from the scene list, so Find and FindObjectsOfType never
        // see the prefab's own parts.
        return puckPrefab = Engine.ToAsset(go);
    }

    static void Build()
    {
        var gm = Make("GM", null, "GM");
        var manager = gm.AddComponent<GameManager>();
        // Every field is set before the first frame because SoundsManager.Awake reads audioSource
        // to set its volume.
        var sounds = manager.soundManager = gm.AddComponent<SoundsManager>();
        sounds.audioSource = gm.AddComponent<AudioSource>();
        sounds.hitSound = new AudioClip { name = "hit" };
        sounds.destroySound = new AudioClip { name = "destroy" };
        sounds.failSound = new AudioClip { name = "fail" };
        sounds.goalSound = new AudioClip { name = "goal" };
        sounds.perfectSound = new AudioClip { name = "perfect" };
        var taptic = manager.htpickEffect = gm.AddComponent<TapticPlugin.SampleUI>();
        gm.AddComponent<SavingStartValues>();
        var env = gm.AddComponent<EnvGenerator>();
        // Two bare objects turned 30 degrees either way about the vertical axis; only their names
        // and rotations are set.
        Make("_right").transform.rotation = Quaternion.Euler(0, 30, 0);
        Make("_left").transform.rotation = Quaternion.Euler(0, -30, 0);

        // EnvGenerator and PlayerController point at each other through these fields.
        var player = env.player = Make("Player").AddComponent<PlayerController>();
        player.GM = manager;
        player.enviGenerator = env;
        player.tapticEffect = taptic;
        player.puckObject = PuckPrefab();
        player.stick = Make("Stick", player.transform);
        player.puckPosition = Make("PuckPosition", player.transform).transform;
        // PuckPosition sits 2 units along the player's local z.
        player.puckPosition.localPosition = new Vector3(0, 0, 2);
        player.camFeverParticles = Make("FeverParticles", player.transform, active: false);
        player.txtPerfect = Make("TxtPerfect", active: false);
        player.txtPerfect.AddComponent<Text>();
        player.wrongIcon = Make("WrongIcon", active: false);
        player.txtPerfectCount = Make("TxtPerfectCount").AddComponent<Text>();
        player.txtFeverCount = Make("TxtFeverCount").AddComponent<Text>();
        // Both counters start as the text 0, which Status prints as it stands.
        player.txtPerfectCount.text = player.txtFeverCount.text = "0";

        var goal = Make("Goal").AddComponent<Goal>();
        goal.transform.position = new Vector3(0, 0, 60);
        // Order matters: GetChild below takes index 1 for GoalPoint, 2 for Perfect and 3 for the
        // keeper, which is tagged Player.
        foreach (var (name, tag) in new[] { ("GoalChanger", "GoalChanger"), ("GoalPoint", "GoalPoint"), ("Perfect", "Perfect"), ("Keeper", "Player") })
            Make(name, goal.transform, tag).AddComponent<Collider>();
        goal.transform.GetChild(1).gameObject.AddComponent<GoalPoint>();
        goal.transform.GetChild(2).gameObject.AddComponent<Perfect>();
        // Perfect.HideNow hides its first child, so the marker must be the Perfect object's child
        // 0.
        Make("PerfectMarker", goal.transform.GetChild(2));
        goal.keeper = goal.transform.GetChild(3).gameObject;
        goal.keeper.AddComponent<GoalKeeper>();
        Make("GameOver", null, "GameOver").AddComponent<Collider>();

        var screen = Make("PlayersManagment").AddComponent<PlayersManagment>();
        screen.players = Characters.Select(name => Make(name + "Model")).ToArray();
        screen.playerWindow = Make("PlayerWindow", active: false);
        // The character buttons stay active, so that their CheckUnlockPlayer refreshes on Start.
        screen.playersButtons = Characters.Select((name, i) =>
        {
            var button = Make(name).AddComponent<Button>();
            // Only Alex starts unlocked: i 0 gives checkValue 1 and the others 0, the default when
            // no unlock is saved under the button's name.
            button.gameObject.AddComponent<CheckUnlockPlayer>().checkValue = i == 0 ? 1 : 0;
            Make("Image", button.transform).AddComponent<Image>();
            // The lambda captures the Select index, so Chris's button calls SelectPlayer(2).
            button.onClick.AddListener(() => screen.SelectPlayer(i));
            return button;
        }).ToArray();
        screen.tapToGo = Make("TapToGo");
        screen.gamePlay = Make("GamePlayPanel");
        screen.buttons = new List<Button>();
        // A child of the inactive PlayerWindow, so Click finds it only after ShowPlayerWindow,
        // because GameObject.Find skips inactive objects.
        var unlock = Make("RandomUnlock", screen.playerWindow.transform).AddComponent<Button>();
        unlock.onClick.AddListener(screen.RandomUnlock);
        screen.btnRandomUnlock = unlock.gameObject;
        screen.unlcokScore = Make("UnlockPrice").AddComponent<Text>();
        screen.txtScore = Make("TxtScore").AddComponent<Text>();
        screen.upperImage = Make("UpperImage").AddComponent<Image>();
        screen.lowerImage = Make("LowerImage").AddComponent<Image>();
        screen.upperSprites = BlankSprites("Upper");
        screen.lowerSprites = BlankSprites("Lower");
        Make("Players").AddComponent<Button>().onClick.AddListener(screen.ShowPlayerWindow);
    }

    /// <summary>The screen tap.</summary>
    public static void Tap() => Object.FindObjectOfType<PlayerController>().HitPuckObject();

    /// <summary>The puck shot last: the newest one that the player no longer holds.</summary>
    public static PuckObject LaunchedPuck() =>
        Object.FindObjectsOfType<PuckObject>().LastOrDefault(p => !p.transform.parent || !p.transform.parent.GetComponent<PlayerController>());

    /// <summary>The launched puck enters the named trigger; the player passes a GoalChanger. False when the trigger or the mover is missing.</summary>
    public static bool Enter(string name)
    {
        var trigger = GameObject.Find(name)?.GetComponent<Collider>();
        // GoalChanger is the one trigger the player crosses; every other name is met by the
        // launched puck.
        var mover = name == "GoalChanger" ? Object.FindObjectOfType<PlayerController>().gameObject : LaunchedPuck()?.gameObject;
        if (trigger == null || mover == null) return false;
        // Reaches each component on the mover that has OnTriggerEnter, with this collider as the
        // argument.
        mover.SendMessage("OnTriggerEnter", trigger);
        return true;
    }

    /// <summary>The launched puck strikes the GameOver wall.</summary>
    public static bool HitWall()
    {
        // LaunchedPuck takes the last match in scene order, which is creation order in this
        // engine, so the newest shot counts.
        var puck = LaunchedPuck();
        puck?.gameObject.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("GameOver")));
        return puck != null;
    }

    /// <summary>Clicks the named button when it is active, enabled and interactable.</summary>
    public static bool Click(string name)
    {
        var button = GameObject.Find(name)?.GetComponent<Button>();
        // A button on an inactive object never gets here: Find has already returned null for it.
        if (button == null || !button.enabled || !button.interactable) return false;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// Needs an active PlayerController in the scene, as it reads the player's counters and flags.
    /// </summary>
    public static string Status()
    {
        var prefs = Preferences.Instance;
        var player = Object.FindObjectOfType<PlayerController>();
        return $"Score {prefs.Score} | Level {prefs.Level} | Goals {prefs.CurrentGoals}/{prefs.TargetGoals} | PerfectCount {prefs.PerfectCount}"
            + $" | perfects {player.txtPerfectCount.text} | fevers {player.txtFeverCount.text} | hit {(player.rightHit ? "right" : "left")}"
            + $" | fever {player.fever} | PlayerNo {prefs.PlayerNo} | unlock price {prefs.PlayerUnlockScore}";
    }
}
