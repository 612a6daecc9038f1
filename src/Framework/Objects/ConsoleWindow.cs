/*
 * An on-screen debug log kept as a lazily created singleton that survives scene loads. While
 * hidden, WriteLine and Write queue messages in memory. Show enables the scroll view and flushes
 * the queue as label rows, and later writes go straight to the grid. Hide only turns the display
 * components off, so rows already added are kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework.Utils;

namespace Framework.Objects
{
	public class ConsoleWindow : Framework.Base.MonoBehaviourBase//MonoBehaviourBaseクラス参照
	{
		private static ConsoleWindow _instance;

		private GameObject _colorSheet;
		private GameObject _originalListItem;
		private UIScrollView _uiScrollView;
		private UIGrid _uiGrid;

		private UIDragScrollView _uiDragScrollView;
		private List<object> _meesageStack;
		private bool _isDisplay = false;

		public static ConsoleWindow Instance
		{
			get
			{
				if (_instance == null)
				{
					// An existing instance in the scene is reused before a new one is created from
					// the "ConsoleWindow" resource.
					_instance = GameObject.FindObjectOfType<ConsoleWindow>();
					if (_instance == null)
					{
						GameObject obj = ResourcseLoader.InstatiateObject("ConsoleWindow");
						obj.layer = LayerMask.NameToLayer("TopLayer");
						// Awake has already run inside Instantiate, so the window is initialised
						// and hidden by the time GetComponent returns.
						DontDestroyOnLoad(obj);
						_instance = obj.GetComponent<ConsoleWindow>();
					}
				}
				return _instance;
			}
		}

		public static void WriteLine(object message)
		{
			Instance._WriteLine(message);
		}

		public static void Write(List<object> messages)
		{
			Instance._Write(messages);
		}

		public static void Show()
		{
			Instance._Show();
		}

		public static void Hide()
		{
			Instance._Hide();
		}

		public override void Awake()
		{
			base.Awake();
			_Init();
			// Starting hidden means early messages are queued rather than built as rows.
			_Hide();
		}

		public override void Start()
		{
			base.Start();
		}

		protected void _Init()
		{
			_meesageStack = new List<object>();
			_InitObjects();
		}

		protected void _InitObjects()
		{
			_colorSheet			= transform.Find( "Camera/ColorSheet").gameObject;
			_uiScrollView		= this.transform.Find(  "Camera/ScrollView").GetComponent<UIScrollView>();
			_uiGrid				= _uiScrollView.transform.Find( "Grid").GetComponent<UIGrid>();
			_uiDragScrollView	= this.transform.Find( "Camera/DragScroll").GetComponent<UIDragScrollView>();
			_originalListItem	= this.transform.Find( "Camera/OriginalListItem").gameObject;
		}

		public void OnClick(GameObject go)
		{
			string name = go.name;
			switch (name)
			{
				case "BtnHide":
					_Hide();
					break;
			}
		}

		/// <summary>
		/// Clones the template row and parents it under the grid; message must be non-null because
		/// ToString is called on it.
		/// </summary>
		protected void _Output( object message , bool reposition = true )
		{
			GameObject item = Instantiate( _originalListItem ) as GameObject;
			item.GetComponent<UILabel>().text = message.ToString();
			GOUtil.AddChild( _uiGrid.transform , item.transform );
			// Batch callers pass false and reposition once at the end, which avoids a grid layout
			// per row.
			if( reposition ) _uiGrid.Reposition();
		}

		protected void _WriteLine( object message)
		{
			if( !_isDisplay )
				_meesageStack.Add(message);
			else
			{
				_Output( message );
			}
		}

		protected void _Write( List<object> messages )
		{
			if( messages == null ) return;

			int len = messages.Count;
			for (int i = 0; i < len; i++)
			{
				_WriteLine(messages[i]);
			}
		}

		protected void _WriteStack()
		{
			int len = _meesageStack.Count;
			for (int i = 0; i < len; i++)
			{
				_Output( _meesageStack[i] , false );
			}
			// Clearing after output ensures queued messages appear only once, even across repeated
			// Show calls.
			_meesageStack.Clear();
			_uiGrid.Reposition();
		}
		
		protected void _Show()
		{
			// The flag must be set before flushing so that later writes bypass the queue.
			_Enabled(true);
			_WriteStack();
		}

		protected void _Hide()
		{
			_Enabled(false);
		}

		protected void _Enabled(bool value)
		{
			_isDisplay = value;
			_uiDragScrollView.enabled = value;
			_uiScrollView.enabled = value;
			_uiGrid.enabled = value;
			// The window's GameObject stays active; only the scroll components and the background
			// sheet are toggled.
			_colorSheet.SetActive(value);
		}
	}
}
