/*
 * Reads and writes whole files as bytes, UTF-8 text or protobuf records, optionally passing the
 * bytes through XXTEA with one key set up in the static constructor. Local writes truncate and
 * rewrite the file, and local reads load it whole. Runtime reads go through UnityWebRequest and
 * poll until done, an error or a count limit, either blocking the caller or inside an MEC
 * coroutine. Config values come from a flat JSON map loaded on demand and cached in _configDic.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using UnityEngine.Networking;
using System.Security.Cryptography;
using MEC;

public static class FileHelper
{
#region encrypt and decrypt v2
    /// <summary>
    /// Holds the 16-byte MD5 digest that Encode and Decode both use, so data written with
    /// encode=true must be read with decode=true.
    /// </summary>
    private static byte[] _key = null;
    /// <summary>
    /// Caches config values; an empty map means they are not loaded yet.
    /// </summary>
    private static Dictionary<string,string> _configDic;
    static FileHelper(){
        _configDic = new Dictionary<string, string>();
        // Hashing a fixed string gives the same key on every run.
        _key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("YOUR_ENCRYPTION_KEY"));
    }

    public static void Decode(ref byte[] bytes){
        // Through ref, the caller's variable ends up pointing at the decrypted array.
        bytes = Xxtea.XXTEA.Decrypt(bytes,_key);
    }

    public static void Encode(ref byte[] bytes){
        bytes = Xxtea.XXTEA.Encrypt(bytes,_key);
    }

#endregion

#region 文件的读取与写入

    /// <summary>
    /// Reports whether the directory existed before the call, so it returns false even when
    /// createIfNotExist has just created it.
    /// </summary>
    public static bool CheckExistDirectory(string directoryPath, bool createIfNotExist = false) {
        bool exist = Directory.Exists(directoryPath);
        if ((!exist) && createIfNotExist){
            Directory.CreateDirectory(directoryPath);
        }
        return exist;
    }

    public static void WriteStringToFile(string path,string content,bool encode = false)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(content);
        WriteBytesToFile(path, bytes,encode);
        }

        public static void WriteBytesToFile(string path,byte[] bytes, bool encode = false)
        {
            if (encode) {
                        Encode(ref bytes);
                    }
                    // OpenOrCreate alone keeps old content; SetLength(0) stops a shorter write
                    // from leaving a tail of older bytes.
                    using (FileStream stream = new FileStream(path, FileMode.OpenOrCreate,FileAccess.ReadWrite,FileShare.ReadWrite)) 
                    {
                        stream.SetLength(0);
                        stream.Write(bytes,0,bytes.Length);
                        stream.Flush();
            }
        }

        //异步写文件
    public static void WriteStringToFileAsync(string path,string content,Action onComplete = null,bool encode = false)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(content);
            // The task isn't awaited, so this returns once the write starts; onComplete reports
            // completion.
            WriteBytesToFileAsync(path, bytes,onComplete,encode);
    }

    public static async Task WriteBytesToFileAsync(string path,byte[] bytes,Action onComplete = null, bool encode = false)
        {
            LogUtil.Log(string.Format("异步调用头部执行，当前线程Id为：{0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
            // Encoding runs on the calling thread before the first await; the two log lines record
            // thread ids before and after the awaited write.
            if (encode) {
                        Encode(ref bytes);
                    }
                
                try {
                    using (FileStream stream = new FileStream(path, FileMode.OpenOrCreate,FileAccess.ReadWrite,FileShare.ReadWrite))

                    {
                        stream.SetLength(0);
                        await stream.WriteAsync(bytes,0,bytes.Length);    
                        stream.Flush();
                    }
                } catch (Exception e) {
                    // Nothing awaits the task, so a failed write is logged here and onComplete
                    // still runs.
                    LogUtil.LogError("WriteBytesToFileAsync 失败,path = " + path + ",error = " + e.Message);
                }
        LogUtil.Log(string.Format("异步调用尾部执行，当前线程Id为：{0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
        if (onComplete!= null) {
            // Runs after the stream is disposed, so the data is already flushed, or after a failed
            // write is logged.
            onComplete();
                    }
        }

    public static string ReadStringFromFile(string path, bool decode = false)
    {

        byte[] bytes = ReadBytesFromFile(path, decode);
        // A missing file and an empty file both give null.
        if (bytes == null || bytes.Length == 0) {
            return null;
        }

        return System.Text.Encoding.UTF8.GetString(bytes,0,bytes.Length);
    }

    public static byte[] ReadBytesFromFile(string path, bool decode = false)
    {
        // A missing path is logged and gives null rather than an exception.
        if (!File.Exists(path)) {
            LogUtil.Log("ReadBytesFromFile失败,path = " + path + ",路径不存在");
                        return null;
                }
        //读取流是由返回值的
        byte[] bytes = new byte[0];
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite)) 
        {
            // The whole file is read into one array sized by the stream length.
            bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
        }
        if (decode) {
            Decode(ref bytes);

        }
        return bytes;
    }

    public static byte[] ReadBytesFromFileRuntime(string path, bool decode = false){
        // Reads through UnityWebRequest, so path is a URL.
        var request = LoadFileRuntime(path);
        if (request == null) {
            return null;
        }
        var bytes = request.downloadHandler.data;
        request.Dispose();
        if (decode) {
            Decode(ref bytes);
        }
        return bytes;
    }
    public static string ReadStringFromFileRuntime(string path, bool decode = false)
    {
        byte[] bytes = ReadBytesFromFileRuntime(path,decode);
        if (bytes == null) {
            return null;
        }
        return System.Text.Encoding.UTF8.GetString(bytes,0,bytes.Length);

    }
    //同步读取
    private static UnityWebRequest LoadFileRuntime(string url)
    {
        // Blocks the caller, sleeping 1 ms per loop until the request is done, fails or loops 5000
        // times, on top of a 5-second request timeout. Only a finished request is returned; the
        // caller disposes it.
        var request = new UnityWebRequest(url);
        request.timeout = 5;
        request.downloadHandler = new DownloadHandlerBuffer();

        request.SendWebRequest();
        UnityEngine.Debug.Log("url = " + url);
        int milliseconds = 0;
        while (!request.isDone && string.IsNullOrEmpty(request.error))
        {

            System.Threading.Thread.Sleep(1);
            milliseconds++;
            LogUtil.Log(string.Format("request.downloadProgress = {0}", request.downloadProgress));
            if (milliseconds >= 5000) {
                LogUtil.LogWarning("LoadFileRuntime 失败.读取超时");
                break;
            }
        }
        // A failed or unfinished request is logged, disposed (which also aborts it) and gives null.
        if (!request.isDone || !string.IsNullOrEmpty(request.error)){
            LogUtil.LogWarning("LoadFileRuntime 失败.request.error = " + request.error);
            request.Dispose();
            return null;
        }
        return request;
        }

        //异步读取
    private static void LoadFileRuntimeAsync(string url, Action<UnityWebRequest> onComplete)
    {
        // The MEC coroutine later hands the request to onComplete.
        Timing.RunCoroutine(DoLoadFileRuntimeAsync(url,onComplete));
    }

        /// <summary>
        /// Uses the same loop as LoadFileRuntime but yields one frame per pass, so the callback
        /// runs on a later frame.
        /// </summary>
        private static IEnumerator<float> DoLoadFileRuntimeAsync(string url, Action<UnityWebRequest> onComplete){
        var request = new UnityWebRequest(url);
        request.timeout = 5;
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        UnityEngine.Debug.Log("url = " + url);
        int milliseconds = 0;
        while (!request.isDone && string.IsNullOrEmpty(request.error))
        {

            System.Threading.Thread.Sleep(1);
            if (++milliseconds >= 5000) {
                LogUtil.LogWarning("DoLoadFileRuntimeAsync 失败.读取超时");
                break;
            }
            LogUtil.Log(string.Format("request.downloadProgress = {0}", request.downloadProgress));
            yield return Timing.WaitForOneFrame;

        }
        // Logged and followed by the callback whether the request succeeded, failed or hit the
        // loop limit.
        LogUtil.Log("DoLoadFileAsync success!");
        if (onComplete != null) {
            onComplete(request);
        }
        }
#endregion

#region GameConfig读取
    public static string ReadGameConfig(string key)
    {
            string value;
            // Loading happens on any call made while the cache is empty: the file is fetched
            // synchronously and parsed as a string-to-string map.
            if (_configDic.Count == 0) {
                    //读取config文件
                    var request = LoadFileRuntime(PathTool.GameConfigPath_Load);
                    if (request == null) {
                        return null;
                    }
                    _configDic = JsonHelper.DeserializeObject<Dictionary<string,string>>(request.downloadHandler.text);
                    request.Dispose();
            }
            // A missing key is logged, and value stays null.
            if (!_configDic.TryGetValue(key,out value)) {
                UnityEngine.Debug.Log("gameconfig文件没有" + key + "键值对");    
            }

            return value;
        }
#endregion

#region Protobuf
    public static void WritePbToFile<T>(T pb, string path,bool encode)
        {
            // Serializing into memory first lets the shared byte writer apply encryption and
            // truncation alike.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(memoryStream, pb);
                memoryStream.Flush();
                byte[] bytes = memoryStream.ToArray();
                WriteBytesToFile(path, bytes, encode);
            }
        }

        //异步写入
    public static void WritePbToFileAsync<T>(T pb, string path,Action onComplete,bool encode)
        {
            LogUtil.Log(string.Format("同步调用头部执行，当前线程Id为：{0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
            using (MemoryStream memoryStream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(memoryStream, pb);
                memoryStream.Flush();
                byte[] bytes = memoryStream.ToArray();
                // ToArray has already copied the bytes, so disposing the memory stream doesn't
                // affect the pending write.
                WriteBytesToFileAsync(path, bytes,onComplete,encode);
            }
        LogUtil.Log(string.Format("同步调用尾部执行，当前线程Id为：{0}", System.Threading.Thread.CurrentThread.ManagedThreadId));
        }

        public static T ReadPbFromFileRuntime<T>(string path,bool decode)
        {
            byte[] bytes = ReadBytesFromFileRuntime(path,decode);
            // Missing or empty data gives default(T), which is null for reference types, not an
            // empty instance.
            if (bytes == null || bytes.Length == 0) {
                return default(T);
            }
            T pb;
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                pb = ProtoBuf.Serializer.Deserialize<T>(memoryStream);
            }       
            return pb;
        }

        public static T ReadPbFromFile<T>(string path,bool decode)
        {
            // Works the same way as the runtime reader, but for local paths, and it also logs
            // empty results.
            byte[] bytes = ReadBytesFromFile(path, decode);
            if (bytes == null || bytes.Length == 0) {
                LogUtil.Log("ReadPbFromFile empty!,path = " + path);
                return default(T);
            }
            T pb;
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                pb = ProtoBuf.Serializer.Deserialize<T>(memoryStream);
            }       
            return pb;
            }
#endregion

}
