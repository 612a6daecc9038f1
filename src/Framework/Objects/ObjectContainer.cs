/*
 * Keeps a set of objects visually tied to one panel. Each frame it can copy alpha and local
 * position from a sync object's UIPanel, then applies its own panel alpha to every listed object.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework.Action;
using Framework.Base;
using Framework.Utils;

namespace Framework.Objects
{
	public class ObjectContainer : MonoBehaviourBase
	{
		[SerializeField]private GameObject _syncObject;
		private UIPanel _myPanel;

		[SerializeField]private List<GameObject> _objects = new List<GameObject>();
		
		public override void Start()
		{
			base.Start();
			// Update relies on this panel, so the container itself needs a UIPanel.
			_myPanel = GetComponent<UIPanel>();
		}
		
		public override void Update()
		{
			base.Update();
			if(_syncObject && _syncObject.GetComponent<UIPanel>()!=null)
			{
				UIPanel par = _syncObject.GetComponent<UIPanel>();
				_myPanel.alpha = par.alpha;
				Vector3 tmp = _syncObject.transform.localPosition;
				this.transform.localPosition = tmp;
			}

			int len = _objects.Count;
			for (int i = 0; i < len; i++)
			{
				GOUtil.SetAlpha(_objects[i],_myPanel.alpha);
			}
		}

        public void AddMc(GameObject obj)
        {
            _objects.Push(obj);
        }

		public void RemoveMc(string targetName)
		{
			int len = _objects.Count;
			for (int i = 0; i < len; i++)
			{
				// Removes every entry with that name; stepping i back rechecks the item that
				// shifted into the slot. For example, [A,B,B,C] without B leaves [A,C].
				if (_objects[i].name == targetName)
				{
					_objects.Remove(_objects[i]);
					i--;
					len--;
				}
			}
		}
	}
}
