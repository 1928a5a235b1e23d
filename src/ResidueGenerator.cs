using UnityEngine;

/// <summary>
/// Spawns a residue copy at this position and hands it to the pool.
/// </summary>
public class ResidueGenerator : RemainGenerator
{

    public GameObject residue;


    override public void Generate(Quaternion rotation, Vector3 scale)
    {
        GameObject _bloodPrint = GameObject.Instantiate(residue);
        PoolManager.SharedInstance.EnqueueResidue(_bloodPrint);
        _bloodPrint.transform.position = transform.position;
        _bloodPrint.transform.localScale = scale;
        _bloodPrint.transform.rotation = rotation;
    }

}
