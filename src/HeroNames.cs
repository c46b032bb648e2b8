/*
 * Holds serialized lists of first names and descriptors. Hero joins one of each with a space.
 */
using System;
using UnityEngine;

[Serializable]
public class HeroNames {
    public string[] names;
    public string[] descriptors;
}
