using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pooled coin worth `value` (gold 5, silver 1). It jumps out from where it was dropped, and once
/// landed the first live player within pickupRange loots it and it goes back to the pool. A coin
/// knocked out of a player can't be picked by that same player for ownerPickupDelay seconds.
/// </summary>
public class Coin : MonoBehaviour
{
    public int value = 1;
    public float dropDistanceMin = 0.5f;
    public float dropDistanceMax = 1.5f;
    public float jumpPower = 1f;
    public float jumpDuration = 0.5f;
    public float pickupRange = 0.5f;
    public float ownerPickupDelay = 1f;

    private bool isLanded;
    private bool isDropByPlayer;
    private PlayerController owner;
    private float ownerTimer;
    private Tween tweener;

    public bool IsLanded { get { return isLanded; } }

    /// <summary>
    /// Without a direction the coin lands anywhere around pos; with one it lands within 30 degrees
    /// of it.
    /// </summary>
    public void Drop(Vector3 pos, Vector3? direction = null)
    {
        isDropByPlayer = false;
        owner = null;
        Jump(pos, direction);
    }

    /// <summary>
    /// The dropping player stands at pos, so the nearest player is taken as the owner.
    /// </summary>
    public void DropByPlayer(Vector3 pos)
    {
        isDropByPlayer = true;
        owner = GameController.SharedInstance.GetNearestPlayer(pos);
        ownerTimer = 0;
        Jump(pos, null);
    }

    void Jump(Vector3 pos, Vector3? direction)
    {
        isLanded = false;
        transform.position = pos;

        Vector2 dir;
        if (direction.HasValue && ((Vector2)direction.Value).sqrMagnitude > 0)
        {
            dir = Quaternion.Euler(0, 0, Random.Range(-30f, 30f)) * ((Vector2)direction.Value).normalized;
        }
        else
        {
            float angle = Random.Range(0f, 360f);
            dir = Quaternion.Euler(0, 0, angle) * Vector3.right;
        }
        Vector3 end = pos + (Vector3)(dir * Random.Range(dropDistanceMin, dropDistanceMax));

        if (tweener != null)
        {
            tweener.Kill();
        }
        tweener = transform.DOJump(end, jumpPower, 1, jumpDuration).OnComplete(() => {
            isLanded = true;
            tweener = null;
        });
    }

    void OnDisable()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
        isLanded = false;
    }

    void Update()
    {
        if (isDropByPlayer && owner != null)
        {
            ownerTimer += Time.deltaTime;
        }

        if (!isLanded || GameController.SharedInstance == null)
            return;

        var players = GameController.SharedInstance.GetLivePlayer();
        for (int i = 0; i < players.Count; i++)
        {
            PlayerController player = players[i];
            if (isDropByPlayer && player == owner && ownerTimer < ownerPickupDelay)
                continue;

            if (Vector2.Distance(player.Position, transform.position) <= pickupRange)
            {
                player.LootMoney(value, isDropByPlayer);
                gameObject.SetActive(false);
                return;
            }
        }
    }
}
