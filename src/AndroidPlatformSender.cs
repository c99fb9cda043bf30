/*
 * Android implementation of PlatformSender that forwards calls to Java through Unity's JNI
 * wrappers. The DefaultCallMethod overloads call instance methods on the current activity fetched
 * from UnityPlayer. The classPath instance overloads first build a new object of that class with
 * its no-argument constructor on every call; the static ones call through the class itself.
 */
using System;
using UnityEngine;

public class AndroidPlatformSender : PlatformSender
{
    public override T DefaultCallMethod<T>(string methodName, params object[] args)
    {
        // The activity is looked up afresh on each call; nothing is cached between calls.
        var jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<T>(methodName, args);
    }

    public override void DefaultCallMethod(string methodName, params object[] args)
    {
        var jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(methodName, args);
    }

    public override T CallMethod<T>(string classPath, string methodName, params object[] args)
    {
        AndroidJavaObject ao = new AndroidJavaObject(classPath);
        return ao.Call<T>(methodName, args);
    }

    public override void CallMethod(string classPath, string methodName, params object[] args)
    {
        AndroidJavaObject ao = new AndroidJavaObject(classPath);
        ao.Call(methodName, args);
    }

    public override void CallStaticMethod(string classPath, string methodName, params object[] args)
    {
        AndroidJavaClass ao = new AndroidJavaClass(classPath);
        ao.CallStatic(methodName, args);
    }

    public override T CallStaticMethod<T>(string classPath, string methodName, params object[] args)
    {
        AndroidJavaClass ao = new AndroidJavaClass(classPath);
        return ao.CallStatic<T>(methodName, args);
    }

    public override string GetSystemVersion()
    {
        throw new NotImplementedException();
    }

}
