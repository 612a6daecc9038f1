using UnityEngine;
using Framework.Base;

/// <summary>
/// Component singleton: the one in the scene, else one made on a new object kept across scenes.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviourBase where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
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
}
