/*
 * Plain stand-in of the phone's local notification plug-in: keeps the schedule and prints each
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>
    /// Scheduled notifications: id to delay in seconds.
    /// </summary>
    public static readonly SortedDictionary<int, long> scheduled = new SortedDictionary<int, long>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
        scheduled[id] = delay;
        Console.WriteLine($"notification {id} in {delay} s: {title}: {message}");
    }

    public static void CancelNotification(int id)
    {
        scheduled.Remove(id);
        Console.WriteLine($"notification {id} cancelled");
    }
}
