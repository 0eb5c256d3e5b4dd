/*
 * Loads a MIDI file from Resources, reads its tempo and resolution, then schedules one note spawn
 * per sounding NoteOn at that note's time in seconds. A start marker leaves the same spawn point
 * at the same speed as the notes and gates the audio, which starts only when the marker reaches
 * rythmZone1. Notes and music therefore share the marker's travel delay.
 */
using UnityEngine;
using System.Collections;
using NAudio.Midi;
using System.IO;
using System.Linq;
    
/// <summary>
/// Single-zone reader that spawns one note per sounding NoteOn from a fixed resource.
/// </summary>
public class MidiReader : MonoBehaviour
{
    public RythmStartButton rythmStartButtonPrefab = null;
    public RythmButton rythmButtonPrefab = null;
    public GameObject noteSpawn1 = null;
    public RythmZone rythmZone1 = null;
    public AudioSource audioSource = null;
    public MidiFile Midi { get; private set; }
    public float Ticks { get; private set; }
    public float Offset { get; private set; }
    public float BPM { get; private set; }

    private void Start()
    {
        ReadMidiFile("song1_piano");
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

        // Only track 0 is searched for a tempo, and later tempo changes are ignored; track 0 must
        // hold one, because a null tempo makes the next line throw.
        var tempo = Midi.Events[0].OfType<TempoEvent>().FirstOrDefault();
        BPM = (float)tempo.Tempo;
    }

    public void StartPlayback()
    {
        var rythmStartButton = Instantiate(rythmStartButtonPrefab, noteSpawn1.transform.position, noteSpawn1.transform.rotation);
        rythmStartButton.speed = BPM;
        rythmStartButton.InjectRythmZoneGoal(rythmZone1);
        StartCoroutine(_WaitForRythmStartButton(rythmStartButton));


        // play each event
        for (int i = 0; i < Midi.Tracks; i++)
        {
            foreach (var me in Midi.Events[i])
            {
                // In MIDI a NoteOn with velocity 0 acts as a note-off, so it is skipped.
                if (me.CommandCode == MidiCommandCode.NoteOn && ((NoteEvent)me).Velocity != 0)
                {
                    NoteEvent((NoteOnEvent)me);
                }
            }
        }
    }

    public void NoteEvent(NoteOnEvent noteOnEvent)
    {
        // Converts ticks to seconds: AbsoluteTime 960 with Ticks 480 at 120 BPM gives 60 * 960 /
        // (120 * 480) = 1 second.
        var time = 60 * noteOnEvent.AbsoluteTime / (BPM * Ticks);
        var noteNumber = noteOnEvent.NoteNumber;

        StartCoroutine(CreateAction(time, noteNumber, noteOnEvent.NoteLength));
    }

    private IEnumerator CreateAction(float time, int noteNumber, float length)
    {
        yield return new WaitForSeconds(time);

        var rythmButton = Instantiate(rythmButtonPrefab, noteSpawn1.transform.position, noteSpawn1.transform.rotation);
        rythmButton.speed = BPM;
    }

    private IEnumerator _WaitForRythmStartButton(RythmStartButton rythmStartButton)
    {
        while(!rythmStartButton.HasReachedRythmZone)
        {
            yield return null;
        }

        audioSource.Play();
    }
}
