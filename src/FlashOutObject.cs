/*
 * Stays visible for delay seconds, then blinks all child renderers, toggling every 0.1 s for
 * flashoutDuration, and finally destroys itself or hides itself for reuse; with the defaults it
 * blinks from 3 s to 5 s.
 */
using UnityEngine;

public class FlashOutObject : MonoBehaviour
{
    public float delay = 3f;
    public float flashoutDuration = 2f;
    public bool isOutDestroy;
    private float lifeTime;
    private float alphaDuration = 0.1f;
    private float alphaDurationCurrent=0f;
    private Renderer[] renderList;
    void Start()
    {
        renderList = GetComponentsInChildren<Renderer>();
    }
    private void OnEnable()
    {
        lifeTime = 0;
        alphaDurationCurrent = 0;
    }
    void Update()
    {
        lifeTime += Time.deltaTime;
        if (lifeTime < delay)
        {
            return;
        }

        alphaDurationCurrent += Time.deltaTime;
        // Toggling each child renderer's enabled flag produces the blink.
        if (alphaDurationCurrent > alphaDuration)
        {
            for (int i = 0, length = renderList.Length; i < length; i++)
            {
                renderList[i].enabled = !renderList[i].enabled;
            }
            alphaDurationCurrent = 0;
        }
        
        if (lifeTime > delay + flashoutDuration)
        {
            if (isOutDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                // Renderers are switched back on because the blink may end with them off, which
                // would leave a reused object invisible.
                for (int i = 0, length = renderList.Length; i < length; i++)
                {
                    renderList[i].enabled = true;
                }
                gameObject.SetActive(false);
                // With the component disabled, reactivating the object alone does not restart it;
                // enabling the component runs OnEnable, which resets both timers.
                enabled =false;
            }
        }
    }
}
