/*
 * A serializable holder for a skill's animation name.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillObject
{
    public string animationName;
}
