/*
 * A pooled marker sprite whose alpha pulses from the moment it is enabled; story markers add their
 * transform to a shared static list on spawn and remove it on despawn, when every marker is
 * reparented under the "Markers" pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCMarker : MonoBehaviour
{
    public static List<Transform> storyMarkers = new List<Transform>();
    public bool storyMarker = false;

    private SpriteRenderer ren;
    private Color color;

    private float stime;

    // Use this for initialization
    void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        color = new Color(1, 1, 1, 1);
    }

    private void OnEnable()
    {
        stime = Time.time;
    }

    void OnSpawned()
    {
        if (storyMarker)
        {
            storyMarkers.Add(transform);
        }
    }


    public void OnDespawned()
    {
        if (storyMarker)
        {
            storyMarkers.Remove(transform);
        }
        transform.SetParent(PathologicalGames.PoolManager.Pools["Markers"].transform);
    }
    // Update is called once per frame
    void Update()
    {
        // (cos(6t)+1)/2 keeps alpha within 0..1, fully opaque at enable and repeating about every
        // 1.05 seconds.
        color.a = (Mathf.Cos(((Time.time - stime) * 6)) + 1) * 0.5f;
        ren.color = color;
    }
}
