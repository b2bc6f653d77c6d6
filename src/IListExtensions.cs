/*
 * Returns one element at a random index using System.Random.
 */
using System;
using System.Collections.Generic;

public static class IListExtensions
{
    public static T RandomItem<T>(this IList<T> list)
    {
        var randomIndex = new System.Random().Next(list.Count);
        return list[randomIndex];
    }
}
