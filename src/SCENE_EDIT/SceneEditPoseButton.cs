using UnityEngine;
using UnityEngine.UI;

namespace SCENE_EDIT
{
	/// <summary>
	/// Pose thumbnail button; the window sets the thumbnail texture and hooks the click through the
	/// inherited Button.
	/// </summary>
	public class SceneEditPoseButton : ButtonSelectSystem
	{
		// ==========================================================
		// ======== This Class => " SceneEditPoseButton "  ==========
		// ==========================================================
		//
		// Path : Thumb
		//
		// { PoseButton GameObject }
		//		'ButtonSelectSystem' Component
		//		'SceneEditPoseButton' Component
		//
		// -> { Thumb GameObject }
		//		'RawImage' Component
		//
		// <=
		// ==========================================================

		[SerializeField]
		private RawImage	m_thumb;
		public RawImage	Thumb { get { return this.m_thumb; } }
	}
}
