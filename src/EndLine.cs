/*
 * Reports when a chosen object enters this trigger. The owner sets the target name and a callback,
 * then OnTriggerEnter filters colliders by the name of their rigidbody's GameObject. With no
 * target name set, any collider entering counts as a hit.
 */
using Framework.Base;
using UnityEngine;

public class EndLine : MonoBehaviourBase
{
	public delegate void	EndLineNotification( EndLine sender ); 
    /// <summary>
    /// 判定対象オブジェクト
    /// </summary>
	string					_collisionTargetName = string.Empty;
    /// <summary>
    /// 接触通知
    /// </summary>
	EndLineNotification		_callback = null;
	
	/// <summary>
	/// 判定対象オブジェクトを設定します。
	/// </summary>
	/// <param name="tName">Name.</param>
	public void SetCollisionTargetName( string tName ) {
		_collisionTargetName	= tName;
	}
	
	/// <summary>
	/// 衝突を通知するハンドラを設定します。
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetEndEventCallback( EndLineNotification callback ) {
		_callback				= callback;
	}
	
	/// <summary>
	/// 指定した名前の対象とCollisionした場合に、ゴールしたかの判定を行います。
	/// </summary>
	/// <param name="other">Other.</param>
	public void OnTriggerEnter( Collider other ) {
		
		bool	isHit = true;
		GameObject	obj = null;
		
		// With the default empty name the filter is skipped and every entering collider fires the
		// callback.
		if( _collisionTargetName != string.Empty ) {
			isHit = false;
			
			// A collider without a rigidbody never matches a non-empty target name.
			if( other && other.rigidbody && other.rigidbody.gameObject ) {
				obj			= other.rigidbody.gameObject;
			
				isHit		= obj.name.Equals( _collisionTargetName );
			}
		}
				
		// The sender is passed so that one handler can serve several end lines.
		if( isHit && _callback != null ) {
			_callback( this );
		}
	}

}
