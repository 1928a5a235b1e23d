/*
 * On Awake, deactivates every spawn layer, lets GlobalFunction.Choose pick an index from their
 * spawnRate values, then activates only that layer and starts its spawning.
 */
using NorbeVex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemySpawnGroup : MonoBehaviour
{
    [SerializeField]
    public List<EnemySpawnLayer> layerList;

    [SerializeField]
    public int showIndex;

    void Awake()
    {
        List<float> rates = new List<float>();
        for(int i=0;i< layerList.Count; i++)
        {
            rates.Add(layerList[i].spawnRate);
            layerList[i].gameObject.SetActive(false);
        }

        // Rates are added in list order, so the returned index maps straight back into layerList.
        int index = GlobalFunction.Choose(rates.ToArray());
        layerList[index].gameObject.SetActive(true);
        layerList[index].StartSpawn();

    }
}
