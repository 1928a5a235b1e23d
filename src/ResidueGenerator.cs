/*
 * Instantiates the residue prefab and passes it to the pool manager. The copy is placed at this
 * position with the given world rotation and local scale.
 */
using UnityEngine;

public class ResidueGenerator : RemainGenerator
{

    public GameObject residue;


    override public void Generate(Quaternion rotation, Vector3 scale)
    {
        GameObject newResidue = GameObject.Instantiate(residue);
        PoolManager.SharedInstance.EnqueueResidue(newResidue);
        newResidue.transform.position = transform.position;
        newResidue.transform.localScale = scale;
        newResidue.transform.rotation = rotation;
    }

}
