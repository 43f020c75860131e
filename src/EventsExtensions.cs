/*
 * Extension methods that invoke an Action delegate with zero to three arguments only when it is
 * not null, so callers can raise an event without a separate null check.
 */
using System;

public static class EventsExtensions
{
    #region Actions
    public static void ActionSafeCall(this Action handler)
    {
        handler?.Invoke();
    }

    public static void ActionSafeCall<T>(this Action<T> handler, T arg1)
    {
        handler?.Invoke(arg1);
    }

    public static void ActionSafeCall<T1, T2>(this Action<T1, T2> handler, T1 arg1, T2 arg2)
    {
        handler?.Invoke(arg1, arg2);
    }

    public static void ActionSafeCall<T1, T2, T3>(this Action<T1, T2, T3> handler, T1 arg1, T2 arg2, T3 arg3)
    {
        handler?.Invoke(arg1, arg2, arg3);
    }
    #endregion
}
