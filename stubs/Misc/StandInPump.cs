// Stand-in helper (no library type): delivers the answers of the plain services (Photon, PlayFab, IAP, Ads, Social)
// on a later frame, from a hidden DontDestroyOnLoad pump object, as a real request would.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

internal static class StandInPump
{
    private static readonly List<(int frame, Action action)> queue = new List<(int, Action)>();
    private static Pump pump;

    internal static void ResetStandIn()
    {
        queue.Clear();
        pump = null;
    }

    internal static void Later(Action action)
    {
        if (pump == null)
        {
            var go = new GameObject("StandInPump");
            Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<Pump>();
        }
        queue.Add((Time.frameCount, action));
    }

    private sealed class Pump : MonoBehaviour
    {
        private void Update()
        {
            while (queue.Count > 0 && queue[0].frame < Time.frameCount)
            {
                var action = queue[0].action;
                queue.RemoveAt(0);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
