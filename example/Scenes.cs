// What the game's Unity scenes would hold, built in code: the objects, the scripts on them and their
// wired fields. Art and audio are blank or silent placeholders.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("Title", BuildTitle);
        SceneManager.Register("Introduction", BuildIntroduction);
        SceneManager.Register("Hub", BuildHub);
        SceneManager.Register("Main", () => BuildMain());
        SceneManager.Register("MidiReader", BuildMidiReader);
    }

    private static void BuildTitle()
    {
        var manager = Make("TitleSceneManager").AddComponent<TitleSceneManager>();
        var pressAnyKey = Label("Press any key", "press any key");
        pressAnyKey.color = new Color(1, 1, 1, 0);
        var blink = pressAnyKey.gameObject.AddComponent<FadeInOutText>();
        blink.fadeInTime = 1;
        blink.fadeOutTime = 1;
        manager.pressAnyKey = pressAnyKey.gameObject;
        manager.options = Make("Options", active: false);
        Label("Start", "Start", manager.options).gameObject.AddComponent<Button>().onClick = manager.ButtonStart;
        Label("Exit", "Exit", manager.options).gameObject.AddComponent<Button>().onClick = manager.ButtonExit;
        manager.screenCharacterAnimator = Make("Character").AddComponent<Animator>();
        manager.screenCharacterAnimator.enabled = false;
        var glow = Make("Title glow").AddComponent<RawImage>().gameObject.AddComponent<FadeInOutRawImage>();
        glow.fadeInTime = 1;
        glow.fadeOutTime = 2;
    }

    private static void BuildIntroduction()
    {
        var manager = Make("IntroductionSceneManager").AddComponent<IntroductionSceneManager>();
        manager.transition = Make("Transition", active: false);
        manager.walking = Make("Walking", active: false);
        manager.house1 = Make("House 1", active: false);
        manager.house2 = Make("House 2", active: false);
        manager.house3 = Make("House 3", active: false);
        manager.door = Make("Door", active: false);
    }

    private static void BuildHub()
    {
        var hub = Make("HubSceneManager").AddComponent<HubSceneManager>();
        hub.stages = Make("Stages");
        hub.childhoodMemories = Make("Childhood memories", active: false);
        hub.adolescenceMemories = Make("Adolescence memories", active: false);
        hub.kidStaring = Make("Kid staring", active: false);
        hub.teenagerStaring = Make("Teenager staring", active: false);
        hub.hudTransition = Make("Hud transition", active: false);
        Make("GlobalManager").AddComponent<GlobalManager>();

        var parents = new[] { null, hub.stages, hub.stages, hub.childhoodMemories, hub.childhoodMemories, hub.adolescenceMemories, hub.adolescenceMemories };
        var texts = new[] { "Stages", "Childhood", "Adolescence", "Song 1", "Replay", "Song 2", "Replay" };
        for (var level = -1; level <= 5; level++)
        {
            var detector = Label("Level " + level, texts[level + 1], parents[level + 1]).gameObject.AddComponent<TextEventDetector>();
            detector.level = level;
            detector.hubSceneManager = hub;
        }
    }

    private static SongManager BuildMain()
    {
        var ui = Make("UIManager").AddComponent<UIManager>();
        ui.qualityText = Label("Quality", "");
        ui.qualityText.gameObject.SetActive(false);
        ui.qualityTextTime = 1;
        ui.focusGaugeText = Label("Focus", "");

        var songs = Make("SongManager").AddComponent<SongManager>();
        var marker = GameObject.CreatePrefab("Start marker");
        marker.AddComponent<Rigidbody2D>();
        songs.rythmStartButtonPrefab = marker.AddComponent<RythmStartButton>();
        var note = GameObject.CreatePrefab("Note");
        note.AddComponent<Rigidbody2D>();
        note.AddComponent<CircleCollider2D>();
        note.AddComponent<SpriteRenderer>();
        songs.rythmButtonPrefab = note.AddComponent<RythmButton>();

        songs.rythmZone1 = Zone("Zone 1", 1);
        songs.rythmZone2 = Zone("Zone 2", -1);
        songs.noteSpawn1 = Make("Note spawn 1", x: -4.8f, y: 1);
        songs.noteSpawn2 = Make("Note spawn 2", x: -4.8f, y: -1);
        var deathZone = Make("Death zone", x: 8);
        deathZone.AddComponent<CircleCollider2D>().radius = 2;
        deathZone.AddComponent<DeathZone>();

        songs.mainMusicSource = Make("Main music").AddComponent<AudioSource>();
        songs.errorEffectSource = Make("Error sound").AddComponent<AudioSource>();
        songs.errorEffectList = new List<AudioClip> { Silence("Scratch", 0.3f), Silence("Thud", 0.3f), Silence("Buzz", 0.3f) };
        songs.phraseText = Label("Phrase", "");
        songs.cgBackground = Make("Background", active: false).AddComponent<RawImage>();
        songs.songList = new List<Song>
        {
            new Song
            {
                mainMidiFile = "song1_piano",
                mainLayerClip = Silence("Song 1 piano", 4),
                subLayerClipArray = new[] { Silence("Song 1 strings", 4) },
                phrases = new[] { "I was small,", "and the house was big." },
                phraseDelay = 1.5f,
            },
            new Song
            {
                mainMidiFile = "song2_guitar",
                mainLayerClip = Silence("Song 2 guitar", 8),
                subLayerClipArray = new[] { Silence("Song 2 bass", 8), Silence("Song 2 drums", 8) },
                phrases = new[] { "Then I grew up,", "the days grew short,", "and the door stayed shut." },
                phraseDelay = 2,
                spriteBackground = new Sprite(new Texture2D { name = "Blank background" }),
            },
        };

        // Unity fills serialized private fields from the scene file.
        var game = Make("GameManager").AddComponent<GameManager>();
        typeof(GameManager).GetField("uiManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, ui);
        typeof(GameManager).GetField("songManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, songs);
        return songs;
    }

    /// <summary>
    /// Main's objects with the SongManager switched off, and the single-lane reader in its place.
    /// </summary>
    private static void BuildMidiReader()
    {
        var songs = BuildMain();
        songs.enabled = false;
        var reader = Make("MidiReader").AddComponent<MidiReader>();
        reader.rythmStartButtonPrefab = songs.rythmStartButtonPrefab;
        reader.rythmButtonPrefab = songs.rythmButtonPrefab;
        reader.noteSpawn1 = songs.noteSpawn1;
        reader.rythmZone1 = songs.rythmZone1;
        reader.audioSource = Make("Piano").AddComponent<AudioSource>();
        reader.audioSource.clip = Silence("Song 1 piano", 4);
    }

    private static GameObject Make(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = new Vector3(x, y, 0);
        gameObject.SetActive(active);
        return gameObject;
    }

    private static Text Label(string name, string text, GameObject parent = null)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static RythmZone Zone(string name, float y)
    {
        var gameObject = Make(name, y: y);
        var zone = gameObject.AddComponent<RythmZone>();
        zone.circleCollider2D = gameObject.AddComponent<CircleCollider2D>();
        return zone;
    }

    private static AudioClip Silence(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// A UI button: a click calls what the scene wired to it.
    /// </summary>
    private sealed class Button : MonoBehaviour, IPointerClickHandler
    {
        public System.Action onClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick();
        }
    }
}
