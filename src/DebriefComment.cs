/*
 * Pairs a debrief text with integer changes keyed by StatsChange's stat types.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DebriefComment
{
    [TextArea]
    public string text;
    public Dictionary<StatsChange.StatChangeType, int> statChanges = new Dictionary<StatsChange.StatChangeType, int>();
}
