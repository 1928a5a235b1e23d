/*
 * Base class for objects players can interact with. While enabled, it registers itself with the
 * LevelRoom on the object tagged Terrain. Start gives HighlightGO a disabled SpriteGlow outline,
 * which highlighting turns on. The interaction, end and holding hooks do nothing here; subclasses
 * override them.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
    protected LevelRoom area;
    SpriteGlow.SpriteGlow outline = null;

    public virtual Vector3 InfoPanelPos
    {
        get
        {
            var bounds = GetComponentInChildren<Renderer>().bounds;
            // Returns a point 0.2 above the top of the first child renderer's bounds; for example,
            // center y 1 with height 2 gives y 2.2.
            return bounds.center + new Vector3(0, bounds.size.y / 2f + 0.2f, 0);
        }
    }

    protected virtual GameObject HighlightGO
    {
        get { return gameObject; }
    }

    public virtual void Start()
    {
        if (HighlightGO != null)
        {
            outline = HighlightGO.GetComponent<SpriteGlow.SpriteGlow>();
            if (outline == null)
            {
                outline = HighlightGO.AddComponent<SpriteGlow.SpriteGlow>();
            }

            outline.GlowBrightness = 1.5f;
            outline.enabled = false;
        }
    }

    protected void AddInteractionObject()
    {
        // The room is looked up once and cached. Because OnEnable runs before Start, registration
        // doesn't depend on Start.
        if (area == null)
        {
            GameObject areaGO = GameObject.FindGameObjectWithTag("Terrain");
            area = areaGO.GetComponent<LevelRoom>();
        }

        area.AddInteractiveObject(this);
    }

    protected void RemoveInteractionObject()
    {
        area.RemoveInteractiveObject(this);
    }

    virtual protected void OnEnable()
    {
        AddInteractionObject();
    }

    virtual protected void OnDisable()
    {
        RemoveInteractionObject();
    }

    virtual public void OnHighlighted(int playerIndex)
    {
        if (outline != null)
        {
            outline.enabled = true;
        }
        // Highlighting also reports this object and the player index to the UI manager, whatever
        // outline exists.
        PanelUIManager.SharedInstance.IsInteractionExist(playerIndex, gameObject);
    }
    virtual public void OnCancelHighlight()
    {
        if (outline != null)
        {
            outline.enabled = false;
        }
    }
    virtual public void Interaction(PlayerController target)
    {
    }
    virtual public void InteractionEnd(PlayerController target)
    {
    }
    virtual public void Holding(float time)
    {
    }
}
