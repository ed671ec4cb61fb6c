/*
 * Runs at startup to obtain write-external-storage permission and then, outside the editor, to
 * make sure the main expansion (obb) package is on the device before the startup scene is loaded.
 * Awake hides the permission UI and starts the request. A grant leads to StartOBBLogic, a denial
 * asks again, and a blocked result shows PermissionBlock and enables PermissionNext. StartOBBLogic
 * either loads the scene at once in the editor, or starts a download if needed and sets
 * m_bAndroidObbDownloadStarted. After that, Update polls for the package path and calls
 * StartGameLogic once a path is returned. LoadOldSystem chooses which of the two startup scenes is
 * loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CSuMPreStartup : MonoBehaviour
{
    //------------------------------------------------------------------------------
    public bool LoadOldSystem = false;
    public GameObject PermissionBlock = null;
    public CColliderCoreButton PermissionNext = null;

    private bool m_bAndroidObbDownloadStarted = false;
    /// <summary>
    /// Starting at float.MinValue makes Time.time minus this value far larger than the interval, so
    /// the interval check in Update passes on the first poll.
    /// </summary>
    private float m_fAndroidObbLastTry = float.MinValue;
    /// <summary>
    /// Minimum number of seconds between two checks in Update.
    /// </summary>
    private static float ANDROID_OBB_TRY_INTERVAL = 0.5f;

    //------------------------------------------------------------------------------
    protected virtual void Awake()
    {
        // The permission-blocked UI stays hidden unless the permission result comes back as
        // BLOCKED.
        if (PermissionBlock != null)
        {
            PermissionBlock.SetActive(false);
        }

        if (PermissionNext != null)
        {
            // Kept disabled until the BLOCKED branch of PermissionResultCallback enables it.
            PermissionNext.Enable(false);
        }

        Debug.Log("### AWAKE of CSuMPreStartUP");

        AdjustAudioBuffer();
        // Audio setup runs before the permission request, and both run inside Awake, before the
        // first Update.
        StartPermissionRequestLogic();
    }

    //------------------------------------------------------------------------------
    // Update is called once per frame
    protected virtual void Update()
    {
        if (m_bAndroidObbDownloadStarted)
        {
            // A non-null path means the package is present, which is the signal to leave this
            // scene.
            if (CGooglePlayDownloader.GetMainOBBPath(CGooglePlayDownloader.GetExpansionFilePath()) != null)
            {
                if( Time.time - m_fAndroidObbLastTry >= ANDROID_OBB_TRY_INTERVAL )
                {
                    CDralaviaDebug.Log("Checking if the obb is already available");
                    StartGameLogic();
                }
            }
        }
    }

    //------------------------------------------------------------------------------
    private void StartPermissionRequestLogic()
    {
        Debug.Log("START PERMISSION REQUEST LOGIC");

        // The callback is assigned before the request so that the result is routed to
        // PermissionResultCallback.
        NoodlePermissionGranter.PermissionRequestCallback = PermissionResultCallback;
        NoodlePermissionGranter.TryGrantPermissionWriteExternalStorage();
    }

    //------------------------------------------------------------------------------
    private void PermissionResultCallback(NoodlePermissionGranter.EPermissionStatus permissionStatus)
    {
        Debug.Log("RESULT PERMISSION GRANTED: " + permissionStatus);

        switch (permissionStatus)
        {
            case NoodlePermissionGranter.EPermissionStatus.GRANTED:
                StartOBBLogic();
                break;
            case NoodlePermissionGranter.EPermissionStatus.DENIED:
                // A denial simply asks again, so the request repeats until the result is GRANTED
                // or BLOCKED.
                StartPermissionRequestLogic();
                break;
            case NoodlePermissionGranter.EPermissionStatus.BLOCKED:
                // On BLOCKED no new request is made here; the flow stops and the blocked UI is
                // shown instead.
                if (PermissionBlock != null)
                {
                    PermissionBlock.SetActive(true);
                }
                if (PermissionNext != null)
                {
                    PermissionNext.Enable(true);
                }
                break;
        }
    }

    //------------------------------------------------------------------------------
    private void StartOBBLogic()
    {
        // In the editor the whole obb is simulated via streaming assets, so we don't want to download the obb in that case
        if (CDralaviaAppInfo.IsInEditor() == true)
        {
            CDralaviaDebug.LogWarning("Skipping obb download logic, because running in the editor.");
            StartGameLogic();
            return;
        }

        // Initialize the google play downloader
        CGooglePlayDownloader.Initialize(CBTConstants.LANVIVIA3_KEY);

        // A null result means the main package is not on the device yet.
        string obbPath = CGooglePlayDownloader.GetMainOBBPath(CGooglePlayDownloader.GetExpansionFilePath());
        CDralaviaDebug.Log("Looking for obb package, result: '" + obbPath + "'");
        if (obbPath == null)
        {
            CDralaviaDebug.Log("Obb package not found, starting download activity");

            // The downloader fetches the obb in the background; Update checks
            // whether the file exists to know when to continue
            CGooglePlayDownloader.FetchOBB();
            m_bAndroidObbDownloadStarted = true;
        }
        else
        {
            CDralaviaDebug.Log("Obb package found, waiting for it to become available");
            // Both branches set the flag, so Update polls for the file either way before the scene
            // is loaded.
            m_bAndroidObbDownloadStarted = true;
        }
    }

    //------------------------------------------------------------------------------
    private void AdjustAudioBuffer()
    {
    }

    //------------------------------------------------------------------------------
    private void StartGameLogic()
    {
        // LoadOldSystem is a public field that can be set in the inspector to load the old startup
        // scene instead.
        if (LoadOldSystem)
        {
            SceneManager.LoadScene("StartupSceneOld");
        }
        else
        {
            SceneManager.LoadScene("StartupScene");
        }
    }
}
