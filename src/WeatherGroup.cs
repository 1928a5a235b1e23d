/*
 * Picks one weather layer on Awake: all layers are hidden, then the one GlobalFunction.Choose
 * returns for their spawnRate values is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeatherGroup : MonoBehaviour
{
	[SerializeField]	public List<WeatherLayer>	layerList;
		
	[SerializeField]	public int					showIndex;
	
	void Awake()
	{
		var ratioTable		=	new List<float>();
		
		for(int i=0; i<layerList.Count; i++)
		{
			ratioTable.Add(layerList[i].spawnRate);
			layerList[i].gameObject.SetActive(false);
		}
		
		//	index = i の背景を決定します
		var chosenIndex		=	GlobalFunction.Choose(ratioTable.ToArray());
		layerList[chosenIndex].gameObject.SetActive(true);
	}
}
