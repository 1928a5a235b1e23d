using UnityEngine;

/// <summary>
/// Splits a prop into one fragment per sprite plus an optional base piece, all thrown along the hit
/// force.
/// </summary>
public class FragmentGenerator : DropGenerator
{
    public Sprite[] pieces;
    public GameObject piecesObject;

    public Sprite basePiece;
    public GameObject baseObject;
    public override void Generate(Vector2 force)
    {
        GameObject framgentPrefab = null;
        if(piecesObject != null)
        {
            framgentPrefab = piecesObject;
        } else
        {
            // Falls back to a shared prefab from Resources when no prefab is set in the inspector.
            framgentPrefab = Resources.Load<GameObject>("Prefab/Fragment/frag_pieces");
        }

        for (int i = 0; i < pieces.Length; i++)
        {
            GameObject framgent = GameObject.Instantiate(framgentPrefab);
            framgent.GetComponent<SpriteRenderer>().sprite = pieces[i];
            // Scatter is ±0.64 horizontally and 0 to 1.28 upward, so pieces start above the prop
            // and never below it.
            framgent.transform.position = transform.position + new Vector3(Random.Range(-0.64f, 0.64f), Random.Range(0, 1.28f), 0);
            // Passes this renderer's sortingOrder so fragments draw at the prop's depth; this
            // object needs a Renderer.
            framgent.GetComponent<DropObject>().SetDirection(force, GetComponent<Renderer>().sortingOrder);

            // Handed to the pool, which tracks the spawned fragments.
            PoolManager.SharedInstance.EnqueueFragment(framgent);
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

        // The base piece is optional; with no sprite set only the loose pieces are made.
        if (basePiece != null) {
            GameObject framgent = GameObject.Instantiate(basePrefab);
            framgent.GetComponent<SpriteRenderer>().sprite = basePiece;
            framgent.transform.position = transform.position;
            framgent.GetComponent<DropObject>().SetDirection(force, GetComponent<Renderer>().sortingOrder);

            PoolManager.SharedInstance.EnqueueFragment(framgent);
        }
    }
}
