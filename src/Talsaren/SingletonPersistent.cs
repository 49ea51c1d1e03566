/*
 * Keeps the first awakened T alive across scene loads, and later duplicates destroy their own
 * GameObject; OnAwake still runs in every case.
 */
using UnityEngine;

namespace Talsaren
{
	public class SingletonPersistent<T> : Singleton<T> where T : Component
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);

			if (_instance == null)
			{
				_instance = this as T;
			}
			else if (this != _instance)
			{
				Destroy(gameObject);
			}

			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}
	}
}
