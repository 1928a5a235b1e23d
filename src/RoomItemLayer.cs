using UnityEngine;

public class RoomItemLayer : MonoBehaviour
{
	/// <summary>
	/// Relative weight: two layers at 50 and 150 are chosen 25% and 75% of the time.
	/// </summary>
	[SerializeField]	public float spawnRate = 50f;	//	value of spawn
}
