/*
 * Per-song settings: MIDI resource, audio layers, timed phrases and an optional background.
 */
using UnityEngine;

[System.Serializable]
public class Song
{
    public string mainMidiFile;
    public AudioClip mainLayerClip;
    public AudioClip[] subLayerClipArray;
    public string[] phrases;
    public float phraseDelay;
    public Sprite spriteBackground;
}
