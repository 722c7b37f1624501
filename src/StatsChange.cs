/*
 * One stat adjustment: which stat type and by how much.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StatsChange
{
    public enum StatChangeType { None, Money, Police, Mafia, Gang, People }

    public StatChangeType statsType;
    public int statsChangeValue;
}
