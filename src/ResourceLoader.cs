/*
 * Loads assets by name from Unity's Resources folders, using a name-to-path map that OnInit reads
 * from a JSON text asset. OnInit also creates one cache entry per mapped name. Every later lookup
 * goes through GetCachedAssetInfo, so a name that is not in the map fails with a logged error.
 * These lookups come from synchronous LoadAsset, the DoLoadAssetAsync coroutine and
 * DoLoadAtlasAsync. Each cache entry holds the loaded object, its load state, access time,
 * reference objects, group membership and a permanence flag. OnInit must run before any load,
 * because both maps start empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class ResourceLoader : BaseResourceLoader
{
		/// <summary>
		/// Maps each asset name to its path relative to Resources; OnInit replaces this whole
		/// dictionary with the deserialized map.
		/// </summary>
		Dictionary<string, string> _assetName2pathDic = new Dictionary<string, string>();
		/// <summary>
		/// Holds one entry per mapped name, created up front in OnInit and never removed in this
		/// class, so a missing key means the name is not in the map.
		/// </summary>
		Dictionary<string, CachedResourceAssetInfo> _cachedAssetDic = new Dictionary<string, CachedResourceAssetInfo>();

		protected override void OnInit()
		{
				// If the map asset is missing, Resources.Load returns null and reading .text
				// throws, so initialisation stops here.
				string jsonStr = Resources.Load<TextAsset>(PathTool.ResourceMapName).text;
				_assetName2pathDic = JsonHelper.DeserializeObject<Dictionary<string, string>>(jsonStr);

				foreach (var item in _assetName2pathDic)
				{
						string name = item.Key;
						CachedResourceAssetInfo cachedInfo;
						// An existing entry is kept, so running OnInit again does not reset
						// objects that are already loaded.
						_cachedAssetDic.TryGetValue(name, out cachedInfo);
						if (cachedInfo == null)
						{
								CachedResourceAssetInfo info = new CachedResourceAssetInfo();
								info.Name = name;
								_cachedAssetDic[name] = info;
						}
				}
		}

		protected override IEnumerator DoLoadAtlasAsync(string atlasName, string groupName, Action<bool> onComplete)
		{
				// Waiting one frame first means onComplete is never invoked within the same call
				// that started the coroutine.
				yield return null;
				LogUtil.Log("开始加载atlas:" + atlasName);

				bool success = false;
				if (!string.IsNullOrEmpty(atlasName))
				{
						string path = PathTool.SpriteAssetFolderPath_Relative + atlasName;
						UnityEngine.Object[] objs = Resources.LoadAll(path);
						foreach (var obj in objs)
						{
								string spriteName = obj.name;
								// Loaded objects whose names are not in the map are logged and
								// skipped, but the atlas as a whole still counts as a success.
								CachedResourceAssetInfo cachedInfo = (CachedResourceAssetInfo) GetCachedAssetInfo(spriteName);
								if (cachedInfo == null)
								{
										LogUtil.LogError("加载图集图片失败,atlasName = " + atlasName + ",spriteName = " + spriteName);
										continue;
								}

								cachedInfo.AssetObject = obj;
								cachedInfo.LoadState = AssetLoadState.Loaded;
								cachedInfo.ResetAccessTime();

								// Adds the sprite's entry to groupName.
								ChangeGroup(cachedInfo, true, groupName);
						}

						LogUtil.Log("成功加载atlas:" + atlasName);
						// Success depends only on atlasName being non-empty, even if LoadAll found
						// nothing or every object was skipped.
						success = true;
				}
				else
				{
						LogUtil.LogWarning("加载atlas失败,atlas名字不能为空!");
				}

				if (onComplete != null)
				{
						onComplete(success);
				}
		}

		/// <summary>
		/// Loads synchronously on first request with Resources.Load and reuses the cached object
		/// after that. It returns null for an unknown name, a missing file or a type mismatch. The
		/// type check comes last, so a mismatched request has still refreshed the access time and
		/// recorded the reference and group.
		/// </summary>
		public override T LoadAsset<T>(string assetName, UnityEngine.Object referenceObj, string groupName, bool isPermanent)
		{
				CachedResourceAssetInfo cachedInfo = (CachedResourceAssetInfo) GetCachedAssetInfo(assetName);
				if (cachedInfo == null)
				{
						LogUtil.LogError("加载资源失败,assetName = " + assetName);
						return null;
				}

				if (cachedInfo.AssetObject == null)
				{
						cachedInfo.AssetObject = Resources.Load(GetAssetLoadPath(assetName));
						if (cachedInfo.AssetObject == null)
						{
								return null;
						}
				}

				cachedInfo.ResetAccessTime();
				if (referenceObj != null)
				{
						cachedInfo.AddReferenceObj(referenceObj);
				}

				// The group is only added when the entry is not already in it, so repeated loads
				// with the same group do not call ChangeGroup again.
				if (!string.IsNullOrEmpty(groupName) && !cachedInfo.HasCachedTheGroup(groupName))
				{
						ChangeGroup(cachedInfo, true, groupName);
				}

				// Permanence is sticky: once any call passes true, later calls passing false keep
				// it true.
				cachedInfo.IsPermanent = cachedInfo.IsPermanent || isPermanent;

				if (!(cachedInfo.AssetObject is T))
				{
						LogUtil.LogError(string.Format("加载资源失败,assetName = {0},type = {1},T = {2}", assetName, cachedInfo.AssetObject.GetType(), typeof(T)));
						return null;
				}

				return cachedInfo.AssetObject as T;
		}

		/// <summary>
		/// The first request for an entry in state None marks it Loading and starts
		/// Resources.LoadAsync. Any other request that arrives meanwhile takes the else branch and
		/// polls each frame until the state leaves Loading. onFinished receives the entry, a
		/// success flag and the object. If the path is empty, it receives (null, false, null).
		/// </summary>
		protected override IEnumerator DoLoadAssetAsync(AssetReqInfo assetReqInfo, Action<CachedAssetInfo, bool, UnityEngine.Object> onFinished)
		{
				UnityEngine.Object assetObj = null;
				CachedAssetInfo info = null;
				bool success = false;

				string assetName = assetReqInfo.AssetName;
				string path = GetAssetLoadPath(assetName);
				if (!string.IsNullOrEmpty(path))
				{
						CachedResourceAssetInfo cachedInfo = (CachedResourceAssetInfo) GetCachedAssetInfo(assetName);
						if (cachedInfo != null)
						{
								if (cachedInfo.LoadState == AssetLoadState.None)
								{
										cachedInfo.LoadState = AssetLoadState.Loading;
										ResourceRequest request = Resources.LoadAsync(path);
										yield return request;

										if (request.isDone && request.asset != null)
										{
												cachedInfo.AssetObject = request.asset;
												cachedInfo.LoadState = AssetLoadState.Loaded;
										}
										else
										{
												// Resetting the state to None lets a later request
												// try the load again.
												cachedInfo.LoadState = AssetLoadState.None;
												LogUtil.LogError("加载资源失败，“" + path + "”不存在");
										}

										while (cachedInfo.LoadState == AssetLoadState.Loading)
										{
												yield return null;
										}

										if (cachedInfo.LoadState == AssetLoadState.Loaded)
										{
												assetObj = cachedInfo.AssetObject;
												info = cachedInfo;
												success = true;
												cachedInfo.ResetAccessTime();
										}
										else
										{
												LogUtil.LogError("加载资源失败，“" + path + "”不存在");
										}
								}
								else
								{
										// This branch covers entries that are already Loaded or
										// are being loaded by another coroutine.
										while (cachedInfo.LoadState == AssetLoadState.Loading)
										{
												yield return null;
										}

										if (cachedInfo.LoadState == AssetLoadState.Loaded)
										{
												assetObj = cachedInfo.AssetObject;
												info = cachedInfo;
												success = true;
												cachedInfo.ResetAccessTime();
										}
										else
										{
												LogUtil.LogError("加载资源失败，“" + path + "”不存在");
										}
								}
						}
						else
						{
								LogUtil.LogError("加载资源失败，“" + path + "”不存在");
						}
				}

				if (onFinished != null)
				{
						onFinished(info, success, assetObj);
				}
		}

		/// <summary>
		/// A null or empty name returns null with no log. An unknown name logs an error and returns
		/// the out parameter's default, which is null.
		/// </summary>
		protected override CachedAssetInfo GetCachedAssetInfo(string assetName)
		{
				if (string.IsNullOrEmpty(assetName))
				{
						return null;
				}

				CachedResourceAssetInfo cachedInfo;
				if (!_cachedAssetDic.TryGetValue(assetName, out cachedInfo))
				{
						LogUtil.LogError("获取资源失败，“" + assetName + "”不存在");
				}

				return cachedInfo;
		}

		/// <summary>
		/// Runs the condition over every cache entry and collects the matches into a new list.
		/// </summary>
		protected override List<CachedAssetInfo> GetCachedAssetInfoListWithCondition(Func<CachedAssetInfo, bool> condition)
		{
				List<CachedAssetInfo> ls = new List<CachedAssetInfo>();
				AOTSafe.Foreach(_cachedAssetDic, delegate(KeyValuePair<string, CachedResourceAssetInfo> item)
				{
						if (condition(item.Value))
						{
								ls.Add(item.Value);
						}
				});

				return ls;
		}

		/// <summary>
		/// Returns null after a warning when the name is not in the map.
		/// </summary>
		private string GetAssetLoadPath(string assetName)
		{
				string path;
				if (!_assetName2pathDic.TryGetValue(assetName, out path))
				{
						LogUtil.LogWarning("获取路径失败，资源“" + assetName + "”在映射表" + PathTool.ResourceMapName + "不存在");
				}

				return path;
		}
}
