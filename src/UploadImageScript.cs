/*
 * Pulses an outlined image while InGameSaveManager.Synchronizing or debugBool is true, and hides
 * it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UploadImageScript: MonoBehaviour
{
    static UploadImageScript instance;
    public static UploadImageScript Instance {get {return instance;} set {instance = value;}}
    void Awake()
    {
        myOutline = GetComponent<Outline>();
        myImage = GetComponent<Image>();
        myRectTransform = GetComponent<RectTransform>();
        // Stored once, so the pulse always scales from the original width instead of compounding.
        InitialSize = myRectTransform.sizeDelta;
        myOutline.effectColor = new Color(1.0f,1.0f,1.0f,1.0f);
        Instance = this;
        myOutline.enabled = false;
        myImage.enabled = false;
    }

    public float actualSize = 0.0f;
    public bool debugBool = false;

    #region Parameters
    private Outline myOutline;
    private Image myImage;
    private RectTransform myRectTransform;
    private Vector2 InitialSize;
    public Vector2 minVal = Vector2.zero;
    public Vector2 maxVal = Vector2.one;
    public float speed = 2.0f;
    [Range(0.0f, 1.0f)]
    public float alphaMin = 0.2f;
    [Range(0.0f, 1.0f)]
    public float alphaMax = 1.0f;
    public float maxBonusSize = 20.0f;
    private int animationDirection;
    public float percentChange;
    #endregion
    #region Methodes
    void Update()
    {
        // Each active frame moves the outline distance toward whichever bound it last touched, at
        // speed per second, then clamps it. A 0-to-1 fraction of the distance between the bounds
        // drives size and alpha. With minVal.x 0 and maxVal.x 1, a distance of 0.5 gives 0.5, so a
        // 40-wide image becomes 40 + 0.5 × 20 = 50 and alpha becomes 0.2 + 0.8 × 0.5 = 0.6 with
        // the defaults.
        if (InGameSaveManager.Synchronizing || debugBool)
        {
            if (!myOutline.enabled)
                myOutline.enabled = true;
            if (!myImage.enabled)
                myImage.enabled = true;
            // Only the x component decides direction and clamping; when clamped, the whole vector
            // is set to the bound.
            if (myOutline.effectDistance.x <= minVal.x)
            {
                animationDirection = 1;
            }
            if (myOutline.effectDistance.x >= maxVal.x)
            {
                animationDirection = -1;
            }
            myOutline.effectDistance += Vector2.one * Time.deltaTime * animationDirection * speed;
            if (myOutline.effectDistance.x < minVal.x) { myOutline.effectDistance = minVal; }
            if (myOutline.effectDistance.x > maxVal.x) { myOutline.effectDistance = maxVal; }
            percentChange = (myOutline.effectDistance.x - minVal.x) / (maxVal.x - minVal.x);
            actualSize = InitialSize.x + percentChange * maxBonusSize;
            // Both sides use the initial width, so the image stays square.
            myRectTransform.sizeDelta = new Vector2(actualSize, actualSize);
            myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, alphaMin + (alphaMax - alphaMin) * percentChange);
            myOutline.effectColor = new Color(myOutline.effectColor.r, myOutline.effectColor.g, myOutline.effectColor.b, alphaMin + (alphaMax - alphaMin) * percentChange);
        }
        else
        {
            // Resetting to minVal means the next active frame starts at the lower bound, sets
            // direction to 1 and grows.
            myOutline.effectDistance = minVal;
            myOutline.enabled = false;
            myImage.enabled = false;
        }
    }
    #endregion
}
