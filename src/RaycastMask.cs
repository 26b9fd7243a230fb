/*
 * Makes a UI Image ignore clicks on its transparent pixels. IsRaycastLocationValid converts the
 * screen point to a pixel in the sprite texture and accepts the hit only when that pixel's alpha
 * is above zero. Start must have cached the Image before the first raycast. If reading the pixel
 * throws, the method logs the error, removes this component and rejects the hit.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {
	private Image _image;
	private Sprite _sprite;

	void Start () {
		this._image = GetComponent<Image>();
	}

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera){
		this._sprite = this._image.sprite;
		var rect = (RectTransform)transform;
		Vector2 output;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, sp, eventCamera, out output);
		// Shifts the pivot-relative point so that (0,0) is the bottom-left corner. For example,
		// with pivot 0.5 and width 100, an output.x of -50 becomes 0.
		var localPoint = new Vector2(output.x + rect.pivot.x * rect.rect.width, output.y + rect.pivot.y * rect.rect.height);

		var myRect = _sprite.textureRect;
		var imageRect = rect.rect;

		int x;
		int y;
		switch (this._image.type) {
		// Sliced images map the borders one to one and stretch only the centre. For example,
		// borders of 10, rect width 200 and sprite width 50 send localPoint 105 to 10 + 95/180 ×
		// 30 ≈ 25.8 past myRect.x.
		case Image.Type.Sliced:
			var border = _sprite.border;
			if (localPoint.x < border.x) {
				x = Mathf.FloorToInt(myRect.x + localPoint.x);
			} else if (localPoint.x > imageRect.width - border.z) {
				x = Mathf.FloorToInt(myRect.x + myRect.width - (imageRect.width - localPoint.x));
			} else {
				x = Mathf.FloorToInt(myRect.x + border.x + (localPoint.x - border.x) / (imageRect.width - border.x - border.z) * (myRect.width - border.x - border.z));
			}
			if (localPoint.y < border.y) {
				y = Mathf.FloorToInt(myRect.y + localPoint.y);
			} else if (localPoint.y > imageRect.height - border.w) {
				y = Mathf.FloorToInt(myRect.y + myRect.height - (imageRect.height - localPoint.y));
			} else {
				y = Mathf.FloorToInt(myRect.y + border.y + (localPoint.y - border.y) / (imageRect.height - border.y - border.w) * (myRect.height - border.y - border.w));
			}
			break;
		default:
			// Every other image type is scaled linearly from the rect size to the texture rect
			// size.
			var xrate = myRect.width / imageRect.width;
			var yrate = myRect.height / imageRect.height;

			x = Mathf.FloorToInt(myRect.x + (localPoint.x * xrate));
			y = Mathf.FloorToInt(myRect.y + (localPoint.y * yrate));
			break;
		}

		try{
			// GetPixel needs a readable texture.
			return this._sprite.texture.GetPixel(x, y).a > 0;
		}catch (UnityException){
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this);
			return false;
		}
	}
}
