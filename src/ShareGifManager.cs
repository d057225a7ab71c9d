/*
 * Records gameplay clips and prepares a screenshot for sharing, updating progress UI along the
 * way. Record and StopRecording drive one shared recorder, and the isDying and isWinning flags
 * decide whether a stop request really ends the clip. The screenshot path runs CaptureScreenshot,
 * then SetupAndProcess (read the render texture, preview it, save a PNG), then ProcessUploadShare,
 * which opens the native share sheet. Giphy upload callbacks drive the progress bar and text,
 * while Update counts down a real-time timeout that reports a failed upload.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EasyMobile;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class ShareGifManager : MonoBehaviour
{
    public enum RECORDING_TYPE
    {
        LOW_HEALTH,
        WINNING_SOON,
        NO_LONGER_DYING,
        NONE
    };

    bool isDying = false;
    bool isWinning = false;

	void Awake ()
    {
		// Reading Instance fills the static cache with this manager early, so later callbacks find
		// it without a search.
		_ = Instance;

        recorder = GameObject.FindObjectOfType<Recorder>();
        player = GameObject.FindObjectOfType<ClipPlayerUI>();
	}

    /// <summary>
    /// Stops any clip in progress and discards it, then starts a fresh recording and clears the
    /// low-health state.
    /// </summary>
    public void RestartRecordingJustRevive()
    {
        // Make sure stopped first!
        if(Gif.IsRecording(recorder))
        {
            Gif.StopRecording(recorder);
        }

        Gif.StartRecording(recorder);

        isDying = false;
    }

    private Recorder recorder;
    private ClipPlayerUI player;

    private AnimatedClip clip;
    
    /// <summary>
    /// Records why recording is wanted, then starts the recorder only if it is idle, so repeated
    /// calls extend a single clip. NO_LONGER_DYING has no case here and falls into the error
    /// branch.
    /// </summary>
    public void Record(RECORDING_TYPE recordingType = RECORDING_TYPE.NONE)
    {        
        switch(recordingType)
        {
            case RECORDING_TYPE.NONE: break;
            case RECORDING_TYPE.LOW_HEALTH: isDying = true; break;
            case RECORDING_TYPE.WINNING_SOON: isWinning = true; break;
            default: Debug.LogError("Unhandled recording type: " + recordingType.ToString() + " ShareGifManager::Record"); break;
        }

        if(!Gif.IsRecording(recorder))
        {
            Gif.StartRecording(recorder);
        }
    }

    public void StopRecording(RECORDING_TYPE recordingType = RECORDING_TYPE.NONE)
    {
        switch(recordingType)
        {
            case RECORDING_TYPE.NONE: break;
            // Leaving low health keeps recording while a win is pending. E.g. after
            // Record(LOW_HEALTH) and Record(WINNING_SOON), StopRecording(NO_LONGER_DYING) only
            // clears isDying and returns.
            case RECORDING_TYPE.NO_LONGER_DYING: isDying = false; if (isWinning) return; break;
            case RECORDING_TYPE.LOW_HEALTH: break;
            case RECORDING_TYPE.WINNING_SOON: isWinning = false; break;
            default: Debug.LogError("Unhandled recording type: " + recordingType.ToString() + " ShareGifManager::Record"); break;
        }

        if(Gif.IsRecording(recorder))
        {
            AnimatedClip newClip = Gif.StopRecording(recorder);
            // An empty clip never replaces the last one kept.
            if (newClip.Length > 0f)
            {
                clip = newClip;
            }
        }
    }

    ScreenshotCamera SSCamera_;
    /// <summary>
    /// Found on first use and cached. While no ScreenshotCamera exists it stays null and is
    /// searched for again on each access.
    /// </summary>
    ScreenshotCamera SSCamera
    {
        get
        {
            if(SSCamera_ == null)
            {
                SSCamera_ = GameObject.FindObjectOfType<ScreenshotCamera>();

            }

            return SSCamera_;
        }
    }

    RawImage SSPreviewArea_;
    RawImage SSPreviewArea
    {
        get
        {
            if(SSPreviewArea_ == null)
            {
                ScreenshotPreviewArea area = GameObject.FindObjectOfType<ScreenshotPreviewArea>();
                if(area != null)
                {
                    SSPreviewArea_ = area.GetComponent<RawImage>();
                }
            }

            return SSPreviewArea_;
        }
    }

    public string gifFilename = "ZH4Gameplay";
    public string ssFilename = "ZH4GameplaySS";

    [SerializeField]
    RenderTexture renderTextureSS;

    public void CaptureScreenshot(float waitTime = 0f)
    {
        StartCoroutine(IEnumeratorCaptureScreenshot(waitTime));
    }

    /// <summary>
    /// Waiting in real time lets the capture still happen when timeScale is 0. The screenshot
    /// camera is then rendered once at end of frame.
    /// </summary>
    IEnumerator IEnumeratorCaptureScreenshot(float waitTime)
    {
        yield return new WaitForSecondsRealtime(waitTime);
        yield return new WaitForEndOfFrame();

        SSCamera.camera.Render();

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Builds the share screen from whatever renderTextureSS holds. The preview tween plays only
    /// when a preview area exists, and the PNG is written only when a texture was read.
    /// </summary>
    public void SetupAndProcess()
    {
        GameAnalytics.NewDesignEvent("Sharing:EnterScreen");

        // Reads whatever renderTextureSS currently holds into a new texture; the last one is freed.
        if (exportedSSTexture2D != null)
            Destroy(exportedSSTexture2D);
        exportedSSTexture2D = toTexture2D(renderTextureSS);

        RawImage img = SSPreviewArea;
        if(img != null)
        {
            UpdatePreviewImage();

            DOTweenAnimation anim = img.GetComponent<DOTweenAnimation>();
            if(anim != null)
            {
                anim.DOPlay();
            }
        }

        if (exportedSSTexture2D != null)
        {
            exportedSSPath = SaveTextureToFile(exportedSSTexture2D);
        }
    }

    /// <summary>
    /// Shares the in-memory texture, not the saved file; the saved path only gates
    /// ProcessUploadShare.
    /// </summary>
    void DoShare()
    {
        string postText = "I am playing Zombie Hell 4!\nDownload Now!\nhttps://download.example/zh4";

        MobileNativeShare.ShareTexture2D(exportedSSTexture2D, "shareImg", postText, string.Empty);
    }

    /// <summary>
    /// isShareButtonPressed blocks repeated presses. The share runs only after SetupAndProcess has
    /// saved a screenshot, and the flag is cleared right after.
    /// </summary>
    public void ProcessUploadShare()
    {
        if(isShareButtonPressed)
            return;

        GameAnalytics.NewDesignEvent("Sharing:ShareButtonClicked");

        isShareButtonPressed = true;

        if (exportedSSPath != null)
        {
            DoShare();
            isShareButtonPressed = false;
            return;
        }
    }

    /// <summary>
    /// Mirrors GIF export progress on the bar and shows the bar if it is hidden. While sharing, the
    /// text shows a whole percent, e.g. 0.42 as 42%.
    /// </summary>
    void OnGifExportProgress(AnimatedClip clip, float progress)
    {
        if(ShareGifManager.Instance == null)
            return;

        if(isShareButtonPressed && progressBar != null)
        {
            processingTxt.text = string.Format("Processing...\n{0:P0}", progress);
        }

        if(progressBar != null)
            progressBar.value = progress;
        
        if(progressBar != null && !progressBar.gameObject.activeSelf)
        {
            progressBar.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps the exported GIF path and, if share was already pressed, starts the upload at once.
    /// </summary>
    void OnGifExportCompleted(AnimatedClip clip, string path)
    {
        if(ShareGifManager.Instance == null)
            return;

        exportedGifPath = path;

        if(isShareButtonPressed)
        {
            UploadGIFToGiphy();
        }

        progressBar.gameObject.SetActive(false);
    }

    
    IEnumerator DisableProgressBarSoon()
    {
        yield return new WaitForSecondsRealtime(1f);

        progressBar.gameObject.SetActive(false);
    }

    string exportedGifPath;
    string exportedSSPath;
    string exportedGiphyURL;
    Texture2D exportedSSTexture2D;

    bool isShareButtonPressed = false;

    /// <summary>
    /// ReadPixels copies from the currently active render texture, so rTex is made active first.
    /// RGB24 drops alpha, and Apply uploads the copied pixels to the texture.
    /// </summary>
    Texture2D toTexture2D(RenderTexture rTex)
    {
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);        
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
        return tex;        
    }

    /// <summary>
    /// Writes ssFilename plus ".png" into persistentDataPath, overwriting the previous file, and
    /// returns the full path.
    /// </summary>
    string SaveTextureToFile(Texture2D texture)
    {
        string dirPath = Application.persistentDataPath;
        byte[] bytes = texture.EncodeToPNG();

        var path = System.IO.Path.Combine(dirPath, ssFilename + ".png");

        System.IO.File.WriteAllBytes(path, bytes);

        return path;
    }

    /// <summary>
    /// Also reached from Update on timeout. It resets the share flag so the button works again, and
    /// -1 stops the countdown.
    /// </summary>
    void OnGiphyUploadFailed(string error)
    {
        processingTxt.text = "Fail - Try Again";
        Debug.Log("Upload fail - " + error);

        isShareButtonPressed = false;

        timeOut = -1f;
    }

    public void UploadGIFToGiphy()
    {
        Giphy.Upload(new GiphyUploadParams()
        {
            localImagePath = exportedGifPath,
            tags = "zombie hell 4,zombiehell4,zombie shooter,zombieshooter,zombie shooting,zombieshooting,zombie,zombies,fps,survival,examplestudio,zh4,google play,googleplay,survival game,survialgame"
        }, 
        OnGiphyUploadProgress, 
        OnGiphyUploadCompleted,
        OnGiphyUploadFailed);

        // Opens a 3 s real-time window. Each progress callback renews it, so the upload fails only
        // after 3 s without a callback.
        timeOut = 3f;
    }

    [SerializeField]
    Text debugTxt;
    [SerializeField]
    Text processingTxt;
    [SerializeField]
    Slider progressBar;
    float timeOut;
    static ShareGifManager instance_;
    public static ShareGifManager Instance
    {
        get
        {
            if(instance_ == null)
            {
                instance_ = FindObjectOfType<ShareGifManager>();
            }

            return instance_;
        }
    }

    void Update ()
    {
        if(debugTxt != null)
        {
            debugTxt.text = Time.renderedFrameCount.ToString();
        }

        // A positive timeOut means an upload is being watched. Unscaled time keeps the countdown
        // running while the game is paused.
        if(timeOut > 0f)
        {
            timeOut -= Time.unscaledDeltaTime;
            if(timeOut <= 0f)
            {
                GameAnalytics.NewDesignEvent("Sharing:OnGiphyUploadFailedTimeout");
                OnGiphyUploadFailed("Timeout");
            }
        }
    }

    public void UpdatePreviewImage()
    {
        // Make sure it's not already correct 
        if(SSPreviewArea != null && SSPreviewArea.texture != exportedSSTexture2D)
        {
            SSPreviewArea.texture = exportedSSTexture2D;
        }
    }

    float displayProgressBarValue;
    /// <summary>
    /// The bar ignores the reported progress and creeps up by 0.01 per callback, wrapping to 0 at
    /// 0.99. It therefore cycles roughly every 99 callbacks and only reaches full in
    /// OnGiphyUploadCompleted.
    /// </summary>
    void OnGiphyUploadProgress(float progress)
    {
        if(ShareGifManager.Instance == null)
            return;

        displayProgressBarValue += 0.01f;
        if(displayProgressBarValue >= 0.99f)
          displayProgressBarValue = 0f;
        
        displayProgressBarValue = Mathf.Clamp(displayProgressBarValue, 0f, 0.99f);

        progressBar.value = displayProgressBarValue;

        if(isShareButtonPressed)
        {
            processingTxt.text = string.Format("SHARING - please wait...", displayProgressBarValue);
        }

        if(!progressBar.gameObject.activeSelf)
        {
            progressBar.gameObject.SetActive(true);
        }

        timeOut = 3f;
    }

    void OnGiphyUploadCompleted(string url)
    {
        // This event is sent before the Instance check, so it is logged even without a manager.
        // The method then shares, fills the bar, hides it after 1 s of real time and stops the
        // timeout.
        GameAnalytics.NewDesignEvent("Sharing:OnGiphyUploadCompleted");

        if(ShareGifManager.Instance == null)
            return;

        exportedGiphyURL = url;

        processingTxt.text = "Share Again";

        DoShare();

        isShareButtonPressed = false;

        progressBar.value = 1f;
        StartCoroutine(DisableProgressBarSoon());

        timeOut = -1f;
    }

    /// <summary>
    /// After waitTime real seconds, StopRecording(NONE) ends the clip regardless of the isDying and
    /// isWinning flags.
    /// </summary>
    public void StopRecordingSoon(float waitTime)
    {
        StartCoroutine(IEnumeratorStopRecordingSoon(waitTime));
    }

    IEnumerator IEnumeratorStopRecordingSoon(float waitTime)
    {
        yield return new WaitForSecondsRealtime(waitTime);

        StopRecording(RECORDING_TYPE.NONE);
    }
}
