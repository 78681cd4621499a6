/*
 * Runs an action on a non-null value and returns that value, allowing chained calls.
 */
using UnityEngine;
using System;

public static class MethodChain
{
    public static T Chain<T>(this T source, Action<T> call) {
        if (source == null)
            return source;

        call(source);

        return source;
    }
}
