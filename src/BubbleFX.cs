/*
 * Shows a short text that fades to transparent while sliding by movePosition, then destroys its
 * own GameObject. Init sets the colour and text and starts FadeOut, which advances t each frame at
 * 1/fadeTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class BubbleFX : MonoBehaviour
{
    public TextMeshProUGUI textComponent;
    public Vector3 movePosition;

    public float fadeTime = 2.0f;

    Vector3 startPosition;
    float fadeSpeed;
    Color initialColor;
    Color transparentColor;
    float t = 0;

    public void Init(Color newColor, string text)
    {
        // A zero fadeTime would make fadeSpeed infinite, so it becomes 0.1 seconds.
        if (fadeTime == 0)
        {
            fadeTime = 0.1f;
        }

        textComponent.color = newColor;
        textComponent.text = text;
        fadeSpeed = 1f / fadeTime;

        initialColor = newColor;
        transparentColor = initialColor;
        transparentColor.a = 0;

        startPosition = transform.localPosition;
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        while (t <= 1)
        {
            // With fadeTime 2, fadeSpeed is 0.5 and t reaches 1 after about two seconds.
            t += Time.deltaTime * fadeSpeed;
            textComponent.color = Color.Lerp(initialColor, transparentColor, t);
            transform.localPosition = Vector3.Lerp(startPosition, startPosition + movePosition, t);
            yield return null;
        }

        textComponent.color = transparentColor;
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }

}
