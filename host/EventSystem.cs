// A scene's UI event system, as Unity's UI puts in every scene with a canvas: it delivers the clicks and
// pointer events typed at the start in its Update, which runs after the scene's own scripts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BusGame.Host
{
    public class EventSystem : MonoBehaviour
    {
        internal static readonly Queue<Action> Pending = new Queue<Action>();

        void Update()
        {
            while (Pending.Count > 0) Pending.Dequeue()();
        }
    }
}
