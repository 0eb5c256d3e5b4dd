/*
 * Carries the hub's chosen song index across scene loads to SongManager.
 */
using UnityEngine;

public class GlobalManager : PersistentSingleton<GlobalManager>
{
    public int songIndexToPlay;
}
