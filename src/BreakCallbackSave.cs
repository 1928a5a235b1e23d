/*
 * On break, stores level under the enum name of key and writes the save data immediately.
 */
using UnityEngine;

public class BreakCallbackSave : BreakCallback {
    public SCSaveData.DataKey key;
    public int level = 1;

    public override void OnBreak() {
        SCSaveData.SharedInstance.SetInt(key.ToString(), level);
        SCSaveData.SharedInstance.Save();
    }
}
