/*
 * Waits four seconds after the component starts, then has the shared game controller return to the
 * basement.
 */
using UnityEngine;
using System.Collections;

public class AutoBackBasement : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine(DelayBack());
	}
	
	IEnumerator DelayBack()
	{
		yield return new WaitForSeconds(4f);

		GameController.SharedInstance.BackToBasement();
	}
}
