/*
 * Static helpers grouped by concern rather than linked into one flow: MD5 hex digests, list
 * shuffling, GZip-plus-Base64 text packing, reflection lookups, and batch edits of renderers,
 * transforms, canvases, layers and particle systems under a GameObject. Animator clips run as
 * coroutines hosted on UIController.instance, which wait for the clip to start and then reach its
 * end before calling back. Spine clips are set on track 0 and report completion through a
 * self-removing AnimationState.Complete handler. Prefabs are fetched through
 * ResourceManager.instance and then instantiated, and effects also get a sorting order and are
 * played. Most methods return quietly on a null GameObject, some after logging.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Ionic.Zlib;
using System.IO;
using Spine.Unity;

public static class Util
{
     /// <summary>
     /// Hashes the string's bytes in Encoding.Default with MD5 and returns the 16-byte digest as 32
     /// uppercase hex characters; the bytes come from the platform default encoding, so non-ASCII
     /// text depends on that setting.
     /// </summary>
     public static string GetMd5EncryptStr(string encryptStr)
        {
            byte[] hash;
            byte[] bytes = Encoding.Default.GetBytes(encryptStr);
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            hash = provider.ComputeHash(bytes);
            // BitConverter joins uppercase byte pairs with dashes, as in "AB-CD", and stripping
            // the dashes leaves one plain hex string.
            string hex = BitConverter.ToString(hash);
            hex = hex.Replace("-", "");
            return hex;
        }
    
        /// <summary>
        /// 打乱List排序
        /// </summary>
        /// <param name="lis"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> DisorganizeListOrder<T>(List<T> lis) {
            if(lis == null)
                return null;

            // Builds a new list by drawing a random remaining element each pass and removing it
            // from the input, so the input list is empty afterwards and the result holds all
            // original elements in random order. For example, with [a,b,c], Range(0,3) may pick b,
            // then Range(0,2) picks from [a,c], and so on until the input is empty.
            List<T> newList = new List<T>();
            // The counter only fixes how many draws happen, namely the original count; the index
            // comes from Random.Range, whose int overload excludes the upper bound and so stays
            // inside lis.Count.
            for(int i=lis.Count-1;i>=0;i--) {
                T temp = lis[UnityEngine.Random.Range(0,lis.Count)];
                newList.Add(temp);    
                // Remove deletes the first element equal to temp, which with duplicate values may
                // be another slot holding an equal value; the resulting list is the same either
                // way.
                lis.Remove(temp);
            }
     
            return newList;
        }
    
        /// <summary>
        /// 获取sortingOrder，父级中第一个找到的Canvas的层级
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static int GetFirstCanvasParentSortingOrder(GameObject obj) {
            // The search starts at the parent, so a Canvas on obj itself is ignored; the result is
            // -1 when obj has no parent or no ancestor has a Canvas, otherwise the sortingOrder of
            // the nearest one.
            var trans = obj.transform.parent;
            if (!trans)
            {
                return -1;
            }

            var canvas = trans.GetComponent<Canvas>();
            while (canvas == null)
            {
                trans = trans.parent;
                if (trans == null)
                {
                    break;
                }

                canvas = trans.GetComponent<Canvas>();
                if (canvas != null)
                {
                    break;
                }
            }
            
            if (canvas == null)
            {
                return -1;
            }

            return canvas.sortingOrder;
        }
        
        /// <summary>
        /// Converts 0–255 channel values to Unity's 0–1 range with alpha left at 1; for example
        /// (255, 128, 0) becomes (1, about 0.502, 0). Values are not clamped.
        /// </summary>
        public static Color GetColorByRGB(float r,float g,float b)
        {
            return new Color(r/255.0f,g/255.0f,b/255.0f);
        }
        /// <summary>
        /// Wraps the single object in a list so it goes through the same detach, deactivate and
        /// destroy steps.
        /// </summary>
        public static void DestroyGameObject(GameObject obj)
        {
            List<GameObject> objlist = new List<GameObject>();
            objlist.Add(obj);
            DestroyGameObject(objlist);
        }
        public static void DestroyGameObject(List<GameObject> objList)
        {
            if(objList==null||objList.Count==0)
            {
                return;
            }

            for(int i=0,lenI = objList.Count;i<lenI;i++)
            {
                if(objList[i]!=null)
                {
                    GameObject objTemp = objList[i];
                    // Object.Destroy takes effect only after the current frame, so detaching and
                    // deactivating first removes the object from its parent's children and stops
                    // its behaviours at once; null entries are skipped.
                    objTemp.transform.SetParent(null);
                    objTemp.SetActive(false);
                    UnityEngine.Object.Destroy(objList[i]);
                }
            }
        }
        /// <summary>
        /// Two floats count as equal when their absolute difference is under 1e-6; for example 0.1f
        /// + 0.2f and 0.3f compare equal. The tolerance is absolute, so from a magnitude of about
        /// 16 upward, where one float step exceeds 1e-6, this behaves like exact equality.
        /// </summary>
        public static bool CheckFloatEquals(float a,float b) 
        {
            float dif = Math.Abs(a-b);
            return dif < 0.000001f;
        }

        /// <summary>
        /// Encodes text as UTF-8, gzips it and Base64-encodes the result, then swaps '+', '/' and
        /// '=' for '.', '{' and '}'; GZipDecompressString undoes these steps in reverse order. Null
        /// or empty input gives an empty string.
        /// </summary>
        public static string GZipCompressString(string rawString)
        {
            if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)
            {
                return "";
            }

            var bs = Compress(Encoding.UTF8.GetBytes(rawString));
            var str = Convert.ToBase64String(bs);
            // None of the substitute characters occur in standard Base64 output, so the mapping is
            // one-to-one and the decoder can restore the original text exactly.
            str = str.Replace('+', '.');
            str = str.Replace('/', '{');
            str = str.Replace('=', '}');
            return str;
        }

        private static byte[] Compress(byte[] rawData)
        {
            byte[] buffer = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // leaveOpen is true so the inner using can dispose the GZipStream, which writes
                // out its last block and gzip trailer, while the MemoryStream stays readable.
                using (GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    compressedzipStream.Write(rawData, 0, rawData.Length);
                }
                // ToArray has to run after the GZipStream is disposed; read earlier, the buffer
                // would lack the output still held in the compressor.
                buffer = ms.ToArray();
            }
            return buffer;
        }
        
        /// <summary>
        /// Expects text made by GZipCompressString; empty input gives an empty string, and text
        /// that is not valid Base64 after the character swap makes Convert.FromBase64String throw a
        /// FormatException.
        /// </summary>
        public static string GZipDecompressString(string zippedString)
        {
            if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)
            {
                return "";
            }
            zippedString = zippedString.Replace('.', '+');
            zippedString = zippedString.Replace('{', '/');
            zippedString = zippedString.Replace('}', '=');
            var bs = Convert.FromBase64String(zippedString);
            var result = Encoding.UTF8.GetString(Decompress(bs));
            return result;
        }

        private static byte[] Decompress(byte[] zippedData)
        {
            byte[] buffer = null;
            using (MemoryStream ms = new MemoryStream(zippedData))
            {
                using (GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress))
                {
                    MemoryStream outBuffer = new MemoryStream();
                    byte[] block = new byte[1024];
                    while (true)
                    {
                        // The decompressed length is not known in advance, so bytes are read in
                        // 1024-byte blocks and collected in outBuffer until Read returns 0.
                        int bytesRead = compressedzipStream.Read(block, 0, block.Length);
                        if (bytesRead <= 0)
                            break;
                        else
                            outBuffer.Write(block, 0, bytesRead);
                    }
                    buffer = outBuffer.ToArray();
                    outBuffer.Dispose();
                    outBuffer.Close();
                }
            }
            return buffer;
        }
        
        /// <summary>
        /// Returns null, not an empty array, for both null and empty strings, so callers must check
        /// for null.
        /// </summary>
        public static byte[] GetBytes(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                return Encoding.UTF8.GetBytes(s);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取指定类型的所有派生类,string是程序集名称
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static List<Type> GetInterfaceList(Type targetType, string assemblyName = null)
        {
            // Returns every type in the chosen assembly that targetType is assignable from,
            // excluding targetType itself. This includes derived and implementing classes,
            // sub-interfaces and abstract types. A null targetType returns null.
            if (targetType == null)
                return null;
            
            // With no assemblyName the search covers the assembly that declares targetType; with
            // a non-empty assemblyName it loads the assembly of that name.
            var targetAssembly = string.IsNullOrEmpty(assemblyName)
                ? targetType.Assembly
                : Assembly.Load(assemblyName);
                
            // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot be
            // loaded.
            return targetAssembly.GetTypes()
                .Where(item => targetType.IsAssignableFrom(item) && targetType != item).ToList();
        }
        
        /// <summary>
        /// 获取指定Attribute的所有派生类,string是程序集名称
        /// </summary>
        /// <param name="targetAtt"></param>
        /// <returns></returns>
        public static List<Type> GetAttributeList(Type targetAtt, string assemblyName = null)
        {
            if (targetAtt == null)
                return null;
            
            var targetAssembly = string.IsNullOrEmpty(assemblyName)
                ? targetAtt.Assembly
                : Assembly.Load(assemblyName);
                
            // Keeps types that carry the targetAtt attribute, matching on the attribute rather
            // than on derivation from targetAtt; inherit is false, so a class that only inherits
            // the attribute from a base class is left out.
            return targetAssembly.GetTypes()
                .Where(item => item.GetCustomAttribute(targetAtt, false) != null).ToList();
        }
        
        /// <summary>
        /// 设置粒子的sortingOrder
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="sortingOrder"></param>
        /// <param name="includeChild"></param>
        public static void SetParticleSortingOrder(GameObject obj, int sortingOrder, bool includeChild = true)
        {
            if (obj == null)
            {
                return;
            }

            Renderer[] renderers;
            if (includeChild)
            {
                // Passing true includes inactive descendants, so effects hidden now still get the
                // order when shown later; obj's own renderers are included too.
                renderers = obj.transform.GetComponentsInChildren<Renderer>(true);
            }
            else
            {
                renderers = obj.transform.GetComponents<Renderer>();
            }
            
            // A warning is logged only when no renderer exists at all, and nothing is changed in
            // that case.
            if (renderers.Length == 0)
            {
                LogUtil.LogWarning($"设置粒子层级失败，{obj.name}下没有Renderer");
                return;
            }

            foreach (var renderer in renderers)
            {
                renderer.sortingOrder = sortingOrder;
            }
        }
        
        /// <summary>
        /// 设置粒子缩放
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="scale"></param>
        /// <param name="includeChild"></param>
        public static void SetParticleLocalScale(GameObject obj, Vector3 scale, bool includeChild = true)
        {
            if (obj == null)
            {
                return;
            }

            Transform[] transforms;
            if (includeChild)
            {
                // Every transform in the hierarchy, including obj and inactive children, gets the
                // same local scale, so scales multiply down the tree: with (2,2,2), a child one
                // level down ends up four times the size relative to obj's parent.
                transforms = obj.transform.GetComponentsInChildren<Transform>(true);
            }
            else
            {
                transforms = obj.transform.GetComponents<Transform>();
            }

            foreach (var trans in transforms)
            {
                trans.localScale = scale;
            }
        }

        
        /// <summary>
        /// 设置SpriteRenderer的sortingOrder
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="sortingOrder"></param>
        /// <param name="includeChild"></param>
        public static void SetRendererSortingOrder(GameObject obj, int sortingOrder, bool includeChild = true)
        {
            if (obj == null)
            {
                return;
            }

            Renderer[] renderers;
            if (includeChild)
            {
                // Acts on every Renderer type, not only SpriteRenderer, including inactive
                // descendants; the work is the same as SetParticleSortingOrder apart from the
                // warning text.
                renderers = obj.transform.GetComponentsInChildren<Renderer>(true);
            }
            else
            {
                renderers = obj.transform.GetComponents<Renderer>();
            }
            
            if (renderers.Length == 0)
            {
                LogUtil.LogWarning($"设置2d图片层级失败，{obj.name}下没有SpriteRenderer");
                return;
            }

            foreach (var renderer in renderers)
            {
                renderer.sortingOrder = sortingOrder;
            }
        }
        
        
        /// <summary>
        /// Returns the angle from v1 to v2 in degrees, between -180 and 180, signed by whether
        /// v1×v2 points along or against n; atan2 weighs the cross product projected on n against
        /// the dot product. For v1 = (1,0,0), v2 = (0,1,0) and n = (0,0,1) the cross product is
        /// (0,0,1), giving atan2(1, 0) = 90; swapping v1 and v2 gives -90.
        /// </summary>
        public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
        {
            return Mathf.Atan2(
                Vector3.Dot(n, Vector3.Cross(v1, v2)),
                Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }

        
        /// <summary>
        /// 获取粒子的播放时长，循环粒子返回-1
        /// </summary>
        /// <returns></returns>
        public static float GetParticleSystemDuration(GameObject go)
        {
            if (go == null)
            {
                return -1;
            }

            // -1 is returned for null input, for an object with no particle systems, when any
            // system loops, and when no system has emission enabled.
            float maxTime = -1;
            // Without the includeInactive flag only active systems are counted.
            var particles = go.transform.GetComponentsInChildren<ParticleSystem>();

            if (particles.Length == 0)
            {
                LogUtil.LogError($"{go.name}不是粒子");
                return -1;
            }
            
            // 某个粒子一直循环，返回-1
            // 所有粒子完成时间最长的数值，即整体粒子的完成时间
            foreach (var particle in particles)
            {
                // One looping system makes the whole effect endless, so the search stops at the
                // first one found.
                if (particle.main.loop)
                {
                    return -1;
                }

                if (particle.emission.enabled)
                {
                    // A system finishes after its start delay plus the longer of its emission
                    // duration and particle lifetime; for delay 0.5, duration 1 and lifetime 2
                    // that is 2.5 seconds, and the largest such value across systems is returned.
                    float time = particle.main.startDelayMultiplier +
                                 Mathf.Max(particle.main.duration, particle.main.startLifetimeMultiplier);
                    if (time > maxTime)
                    {
                        maxTime = time;
                    }
                }
            }

            return maxTime;
        }
        
        /// <summary>
        /// 播放粒子
        /// </summary>
        /// <param name="particle"></param>
        public static void PlayParticleSystem(GameObject particle)
        {
            if (particle == null)
            {
                return;
            }

            // Only active systems are found, so inactive children keep their state; Play and Stop
            // also reach child systems by default, so nested systems may receive the call more
            // than once.
            var particles = particle.GetComponentsInChildren<ParticleSystem>();
            foreach (var p in particles)
            {
                p.Play();
            }
        }

        /// <summary>
        /// 暂停粒子
        /// </summary>
        /// <param name="particle"></param>
        public static void StopParticleSystem(GameObject particle)
        {
            if (particle == null)
            {
                return;
            }

            var particles = particle.GetComponentsInChildren<ParticleSystem>();
            foreach (var p in particles)
            {
                p.Stop();
            }
        }
        
        
        /// <summary>
        /// 给物体添加Canvas
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="addGraphicRaycaster"></param>
        /// <returns></returns>
        public static Canvas AddCanvas(GameObject obj, bool addGraphicRaycaster = true)
        {
            // An existing Canvas is returned untouched, keeping its own enabled and
            // overrideSorting values; only a newly added Canvas gets them switched on here, plus
            // an optional GraphicRaycaster so its UI can receive clicks.
            Canvas canvas = obj.GetComponent<Canvas>();
            
            // 如果已存在Canvas则直接返回，不存在则创建
            if (canvas)
            {
                return canvas;
            }

            if (canvas == null)
            {
                canvas = obj.AddComponent<Canvas>(); 
                // 添加射线检测
                if (addGraphicRaycaster)
                {
                    obj.AddComponent<GraphicRaycaster>();
                }
            }
            
            canvas.enabled = true;
            // overrideSorting lets a nested Canvas use its own sortingOrder instead of inheriting
            // its parent Canvas's order.
            canvas.overrideSorting = true;
            
            return canvas;
        }

        /// <summary>
        /// 设置物体的层级
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="sortingOrder"></param>
        public static void SetCanvasSortingOrder(GameObject obj, int sortingOrder, bool addCanvasIfNeed = true)
        {
            if (obj == null)
            {
                return;
            }

            // activeSelf is remembered, obj is activated for the Canvas changes, and the inactive
            // state is restored afterwards, so callers see no change in visibility.
            var isActive = obj.activeSelf;
            if (!isActive)
            {
                obj.SetActive(true);
            }
            
            // AddCanvas is called with its default, so a newly created Canvas also gets a
            // GraphicRaycaster; the flags are set again below because AddCanvas leaves an existing
            // Canvas as it was.
            var canvas = AddCanvas(obj);
            canvas.enabled = true;
            canvas.overrideSorting = true;
            canvas.sortingOrder = sortingOrder;

            if (!isActive)
            {
                obj.SetActive(false);
            }
        }

        public static void DestroyCanvas(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }

            // GraphicRaycaster requires a Canvas on the same object, so it is removed first, or
            // the Canvas could not be removed; DestroyImmediate removes both within this call.
            UnityEngine.Object.DestroyImmediate(obj.GetComponent<GraphicRaycaster>());
            UnityEngine.Object.DestroyImmediate(obj.GetComponent<Canvas>());
        }

        public static void DestroyComponent<T>(GameObject obj, bool recursion = false) where T : Component
        {
            if (obj == null)
            {
                return;
            }

            List<T> components = new List<T>();
            if (recursion)
            {
                // The recursive branch finds only active components, on obj and its descendants;
                // Destroy removes them at the end of the frame.
                components = obj.GetComponentsInChildren<T>().ToList();
            }
            else
            {
                components = obj.GetComponents<T>().ToList();
            }
            
            foreach (var com in components)
            {
                UnityEngine.Object.Destroy(com);
            }
        }
        
        /// <summary>
        /// 设置layer
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="layName"></param>
        /// <param name="recursion"></param>
        public static void SetLayer(GameObject obj, string layName, bool recursion = true)
        {
            if (obj == null)
            {
                return;
            }

            List<Transform> transforms = new List<Transform>();
            if (recursion)
            {
                transforms = obj.GetComponentsInChildren<Transform>().ToList();
            }
            else
            {
                transforms = obj.GetComponents<Transform>().ToList();
            }

            foreach (var trans in transforms)
            {
                // NameToLayer returns -1 for a name missing from the project's layers, which is
                // outside Unity's 0–31 layer range; the recursive case covers only active
                // descendants.
                trans.gameObject.layer = LayerMask.NameToLayer(layName);
            }
        }
        
        /// <summary>
        /// 获取Unity的相对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetUnityRelativePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }

            // Application.dataPath is the project's Assets folder written with forward slashes, so
            // the path must use the same separators and casing to match. For example, with
            // dataPath /proj/Assets, /proj/Assets/Art/a.png becomes Assets/Art/a.png; a path
            // outside it returns an empty string.
            if (!path.Contains(Application.dataPath))
            {
                return "";
            }
            
            return "Assets"+path.Replace(Application.dataPath,"");
        }

        /// <summary>
        /// 播放Unity的Animation
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="animatorName"></param>
        /// <param name="onComplete"></param>
        public static void PlayAnimation(GameObject obj, string animatorName, Action onComplete = null)
        {
            if (obj == null)
            {
                LogUtil.LogWarning("播放动画失败!obj 为null!");
                // Unlike PlaySpine, a null object still fires onComplete at once, so a caller's
                // sequence keeps going.
                onComplete?.Invoke();
                return;
            }

            Animator animator = obj.GetComponent<Animator>();
            // The coroutine runs on UIController.instance and stops if that host is disabled or
            // destroyed; a missing Animator reaches IEPlayAnimation as null and completes there.
            // This overload always allows replaying the same state.
            UIController.instance.StartCoroutine(IEPlayAnimation(animator, animatorName, onComplete));
        }
        
        /// <summary>
        /// 播放Unity的Animation
        /// </summary>
        /// <param name="ani"></param>
        /// <param name="animatorName"></param>
        /// <param name="onComplete"></param>
        public static void PlayAnimation(Animator ani, string animatorName, Action onComplete = null, bool isPlayDumplicate = true)
        {
            UIController.instance.StartCoroutine(IEPlayAnimation(ani, animatorName, onComplete, isPlayDumplicate));
        }

        /// <summary>
        /// Plays animatorName on layer 0 from its start, waits until the state has begun and then
        /// reached the end of one cycle, and then calls onComplete.
        /// </summary>
        public static IEnumerator IEPlayAnimation(Animator ani, string animatorName, Action onComplete, bool isPlayDumplicate = true)
        {
            if (ani == null)
            {
                LogUtil.LogWarning("播放动画失败!ani 为null!");
                onComplete?.Invoke();
                yield break; 
            }

            if (!ani.gameObject.activeInHierarchy)
            {
                LogUtil.LogWarning("播放动画失败!" + ani.name + "为隐藏状态!");
                onComplete?.Invoke();
                yield break;
            }

            if (!isPlayDumplicate)
            {
                // With isPlayDumplicate false, a layer already in that state counts as finished,
                // so onComplete runs at once and the clip is not restarted.
                if (ani.GetCurrentAnimatorStateInfo(0).IsName(animatorName))
                {
                    onComplete?.Invoke();
                    yield break;
                }
            }
            
            // Play(name, 0, 0) restarts on layer 0 at normalized time 0; the switch is applied on
            // the Animator's next update, so the state info can still report the previous state
            // for a frame, which is why the loop below waits.
            ani.Play(animatorName, 0, 0);
            var time = 0f;
            // Waits up to one second of accumulated frame time for the state change and, on
            // timeout, logs an error and ends without onComplete. Deactivation during either wait
            // also ends without onComplete, while a destroyed Animator exits both loops and still
            // reaches onComplete.
            while (ani != null && !ani.GetCurrentAnimatorStateInfo(0).IsName(animatorName))
            {
                if (!ani.gameObject.activeInHierarchy)
                {
                    yield break;
                }

                time += Time.deltaTime;
                if (time >= 1)
                {
                    LogUtil.LogError("正在播放动画不是" + animatorName);
                    yield break;
                }
                yield return null;
            }

            // normalizedTime counts whole cycles, so a looping state passes 1.0 after its first
            // cycle and completes here too; yielding a float just waits one frame rather than that
            // many seconds.
            while (ani != null && ani.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                if (!ani.gameObject.activeInHierarchy)
                {
                    yield break;
                }

                yield return Time.deltaTime;
            }

            onComplete?.Invoke();
        }


        /// <summary>
        /// 播放spine
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="actionName"></param>
        /// <param name="loop"></param>
        /// <param name="onComplete"></param>
        /// <param name="notPlayIfSameName"></param>
        public static void PlaySpine(GameObject obj, string actionName, bool loop, Action onComplete = null, bool notPlayIfSameName = false, bool setToSetupPose = false)
        {
            if (obj == null)
            {
                LogUtil.LogError("obj为空!");
                return;
            }

            // A missing object or SkeletonAnimation is logged and onComplete is never called,
            // unlike PlayAnimation.
            var ani = obj.GetComponent<SkeletonAnimation>();
            if (ani == null)
            {
                LogUtil.LogError(obj.name + "没有SkeletonAnimation组件!");
                return;
            }

            PlaySpine(ani, actionName, loop, onComplete, notPlayIfSameName, setToSetupPose);
        }
        
        /// <summary>
        /// 播放spine
        /// </summary>
        /// <param name="ani"></param>
        /// <param name="actionName"></param>
        /// <param name="loop"></param>
        /// <param name="onComplete"></param>
        /// <param name="notPlayIfSameName"></param>
        public static void PlaySpine(SkeletonAnimation ani, string actionName, bool loop, Action onComplete = null, bool notPlayIfSameName = false, bool setToSetupPose = false)
        {
            if (ani == null)
            {
                LogUtil.LogError("ani为空!");
                return;
            }

            if (notPlayIfSameName)
            {
                // 如果名字一样并且没播放完，直接返回
                var entry = ani.AnimationState.GetCurrent(0);
                // For a looping clip, IsComplete turns true after its first full cycle, so from
                // then on a call with the same name restarts it from the beginning.
                if (entry != null && !entry.IsComplete && entry.Animation.Name == actionName)
                {
                    return;
                }
            }

            if (setToSetupPose)
            {
                // Resets bones and slots to the setup pose, so values keyed by the previous
                // animation do not carry over into one that does not key them.
                ani.Skeleton.SetToSetupPose();
            }
            
            // SetAnimation on track 0 replaces whatever was playing there immediately.
            ani.AnimationState.SetAnimation(0, actionName, loop);
            
            // 添加回调
            if (onComplete != null)
            {
                // Complete is raised on the shared AnimationState for every entry and every loop,
                // so TC filters by name and removes itself on the first match, and onComplete runs
                // once even for a looping clip. If another animation replaces this one first, the
                // handler stays subscribed until an animation of the same name next completes, and
                // two calls with the same name both fire on that one event.
                ani.AnimationState.Complete += TC;

                void TC(Spine.TrackEntry entry)
                {
                    if (entry.Animation.Name == actionName)
                    {
                        ani.AnimationState.Complete -= TC;
                        onComplete?.Invoke();
                    }
                }
            }
        }
        
        /// <summary>
        /// 播放spine
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="actionName"></param>
        /// <param name="loop"></param>
        /// <param name="onComplete"></param>
        /// <param name="notPlayIfSameName"></param>
        public static void PlayGraphicSpine(GameObject obj, string actionName, bool loop = false, Action onComplete = null, bool notPlayIfSameName = false, bool setToSetupPose = true)
        {
            if (obj == null)
            {
                LogUtil.LogError("obj为空!");
                return;
            }

            var ani = obj.GetComponent<SkeletonGraphic>();
            if (ani == null)
            {
                LogUtil.LogError(obj.name + "没有SkeletonAnimation组件!");
                return;
            }

            // This overload defaults setToSetupPose to true and passes it on, while the
            // SkeletonGraphic overload defaults it to false.
            PlayGraphicSpine(ani, actionName, loop, onComplete, notPlayIfSameName, setToSetupPose);
        }
        
        /// <summary>
        /// 播放spine
        /// </summary>
        /// <param name="ani"></param>
        /// <param name="actionName"></param>
        /// <param name="loop"></param>
        /// <param name="onComplete"></param>
        /// <param name="notPlayIfSameName"></param>
        public static void PlayGraphicSpine(SkeletonGraphic ani, string actionName, bool loop = false, Action onComplete = null, bool notPlayIfSameName = false, bool setToSetupPose = false)
        {
            if (ani == null)
            {
                LogUtil.LogError("ani为空!");
                return;
            }

            if (notPlayIfSameName)
            {
                // 如果名字一样并且没播放完，直接返回
                var entry = ani.AnimationState.GetCurrent(0);
                if (entry != null && !entry.IsComplete && entry.Animation.Name == actionName)
                {
                    return;
                }
            }

            if (setToSetupPose)
            {
                ani.Skeleton.SetToSetupPose();
            }
            
            ani.AnimationState.SetAnimation(0, actionName, loop);
            
            // 添加回调
            if (onComplete != null)
            {
                ani.AnimationState.Complete += TC;

                void TC(Spine.TrackEntry entry)
                {
                    // 可能会出现按钮切换页面的问题，在点击到对象时结束引导对应的对象销毁，导致没有执行下一步
                    // 并且根据栈的先进后出原则，点击到对象时结束引导是先执行的，按钮切换页面是后执行的
                    // 目前发现会先执行本脚本的TC后执行点击到对象时结束引导的TC(事理)
                    if (ani == null)
                    {
                        LogUtil.LogError("spine已经被销毁!!!actionName = " + actionName);
                        return;
                    }
                    
                    // Same self-removing handler as PlaySpine; when the ani == null check above
                    // hits for a destroyed component, the handler stays subscribed and onComplete
                    // is skipped.
                    if (entry.Animation.Name == actionName)
                    {
                        ani.AnimationState.Complete -= TC;
                        onComplete?.Invoke();
                    }
                }
            }
        }

        public static GameObject LoadEffect(string effectName,Transform parent,int sortingOrder = -1, Vector3 pos = default, string groupName = "", bool isPermanent = false)
        {
            GameObject obj = LoadGameObject(effectName, parent, pos, groupName, isPermanent);
            // -1 keeps the sorting orders set in the prefab; any other value goes to every
            // renderer beneath the effect.
            if (sortingOrder != -1)
            {
                Util.SetParticleSortingOrder(obj,sortingOrder);
            }
            // Plays every active particle system under the new instance, so effects whose systems
            // do not play on awake still start.
            Util.PlayParticleSystem(obj);
            return obj;
        }

        public static GameObject LoadGameObject(string name,Transform parent, Vector3 pos = default, string groupName = "", bool isPermanent = false)
        {
            // The asset comes from ResourceManager with the same parent, group and permanence
            // arguments and is then cloned, so the returned object is a new instance rather than
            // the loaded asset.
            GameObject res = ResourceManager.instance.LoadAsset<GameObject>(name, parent, groupName, isPermanent);
     
            // 如果有parent就设置parent
            if (parent)
            {
                res = GameObject.Instantiate(res, parent);
                // With a parent, pos is an offset local to that parent; without one it is a world
                // position, and it defaults to the origin in both cases.
                res.transform.localPosition = pos;
            }
            else
            {
                res = UnityEngine.Object.Instantiate(res);
                res.transform.position = pos;
            }
 
            return res;
        }
}
