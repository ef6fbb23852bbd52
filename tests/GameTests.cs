using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job through the example's scene: input lines in, frames run, the game's state read.
/// Facing: corn 0 degrees, tree 72, fence 144, portal 216, lantern 288; 36 frames of Mouse X=1 turn 72.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test starts from a freshly built
    /// scene.
    /// </summary>
    readonly GameScene scene = GameScene.Build();

    /// <summary>
    /// Reads an AudioManager field by its name; the cast throws if that field holds anything but an
    /// AudioSource.
    /// </summary>
    static AudioSource Source(string field) => (AudioSource)GameScene.Get(AudioManager.Instance, field);

    /// <summary>
    /// Both the flag and the lit outline must agree, so the check fails if either one lags behind
    /// the other.
    /// </summary>
    static bool Hovered(GameObject g) => g.GetComponent<Interactable>().hovering && g.GetComponent<Outline>().enabled;

    [Fact]
    public void SoundsTakeTheFirstIdleSourceAtTheirVolumeAndNoneWhenAllAreBusy()
    {
        SoundPlayer sounds = scene.portal.GetComponent<SoundPlayer>();
        sounds.clips[0].volume = 0.3f;
        sounds.PlaySound(0);
        Assert.Equal("[Portal Enter]", GameScene.Playing());
        // Single fails unless exactly one source plays, so it also shows that nothing else sounds
        // before any frame has run.
        Assert.Equal(0.3f, UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying).volume);
        // With Portal Enter still holding one source, three more plays each find an idle source
        // and the fourth finds none.
        for (int i = 0; i < 3; i++)
            Assert.NotNull(AudioManager.Instance.PlaySound(new AudioClip("Beep", 1), 1));
        Assert.Null(AudioManager.Instance.PlaySound(new AudioClip("Beep", 1), 1));
    }

    [Fact]
    public void MusicFadesTheIntroInOverTheOldSourceThenLoopsTheTheme()
    {
        scene.Run("60");
        Assert.Equal(("Intro", 1f), (Source("musicSource").clip.name, Source("musicSource").volume));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Music Source");
        scene.Run("150");
        Assert.Equal(("Theme", true, true), (Source("musicSource").clip.name, Source("musicSource").loop, Source("musicSource").isPlaying));

        // The second request lands 20 frames into this fade, and the checks show that interrupted
        // fades leave only one Music Source behind.
        AudioManager.Instance.PlayMusicLooped(new AudioClip("Intro 2", 2.01f), new AudioClip("Theme 2", 8), 1);
        scene.Run("20");
        AudioManager.Instance.PlayMusicLooped(new AudioClip("Intro 3", 2.01f), new AudioClip("Theme 3", 8), 1);
        scene.Run("200");
        Assert.Equal(("Theme 3", 1f), (Source("musicSource").clip.name, Source("musicSource").volume));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Music Source");
    }

    [Fact]
    public void AmbienceCrossfadesInLooped()
    {
        scene.Run("60");
        AudioSource ambience = Source("ambience");
        Assert.Equal(("Wind", 1f, true, true), (ambience.clip.name, ambience.volume, ambience.loop, ambience.isPlaying));

        AudioManager.Instance.PlayAmbienceLooped(new AudioClip("Rain", 5), 1);
        scene.Run("20");
        // Like the music test, this interrupts a crossfade midway; the last clip asked for wins at
        // full volume.
        AudioManager.Instance.PlayAmbienceLooped(new AudioClip("Crickets", 5), 1);
        scene.Run("100");
        Assert.Equal(("Crickets", 1f), (Source("ambience").clip.name, Source("ambience").volume));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Ambience Source");
    }

    [Fact]
    public void WalkingFollowsTheFacingWithStepsAndJumpsOnlyFromTheGround()
    {
        // At 2 degrees per frame, 45 frames turn 90 degrees to face +x, so the walk then shows up
        // as x = 2 with z unchanged.
        scene.Run("45 Mouse X=1");
        scene.Run("50 Vertical=1 Fire1");
        Assert.Equal(2f, scene.player.transform.position.x, 2);
        Assert.Equal(0f, scene.player.transform.position.z, 2);
        Assert.Equal(1f, scene.bodyAnimator.floats["Speed"]);
        Assert.Contains("HaxCortar", scene.axeAnimator.triggers);
        Assert.Contains("Footsteps", GameScene.Playing());
        scene.Run("1");
        Assert.DoesNotContain("Footsteps", GameScene.Playing());
        // Jump, a frame in the air, then Jump again: the vertical speed of 4 to 5 shows that only
        // the first jump, taken from the ground, added any lift.
        scene.Run("1 Jump");
        scene.Run("1");
        scene.Run("1 Jump");
        Assert.True(scene.player.transform.position.y > 0);
        var velocity = (Vector3)GameScene.Get(scene.player.GetComponent<PlayerMovement>(), "playerVelocity");
        Assert.InRange(velocity.y, 4, 5);
    }

    [Fact]
    public void MouseTurnsTheBodyAndPitchesTheCameraWithin90Degrees()
    {
        scene.Run("45 Mouse X=1");
        Assert.Equal(1f, scene.player.transform.forward.x, 3);
        // 100 frames would pitch past straight up; forward.y of 1 shows the pitch is held at 90
        // degrees.
        scene.Run("100 Mouse Y=1");
        Assert.Equal(1f, scene.cameraObject.transform.forward.y, 3);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void InputManagerReadsTheAxesAndTheLeftButton()
    {
        InputManager input = InputManager.Instance;
        int pressed = 0, pressing = 0, released = 0;
        input.OnMousePressed += () => pressed++;
        input.OnMousePressing += () => pressing++;
        input.OnMouseReleased += () => released++;
        // Over three held frames, Pressed fires once and Pressing fires every frame; the raw axis
        // is the sign of 0.5, which is 1.
        scene.Run("3 Mouse0 Horizontal=0.5");
        Assert.Equal((1, 3, 0, true), (pressed, pressing, released, input.MouseButtonPressed));
        Assert.Equal((0.5f, 1f), (input.moveInput.x, input.moveInputRaw.x));
        // A frame with the button up fires Released once and clears the pressed flag.
        scene.Run("1");
        Assert.Equal((1, false), (released, input.MouseButtonPressed));
    }

    [Fact]
    public void PointerHoversWhatItHitsAtItsWorkTimeAndReleasesOnAMiss()
    {
        // Turning -72 degrees faces the lantern at 288; outside its work time it neither hovers
        // nor takes SetInteract(true).
        scene.Run("36 Mouse X=-1");
        Interactable lantern = scene.lantern.GetComponent<Interactable>();
        lantern.SetInteract(true);
        Assert.False(Hovered(scene.lantern) || lantern.interacting);
        scene.Run("36 Mouse X=1");
        Assert.True(Hovered(scene.corn));
        scene.Run("36 Mouse X=1");
        Assert.False(Hovered(scene.corn));
        Assert.True(Hovered(scene.tree));
        // Pitching up sends the ray past the tree, and the miss releases the hover.
        scene.Run("50 Mouse Y=1");
        Assert.False(Hovered(scene.tree));
    }

    [Fact]
    public void HoldingOnResourcesGathersThemIntoTheLabelAndRaisesAggressivenessByChance()
    {
        // A chance of 1 makes the aggressiveness rise certain, so the count below is exact.
        scene.corn.GetComponent<InteractablePushButton>().increaseAggresivenessChance = 1;
        scene.Run("1");
        scene.Run("1 Mouse0");
        Assert.Contains("Rustle", GameScene.Playing());
        scene.Run("50 Mouse0");
        // The press frame plus 50 held frames are 51 frames, and 51 × 0.01 gives 0.51.
        Assert.Equal(0.51f, scene.progressBar.value, 3);
        scene.Run("60 Mouse0");
        Assert.Equal(("3", 1), (scene.foodLabel.text, EventManager.Instance.foodAgressiveness));
        Assert.Equal("[Pick,Intro,Wind]", GameScene.Playing());
        // The corn counts as false once it is destroyed, and the bar hides when the gathering
        // ends.
        Assert.False(scene.corn || scene.progressBar.gameObject.activeSelf);

        var tree = scene.tree.GetComponent<InteractablePushButton>();
        // The tree is switched to food with no chance of rising, so the label goes from 3 to 8
        // while the aggressiveness stays at 1.
        tree.resourceType = ResourceManager.ResourceType.FOOD;
        tree.increaseAggresivenessChance = 0;
        scene.Run("36 Mouse X=1");
        scene.Run("110 Mouse0");
        Assert.Equal(("8", 1), (scene.foodLabel.text, EventManager.Instance.foodAgressiveness));
    }

    [Fact]
    public void ReleasingStopsTheActionSoundAndLookingAwayHidesTheBar()
    {
        scene.Run("1");
        scene.Run("20 Mouse0");
        Assert.Contains("Rustle", GameScene.Playing());
        scene.Run("1");
        Assert.DoesNotContain("Rustle", GameScene.Playing());
        Assert.True(scene.progressBar.gameObject.activeSelf);
        // Releasing stopped the sound but left the bar up; looking away hides it and resets it to
        // 0.
        scene.Run("36 Mouse X=1");
        Assert.False(scene.progressBar.gameObject.activeSelf);
        Assert.Equal(0, scene.progressBar.value);
    }

    [Fact]
    public void FillingTheBarOnThePlaceholderBuildsTheFence()
    {
        // 72 frames turn 144 degrees to the fence placeholder; 110 held frames fill the bar.
        scene.Run("72 Mouse X=1");
        scene.Run("110 Mouse0");
        Assert.True(scene.fenceMesh.activeSelf);
        Assert.False(scene.fencePlaceholder.activeSelf);
    }

    [Fact]
    public void AnAggressiveNightEventBreaksAStandingFence()
    {
        // Restoring first makes the fence stand, so the event has something to break.
        scene.fence.RestoreDestructable(scene.fencePlaceholder);
        new NightEvents.NightAgressiveEvent { destructables = scene.fence }.DestroyOne();
        Assert.False(scene.fenceMesh.activeSelf);
        Assert.True(scene.fencePlaceholder.activeSelf);
    }

    [Fact]
    public void ClickingThePortalPlaysItsEnterSoundFadesLoadsItsSceneAndFadesBack()
    {
        int changes = 0;
        GameManager.Instance.OnChangeScene += () => changes++;
        // Facing 0 points at the corn, so clicking there loads no scene.
        scene.Run("1 Mouse0");
        scene.Run("100");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Inserting Hum at index 0 moves Portal Enter to index 1, and soundEnter = 1 checks that
        // the index is followed.
        scene.portal.GetComponent<SoundPlayer>().clips.Insert(0, new SoundPlayer.SoundClip { clip = new AudioClip("Hum", 1) });
        scene.portal.GetComponent<InteractableScenePortal>().soundEnter = 1;
        scene.Run("108 Mouse X=1");
        scene.Run("1 Mouse0");
        Assert.Contains("Portal Enter", GameScene.Playing());
        Assert.DoesNotContain("Hum", GameScene.Playing());
        // After 40 frames the scene has loaded and the change event fired once, while the fade is
        // still partly opaque; 40 more frames clear it.
        scene.Run("40");
        Assert.Equal((1, 1), (SceneManager.GetActiveScene().buildIndex, changes));
        Assert.True(scene.fadeLayer.color.a > 0);
        scene.Run("40");
        Assert.Equal(0, scene.fadeLayer.color.a);
    }

    [Fact]
    public void TheClockCrossesIntoNightAndBackFiringEachActionOnceAndLightsByTheHour()
    {
        int nights = 0, days = 0;
        TimeOfDayManager.OnNight += () => nights++;
        TimeOfDayManager.OnDay += () => days++;
        // 1150 frames reach night and 1000 more return to day, each crossing counted once.
        scene.Run("1150");
        Assert.Equal((WorkTime.NIGHT, 1, 0), (TimeOfDayManager.Instance.timeOfDay, nights, days));
        scene.Run("1000");
        Assert.Equal((WorkTime.DAY, 1, 1), (TimeOfDayManager.Instance.timeOfDay, nights, days));
        var hour = (float)GameScene.Get(TimeOfDayManager.Instance, "currentHour");
        // The 0 to 24 hour maps onto the gradient's 0 to 1 range.
        Assert.Equal(scene.preset.AmbientColor.Evaluate(hour / 24), RenderSettings.ambientLight);
    }

    [Fact]
    public void NightEventsPlayTheirClipsAndRunTheirHandlersAtNightOnly()
    {
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        // Captures console output so the night-event messages can be matched and counted.
        Console.SetOut(log);
        scene.Run("1150");
        Assert.Contains("Starting Night events", log.ToString());
        scene.Run("250");
        Assert.Matches("Play sonido|Ataque Enemigo|Otra Cosa", log.ToString());
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip?.name is "Whisper" or "Growl" or "Owl");
        scene.Run("800");
        int events = Regex.Matches(log.ToString(), "Play sonido|Ataque Enemigo|Otra Cosa").Count;
        // 500 daytime frames add no event lines, so the handlers run only at night.
        scene.Run("500");
        Assert.Equal(events, Regex.Matches(log.ToString(), "Play sonido|Ataque Enemigo|Otra Cosa").Count);

        var gone = new GameObject("Night Events Of A Closed Scene");
        gone.AddComponent<NightEvents>();
        scene.Run("1");
        UnityEngine.Object.Destroy(gone);
        scene.Run("1200");
        // The message is counted over the whole log, and the test expects exactly two occurrences
        // after this component was destroyed.
        Assert.Equal(2, Regex.Matches(log.ToString(), "HAcer cosas locas").Count);
        Console.SetOut(stdout);
    }
}
