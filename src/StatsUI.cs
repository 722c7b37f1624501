/*
 * Links one stat type to its text label and its separate positive and negative sliders.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

[Serializable()]
public class StatsUI
{
    public StatsChange.StatChangeType type;
    public TextMeshProUGUI statText;
    public Slider statPositiveSlider;
    public Slider statNegativeSlider;
}
