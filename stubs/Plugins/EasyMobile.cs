// Stand-in for SgLib's Easy Mobile: a GIF recorder that times what it records, a Giphy upload that fails (no service here) and a share sheet that records what was shared.
using System;
using System.IO;
using UnityEngine;
using StandIns;

namespace EasyMobile
{
    /// <summary>A recorded clip; Length is in seconds.</summary>
    public class AnimatedClip
    {
        public float Length { get; }

        internal AnimatedClip(float length) { Length = length; }
    }

    /// <summary>Records every frame while recording is on, timed in real time so a paused game still records.</summary>
    public class Recorder : MonoBehaviour
    {
        internal bool recording;
        internal float seconds;

        void LateUpdate()
        {
            if (recording) seconds += Time.unscaledDeltaTime;
        }
    }

    public class ClipPlayerUI : MonoBehaviour
    {
    }

    public static class Gif
    {
        public static bool IsRecording(Recorder recorder) => recorder.recording;

        public static void StartRecording(Recorder recorder)
        {
            recorder.recording = true;
            recorder.seconds = 0f;
        }

        /// <summary>Stops and gives the clip recorded since StartRecording.</summary>
        public static AnimatedClip StopRecording(Recorder recorder)
        {
            recorder.recording = false;
            return new AnimatedClip(recorder.seconds);
        }
    }

    public class GiphyUploadParams
    {
        public string localImagePath;
        public string tags;
    }

    public static class Giphy
    {
        /// <summary>There is no Giphy service here: the upload reports failure on the next frame.</summary>
        public static void Upload(GiphyUploadParams uploadParams, Action<float> uploadProgressCallback, Action<string> uploadCompletedCallback, Action<string> uploadFailedCallback)
        {
            PluginDriver.Run(() =>
            {
                uploadFailedCallback?.Invoke("Giphy is not reachable: no upload service");
                return true;
            });
        }
    }

    public static class MobileNativeShare
    {
        /// <summary>What the share sheet was last given: the saved image's path and the message.</summary>
        public static string LastSharedPath { get; private set; }

        /// <summary>Saves the image as filename.png under Application.persistentDataPath and records it with the message.</summary>
        public static void ShareTexture2D(Texture2D texture, string filename, string message, string subject = "")
        {
            string path = Path.Combine(Application.persistentDataPath, filename + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            LastSharedPath = path;
            Debug.Log("Shared " + path + ": " + message);
        }
    }
}
