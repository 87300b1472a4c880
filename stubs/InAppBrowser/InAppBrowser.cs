// Stand-in for the InAppBrowser plugin (a web view inside the app). It opens nothing; it prints the URL.
using UnityEngine;

public static class InAppBrowser
{
    public static void OpenURL(string URL)
    {
        Debug.Log(string.Format("InAppBrowser.OpenURL: {0}", URL));
    }
}
