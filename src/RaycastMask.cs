/*
 * Limits UI raycast hits to the non-transparent pixels of the attached Image's sprite.
 * IsRaycastLocationValid converts the screen point into rect coordinates measured from the
 * bottom-left corner. It then maps that point to a texel of the sprite's texture and accepts the
 * hit only when the texel's alpha is above zero.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {

	private Image _image;
	private Sprite _sprite;

	void Start () {
		_image = GetComponent<Image>();
	}
	
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		_sprite = _image.sprite;

		RectTransform rect = (RectTransform)transform;

		Vector2 point;
		RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out point);

		// Shifts the pivot-relative point so that (0,0) is the rect's bottom-left. For example,
		// with pivot 0.5 on a 200-wide rect, x of -100 becomes 0.
		Vector2 normPoint = new Vector2(point.x + rect.pivot.x * rect.rect.width, point.y + rect.pivot.y * rect.rect.height);

		Rect textRect = _sprite.textureRect;
		Rect rectRect = rect.rect; //sometimes different
		int x = 0, y = 0;
		switch (_image.type)
		{
			// Sliced borders keep their texture size, so points inside a border map one-to-one and
			// only the middle band is scaled.
			case Image.Type.Sliced:
				Vector4 border = _sprite.border;

				//horizontal
				if (normPoint.x < border.x)
				{
					x = Mathf.FloorToInt(textRect.x + normPoint.x);
				}
				else if (normPoint.x > rectRect.width - border.z)
				{
					x = Mathf.FloorToInt(textRect.x + textRect.width - (rectRect.width - normPoint.x));
				}
				else
				{
					// For example, with a rect width of 200, a texture width of 50 and borders of
					// 10, x of 100 maps to textRect.x plus 10 plus 90/180 times 30, which is
					// textRect.x plus 25.
					x = Mathf.FloorToInt(textRect.x + border.x + ((normPoint.x - border.x) / (rectRect.width - border.x - border.z) * (textRect.width - border.x - border.z)));
				}

				//vertical
				if (normPoint.y < border.y)
				{
					y = Mathf.FloorToInt(textRect.y + normPoint.y);
				}
				else if (normPoint.y > rectRect.height - border.w)
				{
					y = Mathf.FloorToInt(textRect.y + textRect.height - (rectRect.height - normPoint.y));
				}
				else
				{
					y = Mathf.FloorToInt(textRect.y + border.y + ((normPoint.y - border.y) / (rectRect.height - border.y - border.w) * (textRect.height - border.y - border.w)));
				}
				break;
				

			default:
				// Other image types stretch the whole texture rect proportionally over the rect.
				x = Mathf.FloorToInt(textRect.x + textRect.width * normPoint.x / rectRect.width);
				y = Mathf.FloorToInt(textRect.y + textRect.height * normPoint.y / rectRect.height);
				break;
		}

		// GetPixel throws UnityException for an unreadable texture. In that case the hit is
		// rejected and the component removes itself.
		try
		{
			Color color = _sprite.texture.GetPixel(x, y);
			return color.a > 0;
		}
		catch (UnityException)
		{
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this); //stop this from happening multiple times
			return false;
		}
	}
}
