using UnityEngine;

[ExecuteInEditMode]
public class RoomExit : ExitObject
{
	/// <summary>
	/// Point one block inside the room from this exit, used as the camera target and player
	/// destination.
	/// </summary>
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
		// Points inward, opposite the exit side. A Top exit gives (0,-1). An unknown type gives
		// zero, so TowardPos falls back to the exit position.
		var p	=	(Vector2)Vector3.zero;

		switch(type)
		{
		case ExitObject.ExitType.Top:
			p.y	=	-1f;
			break;
		case ExitObject.ExitType.Right:
			p.x	=	-1f;
			break;
		case ExitObject.ExitType.Bottom:
			p.y =	1f;
			break;
		case ExitObject.ExitType.Left:
			p.x	=	1f;
			break;
		}

		return (Vector3)p;
	}

    void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(TowardPos, 0.1f);
	}
}
