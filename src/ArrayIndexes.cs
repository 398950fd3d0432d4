/*
 * Wraps an int array in a serializable class so it can sit in serialized fields.
 */
using System;
using UnityEngine;


[Serializable]
public class ArrayIndexes
{
    public int[] indexes;
}
