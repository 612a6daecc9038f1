/*
 * A static cache of Resources.Load results keyed by resource path, shared by all callers.
 * Instantiation loads on first use and reuses the cached asset afterwards. Clearing drops only the
 * cache references, not objects already created.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework.Base;
using Framework.Utils;

namespace Framework.Objects
{
	public class ResourcseLoader : MonoBehaviourBase//MonoBehaviourBaseクラス参照
	{
		public static Dictionary<string, UnityEngine.Object> objects = new Dictionary<string, UnityEngine.Object>();
	
		public static void ClearObject()
		{
			objects.Clear();
		}

		public static void LoadObject(string keyName , System.Type type)
        {
			var tmp = Resources.Load(keyName, type);
			// A failed load leaves any existing entry for that key untouched.
			if (tmp == null) return;
			if (objects.ContainsKey(keyName))
			{
				// Reloading an existing key replaces the cached asset.
				objects[keyName] = tmp;
				return;
			}
		
			objects.Add(keyName, tmp);
		}

		public static GameObject InstatiateObject( string keyName , Transform tm = null)
		{
            if (!ExistKey(keyName)) LoadObject(keyName, typeof(GameObject));
			// If the resource cannot be loaded, the key stays absent and this indexer throws
			// KeyNotFoundException.
			GameObject newObject = (GameObject)GameObject.Instantiate(objects[keyName]);
			
			// Copies the asset name so the instance lacks Unity's "(Clone)" suffix; code that
			// finds objects by name depends on this.
			newObject.name = objects[keyName].name;
            if (tm != null) GOUtil.AddChild(tm, newObject.transform);
			return newObject;
        }

        public static GameObject InstantiateByGameObject(GameObject target, Transform tm = null)
        {
            if( !target ) return null;
            GameObject newObject = (GameObject)GameObject.Instantiate(target);
            if (tm != null) GOUtil.AddChild(tm, newObject.transform);
            return newObject;
        }

        public static bool ExistKey(string key)
        {
            return objects.ContainsKey(key);
        }
	}
}
