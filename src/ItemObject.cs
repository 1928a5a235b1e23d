using UnityEngine;
using I2.Loc;

/// <summary>
/// Shared data for lootable objects; the default OnLoot accepts every loot by returning true.
/// </summary>
public class ItemObject: MonoBehaviour {
	public int ownerID;
	public int id;
	[TermsPopup]
	public string keyName;
	public string buff;
	public int price;
	
	public virtual bool OnLoot(HostController host){
		return true;
	}
}
