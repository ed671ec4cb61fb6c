using UnityEngine;

namespace LanviVia
{
    public class CErrorCounter : MonoBehaviour
    {
        [SerializeField]
        private CGuiImage[] errorImages;
        private int pointer;

        /// <summary>
        /// Increases error by showing another error surface image
        /// </summary>
        /// <returns>True if no further error is allowed, false otherwise</returns>
        public bool IncreaseError() {
            // Extra calls after the limit show nothing more but keep returning true.
            if(pointer < errorImages.Length) {
                errorImages[pointer].RenderActive = true;
                ++pointer;
            }
            // With an empty errorImages array the first call already reports the limit as reached.
            return (pointer == errorImages.Length);
        }

        /// <summary>
        /// Hide all error surface images and resets pointer
        /// </summary>
        public void Reset() {
            foreach(CGuiImage img in errorImages) {
                img.RenderActive = false;
            }
            pointer = 0;
        }
    }
}
