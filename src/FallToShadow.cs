/*
 * Moves the renderer to the "Shadow" sorting layer, once, after changeTime seconds of updates.
 */
using UnityEngine;

public class FallToShadow : MonoBehaviour
{
	public float changeTime;
	float timer;
	bool isChanged;

	void Update()
	{
		timer	+=	Time.deltaTime;

		if(isChanged == false && timer > changeTime)
		{
			isChanged	=	true;

			GetComponent<Renderer>().sortingLayerName	=	"Shadow";
		}
	}
}
