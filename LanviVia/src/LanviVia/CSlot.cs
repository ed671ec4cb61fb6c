/*
 * Holds a slot's item type and shows or hides the image of its child whose name starts with
 * "Item_".
 */
using UnityEngine;
using MelveLio;

namespace LanviVia
{
    public class CSlot : MonoBehaviour
    {
        [SerializeField]
        public eITEM_TYPE m_itemType;

        private CGuiImage slotImage;
        private bool render = false;
        public bool RenderSlot
        {
            get
            {
                return render;
            }
            set
            {
                render = value;
                slotImage.RenderActive = value;
            }
        }

        /// <summary>
        /// If several children start with "Item_", the last one is kept. RenderSlot needs at least
        /// one such child.
        /// </summary>
        void Awake()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform t = transform.GetChild(i);
                if (t.name.StartsWith("Item_"))
                {
                    slotImage = t.GetComponent<CGuiImage>();
                }
            }
        }
    }

}
