/// <summary>
/// Serializable note step: a length plus a flag marking it as silence.
/// </summary>
[System.Serializable]
public class NoteAction
{
    public float length;
    public bool isSilence;
}
