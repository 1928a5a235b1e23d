/*
 * Pairs a string key with a GameObject in a form Unity can serialize.
 */
using System;
using UnityEngine;

[Serializable]
public class KeyValueObject
{
    public string key;
    public GameObject gameObject;
}
