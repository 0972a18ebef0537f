/*
 * Gives a component type T one shared instance. Instance finds an existing one in the scene or
 * creates a new GameObject for it, and Awake keeps the first instance across scene loads while
 * destroying later duplicates.
 */
using System;
using UnityEngine;
public abstract class Singleton<T> : MonoBehaviour where T : Component
{
	private static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();

				if (instance == null)
				{
					GameObject obj = new GameObject();
					obj.name = typeof(T).Name.ToUpper();
					instance = obj.AddComponent<T>();
				}
			}

			return instance;
		}
	}

	protected virtual void Awake()
    {
		if (instance == null || instance == this)
        {
			instance = this as T;
			DontDestroyOnLoad(gameObject);
        }
		else
        {
			DestroyImmediate(gameObject);
        }
    }

}
