// Stand-in for the Wwise sound engine: the calls the game's scripts make. Its work here is to play,
// so it prints a line for each sound posted, naming the sound and the object it is posted on.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
    AK_Success = 1,
    AK_Fail = 2,
}

public static class AkSoundEngine
{
    static readonly Dictionary<uint, string> names = new Dictionary<uint, string>();
    static readonly Dictionary<uint, uint> states = new Dictionary<uint, uint>();
    static bool suspended;

    /// <summary>For the start: the engine as a new process finds it, no state set and not suspended.</summary>
    public static void Reset()
    {
        states.Clear();
        suspended = false;
    }

    /// <summary>Wwise's id of a name: the 32-bit FNV-1 hash of its lower-case bytes.</summary>
    public static uint GetIDFromString(string name)
    {
        uint hash = 2166136261;
        foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            hash = (hash * 16777619) ^ b;
        names[hash] = name;
        return hash;
    }

    static string Name(uint id) => names.TryGetValue(id, out string n) ? n : id.ToString();

    static AKRESULT Play(string what, GameObject on)
    {
        Console.WriteLine("Wwise: " + what + " on " + (on ? on.name : "(no object)") + (suspended ? " (suspended, not played)" : ""));
        return suspended ? AKRESULT.AK_Fail : AKRESULT.AK_Success;
    }

    public static uint PostEvent(uint eventId, GameObject gameObject) => Play("PostEvent " + Name(eventId), gameObject) == AKRESULT.AK_Success ? eventId : 0;
    public static uint PostEvent(string eventName, GameObject gameObject) => PostEvent(GetIDFromString(eventName), gameObject);
    public static AKRESULT PostTrigger(uint triggerId, GameObject gameObject) => Play("PostTrigger " + Name(triggerId), gameObject);
    public static void StopAll(GameObject gameObject) => Play("StopAll", gameObject);

    public static AKRESULT SetState(uint stateGroup, uint state)
    {
        states[stateGroup] = state;
        Console.WriteLine("Wwise: SetState " + Name(stateGroup) + " = " + Name(state));
        return AKRESULT.AK_Success;
    }

    public static AKRESULT GetState(uint stateGroup, out uint state)
    {
        bool known = states.TryGetValue(stateGroup, out state);
        return known ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
    }

    public static AKRESULT Suspend()
    {
        suspended = true;
        Console.WriteLine("Wwise: Suspend");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT WakeupFromSuspend()
    {
        suspended = false;
        Console.WriteLine("Wwise: WakeupFromSuspend");
        return AKRESULT.AK_Success;
    }
}
