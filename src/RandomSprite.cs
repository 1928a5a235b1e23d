/*
 * On each enable, shows a random sprite from spriteList, optionally tweening the scale from 0.3 to
 * full.
 */
using UnityEngine;
using DG.Tweening;
public class RandomSprite : MonoBehaviour
{
    public Sprite[] spriteList;
    public bool isScaleIn;
    private SpriteRenderer sr;
    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }
    private void OnEnable()
    {
        // The integer Range excludes its upper bound, so every index is valid.
        int index = Random.Range(0, spriteList.Length);
        sr.sprite = spriteList[index];

        if (isScaleIn)
        {
            transform.localScale = Vector3.one * 0.3f;
            transform.DOScale(Vector3.one, 0.05f);
        }

    }
}
