/*
 * On its first frame it sets off a child ExplosionCreater, if there is one, and destroys its
 * object.
 */
using UnityEngine;
using KID.HPD.Camera;

public class SuicideBomb : MonoBehaviour
{
    private void Update()
    {
        ExplosionCreater exp = GetComponentInChildren<ExplosionCreater>();
        if (exp != null)
        {
            exp.Create();
        }

        Destroy(gameObject);
    }
}
