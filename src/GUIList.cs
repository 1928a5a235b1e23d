using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One settings row stepped with Previous/Next; listText shows the current entry and index is the
/// entry the subclass keeps.
/// </summary>
public class GUIList : MonoBehaviour
{
    [SerializeField] protected Text listText;
    protected int index;

    public virtual void Save()
    {
    }

    public virtual void PreviousItem()
    {
    }

    public virtual void NextItem()
    {
    }
}
