using UnityEngine;

/// <summary>
/// Destroys its object a few frames after start.
/// </summary>
public class LateDestory : MonoBehaviour
{
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer counts frames, not seconds, so destruction happens on the third Update.
        if (timer++ > 1f)
        {
            Destroy(gameObject);
        }
    }
}
