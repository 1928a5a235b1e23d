/*
 * Plays the game over sequence. Time drops to 0.1 and post effects and sound effects are switched
 * off. Time then eases back to 1 over three unscaled seconds, after which it freezes at 0 with
 * effects restored. Close undoes all of this and removes the menu.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine.PostFX;
using DG.Tweening;
using NorbeVex;
using UnityEngine;
using UnityEngine.Events;

public class DeadCamera : MonoBehaviour {
    public CinemachinePostFX postFX;
    GameObject menu;
    public float menuPopupTime = 3;
    private float timeScale;
    private Tween timeTween;
    
    public void ShowUp(float playedTime,int moneyTotalLoot,int enemyKillCount,List<PlayerController> players)
    {
        gameObject.SetActive(true);
        menu = Instantiate(Resources.Load<GameObject>("Prefab/UI/UIGameOver"));
        var gameOverUI = menu.GetComponent<UIGameOver>();
        gameOverUI.Setup(playedTime,moneyTotalLoot,enemyKillCount,players);


        timeScale = 0.1f;
        Time.timeScale = timeScale;
        postFX.enabled = false;
        SFXManager.SharedInstance.MuteSoundFX(true);

        // SetUpdate(true) runs the tween on unscaled time, so the low timeScale it is changing
        // does not slow it down.
        timeTween = DOTween.To(()=>Time.timeScale, 
                    x=> Time.timeScale=x,
                    1.0f,3).SetEase(Ease.OutElastic).SetUpdate(true).OnComplete(()=>{
            StartCoroutine(ShowMenu());
        });

    }

    IEnumerator ShowMenu()
    {
        // A realtime wait, so the delay does not depend on timeScale.
        yield return new WaitForSecondsRealtime(1.0f);
        Time.timeScale = 0.0f;
        postFX.enabled = true;
        SFXManager.SharedInstance.MuteSoundFX(false);
    }

    public void Close()
    {
        // Deactivating the object also stops a ShowMenu coroutine that is still waiting.
        gameObject.SetActive(false);
        Destroy(menu);
        // Closed before ShowMenu has run, the time tween stops and the sound and post effects it
        // would bring back come back here.
        timeTween.Kill();
        postFX.enabled = true;
        if (SFXManager.SharedInstance != null)
        {
            SFXManager.SharedInstance.MuteSoundFX(false);
        }
        Time.timeScale = 1.0f;
    }



}
