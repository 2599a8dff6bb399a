// Stand-in for the key events of Xamarin.Mac (AppKit, Foundation), the macOS host that can't be had
// here: keeps the local key-up monitors and hands each key-up event to every one of them.
using System;
using System.Collections.Generic;

namespace Foundation
{
    public class NSObject
    {
    }
}

namespace AppKit
{
    public enum NSEventMask
    {
        KeyUp
    }

    public class NSEvent : Foundation.NSObject
    {
        class Monitor : Foundation.NSObject
        {
            public Func<NSEvent, NSEvent> Handler;
        }

        static readonly List<Monitor> monitors = new List<Monitor>();

        public string Characters { get; set; }

        public static Foundation.NSObject AddLocalMonitorForEventsMatchingMask(NSEventMask mask, Func<NSEvent, NSEvent> handler)
        {
            var monitor = new Monitor { Handler = handler };
            lock (monitors) monitors.Add(monitor);
            return monitor;
        }

        public static void RemoveMonitor(Foundation.NSObject monitor)
        {
            lock (monitors) monitors.Remove(monitor as Monitor);
        }

        /// <summary>
        /// What the keyboard does on the Mac: a released key goes to every local monitor.
        /// </summary>
        public static void KeyUp(string characters)
        {
            Monitor[] current;
            lock (monitors) current = monitors.ToArray();
            foreach (var monitor in current)
                monitor.Handler(new NSEvent { Characters = characters });
        }
    }
}
