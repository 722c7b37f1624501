using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for all minigames used in trunktunnel.
/// </summary>
public class MiniGame : MonoBehaviour
{
    public enum ResultType
    {
        TrunkNoMoreMoves, //trunk loader
        TrunkContrabandFound, //trunk loader
        TrunkLegalItemFound, //trunk loader
        TimeIsUp
    }

    public bool isStandalone;

    [HideInInspector]
    public bool success;

    [HideInInspector]
    public float duration;

    [HideInInspector]
    public float currentTime;

    [HideInInspector]
    public bool isInitialized;

    [HideInInspector]
    public int difficulty;

    [HideInInspector]
    public bool isBlocked;

    Canvas canvas;
    GraphicRaycaster raycaster;

    /// <summary>
    /// Init the minigame. After initialization, the game starts automatically in Update().
    /// </summary>
    public virtual void Init(int difficulty = 0, float duration = 0f)
    {
        currentTime = 0;
        this.duration = duration;
        this.difficulty = difficulty;
        isInitialized = true;

        canvas = gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        // overrideSorting with order 49 draws the minigame above parent canvases with a lower
        // order.
        canvas.sortingOrder = 49;
        raycaster = gameObject.AddComponent<GraphicRaycaster>();
    }

    /// <summary>
    /// End game with specified condition.
    /// </summary>
    public virtual void GameOver(ResultType type)
    {
    }

    /// <summary>
    /// Function called by trunktunnel to check if there are no more legal moves against the user.
    /// </summary>
    public virtual void CheckEndGameConditions()
    {
    }

    public void Update()
    {
        // do nothing if it's not initialized
        if (!isInitialized)
        {
            return;
        }

        // Untimed games never end from Update.
        if (duration == 0f)
        {
            return;
        }

        // Time keeps adding up until it passes duration, then TimeIsUp fires once and
        // isInitialized is cleared so it does not fire again. With duration 5 at 60 fps it fires
        // on the frame after currentTime passes 5.
        if (currentTime <= duration)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            GameOver(ResultType.TimeIsUp);
            isInitialized = false;
        }
    }
}
