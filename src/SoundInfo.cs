/*
 * Pairs a sound id and type with its audio clip.
 */
using System;
using UnityEngine;
using Enums;


[Serializable]
public class SoundInfo
{
    public SoundId id;
    public SoundType type;
    public AudioClip clip;

}
