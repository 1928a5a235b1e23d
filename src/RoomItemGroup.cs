/*
 * Randomizes room decoration on Awake: every layer is hidden, then the one GlobalFunction.Choose
 * returns for the layers' spawnRate values is shown. An empty list leaves everything as it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomItemGroup : MonoBehaviour
{
	[SerializeField]	public List<RoomItemLayer>	layerList;
	
	[SerializeField]	public int					showIndex;
	
	void Awake()
	{
		if(layerList.Count == 0)	return;
		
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
