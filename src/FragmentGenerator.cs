/*
 * Breaks an object into sprite fragments. Generate spawns one fragment per sprite in pieces,
 * scattered around this position, plus one base fragment exactly here when basePiece is set. Each
 * fragment is pushed along the force with this renderer's sorting order and passed to the pool
 * manager. The prefabs come from piecesObject and baseObject, or from Resources when those are
 * unassigned.
 */
using UnityEngine;

public class FragmentGenerator : DropGenerator
{
    public Sprite[] pieces;
    public GameObject piecesObject;

    public Sprite basePiece;
    public GameObject baseObject;
    public override void Generate(Vector2 force)
    {
        GameObject fragmentPrefab = null;
        if(piecesObject != null)
        {
            fragmentPrefab = piecesObject;
        } else
        {
            fragmentPrefab = Resources.Load<GameObject>("Prefab/Fragment/frag_pieces");
        }

        for (int i = 0; i < pieces.Length; i++)
        {
            GameObject fragment = GameObject.Instantiate(fragmentPrefab);
            fragment.GetComponent<SpriteRenderer>().sprite = pieces[i];
            // Offsets span ±0.64 horizontally and 0 to 1.28 upward, so no piece starts below this
            // object.
            fragment.transform.position = transform.position + new Vector3(Random.Range(-0.64f, 0.64f), Random.Range(0, 1.28f), 0);
            fragment.GetComponent<DropObject>().SetDirection(force, GetComponent<Renderer>().sortingOrder);

            PoolManager.SharedInstance.EnqueueFragment(fragment);
        }

        GameObject basePrefab = null;
        if (baseObject != null)
        {
            basePrefab = baseObject;
        }
        else
        {
            basePrefab = Resources.Load<GameObject>("Prefab/Fragment/frag_base_piece");
        }

        if (basePiece != null) {
            GameObject fragment = GameObject.Instantiate(basePrefab);
            fragment.GetComponent<SpriteRenderer>().sprite = basePiece;
            fragment.transform.position = transform.position;
            fragment.GetComponent<DropObject>().SetDirection(force, GetComponent<Renderer>().sortingOrder);

            PoolManager.SharedInstance.EnqueueFragment(fragment);
        }
    }
}
