/*
 * Pulls a dropped boss core toward the nearest player once they are within 2.5 units, and collects
 * it when it comes within 0.1 units: it tells the game controller, plays the loot sound and hides
 * itself.
 */
using UnityEngine;
using DG.Tweening;

public class BossCore : MonoBehaviour
{
    private float magnetSpeed;
    private float magnetRange = 2.5f;
    private float magnetAccel = 0.04f;
    private float magnetSpeedMax = 0.2f;
    public AudioClip lootSound;

    private void FixedUpdate()
    {
        var player = GameController.SharedInstance.GetNearestPlayer(transform.position);

        if (player != null
            && Vector3.Distance(player.transform.position, transform.position) < magnetRange)
        {
            // Speed grows by 0.04 each physics step up to 0.2, so full speed is reached after five
            // steps in range; it is not reset when the player leaves.
            magnetSpeed += magnetAccel;
            magnetSpeed = Mathf.Min(magnetSpeed, magnetSpeedMax);

            Vector3 direction = player.transform.position - transform.position;
            Vector3 speedValue = direction.normalized * magnetSpeed;

            transform.position += speedValue;

            if (Vector3.Distance(player.transform.position, transform.position) < 0.1f)
            {
                GameController.SharedInstance.LootBossCore();

                SFXManager.SharedInstance.PlaySound2D(lootSound);

                gameObject.SetActive(false);
            }
        }
    }
}
