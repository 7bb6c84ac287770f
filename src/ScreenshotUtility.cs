/*
 * Captures the game screen with its top and bottom bands cropped off and scales it to a fixed
 * width. It saves the result as a timestamped PNG under persistentDataPath/Screenshots and then
 * offers it to other Android apps through a send intent. GrabScreenshot starts the capture
 * coroutine. When the capture finishes, it sets finishedScreenshot on the GameMaster attached to
 * the same object and calls shareImage. isProcessing keeps shares from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotUtility : MonoBehaviour
{

    #region Variables
    private const string ImageCntKey = "IMAGE_CNT";
    /// <summary>
    /// Set in Awake to this component, giving other code a static handle.
    /// </summary>
    public static ScreenshotUtility screenShotsUtility;
    /// <summary>
    /// Percent of screen height cut off at the top and at the bottom.
    /// </summary>
    public int offsetTopPrcY = 8;
    public int offsetBtmPrcY =27;
    public int m_ShotWidth = 400;
    private bool isProcessing;
    private string destination;
    #endregion


    #region Methods

    private void Awake()
    {
        screenShotsUtility = GetComponent<ScreenshotUtility>();
        if (!Directory.Exists(Application.persistentDataPath + "/Screenshots"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Screenshots");
        }
    }

    public void GrabScreenshot()
    {
        StartCoroutine(GrabCroppedShot());
    }

    IEnumerator GrabCroppedShot()
    {
        // ReadPixels needs the finished frame, hence the end-of-frame wait.
        yield return new WaitForEndOfFrame();

        Texture2D shot = new Texture2D(Screen.width, Screen.height * (100 - offsetTopPrcY - offsetBtmPrcY) / 100, TextureFormat.RGB24, false);
        // Pixel rows count from the bottom, so starting at offbtmY drops the bottom band. For
        // example, a height of 1920 gives offbtmY 1920*27/100 = 518 and heightY 1920*65/100 =
        // 1248.
        int offbtmY = Screen.height * offsetBtmPrcY / 100;
        int heightY = Screen.height * (100 - offsetTopPrcY - offsetBtmPrcY) / 100;
        print(new Rect(0, offbtmY, Screen.width, heightY));
        shot.ReadPixels(new Rect(0, offbtmY, Screen.width, heightY), 0, 0, false);
        // The target height keeps the crop's aspect ratio: 1248 rows on a 1080-wide screen become
        // 1248*400/1080 = 462 rows at width 400.
        TextureScale.Bilinear(shot, m_ShotWidth, (heightY * m_ShotWidth)/Screen.width);

        byte[] bytes = shot.EncodeToPNG();
        Destroy(shot);
        destination = Application.persistentDataPath + "/Screenshots/scr" + System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png";
        FileStream file = File.Open(destination, FileMode.Create);
        BinaryWriter binaryWriter = new BinaryWriter(file);
        binaryWriter.Write(bytes);
        file.Close();

        gameObject.GetComponent<GameMaster>().finishedScreenshot = true;
        shareImage();
    }

    public void shareImage()
    {
        if (!isProcessing)
        {
            StartCoroutine(ShareScreenshot());
        }
    }
    IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        yield return new WaitForEndOfFrame();
        // In the editor no intent is sent; only the flag is reset.
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            string shareText = "Beat my 10x10 record!";
            
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "10x10 "); 
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "10x10");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        isProcessing = false;
    }

    #endregion
}
