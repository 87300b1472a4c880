/*
 * Base for settings types filled from CSV text that was either downloaded or read locally. Both
 * factory methods create an instance of the concrete type, deserialize the text into it, and then
 * run the post-initialization hook, in that order.
 */
using System;
using System.Text;
using UnityEngine;

[System.Serializable]
public abstract class BaseSettings<T> where T : BaseSettings<T>, new()
{
    public static T InitializeViaRemoteFile(WWW www)
    {
        T newInst = new T();

        // The downloaded bytes are decoded as UTF-8.
        string csvString = System.Text.Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
        newInst.DeserializeFromCSVString(csvString, false);

        newInst.PerformPostInitializationProcess();

        return newInst;
    }

    public static T InitializeViaLocalFile(string csvFileData)
    {
        T newInst = new T();

        newInst.DeserializeFromCSVString(csvFileData, true);

        newInst.PerformPostInitializationProcess();

        return newInst;
    }

    protected abstract void DeserializeFromCSVString(string settingsCSV, bool isLocal);

    public virtual void PerformPostInitializationProcess() {}
}
