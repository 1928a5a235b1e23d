/*
 * Runs one room of a level. On Start it registers itself as the controller's current room,
 * prepares the queue pool and rescans the pathfinding graph. It also creates a hidden loot chest
 * for rooms that are not safe rooms, sets the music, and walks the players in through the exit
 * facing the one they left by. Update waits for the enemies to be cleared, then, once only,
 * reveals the chest, opens the exits and shows the area-clear entity. The room also keeps lists of
 * interactive objects and NPCs registered by others, and reports the nearest one within reach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelRoom : MonoBehaviour
{
	/// <summary>
	/// Passed to BGMManager to choose the room's music.
	/// </summary>
	[SerializeField] public LevelType levelType;
	/// <summary>
	/// Exits that open on clear; GuidePlayer removes the entry exit from this list.
	/// </summary>
	[SerializeField] public List<RoomExit> exitList;
	
	public bool isBossRoom;
	public bool isSafeRoom;

	/// <summary>
	/// Extra exit that opens on clear and closes after entry, along with exitList.
	/// </summary>
	public ExitObject assignExit;			//	指定含む場合

	List<InteractiveObject> interactiveObjs = new List<InteractiveObject>();
	List<NPC> npcList = new List<NPC>();
	
	/// <summary>
	/// Set after the first clear so the chest and exits are handled only once.
	/// </summary>
	bool isPassed;

	GameObject lootChest;

	void Start()
	{
		GameController.SharedInstance.SetCurrentMapRoom(this);
		PoolManager.SharedInstance.CreateQueuePool();
		AstarPath.active.Scan(null);

		if(isSafeRoom == false)
		{
			// Safe rooms get no chest, and the clear check in Update excludes them, so the null
			// chest is never touched.
			lootChest	=	GameController.SharedInstance.GenerateChest(isBossRoom);
			lootChest.SetActive(false);
		}

		GuidePlayerEnter();

		// A NoBGM component on the room turns the music off instead of choosing a track.
		if(GetComponent<NoBGM>()	==	null)
		{
			//	Play BGM
			BGMManager.SharedInstance.PlayBGM(levelType);
		}
		else
		{
			BGMManager.SharedInstance.StopBGM();
		}
	}
	
	void Update()
	{		
		// Clear checks pause during cutscenes, including the walk-in, and after game over.
		if(GameController.SharedInstance.IsInCutscene || GameController.SharedInstance.IsGameOver)	return;
		
		bool enemyCleared = !isPassed && GameController.SharedInstance.IsEnemyClear() && isSafeRoom == false;
		
		if(enemyCleared)
		{
			lootChest.SetActive(true);

			// The chest is moved to a drop position chosen by the controller before exits open.
			var spawnPos	=	GameController.SharedInstance.GetValidDropPosition();
			lootChest.transform.position					=	spawnPos;

			isPassed	=	true;

			for(int i=0; i<exitList.Count; i++)
			{
				exitList[i].Open();
			}

			if(assignExit != null)
			{
				assignExit.Open();
			}

			PoolManager.SharedInstance.GetEntity("AREACLEAR");
		}
	}
	
	void OnDestroy()
	{
		// Skips the reset when the shared controller no longer exists.
		if(GameController.SharedInstance != null)
		{
			GameController.SharedInstance.SetCurrentMapRoom(null);
		}
	}
	
	//	-- functions --

	public int GetExitMask()
	{
		// ORs the flag values of the exits still listed: Top 2 and Left 8 give 10, and an empty
		// list gives 0.
		var mask	=	0;

		for(int i=0; i<exitList.Count; i++)
		{
			var exit			=	exitList[i];

			mask	=	mask | (int)exit.type;
		}

		return mask;
	}

	public void AddInteractiveObject(InteractiveObject obj)
	{
		interactiveObjs.Add(obj);
	}

	public void RemoveInteractiveObject(InteractiveObject obj)
	{
		interactiveObjs.Remove(obj);
	}

	public InteractiveObject GetCurrentInteractiveObject(Vector3 position)
	{
		// Returns the nearest object only if it is under 2 units away, otherwise null. Distances
		// 3, 1.5 and 1.8 yield the 1.5 one, while 3 and 2.5 yield null. minDistance follows the
		// nearest seen, so a farther object in range cannot replace a closer one.
		InteractiveObject target = null;
		float minDistance	=	9999f;
		
		for(int i=0; i<interactiveObjs.Count; i++)
		{
			var distance	=	Vector3.Distance(interactiveObjs[i].transform.position, position);
			
			if(distance < minDistance)
			{
				minDistance	=	distance;

				if(distance < 2f)
				{
					target	=	interactiveObjs[i];
				}
			}
		}
		
		return target;
	}

	public void AddNPC(NPC target)
	{
		npcList.Add(target);
	}

	public void RemoveNPC(NPC target)
	{
		npcList.Remove(target);
	}

	public NPC GetNearbyActiveNPC(Vector3 position)
	{
		// Uses the same nearest-within-2-units rule as GetCurrentInteractiveObject.
		NPC target = null;
		float minDistance	=	9999f;
		
		for(int i=0; i<npcList.Count; i++)
		{
			var distance	=	Vector3.Distance(npcList[i].transform.position, position);
			
			if(distance < minDistance)
			{
				minDistance	=	distance;

				if(distance < 2f)
				{
					target	=	npcList[i];
				}
			}
		}
		
		return target;
	}

	//	-- enter room --

	public void GuidePlayerEnter()
	{
		// With no exits there is no entry point, so players are left where they are.
		if(exitList.Count == 0)	return;

		var fromExit		=	GameController.SharedInstance.fromExit;
		// Players enter on the side facing the exit they left by (Bottom 1 and Top 2, Right 4 and
		// Left 8 swap bits); after a start (None, Random) or without that side, by the first exit.
		var entrySide		=	(ExitObject.ExitType)((((int)fromExit & 5) << 1) | (((int)fromExit & 10) >> 1));

		var targetExit		=	exitList[0];

		for(int i=0; i<exitList.Count; i++)
		{
			if(exitList[i].type == entrySide)
			{
				targetExit	=	exitList[i];
				break;
			}
		}
		// The entry exit's collider is disabled before players are placed on it.
		targetExit.GetComponent<Collider2D>().enabled = false;

		var players	=	GameController.SharedInstance.GetLivePlayer();

		// The walk-in runs only when at least one player is alive.
		if(players.Count > 0)
		{
			StartCoroutine(GuidePlayer(targetExit));
		}
	}

	IEnumerator GuidePlayer(RoomExit exit)
	{
		// Cutscene mode also pauses the clear check in Update while players walk in.
		GameController.SharedInstance.EnterCutscene();
		GameController.SharedInstance.mainCamera.SetPosition(exit.TowardPos);

		var players	=	GameController.SharedInstance.GetLivePlayer();
		
		foreach(var player in players)
		{
			// Each player's parent object is hidden and moved onto the exit, then shown again one
			// frame later.
			player.transform.parent.gameObject.SetActive(false);
			player.transform.parent.position	=	exit.transform.position;
		}
		
		yield return null;
		
		foreach(var player in players)
		{
			player.transform.parent.gameObject.SetActive(true);
			// Random direction at 0.3 units, so players spread around TowardPos instead of landing
			// on one point.
			Vector3 offset		=	Quaternion.Euler(0,0, Random.Range(0, 360f)) * Vector3.right * 0.3f;

			var movePosition	=	exit.TowardPos + offset;
			player.GetComponentInParent<CreatureObject>().MoveTo(movePosition, 0.7f);
		}

		// Matches the 0.7 second MoveTo duration before control returns.
		yield return new WaitForSeconds(0.7f);

		GameController.SharedInstance.ExitCutscene();
		
		for(int i=0; i<exitList.Count; i++)
		{
			exitList[i].Close();
		}
		// Dropping the entry exit keeps it closed when the room clears and out of later exit
		// masks.
		exitList.Remove(exit);

		if(assignExit != null)
		{
			assignExit.Close();
		}
	}
}
