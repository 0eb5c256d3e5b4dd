/*
 * Serializable pairing of a timestamp with a list of keyboard keys.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TimestampAction
{
    public float timestamp;
    public List<KeyCode> keys;
}
