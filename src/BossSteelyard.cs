/*
 * A heavy weight that falls onto a point from 20 units above it and can later be knocked aside.
 * isDropDown gates both moves. DropDown is ignored while the weight is already down. ThrowAway
 * works only after the weight has landed, and it slides the weight 10 units left or right before
 * hiding it.
 */
using UnityEngine;
using DG.Tweening;

public class BossSteelyard : MonoBehaviour
{
    public GameObject dropParticle;
    public bool isDropDown;

    private void Awake()
    {
        PoolManager.SharedInstance.CreateEntity(dropParticle, 1);
    }

    public void DropDown(Vector3 pos)
    {
        if (isDropDown)
        {
            return;
        }

        gameObject.SetActive(true);
        // Drawn on the Top layer while falling, then returned to Default once it lands.
        GetComponent<Renderer>().sortingLayerName = "Top";
        transform.position = pos + new Vector3(0f, 20f, 0f);
        var tw = transform.DOMove(pos, 0.7f).OnComplete(() =>
        {
            ShakeCamera.ShakeRandom(this, 0.5f, 1f, 20, 90);

            var particle = PoolManager.SharedInstance.GetEntity(dropParticle);
            particle.transform.position = pos;
            // The flag is set only in the landing callback, so a throw requested mid-fall is
            // ignored.
            isDropDown = true;
            GetComponent<Renderer>().sortingLayerName = "Default";
        });
        tw.SetEase(Ease.InQuad);
    }

    public void ThrowAway(bool isLeft)
    {
        if (!isDropDown)
        {
            return;
        }

        Vector3 target = transform.position + Vector3.left * 10;
        if (!isLeft)
        {
            target = transform.position + Vector3.right * 10;
        }

        var tw = transform.DOMove(target, 0.6f).OnComplete(() => 
        {
            gameObject.SetActive(false);
            isDropDown = false;
        });
        tw.SetEase(Ease.OutQuart);
    }
}
