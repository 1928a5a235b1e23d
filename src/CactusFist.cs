/*
 * A fist of the cactus boss that shatters when the steelyard weight hits it while it is weak.
 * Breaking spawns the broken pieces and sends each one outward, hides the fist and its shadow,
 * fires its bullet set and notifies the boss. FistReborn shows the fist again.
 */
using UnityEngine;
using DG.Tweening;

public class CactusFist : MonoBehaviour
{
    public Cactus boss;
    public GameObject shadow;
    public GameObject brokenFist;
    public BulletEmitter bulletSet;
    public bool isWeak;
    public bool isBroken;
    public SoundMod breakSound;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var steelyard = collision.GetComponent<BossSteelyard>();
        if (steelyard == null)
        {
            return;
        }

        if (isWeak)
        {
            Break();
            isWeak = false;
        }
    }

    private void Break()
    {
        var broken = Instantiate(brokenFist);
        broken.transform.position = transform.position;
        var drops = broken.GetComponentsInChildren<DropObject>();
        for (int i = 0; i < drops.Length; i++)
        {
            // Each piece flies away from the fist's centre along its own offset.
            var dir = drops[i].transform.position - transform.position;
            drops[i].SetDirection(dir.normalized);
        }
        gameObject.SetActive(false);
        shadow.SetActive(false);
        isBroken = true;
        bulletSet.Emit();

        breakSound.Play();

        boss.FistBroken();
    }

    public void FistReborn()
    {
        gameObject.SetActive(true);
        shadow.SetActive(true);
        isBroken = false;
    }
}
