/*
 * Added to a summoned minion, it tells the summoner one minion is gone on each disable, including
 * deactivation.
 */
using UnityEngine;

public class SummonDeadCallback : MonoBehaviour {

	private ISummonControl host;

	public void SetTarget(ISummonControl host)
	{
		this.host = host;
	}

	private void OnDisable()
	{
		host.SummonDeadCallback ();
	}
}
