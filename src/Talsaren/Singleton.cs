/*
 * Lazily finds or creates one shared component of type T and caches it in _instance on first
 * access.
 */
using UnityEngine;

namespace Talsaren
{
	public class Singleton<T> : MonoBehaviour where T : Component
	{
		protected static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType(typeof(T)) as T;

					if (_instance == null)
					{
						GameObject singleton = new GameObject(typeof(T).ToString());
						_instance = singleton.AddComponent(typeof(T)) as T;
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Checks the cache directly, so unlike Instance it never searches the scene or creates
		/// anything.
		/// </summary>
		public static bool IsNull()
		{
			return (_instance == null);
		}
	}
}
