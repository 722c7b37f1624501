/*
 * Moves an interior object to the centre of the camera view and freezes camera following while it
 * is shown, then restores both when it is hidden. OnHideInterior returns the object to the
 * position captured in Start, so OnShowInterior must not run before Start.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class InteriorPositioner : MonoBehaviour
{
    private Vector3 startWorldPosition;
    public float moveUp = 0f;

    private void Start()
    {
        startWorldPosition = transform.position;
    }

    public void OnShowInterior()
    {
        // ScreenToWorldPoint of the pixel centre gives the middle of the view in world space; the
        // integer division drops half a pixel on odd sizes.
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2, 0f));
        transform.position = new Vector3(transform.position.x, transform.position.y + moveUp, 0);
        Autosort[] tmp = GetComponentsInChildren<Autosort>();
        for (int i = 0; i < tmp.Length; i++)
        {
            tmp[i].enabled = true;
            tmp[i].doNotUpdate = false;
        }
        ProCamera2D.Instance.FollowHorizontal = false;
        ProCamera2D.Instance.FollowVertical = false;
    }

    public void OnHideInterior()
    {
        ProCamera2D.Instance.FollowHorizontal = true;
        ProCamera2D.Instance.FollowVertical = true;
        transform.position = startWorldPosition;
    }

    private void Update()
    {

    }
}
