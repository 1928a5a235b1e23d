/*
 * Represents a downed player's ghost that another player revives by holding the interaction. Setup
 * must assign the player before Start, which picks a skin from the character index and plays the
 * out-of-body animation, then idle. Interaction swaps the help prompt for a heart that fills over
 * reviveTime seconds of Holding. Ending the interaction or losing the highlight restores the help
 * prompt. Once the hold passes reviveTime, the ghost is destroyed, the player revived, a sound
 * played and achievement progress added.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using cakeslice;

public class PlayerGhost : InteractiveObject
{
    PlayerController player;
    public SkeletonAnimation ghost;
    public Outline ghostOutline;

    public RectTransform helpUI;
    public RectTransform heartUI;
    public Image heart;

    public float reviveTime = 5;
    public SoundMod reviveSound;

    public void Setup(PlayerController target)
    {
        player = target;
    }

    public override void Start()
    {
        ghostOutline.enabled = false;
        Help();
        ghost.Skeleton.SetSkin(GetGhostSkin(player.characterIndex));
        ghost.Skeleton.SetToSetupPose();

        ghost.AnimationState.SetAnimation(0, "out_from_body", false);
        ghost.AnimationState.AddAnimation(0, "idle", true, 0f);
    }
    public override void OnHighlighted(int playerIndex)
    {
        base.OnHighlighted(playerIndex);
        ghostOutline.enabled = true;
    }
    public override void OnCancelHighlight()
    {
        base.OnCancelHighlight();
        ghostOutline.enabled = false;

        Help();
    }

    public override void Interaction(PlayerController target)
    {
        base.Interaction(target);

        // Active heart icon.
        helpUI.gameObject.SetActive(false);
        heartUI.gameObject.SetActive(true);
        heart.fillAmount = 0;
    }

    public override void InteractionEnd(PlayerController target)
    {
        base.InteractionEnd(target);
        // Close heart icon.
        Help();
    }

    public override void Holding(float time)
    {
        base.Holding(time);
        // For example, 2.5 seconds held with a reviveTime of 5 fills half the heart. Unity clamps
        // fillAmount at 1 beyond that.
        heart.fillAmount = time / reviveTime;
        if (time > reviveTime)
        {
            // Destroy takes effect at the end of the frame, so the revive, sound and achievement
            // calls below still run.
            Destroy(gameObject);
            player.Revive(1f);

            reviveSound.Play();
            GameController.SharedInstance.MakeAchievementProgress("dead_medic_master", 1);
        }
    }

    void Help()
    {
        helpUI.gameObject.SetActive(true);
        heartUI.gameObject.SetActive(false);
        heart.fillAmount = 0;
    }

    string GetGhostSkin(int index) {
        switch (index) {
            case 0:
                {
                    return "alpha_ghost";
                }
            case 1:
                {
                    return "ponpon_ghost";
                }
            case 2:
                {
                    return "tokoroa_ghost";
                }
            case 3:
                {
                    return "emy_ghost";
                }
            // Any index outside 0 to 3 falls back to the skin named default.
            default:
                {
                    return "default";
                }
        }
    }
}
