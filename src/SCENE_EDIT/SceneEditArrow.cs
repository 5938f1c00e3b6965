/*
 * Keeps this object's position tied to a target on the chosen axes: each LateUpdate copies the
 * target's world x, y or z for each enabled flag and keeps its own value on the other axes.
 */
using UnityEngine;

namespace SCENE_EDIT
{
	public class SceneEditArrow : MonoBehaviour
	{
		// =========================================================
		// ======== This Class => " SceneEditArrow "  ==============
		// =========================================================
		//
		// { *-Arrow GameObject }
		//		'SceneEditArrow' Component
		//
		// <=
		// =========================================================

		[SerializeField]
		private Transform	_target	= null;
		public Transform	Target	{ get { return this._target; }	set { this._target = value; } }

		[SerializeField]
		private bool		_x		= false;
		public bool			MatchX	{ get { return this._x; }		set { this._x = value; } }

		[SerializeField]
		private bool		_y		= false;
		public bool			MatchY	{ get { return this._y; }		set { this._y = value; } }

		[SerializeField]
		private bool		_z		= false;
		public bool			MatchZ	{ get { return this._z; }		set { this._z = value; } }


		/// <summary>
		/// Running in LateUpdate reads the target after the frame's Update calls have moved it.
		/// With no target the position is left as it is. Example: with only MatchY set, own
		/// position (1,2,3) and target (5,6,7), the result is (1,6,3).
		/// </summary>
		private void LateUpdate()
		{
			if (this._target)
			{
				float x = this._x ? this._target.position.x : this.transform.position.x;
				float y = this._y ? this._target.position.y : this.transform.position.y;
				float z = this._z ? this._target.position.z : this.transform.position.z;
				
				this.transform.position = new Vector3(x, y, z);
			}
		}
	}
}
