/*
 * Waits one second in a coroutine, then gets Unity's current Android activity and passes it to a
 * static Java method named Call.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;


public class Advertisment : MonoBehaviour
{
    public void ShowAd()
    {
        StartCoroutine(Reklama());
    }

    IEnumerator Reklama()
    {
        yield return new WaitForSeconds(1);
        AndroidJavaClass androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jc = new AndroidJavaClass("pl.dallevio.android.shades.StartActivity");
        jc.CallStatic("Call", jo);
    }

}
