/*
 * Repeatedly animates the material's _glimmer value. After waitingTime seconds it lerps from
 * fromValue to toValue over shiningTime, then restarts the wait. Enabling resets both timers and
 * the value.
 */
using UnityEngine;

public class ShiningControl : MonoBehaviour
{
	public float shiningTime;
	public float fromValue;
	public float toValue;
	public float waitingTime;

	Renderer render;

	float sTimer;
	float wTimer;

	void OnEnable()
	{
		sTimer	=	0f;
		wTimer	=	0f;

		if(render == null)
		{
			render	=	GetComponent<Renderer>();
		}

		// render.material gives this renderer its own material instance, so other renderers
		// sharing the material are unaffected.
		render.material.SetFloat("_glimmer", fromValue);
	}

	void Update()
	{
		wTimer	+=	Time.deltaTime;

		if(wTimer > waitingTime)
		{
			sTimer	+=	Time.deltaTime;

			if(sTimer < shiningTime)
			{
				var value	=	Mathf.Lerp(fromValue, toValue, sTimer / shiningTime);
				
				render.material.SetFloat("_glimmer", value);
			}
			else
			{
				// Both timers restart; the glimmer keeps its last lerped value until the next
				// shine begins.
				sTimer	=	0f;
				wTimer	=	0;
			}
		}
	}
}
