/*
 * Lazily creates a single ScriptableObject of type T, either on first access to instance or on
 * Init, and runs AfterCreate once on it. Subclasses must implement OnDestroy.
 */
using UnityEngine;

#region 单例继承抽象类

/// <summary>
/// 继承自ScriptableObject的单例模式基类
/// </summary>
public abstract class SingletonScriptable<T> : ScriptableObject where T : SingletonScriptable<T>
{
		private static T _instance;

		public static T instance
		{
				get
				{
						if (_instance == null)
						{
								_instance = CreateInstance<T>();
								_instance.AfterCreate();
						}

						return _instance;
				}
		}

		public static void Init()
		{
				if (_instance == null)
				{
						_instance = CreateInstance<T>();
						_instance.AfterCreate();
				}
		}

		protected virtual void AfterCreate()
		{
		}

		protected abstract void OnDestroy();
}
#endregion
