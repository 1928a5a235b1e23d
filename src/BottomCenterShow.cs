/*
 * CenterShow variant that corrects only the sprite's horizontal pivot offset, leaving vertical
 * placement to the sprite's own pivot at showPosition.
 */
using UnityEngine;

public class BottomCenterShow : CenterShow {

	public override void SetupShow(Transform item) {
		item.SetParent(transform);
		var render = item.GetComponent<SpriteRenderer>();
		Vector2 pixelOffset = (render.sprite.pivot - 
			render.sprite.rect.size * 0.5f) / render.sprite.pixelsPerUnit;
		Vector3 offset = new Vector3(pixelOffset.x, 0.0f, 0.0f);
		item.localPosition = showPosition + offset;
	}
}
