/*
 * Room exit that, when a player enters, asks the controller to load the next room by this exit's
 * type. Its TowardPos is the point one blockSize inside the room from the exit, used as the
 * walk-in target.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoomExit : ExitObject
{
	public Vector3 TowardPos 
	{
		get 
		{
			return this.transform.position + GetInDirection() * blockSize;
		}
	}

	public override void OnPlayerEnter()
	{
		base.OnPlayerEnter();

		GameController.SharedInstance.LoadNextRoom( type );
	}
	
	//	simple method
	Vector3 GetInDirection()
	{
		// Points into the room: a Top exit at (0, 5) with blockSize 2 gives TowardPos (0, 3).
		// Other types give zero, leaving TowardPos on the exit itself.
		var direction	=	Vector2.zero;

		switch(type)
		{
		case ExitObject.ExitType.Top:
			direction.y	=	-1f;
			break;
		case ExitObject.ExitType.Right:
			direction.x	=	-1f;
			break;
		case ExitObject.ExitType.Bottom:
			direction.y =	1f;
			break;
		case ExitObject.ExitType.Left:
			direction.x	=	1f;
			break;
		}

		return direction;
	}

    void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(TowardPos, 0.1f);
	}
}
