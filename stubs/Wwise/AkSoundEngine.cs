// Stand-in for the Wwise sound engine's Unity integration (AkSoundEngine, AkGameObj). Nothing is heard:
// posted events and RTPC values are recorded so a test can read them.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    // Every PostEvent call in order: (event name, the game object it was posted on).
    public static readonly List<(string EventName, GameObject GameObject)> PostedEvents = new List<(string, GameObject)>();
    // The last value set for each RTPC (game parameter) name.
    public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();

    static uint lastPlayingId;

    // Returns the playing ID of the new event instance (never 0, which Wwise uses for a failed post).
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        PostedEvents.Add((eventName, gameObject));
        return ++lastPlayingId;
    }

    public static void SetRTPCValue(string name, float value)
    {
        RTPCValues[name] = value;
    }

    // ---- Host side: not part of the Wwise API. ----

    // Forgets every posted event and RTPC value.
    public static void Reset()
    {
        PostedEvents.Clear();
        RTPCValues.Clear();
        lastPlayingId = 0;
    }
}

// Registers its game object with the sound engine in Wwise; here it only marks the object.
public class AkGameObj : MonoBehaviour
{
}
