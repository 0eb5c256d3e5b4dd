// The game's jobs, played through the example's scenes as a player would, then the rules they rest
// on. The engine stand-in is one static world, so these tests run one after another in one class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Quality = RythmButton.RythmQuality;

/// <summary>
/// Each test loads scenes by name, advances the engine with Engine.Frame or Engine.Run, and drives
/// input through Input and ExecuteEvents. It then checks which named objects are active, the texts
/// shown, or the objects found by type. PlayUntil with Aim stands in for a player who hits notes on
/// time. Load and StartSong put the world into a known scene before a test acts.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this registration runs before each one.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
    }

    [Fact]
    public void TitleShowsOptionsOnAKeyThenStartsTheIntroductionOrExits()
    {
        Load("Title");
        // Shown lists only the names it finds, so before any key only the prompt is listed.
        Assert.Equal("Press any key", Shown("Press any key", "Options"));

        Input.PressKey();
        // One frame lets the title react to the key before the check.
        Engine.Frame();
        Assert.Equal("Options", Shown("Press any key", "Options"));

        // Taken before the click because Find demands exactly one Animator in the world.
        var animator = Find<Animator>();
        Click("Start");
        Assert.True(animator.enabled);
        // The two runs place the Introduction load between 1.9 and 2.0 seconds after the click.
        Engine.Run(1.9f);
        Assert.Empty(Object.FindObjectsOfType<IntroductionSceneManager>());
        Engine.Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<IntroductionSceneManager>());

        Load("Title");
        // Reloading Title brings back the prompt, so a key is needed again before Exit can be
        // clicked.
        Input.PressKey();
        Engine.Frame();
        Click("Exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void IntroductionPlaysItsTimelineThenLoadsTheHub()
    {
        Load("Introduction");
        var names = new[] { "Transition", "Walking", "House 1", "House 2", "House 3", "Door" };
        var timeline = new (float time, string shown)[]
        {
            (0.9f, ""), (2, "Transition"), (4, "Transition,Walking"), (7, "Transition,House 1"),
            (11, "Transition,Walking"), (14, "Transition,House 2"), (18, "Transition,Walking"),
            (21, "Transition,House 3"), (25, "Transition,Door"),
        };
        // Times in the table are cumulative; each run covers only the gap since the last entry,
        // e.g. from 7 to 11 it runs 4 seconds.
        var elapsed = 0f;
        foreach (var (time, shown) in timeline)
        {
            Engine.Run(time - elapsed);
            elapsed = time;
            // The first entry expects an empty string because nothing in the list is active at 0.9
            // seconds.
            Assert.Equal(shown, Shown(names));
        }
        // Together with the next run, this places the Hub load between 25.5 and 25.6 seconds.
        Engine.Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<HubSceneManager>());
        Engine.Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<HubSceneManager>());
    }

    [Fact]
    public void HubLabelsOpenChaptersAndHoverShowsTheirCharacter()
    {
        // The order here fixes the order of names in each Shown result.
        var names = new[] { "Stages", "Childhood memories", "Adolescence memories", "Kid staring", "Teenager staring" };
        Load("Hub");
        Click("Level 0");
        Assert.Equal("Childhood memories,Kid staring", Shown(names));
        // "Level -1" closes the open chapter and returns to the stage list.
        Click("Level -1");
        Assert.Equal("Stages", Shown(names));
        Click("Level 1");
        Assert.Equal("Adolescence memories,Teenager staring", Shown(names));
        Click("Level -1");

        // Hovering shows a chapter's character while the stage list stays open, and leaving hides
        // it again.
        ExecuteEvents.Enter(GameObject.Find("Level 0"));
        Assert.Equal("Stages,Kid staring", Shown(names));
        ExecuteEvents.Exit(GameObject.Find("Level 0"));
        ExecuteEvents.Enter(GameObject.Find("Level 1"));
        Assert.Equal("Stages,Teenager staring", Shown(names));
        ExecuteEvents.Exit(GameObject.Find("Level 1"));
        Assert.Equal("Stages", Shown(names));
    }

    [Fact]
    public void HubSongLabelsPickASongThatGlobalManagerCarriesIntoMain()
    {
        // Each triple gives the chapter to open, the label to click, and the index SongManager
        // must report in Main.
        foreach (var (chapter, label, song) in new[] { ("Level 0", "Level 2", 0), ("Level 1", "Level 5", 0), ("Level 0", "Level 3", 0), ("Level 1", "Level 4", 1), ("Level 0", "Level 3", 1), ("Level 1", "Level 5", 1) })
        {
            Load("Hub");
            Click(chapter);
            Click(label);
            // The transition object is checked right after the click, before any time passes.
            Assert.NotNull(GameObject.Find("Hud transition"));
            // The two runs place the Main load between 1.2 and 1.3 seconds after the click.
            Engine.Run(1.2f);
            Assert.Empty(Object.FindObjectsOfType<SongManager>());
            Engine.Run(0.1f);
            Assert.Equal(song, Find<SongManager>().CurrentIndex);
        }
        Load("Hub");
        Engine.Frame();
        // The Hub has been loaded seven times in this test, yet only one GlobalManager exists
        // afterwards.
        Assert.Single(Object.FindObjectsOfType<GlobalManager>());
    }

    [Fact]
    public void SongStartsItsMusicPhrasesAndBackgroundWhenTheMarkerReachesZone1()
    {
        var songs = StartSong(1);
        var song = songs.songList[1];
        var marker = Find<RythmStartButton>();
        // Gathers every note seen in any frame, because notes leave the world once they pass
        // through.
        var notes = new HashSet<RythmButton>();
        PlayUntil(songs, true, () => songs.mainMusicSource.isPlaying, notes);

        Assert.True(marker.HasReachedRythmZone);
        // The marker stopped within 0.1 units of zone 1.
        Assert.Equal(songs.rythmZone1.transform.position.x, marker.transform.position.x, 0.1f);
        var subLayers = Object.FindObjectsOfType<AudioSource>().Where(s => s.name.StartsWith("Sublayer")).ToList();
        // Assert.Equal compares in order, so the found sublayer sources must match the clip array
        // one for one.
        Assert.Equal(song.subLayerClipArray, subLayers.Select(s => s.clip));
        Assert.All(subLayers, s => Assert.True(s.isPlaying));
        Assert.Equal(song.phrases[0], songs.phraseText.text);
        Assert.True(songs.phraseText.gameObject.activeSelf);
        Assert.True(songs.cgBackground.gameObject.activeSelf);
        Assert.Same(song.spriteBackground.texture, songs.cgBackground.texture);

        // Just before phraseDelay runs out, the first phrase is still shown.
        Engine.Run(song.phraseDelay - 0.02f);
        Assert.Equal(song.phrases[0], songs.phraseText.text);
        PlayUntil(songs, true, () => songs.phraseText.text == song.phrases[1], notes);
        PlayUntil(songs, true, () => Object.FindObjectsOfType<HubSceneManager>().Length > 0, notes);

        // song2_guitar sounds twelve notes; each goes to one lane or the other at random.
        Assert.Equal(12, notes.Count);
        // Distinct and then sorted, the lane heights must be exactly -1 and 1.
        Assert.Equal(new[] { -1f, 1f }, notes.Select(n => n.transform.position.y).Distinct().OrderBy(y => y));
    }

    [Fact]
    public void ANoteAtItsZoneCentreIsPerfectAndAddsTwoFocus()
    {
        var songs = StartSong(0);
        var ui = Find<UIManager>();
        PlayUntil(songs, true, () => ui.qualityText.text != "");

        var pushed = Object.FindObjectsOfType<RythmButton>().Single(n => n.WasPushed);
        Assert.Equal("Perfect", ui.qualityText.text);
        Assert.Equal(Quality.PERFECT, pushed.Quality);
        // The gauge starts at 5, as the WTF test's 4 also shows, so a Perfect gives 5 + 2 = 7.
        Assert.Equal("7", ui.focusGaugeText.text);
        // A pushed note is hidden by a fully transparent sprite, not removed.
        Assert.Equal(0, pushed.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void ANoteLeftAloneIsRipAndMutesTheMusicUntilTheNextHitThenTheDeathZoneRemovesIt()
    {
        var songs = StartSong(0);
        var ui = Find<UIManager>();
        // With no presses, the first note reaches RIP.
        PlayUntil(songs, false, () => ui.qualityText.text == "RIP");

        var missed = Object.FindObjectsOfType<RythmButton>().Single(n => n.Quality == Quality.RIP);
        // From 5, the RIP drops the gauge to 2.
        Assert.Equal("2", ui.focusGaugeText.text);
        // The music stays at volume 0 until the next Perfect brings it back to 1.
        Assert.Equal(0, songs.mainMusicSource.volume);
        PlayUntil(songs, true, () => ui.qualityText.text == "Perfect");
        Assert.Equal(1, songs.mainMusicSource.volume);

        PlayUntil(songs, true, () => !Object.FindObjectsOfType<RythmButton>().Contains(missed));
        // The missed note is removed while its x lies between 5 and 6.
        Assert.InRange(missed.transform.position.x, 5, 6);
    }

    [Fact]
    public void AClickOnAnEmptyZoneIsWtfAndPlaysAnErrorSound()
    {
        var songs = StartSong(0);
        var ui = Find<UIManager>();
        // Right after StartSong no note has reached zone 2 yet, so this press finds the zone
        // empty.
        Input.PressMouseButton(0);
        Engine.Frame();

        Assert.Equal("WTF", ui.qualityText.text);
        Assert.Equal("4", ui.focusGaugeText.text);
        Assert.True(songs.errorEffectSource.isPlaying);
        Assert.Contains(songs.errorEffectSource.clip, songs.errorEffectList);
        // The 0.04-second margins on each side bracket the moment qualityTextTime hides the text.
        Engine.Run(ui.qualityTextTime - 0.04f);
        Assert.True(ui.qualityText.gameObject.activeSelf);
        Engine.Run(0.08f);
        Assert.False(ui.qualityText.gameObject.activeSelf);
    }

    [Fact]
    public void FocusAtZeroLosesTheSongAndLoadsTheHub()
    {
        StartSong(0);
        var output = Output(() =>
        {
            // Each press on an empty zone is a WTF costing one, so five presses take the gauge
            // from 5 to 0.
            for (var i = 0; i < 5; i++)
            {
                Input.PressMouseButton(1);
                Engine.Frame();
            }
        });

        // The result is read from the console output captured while the frames ran.
        Assert.Contains("YOU LOST!", output);
        Assert.Single(Object.FindObjectsOfType<HubSceneManager>());
    }

    [Fact]
    public void TheMusicEndingAfterTheLastNoteWinsTheSongAndLoadsTheHub()
    {
        var songs = StartSong(0);
        var output = Output(() => PlayUntil(songs, true, () => Object.FindObjectsOfType<HubSceneManager>().Length > 0));

        Assert.Contains("YOU WON!", output);
        Assert.DoesNotContain("YOU LOST!", output);
        // The extra frame lets the Hub settle before a single GlobalManager is checked.
        Engine.Frame();
        Assert.Single(Object.FindObjectsOfType<GlobalManager>());
    }

    [Fact]
    public void MidiReaderSpawnsEachSoundingNoteInZone1AndStartsItsAudioWithTheMarker()
    {
        Load("MidiReader");
        var songs = Find<SongManager>();
        var reader = Find<MidiReader>();
        var notes = new HashSet<RythmButton>();
        PlayUntil(songs, true, () => reader.audioSource.isPlaying, notes);
        Assert.True(Find<RythmStartButton>().HasReachedRythmZone);
        // As in Main, the marker stops within 0.1 units of zone 1's centre.
        Assert.Equal(reader.rythmZone1.transform.position.x, Find<RythmStartButton>().transform.position.x, 0.1f);

        var frames = 0;
        // The counter rises once per check, so exactly 100 more frames are played.
        PlayUntil(songs, true, () => ++frames > 100, notes);

        // song1_piano sounds six notes, writing their note-offs as velocity-0 NoteOns.
        Assert.Equal(6, notes.Count);
        // Every note here spawns at the height of noteSpawn1.
        Assert.All(notes, n => Assert.Equal(reader.noteSpawn1.transform.position.y, n.transform.position.y));
    }

    [Fact]
    public void FadesLoopTheirAlphaAndFadeOutFirstOnlyFromExactlyOne()
    {
        Load("Title");
        var glow = Find<UnityEngine.UI.RawImage>();
        var text = GameObject.Find("Press any key").GetComponent<UnityEngine.UI.Text>();
        // The glow starts at 1: out over fadeInTime (1 s), then in over fadeOutTime (2 s). The text
        // starts at 0: in over its fadeOutTime (1 s), then out over its fadeInTime (1 s).
        foreach (var (seconds, glowAlpha, textAlpha) in new (float, float, float)[] { (0.5f, 0.5f, 0.5f), (0.5f, 0, 1), (1, 0.5f, 0), (1, 1, 1) })
        {
            // The runs are cumulative, reaching 0.5, 1, 2 and 3 seconds, with each alpha checked
            // to within 0.1.
            Engine.Run(seconds);
            Assert.Equal(glowAlpha, glow.color.a, 0.1f);
            Assert.Equal(textAlpha, text.color.a, 0.1f);
        }
    }

    [Fact]
    public void GradesFollowTheBandEdgesAndOtherValuesKeepTheLastGrade()
    {
        // Only the grading method is exercised, on whichever note appears first.
        var note = FirstNote(StartSong(0));
        var bands = new (float quality, Quality grade)[]
        {
            (0, Quality.RIP), (0.01f, Quality.BAD), (0.449f, Quality.BAD), (0.45f, Quality.REGULAR), (0.749f, Quality.REGULAR),
            (0.75f, Quality.GOOD), (0.899f, Quality.GOOD), (0.9f, Quality.PERFECT), (1, Quality.PERFECT), (-0.5f, Quality.PERFECT), (1.5f, Quality.PERFECT),
        };
        // The table runs from low to high, then -0.5 and 1.5 follow a Perfect and must leave it
        // unchanged.
        foreach (var (quality, grade) in bands)
        {
            note.ProcessQualityNumber(quality);
            Assert.Equal(grade, note.Quality);
        }
    }

    [Fact]
    public void FocusStaysBetweenZeroAndFifteen()
    {
        var songs = StartSong(0);
        var note = FirstNote(songs);
        var focus = Find<UIManager>().focusGaugeText;
        // Six Perfects from 5 would reach 17, so the gauge must stop at 15.
        for (var i = 0; i < 6; i++)
        {
            GameManager.Instance.OnPushedRythmButton(note, Quality.PERFECT);
        }
        Assert.Equal("15", focus.text);
        // Six misses from 15 would fall below zero, so the gauge must stop at 0.
        for (var i = 0; i < 6; i++)
        {
            GameManager.Instance.OnMissedRythmButton(note);
        }
        Assert.Equal("0", focus.text);
    }

    [Fact]
    public void APushedNoteLeavesItsZoneWithoutASecondGradeOrDequeue()
    {
        Load("MidiReader");
        var songs = Find<SongManager>();
        var ui = Find<UIManager>();
        PlayUntil(songs, true, () => ui.qualityText.text == "Perfect");
        var pushed = Object.FindObjectsOfType<RythmButton>().Single(n => n.WasPushed);
        // The note is followed until it is more than 1.1 units past zone 1's centre, with no
        // further presses.
        PlayUntil(songs, false, () => pushed.transform.position.x > songs.rythmZone1.transform.position.x + 1.1f);

        // Unchanged text and gauge show that leaving the zone brings no second grade.
        Assert.Equal("Perfect", ui.qualityText.text);
        Assert.Equal("7", ui.focusGaugeText.text);
        var next = songs.rythmZone1.GetCurrentRythmButton();
        Assert.NotNull(next);
        // The zone's head is now a fresh note, not the pushed one still on screen.
        Assert.False(next.WasPushed);
    }

    [Fact]
    public void AZoneQueuesNotesInEntryOrderUntilRestart()
    {
        Load("MidiReader");
        var songs = Find<SongManager>();
        var zone = songs.rythmZone1;
        // Notes within 1 unit of the zone, rightmost first; that is the order they entered, since
        // Aim only treats positive x velocity as motion.
        Func<List<RythmButton>> inZone = () => Object.FindObjectsOfType<RythmButton>()
            .Where(n => Vector2.Distance(n.transform.position, zone.transform.position) < 1).OrderByDescending(n => n.transform.position.x).ToList();
        // Runs without presses until two notes are inside the zone at once.
        PlayUntil(songs, false, () => inZone().Count == 2);

        var (first, second) = (inZone()[0], inZone()[1]);
        Assert.Same(first, zone.GetCurrentRythmButton());
        // Waits for the first note to leave the head, which must pass it to the second.
        PlayUntil(songs, false, () => zone.GetCurrentRythmButton() != first);
        Assert.Same(second, zone.GetCurrentRythmButton());
        // Restart empties the queue, so no head remains.
        zone.Restart();
        Assert.Null(zone.GetCurrentRythmButton());
    }

    /// <summary>
    /// The frame before lets the last test's scene finish a load of its own.
    /// </summary>
    private static void Load(string scene)
    {
        // After this frame, a new load is requested and the next frame carries it out.
        Engine.Frame();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Main through the Hub, with the song that GlobalManager holds; SongManager has started.
    /// </summary>
    private static SongManager StartSong(int song)
    {
        // The Hub is loaded first so that a GlobalManager exists to hold the song index.
        Load("Hub");
        GlobalManager.Instance.songIndexToPlay = song;
        Load("Main");
        // One more frame lets SongManager start before it is returned.
        Engine.Frame();
        return Find<SongManager>();
    }

    private static RythmButton FirstNote(SongManager songs)
    {
        PlayUntil(songs, false, () => Object.FindObjectsOfType<RythmButton>().Length > 0);
        // The first found note is used, as the checks only need some live note.
        return Object.FindObjectsOfType<RythmButton>()[0];
    }

    /// <summary>
    /// Plays frames until done; with hit, presses a zone's button as soon as its head note will be
    /// within half a step of the zone's centre after the frame's physics step.
    /// </summary>
    private static void PlayUntil(SongManager songs, bool hit, Func<bool> done, ISet<RythmButton> seen = null)
    {
        for (var frame = 0; !done(); frame++)
        {
            // Stops the test after 1000 frames rather than looping forever.
            Assert.True(frame < 1000, "timed out");
            if (hit)
            {
                // Zone 1 answers to mouse button 1 and zone 2 to button 0.
                Aim(songs.rythmZone1, 1);
                Aim(songs.rythmZone2, 0);
            }
            Engine.Frame();
            seen?.UnionWith(Object.FindObjectsOfType<RythmButton>());
        }
    }

    private static void Aim(RythmZone zone, int button)
    {
        var note = zone.GetCurrentRythmButton();
        // The step is how far the head note moves this frame; with no note it is 0, and no press
        // follows.
        var step = note == null ? 0 : note.GetComponent<Rigidbody2D>().velocity.x * Time.deltaTime;
        // E.g. step 0.1 with the note 0.14 short: -0.14 + 0.15 ≥ 0, so it presses and the note
        // ends 0.04 short. A press made one frame earlier would have needed the note closer than
        // half a step before the frame began.
        if (step > 0 && !note.WasPushed && note.transform.position.x + step * 1.5f >= zone.transform.position.x)
        {
            Input.PressMouseButton(button);
        }
    }

    private static T Find<T>()
    {
        // Single throws unless exactly one object of that type exists.
        return Object.FindObjectsOfType<T>().Single();
    }

    private static void Click(string name)
    {
        ExecuteEvents.Click(GameObject.Find(name));
        // One frame lets the handlers' effects and any scene change take hold.
        Engine.Frame();
    }

    /// <summary>
    /// Which of these objects are active, in the order given.
    /// </summary>
    private static string Shown(params string[] names)
    {
        // Names not found are dropped, so when none is found the result is an empty string.
        return string.Join(",", names.Where(n => GameObject.Find(n) != null));
    }

    private static string Output(Action run)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            // Restored in finally, so a failing run leaves the console as it was for later tests.
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
