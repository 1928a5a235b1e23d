/*
 * Setup must run first, since Update does nothing until isSetup is set; each frame then adds the
 * frame time to both counters, heals in range on a tick, and ends the zone once its lifetime runs
 * out.
 */
using UnityEngine;

/// <summary>
/// Healing zone: every tickInterval seconds each live player within radius heals by healValue,
/// until duration has passed; then the zone destroys itself.
/// </summary>
public class AreaHeal : MonoBehaviour
{
    public float radius = 2f;
    public float tickInterval = 1f;

    private float healValue;
    private float duration;
    private float timer;
    private float tickTimer;
    private bool isSetup;

    public void Setup(float healValue, float duration)
    {
        this.healValue = healValue;
        this.duration = duration;
        timer = 0;
        tickTimer = 0;
        isSetup = true;
    }

    void Update()
    {
        if (!isSetup)
            return;

        timer += Time.deltaTime;
        tickTimer += Time.deltaTime;
        if (tickTimer >= tickInterval)
        {
            // Subtracting keeps the leftover time, so with tickInterval 1 a tickTimer of 1.2
            // leaves 0.2 and ticks stay evenly spaced.
            tickTimer -= tickInterval;
            HealPlayersInside();
        }

        // Checked after the tick, so a tick on the last frame still heals; duration 3 heals at
        // about 1, 2 and 3 seconds.
        if (timer >= duration)
        {
            isSetup = false;
            Destroy(gameObject);
        }
    }

    void HealPlayersInside()
    {
        var players = GameController.SharedInstance.GetLivePlayer();
        for (int i = 0; i < players.Count; i++)
        {
            // Vector2 drops z, so only x and y distance counts.
            if (Vector2.Distance(players[i].Position, transform.position) <= radius)
            {
                players[i].Heal(healValue);
            }
        }
    }
}
