/*
 * Raise helpers that invoke an event delegate only when it has subscribers, so callers can skip
 * the null check.
 */
using System;

public static class EventHandlerExtensions
{
    public static void SafeRaise(this EventHandler handler, object sender, EventArgs e)
    {
        if (handler != null)
            handler(sender, e);
    }

    public static void SafeRaise<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs
    {
        if (handler != null)
            handler(sender, e);
    }
}
