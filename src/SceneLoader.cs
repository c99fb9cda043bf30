/*
 * Switches Unity scenes by ESceneType and keeps the scene load in step with the loading screen.
 * The change methods show Permanent_Loading, set its completion handler and start an async scene
 * load. The Goto methods are called from both the handler and the load callback, and proceed only
 * once both flags are true. The battle path also waits for BattleManager.InitData before it counts
 * as loaded. The final window change then closes the loading, gold and shade overlays, clears
 * IsLoading and calls onComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[AutoCreateOnGameStart]
public class SceneLoader : SingletonBehaviour<SceneLoader>
{
		/// <summary>
		/// True from the start of a scene change until the final window callback runs.
		/// </summary>
		public bool IsLoading { get; private set; }

		/// <summary>
		/// Enum values not listed here map to "". For those, LoadSceneAsync returns without loading
		/// or calling onComplete.
		/// </summary>
		private string GetSceneName(ESceneType sceneType)
		{
				string sceneName = "";
				switch (sceneType)
				{
						case ESceneType.Launch:
								sceneName = "launch";
								break;
						case ESceneType.City:
								sceneName = "city";
								break;
						case ESceneType.Battle:
								sceneName = "battle";
								break;
				}

				return sceneName;
		}

		private void LoadSceneAsync(ESceneType sceneType, Action onComplete = null, LoadSceneMode sceneMode = LoadSceneMode.Single)
		{
				string sceneName = GetSceneName(sceneType);
				LogUtil.Log("切换场景,sceneName = " + sceneName);
				if (string.IsNullOrEmpty(sceneName))
				{
						return;
				}

				// CurrentSceneType is updated before the load begins, not when it finishes.
				UIController.instance.CurrentSceneType = sceneType;

				StartCoroutine(DoLoadSceneAsync(sceneName, onComplete, sceneMode));
		}

		private IEnumerator DoLoadSceneAsync(string sceneName, Action onComplete, LoadSceneMode sceneMode)
		{
				AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, sceneMode);
				// op is polled each frame until the load finishes, with progress logged on every
				// frame.
				while (!op.isDone)
				{
						LogUtil.Log(string.Format("load scene progress = {0}", op.progress));
						yield return null;
				}

				LogUtil.Log("load scene complete,sceneName = " + sceneName);

				if (onComplete != null)
				{
						onComplete();
				}
		}

		/// <summary>
		/// 战斗切换到主城
		/// </summary>
		public void ChangeScene2City(Action onComplete = null)
		{
				LogUtil.Log("ChangeScene2City!");
				IsLoading = true;
				StopwatchHelper.StartStopwatch("ChangeScene2City");
				// Both closures capture these locals and pass their current values, so whichever
				// event fires second sees both as true. For example, if loading finishes first,
				// GotoCity(false, true) returns; the scene callback then calls GotoCity(true,
				// true), which proceeds.
				bool changeSceneComplete = false;
				bool loadingComplete = false;
				Permanent_Loading.instance.Show();
				// Assigning the handler replaces any handler set earlier.
				Permanent_Loading.instance.HandleLoadingComplete = delegate
				{
						// loading播放完毕的时候，可能跳转场景还没结束，这时候要等待跳转场景结束以后进行下一步
						loadingComplete = true;
						GotoCity(changeSceneComplete, loadingComplete, onComplete);
				};
				//切换场景
				LoadSceneAsync(ESceneType.City, delegate
				{
						changeSceneComplete = true;
						//loading播放可能比跳转场景快，这时候要等待loading播放结束以后进行下一步
						GotoCity(changeSceneComplete, loadingComplete, onComplete);
				});
		}

		private void GotoCity(bool changeSceneComplete, bool loadingComplete, Action onComplete)
		{
				LogUtil.Log(string.Format("GotoCity!changeSceneComplete = {0},loadingComplete = {1}", changeSceneComplete, loadingComplete));
				if (!changeSceneComplete || !loadingComplete)
				{
						return;
				}

				UIController.instance.ChangeWindow("Page_City", null, delegate
				{
						Permanent_Loading.instance.Close();
						StopwatchHelper.StopStopwatch("ChangeScene2City");
						IsLoading = false;
						Permanent_Gold.instance.Close();
						Permanent_Shade.instance.Close();

						if (onComplete != null)
						{
								onComplete();
						}
				}, true, true, false, true, false, false, EAutoPopupWindow.None);
		}

		/// <summary>
		/// 切换到战斗场景
		/// </summary>
		public void ChangeScene2Battle(object[] data = null, Action onComplete = null)
		{
				IsLoading = true;
				StopwatchHelper.StartStopwatch("ChangeScene2Battle");
				bool changeSceneComplete = false;
				bool loadingComplete = false;
				Permanent_Loading.instance.Show();
				Permanent_Loading.instance.HandleLoadingComplete = delegate
				{
						// loading播放完毕的时候，可能跳转场景还没结束，这时候要等待跳转场景结束以后进行下一步
						loadingComplete = true;
						GotoBattle(changeSceneComplete, loadingComplete, data, onComplete);
				};
				//切换场景
				LoadSceneAsync(ESceneType.Battle, delegate
				{
						// An existing BattleManager is only logged as an error; CreateInstance is
						// still called.
						if (BattleManager.getInstance() != null)
						{
								LogUtil.LogError("错误!!!!!!!!!!!!!!!!!");
						}

						BattleManager.CreateInstance();
						BattleManager.getInstance().InitData(data, delegate
						{
								// The scene only counts as ready after battle data init has
								// finished, not as soon as the scene loads.
								changeSceneComplete = true;
								//loading播放可能比跳转场景快，这时候要等待loading播放结束以后进行下一步
								GotoBattle(changeSceneComplete, loadingComplete, data, onComplete);
						});
				});
		}

		private void GotoBattle(bool changeSceneComplete, bool loadingComplete, object[] data, Action onComplete)
		{
				LogUtil.Log(string.Format("GotoBattle,changeSceneComplete = {0},loadingComplete = {1}", changeSceneComplete, loadingComplete));
				if (!changeSceneComplete || !loadingComplete)
				{
						return;
				}

				//如果在主城，可以立刻切换到战斗界面；如果不在主城还需要先切换到主城，再跳转到战斗界面
				if (UIController.instance.GetCurrentUIManager() is Page_City)
				{
						UIController.instance.ChangeWindow("Page_Battle", data, delegate
						{
								Permanent_Loading.instance.Close();
								StopwatchHelper.StopStopwatch("ChangeScene2Battle");
								IsLoading = false;
								Permanent_Gold.instance.Close();
								Permanent_Shade.instance.Close();

								if (onComplete != null)
								{
										onComplete();
								}
						}, false, true, false, true, false, false, EAutoPopupWindow.None);
				}
				else
				{
						UIController.instance.ReturnBack("Page_City", delegate
						{
								UIController.instance.ChangeWindow("Page_Battle", data, delegate
								{
										Permanent_Loading.instance.Close();
										StopwatchHelper.StopStopwatch("ChangeScene2Battle");
										IsLoading = false;
										//去掉金币 体力 玩家等级 的界面
										Permanent_Gold.instance.Close();
										
										//关闭黑底
										Permanent_Shade.instance.Close();

										if (onComplete != null)
										{
												onComplete();
										}
								}, false, true, false, true, false, false, EAutoPopupWindow.None);
						}, false, false);
				}
		}
}
