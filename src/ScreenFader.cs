using System;
using UnityEngine;

/// <summary>
/// Screen cover: alpha 1 is black, 0 is clear. FadeIn and FadeOut move it over FadeTime seconds.
/// </summary>
public class ScreenFader : MonoBehaviour {

	const float FadeTime = 0.5f;

	public float alpha;
	float target;

	public void Black() {
		alpha = 1f;
		target = 1f;
	}

	public void FadeIn() {
		target = 0f;
	}

	public void FadeOut() {
		target = 1f;
	}

	public bool IsClear() {
		return alpha <= 0f;
	}

	public bool IsBlack() {
		return alpha >= 1f;
	}

	void Update() {
		float step = Time.deltaTime / FadeTime;
		alpha = alpha < target ? Math.Min(alpha + step, target) : Math.Max(alpha - step, target);
	}
}
