/*
 * Parents an item under this transform and moves it so its sprite's rect centre lands on
 * showPosition, by adding the pivot's pixel distance from that centre converted to units. The
 * gizmo draws that point in the scene view.
 */
using UnityEngine;

public class CenterShow : MonoBehaviour {

	public Vector3 showPosition;
	public Vector3 ShowPositionInWorld { get { return transform.TransformPoint(showPosition); } }

	public virtual void SetupShow(Transform item) {
		item.SetParent(transform);
		var render = item.GetComponent<SpriteRenderer>();
		// Example: a 64x64 sprite with pivot (32,0) at 64 pixels per unit gives (0,-0.5), so the
		// sprite's centre sits exactly at showPosition.
		Vector2 pixelOffset = (render.sprite.pivot - 
			render.sprite.rect.size * 0.5f) / render.sprite.pixelsPerUnit;
		Vector3 offset = new Vector3(pixelOffset.x, pixelOffset.y, 0.0f);
		item.localPosition = showPosition + offset;
	}

	void OnDrawGizmos() {
		Gizmos.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
		Gizmos.DrawSphere(transform.TransformPoint(showPosition), 0.1f);
	}
}
