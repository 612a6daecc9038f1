using UnityEngine;

namespace Qualaro.Unity.Base
{
	/// <summary>
	/// Base of the framework's components: the Unity messages as overridable methods, and an
	/// Initialize step that subclasses extend.
	/// </summary>
	public class QUALARO_MonoBehaviour : MonoBehaviour
	{
		public virtual void Awake()
		{
		}

		public virtual void OnEnable()
		{
		}

		public virtual void Start()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void OnDisable()
		{
		}

		public virtual void OnDestroy()
		{
		}

		/// <summary> init </summary>
		/// <return> success </return>
		public virtual bool Initialize()
		{
			return true;
		}
	}
}
