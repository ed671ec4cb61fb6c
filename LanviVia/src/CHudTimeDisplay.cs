/*
 * Shows a time in seconds as four one-character text meshes, MM and SS. Awake takes the meshes
 * from children 0, 1, 3 and 4, so child 2 is never written.
 */
using UnityEngine;

internal class CHudTimeDisplay : MonoBehaviour
{
    private tk2dTextMesh[] texts;
    private void Awake()
    {
        texts = new tk2dTextMesh[4];
        texts[0] = (tk2dTextMesh)(transform.GetChild(0)).GetComponent(typeof(tk2dTextMesh));
        texts[1] = (tk2dTextMesh)(transform.GetChild(1)).GetComponent(typeof(tk2dTextMesh));
        texts[2] = (tk2dTextMesh)(transform.GetChild(3)).GetComponent(typeof(tk2dTextMesh));
        texts[3] = (tk2dTextMesh)(transform.GetChild(4)).GetComponent(typeof(tk2dTextMesh));
    }

    public void SetTime(float time)
    {
        // The fraction is dropped first. For 125.7 the value becomes 125, giving minutes 2 and
        // seconds 5, shown as 0, 2, 0, 5, because a one-digit value gets a leading 0.
        int minutes = (int)time / 60;
        int seconds = (int)time % 60;
        char[] tempMin = (minutes + "").ToCharArray();
        char[] tempSec = (seconds + "").ToCharArray();

        texts[0].text = (tempMin.Length == 2) ? (tempMin[0] + "") : "0";
        texts[1].text = (tempMin.Length == 2) ? (tempMin[1] + "") : tempMin[0] + "";

        texts[2].text = (tempSec.Length == 2) ? (tempSec[0] + "") : "0";
        texts[3].text = (tempSec.Length == 2) ? (tempSec[1] + "") : tempSec[0] + "";
        
        foreach(tk2dTextMesh text in texts)
        {
            text.Commit();
        }
    }
}
