/*
 * Gives each subclass T a single persistent instance. The first object to wake stores itself,
 * survives scene loads and runs OnAwake; any later duplicate destroys its own game object.
 */
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this as T;

			DontDestroyOnLoad(gameObject);

			OnAwake();

			Debug.Log("Singleton awake " + gameObject.name + " " + typeof(T).ToString());
		}
		else
		{
			Destroy(gameObject);

			Debug.Log("Singleton awake destroy " + gameObject.name + " " + typeof(T).ToString());
		}
	}

	protected virtual void OnAwake()
	{

	}
}
