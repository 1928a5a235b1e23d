using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Plays the boss intro timeline once. The game is in cutscene meanwhile; when the timeline has run
/// its length the boss is activated and its HP bar shown.
/// </summary>
public class TimelinePlaybackManager : MonoBehaviour
{
    public PlayableDirector timeline;
    public BossController boss;
    public UIBossHp bossHpUI;

    private bool isPlayed;

    public void StartTimeline()
    {
        if (isPlayed)
            return;
        isPlayed = true;

        GameController.SharedInstance.EnterCutscene();
        timeline.Play();
        StartCoroutine(WaitForTimelineToFinish());
    }

    IEnumerator WaitForTimelineToFinish()
    {
        yield return new WaitForSeconds((float)timeline.duration);

        GameController.SharedInstance.ExitCutscene();
        boss.Active();

        if (bossHpUI != null)
        {
            // The boss is set before the bar becomes active, so its first Update has a target.
            bossHpUI.SetBoss(boss);
            bossHpUI.gameObject.SetActive(true);
        }
    }
}
