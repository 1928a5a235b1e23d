/*
 * Sets a renderer's sorting order every frame, in edit mode too, so objects lower on screen draw
 * in front. With isBaseParent, the order instead follows the parent renderer's order plus yOffset,
 * and the sorting layer is optionally copied as well.
 */
using NorbeVex;
using UnityEngine;

namespace NorbeVex
{
    [RequireComponent(typeof(Renderer))]
    [ExecuteInEditMode]
	public class DynamicY : MonoBehaviour {

        public bool isBaseParent = false;
        public int yOffset = 0;
        public bool isBaseParentLayer = false;

        Renderer render;
        Renderer parentRender;

		public void Start()
		{
            gameObject.tag = "TileSprite";
            UpdateSortingOrder();
        }

        void Update()
        {
            UpdateSortingOrder();
        }

        void UpdateSortingOrder()
        {
            if (render == null)
                render = GetComponentInChildren<Renderer>();

            // Order is the negated world y times 100; for example, y 1.5 gives -150 and y -2 gives
            // 200.
            int order = -(int)(transform.position.y * 100);

            if (isBaseParent)
            {
                if (parentRender == null)
                    parentRender = transform.parent.GetComponent<Renderer>();
                order = parentRender.sortingOrder + yOffset;
                if (isBaseParentLayer)
                    render.sortingLayerID = parentRender.sortingLayerID;
            }
            render.sortingOrder = order;
        }
	}    
}
