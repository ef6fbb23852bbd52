// The engine's part: builds the game's scene from the project's classes, wired as a saved scene
// holds them (serialized fields set before Awake), runs its frames on input lines and reports
// what each job shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the objects that Populate builds, so that Status and the host can read them after Build.
/// The roots list keeps every parentless object, all created inactive until Build switches them on.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Seconds per frame, so 50 frames make one second of game time. With the dayLengthSeconds of
    /// 48 set in Populate, one frame moves the clock 24 × 0.02 / 48 = 0.01 hours.
    /// </summary>
    public const float TimeStep = 0.02f;

    public GameObject player, cameraObject, corn, tree, fenceMesh, fencePlaceholder, portal, lantern;
    public DestructableBundle fence;
    public Slider progressBar;
    public Image fadeLayer;
    public TextMeshProUGUI foodLabel, woodLabel;
    public LightingPreset preset;
    public Animator bodyAnimator, axeAnimator;
    /// <summary>
    /// Filled by Make with each object that has no parent. Build activates them only after Populate
    /// has set every field.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    #region Building
    /// <summary>
    /// A new scene, as entering play mode gives: the engine and the game's statics start empty.
    /// Around the player, 2.5 m away, every 72 degrees of yaw: corn, tree, fence, portal, lantern.
    /// </summary>
    public static GameScene Build(int seed = 1)
    {
        // Clears the objects, clock and input of any scene built earlier in the same process, so
        // that nothing from it gets Start, Update or coroutine steps.
        Engine.Reset();
        // Seeds the engine's random numbers, so the same seed and the same input lines give the
        // same run.
        UnityEngine.Random.InitState(seed);
        // Each manager's Awake claims Instance only while it is null. Without these resets, a
        // second Build would keep the first scene's managers as Instance, and the first scene's
        // OnDay and OnNight handlers would still fire.
        AudioManager.Instance = null;
        UIManager.Instance = null;
        GameManager.Instance = null;
        InputManager.Instance = null;
        EventManager.Instance = null;
        ResourceManager.Instance = null;
        TimeOfDayManager.Instance = null;
        TimeOfDayManager.OnDay = null;
        TimeOfDayManager.OnNight = null;
        var s = new GameScene();
        s.Populate();
        // Activating a root awakes it and its active children, in the order the roots were made.
        // Managers comes before Player and the targets, so the managers' Instance fields are set
        // when those later Awakes run.
        foreach (GameObject root in s.roots)
            root.SetActive(true);
        return s;
    }

    void Populate()
    {
        GameObject canvas = Make("Canvas");
        GameObject bar = Make("Progress Bar", canvas.transform);
        // The bar starts hidden. Status reports it through activeInHierarchy as shown.
        bar.SetActive(false);
        progressBar = bar.AddComponent<Slider>();
        // The fade layer sits on the canvas itself and starts fully transparent (alpha 0). Status
        // prints that alpha as fade.
        fadeLayer = Add<Image>(canvas, "color", new Color(0, 0, 0, 0));
        foodLabel = Add<TextMeshProUGUI>(Make("Food", canvas.transform), "text", "0");
        woodLabel = Add<TextMeshProUGUI>(Make("Wood", canvas.transform), "text", "0");
        // The clock label is kept only by UIManager, not by a field of this class.
        TextMeshProUGUI clock = Add<TextMeshProUGUI>(Make("Time", canvas.transform));
        Light sun = Make("Sun").AddComponent<Light>();
        preset = new LightingPreset
        {
            AmbientColor = Gradient(new Color(0.05f, 0.05f, 0.2f), new Color(0.8f, 0.8f, 0.7f)),
            DirectionalColor = Gradient(new Color(0.1f, 0.1f, 0.3f), new Color(1f, 0.95f, 0.8f)),
            FogColor = Gradient(new Color(0f, 0f, 0.1f), new Color(0.7f, 0.8f, 0.9f)),
        };

        GameObject managers = Make("Managers");
        // Fields are set by their declared names through reflection. A name that the class does
        // not declare throws MissingFieldException and stops the build.
        Add<AudioManager>(managers, "soundSourcesQuantity", 4, "musicGroup", new AudioMixerGroup { name = "Music" },
            "ambienceGroup", new AudioMixerGroup { name = "Ambience" }, "soundGroup", new AudioMixerGroup { name = "Sound" });
        Add<UIManager>(managers, "progressBar", progressBar, "foodQuantity", foodLabel, "woodQuantity", woodLabel,
            "FadeLayer", fadeLayer, "time", clock);
        Add<GameManager>(managers);
        Add<InputManager>(managers);
        Add<EventManager>(managers);
        Add<ResourceManager>(managers);
        // The clock starts at hour 9, and night runs from 20 to 6. From hour 9, night arrives
        // after 11 hours × 48 / 24 = 22 seconds, that is 1100 frames.
        Add<TimeOfDayManager>(managers, "currentHour", 9f, "dayLengthSeconds", 48f, "nightStartHour", 20f,
            "nightEndHour", 6f, "preset", preset, "directionalLight", sun);
        Add<MusicPlayer>(managers, "playOnWake", true, "intro", new AudioClip("Intro", 3), "loop", new AudioClip("Theme", 8), "crossfadeTime", 1f);
        Add<AmbiencePlayer>(managers, "playOnWake", true, "ambience", new AudioClip("Wind", 5), "crossFadeTime", 1f);
        Add<NightEvents>(managers, "spookEvents", new List<NightEvents.NightEvent>
        {
            new NightEvents.NightEvent { clip = new AudioClip("Whisper", 2), eventName = "PlaySonido" },
            new NightEvents.NightEvent { clip = new AudioClip("Growl", 2), eventName = "AtaqueEnemigo" },
            new NightEvents.NightEvent { clip = new AudioClip("Owl", 2), eventName = "OtraCosa" },
        }, "waitTimeLowPassive", 2f, "waitTimeHighPassive", 4f);

        player = Make("Player");
        player.AddComponent<CharacterController>();
        bodyAnimator = player.AddComponent<Animator>();
        // The camera sits 1.6 m above the player's origin. The axe hangs from the camera, so it
        // turns with both the body's yaw and the camera's pitch.
        cameraObject = Make("Camera", player.transform, new Vector3(0, 1.6f, 0));
        axeAnimator = Make("Axe", cameraObject.transform).AddComponent<Animator>();
        Add<PlayerMovement>(player, "soundPlayer", Sounds(player, new AudioClip("Footsteps", 1)), "anim", bodyAnimator, "haxAnim", axeAnimator);
        Add<MouseLook>(cameraObject, "playerBody", player.transform);
        Add<PlayerPointer>(cameraObject, "maxDistance", 3f);

        // The five targets are spaced in steps of 72 degrees around the player, starting straight
        // ahead at yaw 0.
        corn = Target("Corn", 0, null);
        PushButton(corn, ResourceManager.ResourceType.FOOD, WorkTime.DAY, 3, "Rustle", "Pick");
        tree = Target("Tree", 72, null);
        PushButton(tree, ResourceManager.ResourceType.WOOD, WorkTime.BOTH, 5, "Chop", "Timber");
        GameObject fenceRoot = Make("Fence");
        fence = fenceRoot.AddComponent<DestructableBundle>();
        // The standing fence starts inactive. Its placeholder is the target the player builds it
        // from, and Status reports the mesh's activeSelf as standing or broken.
        fenceMesh = Make("Fence Mesh", fenceRoot.transform, Around(144));
        fenceMesh.SetActive(false);
        fencePlaceholder = Target("Fence Placeholder", 144, fenceRoot.transform);
        // A BUILD button takes the bundle directly; the resource amount of 0 is passed as for the
        // others.
        PushButton(fencePlaceholder, ResourceManager.ResourceType.WOOD, WorkTime.BOTH, 0, "Hammer", "Built",
            InteractablePushButton.InteractableType.BUILD).destructableBundle = fence;
        // The bundle's list is set only after the mesh and placeholder exist, because each entry
        // holds both objects.
        Set(fence, "destructables", Destructables(fenceMesh, fencePlaceholder));
        portal = Target("Portal", 216, null);
        Add<InteractableScenePortal>(portal, "scene", 1, "player", Sounds(portal, new AudioClip("Portal Enter", 1)));
        lantern = Target("Lantern", 288, null);
        // The Animator is added after InteractableAnimation and assigned to it. The lantern is
        // still inactive here, so no Awake has run yet.
        Add<InteractableAnimation>(lantern, "workTime", WorkTime.NIGHT).anim = lantern.AddComponent<Animator>();
    }

    /// <summary>
    /// An InteractablePushButton filling at 0.5 a second, raising aggressiveness at a chance of 0.5.
    /// </summary>
    static InteractablePushButton PushButton(GameObject g, ResourceManager.ResourceType resource, WorkTime workTime, int amount,
        string actionSound, string endSound, InteractablePushButton.InteractableType type = InteractablePushButton.InteractableType.RESOURCE)
    {
        // Names are matched exactly, so they keep the spelling that InteractablePushButton
        // declares.
        return Add<InteractablePushButton>(g, "type", type, "resourceType", resource, "workTime", workTime, "interactionRate", 0.5f,
            "resourceAmmount", amount, "increaseAggresivenessChance", 0.5f,
            "actionSound", new AudioClip(actionSound, 1), "actionEndSound", new AudioClip(endSound, 1));
    }

    /// <summary>
    /// Created inactive when it is a root, so that its fields are set before Awake.
    /// </summary>
    GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var g = new GameObject(name);
        // Only roots are switched off. Children stay active themselves but count as inactive
        // through their root's activeInHierarchy, so they too wait for Build.
        if (parent == null)
        {
            g.SetActive(false);
            roots.Add(g);
        }
        g.transform.SetParent(parent);
        // For a child, this position is relative to its parent; Fence Mesh is placed this way
        // under Fence.
        g.transform.localPosition = position;
        return g;
    }

    static Vector3 Around(float yaw)
    {
        // Degrees to radians. Yaw 0 gives (0, 1.4, 2.5), directly along +z. Yaw 72 gives about
        // (2.38, 1.4, 0.77).
        float r = yaw * MathF.PI / 180f;
        return new Vector3(2.5f * MathF.Sin(r), 1.4f, 2.5f * MathF.Cos(r));
    }

    /// <summary>
    /// Something the pointer can hit, with an Outline, saved unlit, that the Interactable finds itself.
    /// </summary>
    GameObject Target(string name, float yaw, Transform parent)
    {
        GameObject g = Make(name, parent, Around(yaw));
        Add<SphereCollider>(g, "radius", 0.8f);
        Add<Outline>(g, "OutlineWidth", 16f, "enabled", false);
        return g;
    }

    static SoundPlayer Sounds(GameObject g, AudioClip clip)
    {
        SoundPlayer player = g.AddComponent<SoundPlayer>();
        player.clips.Add(new SoundPlayer.SoundClip { clip = clip });
        return player;
    }

    /// <summary>
    /// Night colour at 0 and 1, day colour at 0.5. TimeOfDayManager evaluates the gradient at hour
    /// / 24. At hour 9 (0.375), the ambient colour is 0.75 of the way from night to day: r = 0.05 +
    /// 0.75 × 0.75 = 0.6125 and b = 0.2 + 0.75 × 0.5 = 0.575.
    /// </summary>
    static Gradient Gradient(Color night, Color day)
    {
        return new Gradient
        {
            colorKeys = new[] { new GradientColorKey(night, 0), new GradientColorKey(day, 0.5f), new GradientColorKey(night, 1) }
        };
    }

    /// <summary>
    /// The bundle's list of its private Destructable entries, one standing mesh and its placeholder, broken.
    /// </summary>
    static IList Destructables(GameObject mesh, GameObject placeholder)
    {
        // The nested type is private, so it is looked up by name. The list is built as a List of
        // that exact type, because SetValue throws ArgumentException for a list of any other
        // element type.
        Type entryType = typeof(DestructableBundle).GetNestedType("Destructable", BindingFlags.NonPublic);
        object entry = Activator.CreateInstance(entryType);
        Set(entry, "mesh", mesh);
        Set(entry, "invisibleMesh", placeholder);
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
        list.Add(entry);
        return list;
    }

    /// <summary>
    /// Fields come as name, value pairs. An odd count throws IndexOutOfRangeException on the last
    /// name. Values are set after AddComponent, so g must still be inactive; an active g would run
    /// Awake before its fields are set.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        T component = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    /// <summary>
    /// A serialized field by name, public or private, declared on the class or a base class.
    /// </summary>
    static FieldInfo Field(object target, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // DeclaredOnly with a walk up the base types is needed to reach private fields declared on
        // a base class. GetField on the derived type alone does not return those.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, flags);
            if (field != null) return field;
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>
    /// A value of the wrong type makes SetValue throw ArgumentException.
    /// </summary>
    static void Set(object target, string name, object value) => Field(target, name).SetValue(target, value);

    /// <summary>
    /// Lets Status read private fields such as currentHour and AudioManager's sources.
    /// </summary>
    public static object Get(object target, string name) => Field(target, name).GetValue(target);
    #endregion

    #region Running
    /// <summary>
    /// Runs a line "N [name=value | name] ...": N frames with those axes set and those buttons
    /// (Jump, Fire1, Mouse0) held. Blank lines and lines starting with # run nothing: false.
    /// </summary>
    public bool Run(string line)
    {
        // The first word is the frame count; the rest of the line, if any, holds the inputs.
        string[] words = line.Trim().Split(' ', 2);
        if (words[0].Length == 0 || words[0].StartsWith("#")) return false;
        // A count that is not an integer throws FormatException here, before the inputs are
        // touched.
        int frames = int.Parse(words[0], CultureInfo.InvariantCulture);
        // Inputs are replaced on every line. Anything not named is released or zero, and whatever
        // is named stays held for all N frames. A bad value further on throws after this clearing,
        // and then no frames run.
        Input.axes.Clear();
        Input.buttons.Clear();
        // A name is a word, or a word and a capital letter before "=", as in "Mouse X=1".
        foreach (Match m in Regex.Matches(words.Length > 1 ? words[1] : "", @"(\w+(?: [A-Z](?==))?)(?:=(\S+))?"))
        {
            // Group 1 is the name, group 2 the value. "3 Horizontal=1 Mouse X=0.5 Fire1" sets
            // Horizontal to 1 and "Mouse X" to 0.5, holds Fire1, and runs 3 frames. A name
            // repeated with values keeps the last one.
            if (m.Groups[2].Success)
                Input.axes[m.Groups[1].Value] = float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            else
                Input.buttons.Add(m.Value);
        }
        // A count of 0 or less runs no frame but still returns true, so the host prints a status
        // line.
        for (int i = 0; i < frames; i++)
            Engine.Frame(TimeStep);
        return true;
    }

    /// <summary>
    /// Only components on active objects are listed, in the engine's object order, as in
    /// "[Corn,Tree]". An empty result gives "[]".
    /// </summary>
    static string Names<T>(Func<T, bool> which, Func<T, string> name) where T : Component =>
        "[" + string.Join(",", UnityEngine.Object.FindObjectsOfType<T>().Where(which).Select(name)) + "]";

    public static string Playing() => Names<AudioSource>(s => s.isPlaying, s => s.clip.name);

    /// <summary>
    /// One line with each job's result; the axe's triggers are read and cleared, as an animation would take them.
    /// </summary>
    public string Status()
    {
        TimeOfDayManager day = TimeOfDayManager.Instance;
        // Yaw is atan2(x, z) of the body's forward, so (0, 0, 1) gives 0 and (1, 0, 0) gives 90.
        // Pitch is minus the asin of the camera's forward y, so looking up with y = 0.5 gives −30.
        // The clamp keeps rounding past ±1 from producing NaN.
        Vector3 look = cameraObject.transform.forward, facing = player.transform.forward;
        // musicSource and ambience are AudioManager's own fields, read by name. A missing clip
        // prints as empty.
        var music = (AudioSource)Get(AudioManager.Instance, "musicSource");
        var ambience = (AudioSource)Get(AudioManager.Instance, "ambience");
        string axe = string.Join(",", axeAnimator.triggers);
        axeAnimator.triggers.Clear();
        // InvariantCulture keeps the decimal point a period in the numbers formatted here. A Speed
        // never set on the animator prints as 0.
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} hour={1:F2} {2} | pos={3} yaw={4:F0} pitch={5:F0} grounded={6} | speed={7:F2} axe=[{8}] | hover={9} lit={10} | " +
            "bar={11:F2} shown={12} | food={13} wood={14} | aggressiveness food={15} wood={16} | fade={17:F2} scene={18} | " +
            "music={19} {20:F2} ambience={21} {22:F2} | playing={23} | fence={24} | ambient={25}",
            Time.time, Get(day, "currentHour"), day.timeOfDay, player.transform.position,
            MathF.Atan2(facing.x, facing.z) * 180 / MathF.PI, 0 - MathF.Asin(Math.Clamp(look.y, -1, 1)) * 180 / MathF.PI,
            player.GetComponent<CharacterController>().isGrounded, bodyAnimator.floats.GetValueOrDefault("Speed"), axe,
            Names<Interactable>(i => i.hovering, i => i.name), Names<Outline>(o => o.enabled, o => o.name),
            progressBar.value, progressBar.gameObject.activeInHierarchy, foodLabel.text, woodLabel.text,
            EventManager.Instance.foodAgressiveness, EventManager.Instance.woodAgressiveness, fadeLayer.color.a,
            SceneManager.GetActiveScene().buildIndex, music.clip?.name, music.volume, ambience.clip?.name, ambience.volume,
            Playing(), fenceMesh.activeSelf ? "standing" : "broken", RenderSettings.ambientLight);
    }
    #endregion
}
