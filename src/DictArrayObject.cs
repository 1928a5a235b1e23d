/*
 * Serializable pairing of a string key with an array of KeyValueObject entries, so Unity can store
 * it inside other objects.
 */
using UnityEngine;

[System.Serializable]
public class DictArrayObject
{
    public string key;

    public KeyValueObject[] array;
}
