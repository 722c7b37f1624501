using System.Collections.Generic;
using UnityEngine;
using Story;

/// <summary>
/// Key V or a three-finger touch toggles DrawGizmo; OnGUI only tints GUI red while it is on.
/// </summary>
public class SaveOnGuiDebug : MonoBehaviour {

    public static string lastUnlockedAchievement = string.Empty;
    public static string achieved = string.Empty;

    public static int nextCall = 0; // needed for functions for delays.

    bool DrawGizmo = false;

    List<Story.Event> activeEvents = new List<Story.Event>();


    public TelteVel.ConnectionState cloudState = TelteVel.ConnectionState.Disconnected;

    public static List<StoryNPC> StoryNPCs = new List<StoryNPC>(); //Temporary to find null characters


    void Start()
    {
    }

    public void SetList(List<Story.Event> AE)
    {
        activeEvents = AE;
    }

    void Update()
    {
        // A three-finger touch toggles only on the frame a finger lands, so holding it flips the
        // flag once.
        if (Input.GetKeyDown(KeyCode.V) || (Input.touches.Length >= 3 && System.Array.Exists(Input.touches, t => t.phase == TouchPhase.Began)))
        {
            DrawGizmo = !DrawGizmo;
        }
    }

    void OnGUI()
    {
        if (DrawGizmo)
        {
            GUI.color = Color.red;
        }
    }
}
