/*
 * Summons a pet next to its caster. It tries up to ten random spots within one unit on each axis
 * and takes the first that has a terrain tile, falling back to the caster's own position. It then
 * instantiates the pet, makes the caster its master and places a pooled summon particle there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class PetSummonItem : ActiveItem
{
    public GameObject petPrefab;
    public GameObject summonParticle;

    private void Awake()
    {
        PoolManager.SharedInstance.CreateEntity(summonParticle);
    }

    public override void Active(HostController caster, Hashtable data = null)
    {
        base.Active(caster, data);

        Vector3 position = caster.transform.position;
        Tilemap map = GameObject.FindGameObjectWithTag("Terrain").GetComponentInChildren<Tilemap>();
        
        for(int i=0;i<10;i++){
            Vector3 checkPosition = caster.transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            if(map.HasTile(map.WorldToCell(checkPosition))){
                position = checkPosition;
                break;
            }
        }

        GameObject go = Instantiate<GameObject>(petPrefab);
        go.transform.position = position;
        PetController controller = go.GetComponent<PetController>();
        controller.SetMaster(caster);

        GameObject particle = PoolManager.SharedInstance.GetEntity(summonParticle);
        if(particle != null)
            particle.transform.position = position;
    }
}
