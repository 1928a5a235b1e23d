/*
 * Asset storing a room's scene name and an integer exit mask.
 */
using UnityEngine;

[System.Serializable]
public class LevelRoomAsset : ScriptableObject {
	public string sceneName;
	public int exitMask;
}
