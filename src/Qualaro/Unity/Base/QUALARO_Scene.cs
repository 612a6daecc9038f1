/*
 * Base for scene controllers: every lifecycle override is empty and calls no base method, so only
 * Initialize reaches the base class. isInitialized stays false until a subclass calls
 * finishInitialize.
 */
using UnityEngine;
using Qualaro.Unity.Base;

namespace Qualaro.Unity.Base
{
	/// <summary>
	/// シーン管理クラス基底
	/// </summary>
	public class QUALARO_Scene :  QUALARO_MonoBehaviour
	{
		protected bool isDirectStart;
		protected bool _isInitialized;
		
		
		
		public override void Awake()
		{
		
		}
		
		public override void OnEnable()
		{
		
		}
		
		public override void Start()
		{

		}
		
		public override void Update()
		{
		}
		
		public override void OnDisable()
		{
		}

		public override void OnDestroy()
		{
		}

		public override bool Initialize()
		{
			return base.Initialize();
		}

		/// <summary> finish initialize </summary>
		public virtual void finishInitialize()
		{
			// Nothing here resets the flag, so it stays true for the object's lifetime.
			_isInitialized = true;
		}

		public bool isInitialized
		{
			get
			{
				return _isInitialized;
			}
		}
		
		
		
	}
}
