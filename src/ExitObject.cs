/*
 * Acts as a room exit trigger that reacts once, when a non-trigger collider carrying a
 * PlayerController enters it. Close disables the trigger, builds a row of length blockwall prefabs
 * on the first call, and plays their Lock animation. Open re-enables the trigger and plays Unlock.
 * It relies on Close having built the block list first.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ExitObject : MonoBehaviour
{    
    /// <summary>
    /// The sides are bit values: Bottom 1, Top 2, Right 4, Left 8, and Random 15 combines all four.
    /// </summary>
    public enum ExitType { None=0, Top=2, Right=4, Bottom=1, Left=8,Random=15}
    [SerializeField]
    public ExitType type;

    public const float blockSize = 1.28f;
    private const float tileSize = 0.64f;

    public int length =2;

    private List<GameObject> blocks;

    /// <summary>
    /// Set by OnPlayerEnter and cleared in Start, so overrides must call the base method to keep
    /// entry one-shot.
    /// </summary>
    private bool hasPlayerEntered;
    void Start()
    {
        if (Application.isPlaying)
        {
            SpriteRenderer spriteRender = GetComponent<SpriteRenderer>();
            spriteRender.sprite = null;
        }
        hasPlayerEntered = false;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController player = other.gameObject.GetComponentInChildren<PlayerController>();
        // Trigger colliders are ignored, so only a solid collider of the player fires the exit.
        if (other.isTrigger || player == null || hasPlayerEntered)
            return;

        OnPlayerEnter();
    }

    public virtual void OnPlayerEnter()
    {
        hasPlayerEntered = true;
    }

    public void Open()
    {
        GetComponent<Collider2D>().enabled = true;
        for(int i=0;i<blocks.Count;i++)
        {
            blocks[i].GetComponent<Animator>().SetTrigger("Unlock");
        }    
    }

    public void Close()
    {
        GetComponent<Collider2D>().enabled = false;
        // Blocks are created only on the first Close and are reused on later calls.
        if (blocks == null)
        {
            blocks = new List<GameObject>();
            int side = length / 2;
            // isOdd is 1 for an odd length; the offsets below use it to centre the row of
            // blocks.
            int isOdd = length % 2;
            for (int i = 0; i < length; i++)
            {
                int offset =  i-side;

                Vector3 position = transform.position;
                float offset_x, offset_y;                
                switch (type)
                {
                    case ExitType.Bottom:
                    case ExitType.Top:
                        // Horizontal rows shift by half a block for even lengths and sit one tile
                        // below the exit. For example, length 2 gives x offsets -0.64 and 0.64.
                        offset_x = (blockSize * offset + tileSize * (1 - isOdd));
                        position.x += offset_x;
                        position.y -= tileSize;
                        break;
                    case ExitType.Right:
                    case ExitType.Left:
                        // Vertical rows shift down a tile for odd lengths. For example, length 2
                        // gives y offsets -1.28 and 0, and length 3 gives -1.92, -0.64 and 0.64.
                        offset_y = (blockSize * offset - tileSize * isOdd);
                        position.y += offset_y;
                        break;
                }

                GameObject prefab = Resources.Load<GameObject>("Prefab/blockwall");
                GameObject go = Instantiate<GameObject>(prefab);
                go.transform.SetParent(transform);
                go.transform.position = position;
                blocks.Add(go);
            }
        }

        for(int i=0;i<blocks.Count;i++)
            blocks[i].GetComponent<Animator>().SetTrigger("Lock");
    }


}
