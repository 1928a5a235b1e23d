/*
 * A floor button that, when stepped on, drops the steelyard weight onto the mark and starts a
 * flash-out effect. DropTrigger first lowers the button itself from 20 units up and keeps its
 * collider off until it lands, so it cannot be pressed mid-fall. Enabling the object raises the
 * button again, and until then the pressed flag stops repeated presses.
 */
using UnityEngine;
using DG.Tweening;

public class BossSteelyardTrigger : MonoBehaviour
{
    public Transform button;
    public Transform mark;
    public Collider2D colliderArea;
    public BossSteelyard steelyard;
    public GameObject dropParticle;
    public FlashOutObject flashout;

    private bool isPressed;
    Vector3 upPos = new Vector3(0, 0.428f, 0);
    Vector3 downPos = new Vector3(0, 0.331f, 0);

    private void Awake()
    {
        PoolManager.SharedInstance.CreateEntity(dropParticle, 2);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger colliders are ignored, so only solid bodies can press the button.
        if (collision.isTrigger
            || isPressed)
        {
            return;
        }
        
        ButtonDown();
    }

    /// <summary>
    /// This also runs when DropTrigger activates an inactive object, so each drop starts with the
    /// button raised.
    /// </summary>
    private void OnEnable()
    {
        ButtonUp();
    }

    public void DropTrigger()
    {
        gameObject.SetActive(true);
        colliderArea.enabled = false;
        GetComponent<Renderer>().sortingLayerName = "Top";
        var end = transform.position;
        transform.position = end + new Vector3(0f, 20f, 0f);
        var tw = transform.DOMove(end, 1f).OnComplete(() =>
        {
            colliderArea.enabled = true;
            // After landing, the button is drawn on the Coin sorting layer.
            GetComponent<Renderer>().sortingLayerName = "Coin";
            var particle = PoolManager.SharedInstance.GetEntity(dropParticle);
            particle.transform.position = end;
        });
        tw.SetEase(Ease.OutBounce);
    }

    private void ButtonDown()
    {
        button.localPosition = downPos;
        isPressed = true;

        var particle = PoolManager.SharedInstance.GetEntity(dropParticle);
        particle.transform.position = transform.position;
        steelyard.DropDown(mark.position);

        Flashout();
    }

    private void ButtonUp()
    {
        button.localPosition = upPos;
        isPressed = false;
    }

    private void Flashout()
    {
        flashout.enabled = true;
    }
}
