/*
 * Drops a falling poison from 30 units above a point over 1.5 seconds, then places a pooled puddle
 * there owned by the given ID and deactivates itself.
 */
using DG.Tweening;
using UnityEngine;

public class SpiderPoison : MonoBehaviour
{
    public GameObject poison;
    public Transform fallingPoison;
    private float fallDuration = 1.5f;
    private void Awake()
    {
        // Prewarms the pool with one puddle.
        PoolManager.SharedInstance.CreateEntity(poison, 1);
    }
    public void Fall(int ownerID, Vector3 pos)
    {
        transform.position = pos;
        fallingPoison.localPosition = new Vector3(0, 30f);
        fallingPoison.DOLocalMove(Vector3.zero, fallDuration).OnComplete(() =>
        {
            GameObject puddle = PoolManager.SharedInstance.GetEntity(poison);
            puddle.transform.position = transform.position;
            puddle.GetComponentInChildren<DamageObject>().Init(ownerID);
            gameObject.SetActive(false);
        }).SetEase(Ease.InQuad);
    }
}
