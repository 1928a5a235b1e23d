using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Death pose of one player on the game over screen; the sprite is picked by character index.
/// </summary>
public class UIPlayerDeath : MonoBehaviour
{
    public Image pose;
    public Sprite[] deathSprites;

    public void SetPlayer(int characterIndex)
    {
        // An index without a sprite keeps the prefab's image.
        if (characterIndex >= 0 && characterIndex < deathSprites.Length)
        {
            pose.sprite = deathSprites[characterIndex];
        }
    }
}
