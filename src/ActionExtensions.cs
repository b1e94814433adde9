/*
 * Extension methods that call an Action or Action<T> only when the delegate is non-null; on null
 * they do nothing.
 */
using System;

public static class ActionExtensions
{
    public static void TryInvoke(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void TryInvoke<T>(this Action<T> action, T arg)
    {

        if (action != null)
        {
            action(arg);
        }
    }
}
