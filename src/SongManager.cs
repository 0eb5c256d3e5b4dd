/*
 * Plays the song chosen in GlobalManager. Start parses its MIDI, then StartPlayback sends a start
 * marker toward rythmZone1 and schedules one coroutine per sounding NoteOn; each coroutine spawns
 * a note at one of two random spawn points when its time arrives. When the marker arrives, the
 * audio layers, phrases and background start together. When the main layer stops after the last
 * note has spawned, GameManager is told the song finished; GameManager also uses both zones,
 * mainMusicSource and PlayRandomErrorEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NAudio.Midi;
using System.IO;
using System.Linq;
using UnityEngine.Playables;
using UnityEngine.UI;

public class SongManager : MonoBehaviour
{
    [Header("Prefabs")]
    public RythmStartButton rythmStartButtonPrefab = null;
    public RythmButton rythmButtonPrefab = null;

    [Header("Rythm Zones")]
    public RythmZone rythmZone1 = null;
    public RythmZone rythmZone2 = null;

    [Header("Note Spawns")]
    public GameObject noteSpawn1 = null;
    public GameObject noteSpawn2 = null;

    [Header("SFX")]
    public List<AudioClip> errorEffectList;

    [Header("Audio Sources")]
    public AudioSource mainMusicSource = null;
    public AudioSource errorEffectSource = null;

    [Header("Songs")]
    public List<Song> songList;

    [Header("Phrase")]
    public Text phraseText;
    public RawImage cgBackground;

    public int CurrentIndex { get; private set; }
    public MidiFile Midi { get; private set; }
    public float Ticks { get; private set; }
    public float Offset { get; private set; }
    public float BPM { get; private set; }

    private List<AudioSource> subMusicSourceList = new List<AudioSource>();
    private bool rythmsFinished;

    private void Start()
    {
        CurrentIndex = GlobalManager.Instance.songIndexToPlay;
        rythmsFinished = false;
        ReadMidiFile(songList[CurrentIndex].mainMidiFile);
        phraseText.gameObject.SetActive(false);
        StartPlayback();
    }

    public void ReadMidiFile(string nameInResources)
    {
        // load midi
        var dat = Resources.Load(nameInResources) as TextAsset;
        Stream stream = new MemoryStream(dat.bytes);

        // parse
        Midi = new MidiFile(stream, true);

        // retrieve midi main informations
        Ticks = Midi.DeltaTicksPerQuarterNote;

        // The tempo comes from the first TempoEvent in track 0 only; without one, tempo is null
        // and the next line throws.
        var tempo = Midi.Events[0].OfType<TempoEvent>().FirstOrDefault();
        BPM = (float)tempo.Tempo;
    }

    public void StartPlayback()
    {
        var rythmStartButton = Instantiate(rythmStartButtonPrefab, noteSpawn1.transform.position, noteSpawn1.transform.rotation);
        rythmStartButton.speed = BPM;
        rythmStartButton.InjectRythmZoneGoal(rythmZone1);
        StartCoroutine(_WaitForRythmStartButton(rythmStartButton));

        // Each note is sent one step late so the final note can be flagged isLast; at least one
        // sounding NoteOn is required, because a null passed to NoteEvent would throw there.
        NoteOnEvent prevMidiEvent = null;
        // play each event
        for (int i = 0; i < Midi.Tracks; i++)
        {
            foreach (var me in Midi.Events[i])
            {
                if (me.CommandCode == MidiCommandCode.NoteOn && ((NoteEvent)me).Velocity != 0)
                {
                    if (prevMidiEvent != null)
                    {
                        NoteEvent(prevMidiEvent, false);
                    }

                    prevMidiEvent = (NoteOnEvent)me;
                }
            }
        }

        // The last note is last in loop order: tracks are walked from 0 upward, with events in
        // file order within each track.
        NoteEvent(prevMidiEvent, true);

        StartCoroutine(_WaitForSongStartAndEnd());
    }

    public void NoteEvent(NoteOnEvent noteOnEvent, bool isLast)
    {
        // Example: AbsoluteTime 1440, Ticks 480 and BPM 90 give 60 * 1440 / (90 * 480) = 2
        // seconds.
        var time = 60 * noteOnEvent.AbsoluteTime / (BPM * Ticks);
        var noteNumber = noteOnEvent.NoteNumber;

        StartCoroutine(CreateAction(time, noteNumber, noteOnEvent.NoteLength, isLast));
    }

    private IEnumerator CreateAction(float time, int noteNumber, float length, bool isLast)
    {
        yield return new WaitForSeconds(time);

        RythmButton rythmButton = null;

        // Integer Random.Range excludes its maximum, so this is an even choice between the two
        // spawns.
        if(Random.Range(0, 2) == 0)
        {
            rythmButton = Instantiate(rythmButtonPrefab, noteSpawn1.transform.position, noteSpawn1.transform.rotation);
        }
        else
        {
            rythmButton = Instantiate(rythmButtonPrefab, noteSpawn2.transform.position, noteSpawn2.transform.rotation);
        }
        
        rythmButton.speed = BPM;

        if(isLast)
        {
            // Set only once the final note has spawned, which lets _WaitForSongStartAndEnd end the
            // song.
            rythmsFinished = true;
        }
    }

    private IEnumerator _WaitForRythmStartButton(RythmStartButton rythmStartButton)
    {
        while(!rythmStartButton.HasReachedRythmZone)
        {
            yield return null;
        }
        StartCoroutine(_ShowPhrases());

        if(songList[CurrentIndex].spriteBackground != null)
        {
            cgBackground.texture = songList[CurrentIndex].spriteBackground.texture;
            cgBackground.gameObject.SetActive(true);
        }

        // Existing sub-layer sources are stopped and destroyed first; then one clone of
        // mainMusicSource is made per sub-layer clip, copying that source's settings.
        if (subMusicSourceList != null)
        {
            for (int i = 0; i < subMusicSourceList.Count; i++)
            {
                if (subMusicSourceList[i].isPlaying)
                {
                    subMusicSourceList[i].Stop();
                }
                Destroy(subMusicSourceList[i].gameObject);
            }
            subMusicSourceList.Clear();

            for (int i = 0; i < songList[CurrentIndex].subLayerClipArray.Length; i++)
            {
                var newSubLayer = Instantiate(mainMusicSource, transform);
                newSubLayer.name = "Sublayer audiosource " + i;
                newSubLayer.clip = songList[CurrentIndex].subLayerClipArray[i];
                subMusicSourceList.Add(newSubLayer);
            }
        }

        mainMusicSource.clip = songList[CurrentIndex].mainLayerClip;
        mainMusicSource.volume = 1;
        // The main layer and all sub-layers start in the same frame; GameManager mutes only
        // mainMusicSource on a miss, so the sub-layers keep sounding.
        mainMusicSource.Play();

        for (int i = 0; i < subMusicSourceList.Count; i++)
        {
            subMusicSourceList[i].Play();
        }
    }

    private IEnumerator _WaitForSongStartAndEnd()
    {
        // First waits for playback to start, because this coroutine begins before the marker
        // arrives.
        while (!mainMusicSource.isPlaying)
        {
            yield return null;
        }

        while (mainMusicSource.isPlaying)
        {
            yield return null;
        }

        // If the music stops before the last note has spawned, the coroutine returns without
        // ending the song.
        if(rythmsFinished)
        {
            GameManager.Instance.OnSongFinished();
        }
    }

    private IEnumerator _ShowPhrases()
    {
        // Each phrase replaces the previous one after phraseDelay seconds, and the last one stays
        // on screen.
        for (int i = 0; i < songList[CurrentIndex].phrases.Length; i++)
        {
            phraseText.text = songList[CurrentIndex].phrases[i];
            phraseText.gameObject.SetActive(true);

            yield return new WaitForSeconds(songList[CurrentIndex].phraseDelay);
        }
    }

    public void PlayRandomErrorEffect()
    {
        if (errorEffectSource.isPlaying)
        {
            errorEffectSource.Stop();
        }
        // errorEffectList must not be empty; Range(0, Count) picks any index from 0 to Count - 1.
        errorEffectSource.clip = errorEffectList[Random.Range(0, errorEffectList.Count)];
        errorEffectSource.Play();
    }
}
