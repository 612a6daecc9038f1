/*
 * Gives one shared instance of T that survives scene loads: the getter finds an existing component
 * or creates a GameObject named after the type, and Awake removes duplicates.
 */
using UnityEngine;
using Qualaro.Unity.Base;

public class QUALARO_SingletonMonoBehaviour<T> : QUALARO_MonoBehaviour where T : QUALARO_MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<T>();
				
				if (_instance == null) {
					var obj = new GameObject( typeof(T).ToString() );
					_instance = obj.AddComponent<T>();
					GameObject.DontDestroyOnLoad(obj);
				}
			}

			return _instance;
		}
	}

	override public void Awake()
	{
		base.Awake();

		// A second copy destroys its whole GameObject, so only the instance the getter found first
		// remains.
		if (this != instance) {
			GameObject.Destroy(gameObject);
		}
		else {
			// GameObjectが壊されないように
			GameObject.DontDestroyOnLoad(this);
		}
	}
}
