/*
 * Reroutes a Button's explicit navigation away from neighbours that are inactive, and can restore
 * the original links. Awake snapshots the four targets set on the button and subscribes to two
 * static OptionsMenu events. CheckButtonEnabled swaps each inactive neighbour for the matching
 * Inspector fallback, and ResetButtonsNavigation puts the snapshot back.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Rewired.UI.ControlMapper;

public class RedirectMove : MonoBehaviour {
    Button thisButton;

    /// <summary>
    /// Fallbacks used only when the current neighbour in that direction is inactive; a null
    /// fallback clears that direction.
    /// </summary>
    public Selectable upSelectable;
    public Selectable downSelectable;
    public Selectable leftSelectable;
    public Selectable rightSelectable;

    /// <summary>
    /// Navigation targets as they were when Awake ran; ReturnToStandard restores these.
    /// </summary>
    Selectable standardUpS;
    Selectable standardDownS;
    Selectable standardLeftS;
    Selectable standardRightS;


    void Awake()
    {
        thisButton = GetComponent<Button>();
        // Subscribes to static events; OnDestroy unsubscribes.
        OptionsMenu.CheckButtonEnabled += CheckButtonsEnabled;
        OptionsMenu.ResetButtonsNavigation += ReturnToStandard;
        standardUpS = thisButton.navigation.selectOnUp;
        standardDownS = thisButton.navigation.selectOnDown;
        standardLeftS = thisButton.navigation.selectOnLeft;
        standardRightS = thisButton.navigation.selectOnRight;
    }

    void OnDestroy()
    {
        OptionsMenu.CheckButtonEnabled -= CheckButtonsEnabled;
        OptionsMenu.ResetButtonsNavigation -= ReturnToStandard;
    }

    void Update()
    {
    }
	
    /// <summary>
    /// Each direction is handled on its own, and only a non-null, inactive target is replaced. The
    /// fallback itself is not checked for being active, so calling again can replace it in turn.
    /// </summary>
    public void CheckButtonsEnabled()
    {
        if (thisButton.navigation.selectOnUp != null)
            if (!thisButton.navigation.selectOnUp.IsActive())
            {
                // Navigation is a struct and the property returns a copy, so the copy is changed
                // and then assigned back to take effect.
                var navigation = thisButton.navigation;
                navigation.selectOnUp = upSelectable;
                thisButton.navigation = navigation;
            }

        if (thisButton.navigation.selectOnDown != null)
            if (!thisButton.navigation.selectOnDown.IsActive())
            {
                var navigation = thisButton.navigation;
                navigation.selectOnDown = downSelectable;
                thisButton.navigation = navigation;
            }

        
        if (thisButton.navigation.selectOnRight != null)
            if (!thisButton.navigation.selectOnRight.IsActive())
            {
                var navigation = thisButton.navigation;
                navigation.selectOnRight = rightSelectable;
                thisButton.navigation = navigation;
            }

        if (thisButton.navigation.selectOnLeft != null)
            if (!thisButton.navigation.selectOnLeft.IsActive())
            {
                var navigation = thisButton.navigation;
                navigation.selectOnLeft = leftSelectable;
                thisButton.navigation = navigation;
            }
    }

    public void ReturnToStandard()
    {
        var navigation = thisButton.navigation;
        navigation.selectOnUp = standardUpS;
        navigation.selectOnDown = standardDownS;
        navigation.selectOnLeft = standardLeftS;
        navigation.selectOnRight = standardRightS;
        thisButton.navigation = navigation;
    }
}
