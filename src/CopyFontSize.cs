/*
 * Each frame, sets this text's size from the main camera's aspect ratio: fixed 21 at 4:3 or
 * narrower, fixed 36 at 16:9 or wider, and auto-sizing between 21 and 36 otherwise.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class CopyFontSize : MonoBehaviour
{
    public TextMeshProUGUI text;

    // Start is called before the first frame update
    void Start()
    {
        setFontSize();
    }

    // Update is called once per frame
    void Update()
    {
        setFontSize();
    }

    private void setFontSize()
    {
        float divCoeff = 1;
        // Text containing a ja, ko or cn font tag is scaled by 0.6, so 16:9 gives 21.6 instead of
        // 36.
        if(GetComponent<TextMeshProUGUI>().text.Contains("<font=ja>") || GetComponent<TextMeshProUGUI>().text.Contains("<font=ko>") || GetComponent<TextMeshProUGUI>().text.Contains("<font=cn>"))
        {
            divCoeff = 0.6f;
        }

        if (Camera.main.aspect <= 1.3333334f)
        {
            GetComponent<TextMeshProUGUI>().enableAutoSizing = false;
            GetComponent<TextMeshProUGUI>().fontSize = 21*divCoeff;
        }
        else if (Camera.main.aspect >= 1.7777778f)
        {
            GetComponent<TextMeshProUGUI>().enableAutoSizing = false;
            GetComponent<TextMeshProUGUI>().fontSize = 36 * divCoeff;
        }
        else
        {
			GetComponent<TextMeshProUGUI>().enableAutoSizing = true;
			GetComponent<TextMeshProUGUI>().fontSizeMin = 21 * divCoeff;
			GetComponent<TextMeshProUGUI>().fontSizeMax = 36 * divCoeff;
        }
    }
}
