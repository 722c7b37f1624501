using UnityEngine;

public class Precinct_Scaler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Scale is 1 at 16:9. At 1920x1200 it is 1.6 / 1.778 = 0.9.
        var scale = Screen.width / (Screen.height * 1f) / (16f / 9f);
        gameObject.transform.localScale = Vector3.one * scale;
    }
}
