/*
 * Drops a missile from 30 units above a target point onto it over 1.5 seconds with an accelerating
 * ease, while a ground mark fades from faint to solid white. On landing it sets off the explosion
 * with the given owner, spawns residue and deactivates itself.
 */
using UnityEngine;
using DG.Tweening;

public class CandleMissile : MonoBehaviour
{
    public Transform missle;
    public SpriteRenderer mark;
    public ExplosionCreater explosion;
    private ResidueGenerator residue;

    private float fireDuration = 1.5f;

    private void Awake()
    {
        this.residue = GetComponent<ResidueGenerator>();
    }

    public void Fire(int ownerID, Vector3 pos)
    {
        this.transform.position = pos;

        // Resetting the local start height on each Fire lets a reused object fall again from the
        // top.
        this.missle.localPosition = new Vector3(0, 30, 0);
        this.missle.DOLocalMove(Vector3.zero, fireDuration).SetEase(Ease.InQuad).OnComplete(()=> 
        {
            this.explosion.Create(ownerID);
            this.residue.Generate(Quaternion.identity, Vector3.one);
            this.gameObject.SetActive(false);
        });

        this.mark.color = new Color(1, 1, 1, .1f);
        this.mark.DOColor(Color.white, fireDuration);
    }
}
