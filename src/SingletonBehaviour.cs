/*
 * Base for MonoBehaviour singletons. The first Awake claims the static instance and keeps its
 * GameObject across scene loads; later duplicates only log a warning and stay alive.
 */
using UnityEngine;

#region 单例继承抽象类
/// <summary>
/// 继承自MonoBehavior的单例模式基类
/// 继承此类必须在子类中实现Awake,并且必须调用base.Awake(),否则不能正确初始化
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
		private static T _instance;
		public static T instance { get { return _instance; } }

		protected virtual void Awake()
		{
				if (_instance)
				{
						Debug.LogWarning("已经存在相同的单例脚本:" + _instance.name);
						return;
				}

				_instance = (T) this;
				DontDestroyOnLoad(gameObject);
		}
}
#endregion
