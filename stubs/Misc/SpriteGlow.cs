// Stand-in for the Sprite Glow asset (SpriteGlow.SpriteGlow): keeps its glow settings; nothing is drawn.
using UnityEngine;

namespace SpriteGlow
{
    public class SpriteGlow : MonoBehaviour
    {
        public float GlowBrightness { get; set; } = 2f;
    }
}
