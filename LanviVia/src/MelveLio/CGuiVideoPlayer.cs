/*
 * GUI element that plays an entry of videoFiles as a full-screen movie, chosen by index through
 * LoadVideo.
 */
using UnityEngine;

namespace MelveLio {
    [dralaviaCreateWrapper]
    public class CGuiVideoPlayer : CGuiElement {
        public bool IsFinished {
            get { return videoFinished; }
        }
        public int loadVideoIndex;
        public string[] videoFiles;

        private bool videoFinished = true;

        public override void Start() {
            base.Start();
        }

        public override void Update() {
            base.Update();
        }


        /// <summary>
        /// Stores the index first, because LoadVideoIntern reads loadVideoIndex rather than its own
        /// parameter.
        /// </summary>
        public void LoadVideo(int index) {
            loadVideoIndex = index;
            LoadVideoIntern(loadVideoIndex);
        }

        protected void LoadVideoIntern(int index) {
            // Clears every loading state before playback starts.
            LanviVia.CLogicLoading.DestroyAllLoadingStates();

            // The entry gets the extension appended, so "intro" becomes "intro.mp4".
            string fileName = string.Format("{0}.mp4", videoFiles[loadVideoIndex]);

            // Plays on a black background, and any input cancels playback.
            Handheld.PlayFullScreenMovie(fileName, Color.black, FullScreenMovieControlMode.CancelOnInput);
        }
    }
}
