/*
 * Floor button that spawns one hidden Steelyard as a sibling in Awake. The first solid collider to
 * enter lowers the button graphic and drops the weight onto mark. Later entries are ignored until
 * ButtonUp raises the graphic and re-arms the button.
 */
using UnityEngine;

public class SteelyardTrigger : MonoBehaviour {

	public Transform button;
	public Transform mark;
	public GameObject steelyard;

	private Steelyard sy;
	private bool isPressed;

	private Vector3 upPos = new Vector3(0, 0.428f, 0);
	private Vector3 downPos = new Vector3(0, 0.331f, 0);

	void Awake() {
		GameObject obj = GameObject.Instantiate(steelyard);
		sy = obj.GetComponent<Steelyard>();
		sy.transform.SetParent(transform.parent);
		sy.gameObject.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D collision) {
		if(collision.isTrigger || isPressed) return;
		ButtonDown();
	}

	public void ButtonDown() {
		button.localPosition = downPos;
		isPressed = true;
		sy.DropDown(mark.position);
	}

	public void ButtonUp() {
		button.localPosition = upPos;
		isPressed = false;
	}
}
