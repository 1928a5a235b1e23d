/*
 * Drives the camera rig by moving this object's parent every physics step. With several live
 * players it goes to their average position, and with one joystick player it follows that player.
 * Otherwise it goes to the player plus a smoothed offset toward the mouse. Four edge colliders
 * added in Start are resized each step to sit just outside the orthographic view. TestShake moves
 * this object's own transform, so shakes stay local on top of the parent's follow motion.
 */
using System.Collections.Generic;
using UnityEngine;
using NorbeVex;
using Rewired;
using DG.Tweening;

public class CameraController : MonoBehaviour {
    private Vector3 offsetPosition;
    public float followTime = 0.1f; // 跟隨延遲
    public float time = 0.4f;
    public float strength = 0.5f;
    public int vibrato = 15;
    public float randomness = 90;
    public bool smooth = true;
    private Vector3 offsetVelocity = Vector3.zero; // 鏡頭移動速度（供 SmoothDamp 使用）


    private float maxDistance = 3.0f;  // 滑鼠影響鏡頭的最大距離

    /// <summary>
    /// Index order is top, bottom, right, left, as set in UpdateBlockArea.
    /// </summary>
    private BoxCollider2D[] blockArea = new BoxCollider2D[4];


	// Use this for initialization
	void Start () {
        gameObject.layer = LayerMask.NameToLayer("Camera");
        for (int i = 0; i < 4; i++)
        {
            blockArea[i] = gameObject.AddComponent<BoxCollider2D>();
        }
        UpdateBlockArea();
	}

    public void SetPosition(Vector3 pos)
    {
        transform.parent.position = pos;
    }

	// Update is called once per frame
    void FixedUpdate () 
    {
        // While a cutscene or game over is active, neither following nor the edge colliders are
        // updated.
        if (GameController.SharedInstance.IsInCutscene ||
            GameController.SharedInstance.IsGameOver)
        {
            return;
        }
        UpdateBlockArea();
        List<PlayerController> livePlayers = GameController.SharedInstance.GetLivePlayer();
        // With no live players neither branch runs and the rig stays where it is.
        if (livePlayers.Count>1)
        {
            Vector3 avgCreaturePos = Vector3.zero;
            for (int i = 0; i < livePlayers.Count; i++)
            {
                avgCreaturePos+=livePlayers[i].CreatureObject.transform.position;
            }
            avgCreaturePos = avgCreaturePos / livePlayers.Count;
            transform.parent.position = avgCreaturePos;
            return;
        }
        else if (livePlayers.Count == 1)
        {
            PlayerController player = livePlayers[0];
            if (player.IsJoystickController())
            {
                transform.parent.position = player.transform.position;
                return;
            }

            // 滑鼠座標轉換到遊戲螢幕對應世界座標 
            Vector3 mousePos = Input.mousePosition - new Vector3(Screen.width/2.0f,Screen.height/2.0f);

            // Pixel distance from screen centre maps 400 px to one world unit, capped at
            // maxDistance: 800 px gives 2 units, 1600 px gives 3.
            float distance = Mathf.Min(maxDistance,mousePos.magnitude / 400f);
            mousePos = mousePos.normalized * distance;


            // SmoothDamp 使用 ref velocity 的方式讓平滑程度完全由時間控制
            offsetPosition = 
                Vector3.SmoothDamp(offsetPosition, mousePos, ref offsetVelocity, followTime);


            Vector3 pos = player.transform.position+offsetPosition;
            transform.parent.position = pos;
        }
	}

    private void UpdateBlockArea()
    {
        // Each collider is 2 units thick and centred one unit past its view edge. With
        // orthographicSize 5 and aspect 16:9 the view is 10 by about 17.78, so the top box is
        // about 19.78 by 2 at y offset 6.
        float areaSizeW = 2;

        float cameraSize = Camera.main.orthographicSize;
        float viewH = cameraSize*2;
        float viewW = viewH*Camera.main.aspect;
        float offsetW = viewW/2;
        float sizeW = areaSizeW/2;

        //top
        blockArea[0].size = new Vector2(viewW+areaSizeW,areaSizeW);
        blockArea[0].offset = new Vector2(0,cameraSize+sizeW);

        //bot
        blockArea[1].size = new Vector2(viewW+areaSizeW,areaSizeW);
        blockArea[1].offset = new Vector2(0,-cameraSize-sizeW);

        //right
        blockArea[2].size = new Vector2(areaSizeW,viewH+areaSizeW);
        blockArea[2].offset = new Vector2(offsetW+sizeW,0);

        //left
        blockArea[3].size = new Vector2(areaSizeW,viewH+areaSizeW);
        blockArea[3].offset = new Vector2(-offsetW-sizeW,0);
    }
	public void TestShake()
	{
		transform.DOShakePosition(time,strength,vibrato,randomness,smooth);
	}
	void OnDrawGizmos()
	{
        Gizmos.color = new Color(1,0,0,0.5f);
        Gizmos.DrawCube(transform.position,Vector2.one);
	}
}
