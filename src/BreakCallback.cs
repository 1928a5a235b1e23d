/*
 * Base hook whose OnBreak does nothing; subclasses placed beside a Cage run when it breaks.
 */
using UnityEngine;

public class BreakCallback : MonoBehaviour {
    
    public virtual void OnBreak() {

    }
}
