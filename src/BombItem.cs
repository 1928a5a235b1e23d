/*
 * Active item that throws a bomb along the Direction entry of the data table and drops a fragment
 * the opposite way from the same spot, queuing the fragment with the pool manager. Callers must
 * pass data holding a Vector2 under Direction.
 */
using UnityEngine;
using System.Collections;

public class BombItem: ActiveItem {
	public GameObject bombPrefab;
	public GameObject dropfragment;

	public override void Active(HostController caster, Hashtable data = null) {
		base.Active(caster, data);
		Vector2 dir = (Vector2)data["Direction"];
		
		GameObject bombObj = GameObject.Instantiate(bombPrefab);
		bombObj.transform.position = transform.position;
		bombObj.GetComponent<Bomb>().Fire(dir);

		GameObject dropFragObj = GameObject.Instantiate(dropfragment);
		dropFragObj.transform.position = transform.position;
		dropFragObj.GetComponent<DropObject>().SetDirection(-dir);
		PoolManager.SharedInstance.EnqueueFragment(dropFragObj);
	}
}
