/*
 * One second after it starts, makes the NPC on the same object show the localized releaseTalk
 * chat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class NPCReleaseAction : MonoBehaviour
{

    [TermsPopup("")]
    public string releaseTalk;

    private void Start()
    {
        StartCoroutine(DelayTalk());
    }

    IEnumerator DelayTalk()
    {
        yield return new WaitForSeconds(1);
        NPC npc = GetComponent<NPC>();
        npc.ShowChat(releaseTalk);
    }
}
