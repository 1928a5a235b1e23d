/*
 * Makes a car prop react to hits until its door drops. Each hit uses the index
 * GlobalFunction.Choose returns for probs: index 0 plays the door-drop animation once and marks
 * the door dropped, and index 1 plays a shake on track 1 and drops coins. After the drop, hits
 * only play the hit animation on track 1.
 */
using UnityEngine;
using Spine.Unity;

public class DestoryedCar : MonoBehaviour, IDamageable {
    public SkeletonAnimation sk;
    bool isDropped = false;
    const float damagedProbs = 30f;
    const float hitProbs = 70f;

    public int coinAmount = 6;

    float[] probs = { damagedProbs, hitProbs };
    public void Damage(DamageInfo damageInfo)
    {
        if (!isDropped) {
            switch (GlobalFunction.Choose(probs))
            {
                case 0:
                    sk.state.ClearTracks();
                    sk.state.SetAnimation(0, "door_drop", false);
                    isDropped = true;
                    break;
                case 1:
                    sk.state.SetAnimation(1, "shake_with_light", false);
                    if (!isDropped)
                    {
                        // Unity's integer Random.Range excludes its maximum, so with coinAmount 6
                        // this drops 1 to 5 coins.
                        int coinValue = Random.Range(1, coinAmount);
                        GameController.SharedInstance.DropCoin(coinValue, transform.position, new Vector3(-1f, -1f, 1f));
                    }
                    break;
                default:
                    break;
            }
        } else
        {
            sk.state.SetAnimation(1, "hit", false);
        }

    }
}
