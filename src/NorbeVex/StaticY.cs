/*
 * Sets a renderer's sorting order from its height, also in edit mode, and tags the object
 * "TileSprite" on Start. The order is recomputed only on Start and on each enable, not every
 * frame. A moved object keeps its old order until SetupSortingOrder runs again.
 */
using UnityEngine;

namespace NorbeVex
{
	[RequireComponent(typeof(Renderer))]

	[ExecuteInEditMode]
	public class StaticY : MonoBehaviour
	{
		public bool isBaseParent;
		public int yOffset;
		public bool isBaseParentLayer;

		Renderer render;
		Renderer parentRender;

		void Start()
		{
            gameObject.tag = "TileSprite";
			SetupSortingOrder();
		}

		void OnEnable()
		{
			SetupSortingOrder();
		}
        
        public void SetupSortingOrder()
        {
            if (render == null) render = GetComponentInChildren<Renderer>();

            // Lower objects draw in front: y 1.257 gives -(int)125.7 = -125, and y -2 gives 200.
            int order = -(int)(transform.position.y * 100);

            // In this mode height is ignored: the order sits yOffset above the parent's renderer,
            // and the parent's layer is optionally copied too.
            if (isBaseParent)
            {
                if (parentRender == null)
                {
                    parentRender = transform.parent.GetComponent<Renderer>();
                }

                order = parentRender.sortingOrder + yOffset;

                if(isBaseParentLayer)
				{
					render.sortingLayerID = parentRender.sortingLayerID;
				}
            }
		    render.sortingOrder = order;
        }
    }
}
