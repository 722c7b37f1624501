/*
 * Positions a pooled speech bubble on a UI canvas next to a speaking transform and picks which
 * tail to show so the bubble stays inside the camera viewport. Show stores the speaker, the
 * requested placement and an anchor offset. While a speaker is set, Update recomputes the layout
 * every frame through UpdateWindowPlacement. AddOptions fills two option texts and resets the
 * choice to 0, hover calls recolour them, and Choice records the picked number for GetChoice. When
 * the speaker is cleared while Open is true, Update returns the bubble to the Bubbles pool.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Bubble : MonoBehaviour
{
    public enum Placement
    {
        Bottom, BottomLeft, BottomRight, Left, Right, Top, TopLeft, TopRight
    }

    /// <summary>
    /// Set true by Show and false by CloseWindow; Update uses it so the bubble is despawned only
    /// once after the speaker is gone.
    /// </summary>
    public bool Open { get; set; }

    public Color textNormal = Color.black;
    public Color textSelected = new Color(0.5f, 0, 0);

    public GameObject tailBottom;
    public GameObject tailBottomLeft;
    public GameObject tailBottomRight;
    public GameObject tailLeft;
    public GameObject tailRight;

    public TextMeshProUGUI option1Text;
    public TextMeshProUGUI option2Text;
    public TextMeshProUGUI text;
    public Slider slider;

    public bool showDebug = false;

    /// <summary>
    /// RectTransform of this object, cached in Awake; every layout pass reads its size and pivot
    /// and writes its anchored position.
    /// </summary>
    private RectTransform bubble;
    private bool tails;

    private Placement _placement;

    /// <summary>
    /// Transform being followed; a non-null value keeps the bubble repositioning each frame, while
    /// null with Open set closes it.
    /// </summary>
    private Transform actor;
    /// <summary>
    /// World-space offset added to the speaker's position, taken from its Actor component or zero
    /// when there is none.
    /// </summary>
    private Vector3 anchorVector;

    /// <summary>
    /// Tail sizes read once in Awake, or zero for unassigned tails; they widen the edge checks and
    /// raise the bubble above bottom tails.
    /// </summary>
    private Vector2 bSize, blSize, brSize, lSize, rSize;
    /// <summary>
    /// Kept in the same display-scaled units as the anchored position, and stored as fields so the
    /// debug overlay can show the last computed layout.
    /// </summary>
    private int bubbleSize, bubbleHeight, leftBoundary, rightBoundary, topBoundary, leftEdge, rightEdge;
    private Vector2 sPosition, fPosition;
    private Vector3 wposition;
    private Placement attempted;
    /// <summary>
    /// Selected option number; it is 0 after AddOptions until Choice stores another.
    /// </summary>
    private int _option;

    private void ShowTail(GameObject tail)
    {
        if (tail != null)
            tail.SetActive(true);
    }

    private void HideTail(GameObject tail)
    {
        if (tail != null)
            tail.SetActive(false);
    }

    private void Awake()
    {
        bubble = GetComponent<RectTransform>();

        bSize = tailBottom ? tailBottom.GetComponent<RectTransform>().sizeDelta : Vector2.zero;
        blSize = tailBottomLeft ? tailBottomLeft.GetComponent<RectTransform>().sizeDelta : Vector2.zero;
        brSize = tailBottomRight ? tailBottomRight.GetComponent<RectTransform>().sizeDelta : Vector2.zero;
        lSize = tailRight ? tailRight.GetComponent<RectTransform>().sizeDelta : Vector2.zero;
        rSize = tailLeft ? tailLeft.GetComponent<RectTransform>().sizeDelta : Vector2.zero;
    }

    private void OnGUI()
    {
        if (showDebug)
        {
            GUILayout.BeginArea(new Rect(10, 30, 250, 250), GUI.skin.box);
            GUILayout.Label("Start position: " + sPosition);
            GUILayout.Label("Bubble size: " + bubbleSize);
            GUILayout.Label("Left boundary: " + leftBoundary);
            GUILayout.Label("Right boundary: " + rightBoundary);
            GUILayout.Label("Top boundary: " + topBoundary);
            GUILayout.Label("Final position: " + fPosition);
            GUILayout.Label("Left edge: " + leftEdge);
            GUILayout.Label("Right edge: " + rightEdge);
            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Hides every tail, projects the speaker's anchor point to scaled screen units, chooses a
    /// placement against the viewport boundaries, shows the matching tail and finally clamps the
    /// bubble under the top boundary.
    /// </summary>
    private void UpdateWindowPlacement()
    {
        HideTail(tailLeft);
        HideTail(tailRight);
        HideTail(tailBottom);
        HideTail(tailBottomLeft);
        HideTail(tailBottomRight);

        wposition = actor.position + anchorVector;

        int displayScale = Game.DisplayScale;
        sPosition = Camera.main.WorldToScreenPoint(wposition);
        // Screen pixels are divided by Game.DisplayScale and rounded, so with scale 2 a point at x
        // 640 becomes 320; the boundaries below use the same scale.
        sPosition.x = Mathf.RoundToInt(sPosition.x / displayScale);
        sPosition.y = Mathf.RoundToInt(sPosition.y / displayScale);
        fPosition = new Vector2(sPosition.x, sPosition.y);
        bubbleSize = (int)bubble.sizeDelta.x;
        // Height of the part above the pivot, truncated: a height of 80 with pivot y 0.25 gives
        // 60; it feeds the top clamp.
        bubbleHeight = (int)(bubble.sizeDelta.y - bubble.sizeDelta.y * bubble.pivot.y);
        // The cast applies before the division, so boundaries use integer division of the pixel x;
        // left and right come from the game camera's viewport edges, top from its position plus
        // orthographic size.
        leftBoundary = (int)Camera.main.WorldToScreenPoint(new Vector2(Game.Instance.gameCamera.viewportLeft, 0)).x / displayScale;
        rightBoundary = (int)Camera.main.WorldToScreenPoint(new Vector2(Game.Instance.gameCamera.viewportRight, 0)).x / displayScale;
        topBoundary = (int)Camera.main.WorldToScreenPoint(new Vector2(0, Game.Instance.gameCamera.cameraTransform.position.y + Game.Instance.gameCamera.Camera.orthographicSize)).y / displayScale;

        attempted = _placement;

        // A speaker at or past either viewport edge overrides the requested placement with a side
        // tail.
        if (fPosition.x >= rightBoundary)
        {
            attempted = Placement.Right;
        }
        else if (fPosition.x <= leftBoundary)
        {
            attempted = Placement.Left;
        }

        int iter = 0;

        if (attempted == Placement.Left)
        {
            // Pulls the bubble's centre inside the left boundary by half its width (integer
            // division) plus the tail size's y component; the Right case mirrors this.
            fPosition.x = leftBoundary + bubbleSize / 2 + lSize.y;
        }
        else if (attempted == Placement.Right)
        {
            fPosition.x = rightBoundary - bubbleSize / 2 - rSize.y;
        }
        else
        {
            HideTail(tailBottom);
            HideTail(tailBottomLeft);
            HideTail(tailBottomRight);

            // Centred Bottom switches to BottomRight or BottomLeft when it overflows, and a
            // shifted placement that still overflows returns to Bottom. If both sides overflow,
            // Bottom, BottomRight, Bottom runs until iter reaches 4, then the bubble falls back to
            // Bottom centred on the speaker.
            while (true)
            {
                iter++;

                if (iter > 3)
                {
                    attempted = Placement.Bottom;
                    fPosition.x = sPosition.x;
                    break;
                }

                switch (attempted)
                {
                    case Placement.Bottom: fPosition.x = sPosition.x; break;
                    // BottomLeft moves the centre right by half the width and BottomRight moves it
                    // left by the same amount.
                    case Placement.BottomLeft: fPosition.x = sPosition.x + bubbleSize / 2; break;
                    case Placement.BottomRight: fPosition.x = sPosition.x - bubbleSize / 2; break;
                }

                if (attempted == Placement.BottomLeft)
                {
                    leftEdge = (int)fPosition.x;
                    // Example: speaker x 300, width 100 and tail x 10 give fPosition.x 350,
                    // leftEdge 350 and rightEdge 410; only rightEdge is tested.
                    rightEdge = (int)(fPosition.x + bubbleSize / 2 + blSize.x);

                    if (rightEdge > rightBoundary)
                    {
                        attempted = Placement.Bottom;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (attempted == Placement.BottomRight)
                {
                    leftEdge = (int)(fPosition.x - bubbleSize / 2 - brSize.x);
                    rightEdge = (int)fPosition.x;

                    if (leftEdge < leftBoundary)
                    {
                        attempted = Placement.Bottom;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    // Requested placements other than the bottom ones, such as Top, keep
                    // fPosition.x at the speaker and reach this centred check; if they fit they
                    // leave the loop unchanged, so no tail is shown and y is not raised.
                    leftEdge = (int)(fPosition.x - bubbleSize / 2);
                    rightEdge = (int)(fPosition.x + bubbleSize / 2);

                    // A right overflow is tested first, so when both edges overflow BottomRight is
                    // tried.
                    if (rightEdge > rightBoundary)
                    {
                        attempted = Placement.BottomRight;
                    }
                    else if (leftEdge < leftBoundary)
                    {
                        attempted = Placement.BottomLeft;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // Bottom tails also lift the bubble by that tail's height; side tails leave y unchanged.
        switch (attempted)
        {
            case Placement.Bottom: ShowTail(tailBottom); fPosition.y += bSize.y; break;
            case Placement.BottomLeft: ShowTail(tailBottomLeft); fPosition.y += blSize.y; break;
            case Placement.BottomRight: ShowTail(tailBottomRight); fPosition.y += brSize.y; break;
            case Placement.Left: ShowTail(tailLeft); break;
            case Placement.Right: ShowTail(tailRight); break;
        }

        fPosition.x = Mathf.RoundToInt(fPosition.x);
        fPosition.y = Mathf.RoundToInt(fPosition.y);

        // Keeps the part above the pivot one unit below the top boundary: y 300, height 80 and top
        // 360 overflow by 20, so y drops by 21 to 279.
        if (fPosition.y + bubbleHeight > topBoundary)
        {
            fPosition.y -= fPosition.y + bubbleHeight - topBoundary + 1;
        }

        bubble.anchoredPosition = fPosition;
    }

    /// <summary>
    /// Runs when this instance is spawned from the pool: it is parked off screen and deactivated
    /// with no speaker, so it stays hidden and still until Show activates it.
    /// </summary>
    private void OnSpawned()
    {
        GUIHelpers.SetAnchoredPosition(bubble, new Vector2(Screen.width + 1000, 0));
        actor = null;
        gameObject.SetActive(false);
    }

    public void AddText(string message)
    {
        if (text != null)
            text.text = message;
    }

    /// <summary>
    /// A text containing "russian" is drawn in normal style and any other text in bold; the choice
    /// is then reset to 0 and both colours return to textNormal.
    /// </summary>
    public void AddOptions(string option1, string option2)
    {
        if (option1Text != null)
        {
            option1Text.text = option1;
            if (option1.Contains("russian"))
            {
                option1Text.fontStyle = FontStyles.Normal;
            }
            else
            {
                option1Text.fontStyle = FontStyles.Bold;
            }
        }
        if (option2Text != null)
        {
            option2Text.text = option2;
            if (option2.Contains("russian"))
            {
                option2Text.fontStyle = FontStyles.Normal;
            }
            else
            {
                option2Text.fontStyle = FontStyles.Bold;
            }
        }

        _option = 0;

        OptionExit(0);
    }

    /// <summary>
    /// Does nothing for a null speaker. In GameSettings.RecordingMode the object is not activated,
    /// yet Open is still set; the highlight coroutines are restarted only when both option texts
    /// are assigned.
    /// </summary>
    public void Show(Transform speaker, Placement placement)
    {
        if (speaker != null)
        {
            actor = speaker;
            _placement = placement;

            Actor a = speaker.gameObject.GetComponent<Actor>();

            if (a)
            {
                anchorVector = a.GetBubbleAnchor();
            }
            else
            {
                anchorVector = Vector3.zero;
            }

            if (!GameSettings.RecordingMode)
                gameObject.SetActive(true);

            Open = true;

            if (option1Text != null && option2Text != null)
            {
                if (option1Text.transform.parent.GetComponent<HighlightButtonFromEmulator>())
                {
                    Debug.Log("Wlaczam cotrute");
                    option1Text.transform.parent.GetComponent<HighlightButtonFromEmulator>().RestartCoroutine();
                }
                if (option2Text.transform.parent.GetComponent<HighlightButtonFromEmulator>())
                {

                    Debug.Log("Wlaczam cotrute");
                    option2Text.transform.parent.GetComponent<HighlightButtonFromEmulator>().RestartCoroutine();
                }
            }
        }
    }

    /// <summary>
    /// Skipped on Android TV and tvOS; option 1 colours the first text and any other number colours
    /// the second.
    /// </summary>
    public void OptionEnter(int option)
    {
        if (Game.IsAndroidTV || Game.isTvOS)
        {
            return;
        }

        if (option == 1)
        {
            option1Text.color = textSelected;
        }
        else
        {
            option2Text.color = textSelected;
        }
    }

    /// <summary>
    /// Resets both texts to textNormal whatever the argument, except on Android TV and tvOS.
    /// </summary>
    public void OptionExit(int option)
    {
        if (Game.IsAndroidTV || Game.isTvOS)
        {
            return;
        }

        option1Text.color = textNormal;
        option2Text.color = textNormal;
    }

    public void MouseEnter()
    {
    }

    public void MouseExit()
    {
    }

    public void Choice(int option)
    {
        _option = option;
    }

    public int GetChoice()
    {
        return _option;
    }

    /// <summary>
    /// Despawns into the Bubbles pool and clears Open and the speaker, so Update will not try to
    /// close it again.
    /// </summary>
    public void CloseWindow()
    {
        PathologicalGames.PoolManager.Pools["Bubbles"].Despawn(transform);
        Open = false;
        actor = null;
    }

    private void Update()
    {
        if (actor != null)
        {
            UpdateWindowPlacement ();
        }
        else if (Open)
        {
            CloseWindow();
        }
    }
}
