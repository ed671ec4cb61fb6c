/*
 * Clickable cloth piece in a click minigame. It reports clicks to its HUD, and it scales its tk2d
 * sprite or, if it has none, its transform.
 */
using UnityEngine;

namespace LanviVia
{
    public class CCloth : MonoBehaviour
    {
        private tk2dSprite image;
        [SerializeField]
        private bool m_bPositiv;
        public Vector3 m_vStartPoint;
        public Vector3 m_vEndPoint;
        public CHudMinigame_Click hudMinigameClick;

        public bool positiv { get { return m_bPositiv; } }

        private void Awake()
        {
            // The sprite comes from a CGuiImage on the same object; without one, SetScale falls
            // back to the transform.
            CGuiImage guiImage = base.GetComponent<CGuiImage>();
            if (guiImage != null)
            {
                image = guiImage.Sprite;
            }
        }

        public void SetScale(Vector3 scale)
        {
            if (image != null)
                image.scale = scale;
            else
                base.transform.localScale = scale;
        }

        private void OnMouseDown()
        {
            // Passes the click to the assigned hudMinigameClick.
            hudMinigameClick.ClothClicked(this);
        }
    }
}
