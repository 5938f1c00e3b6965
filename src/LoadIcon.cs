/*
 * Draws an animated loading icon through OnGUI while the character manager reports busy, only
 * outside real VR mode. Update decides each frame whether drawing is on, counts a short delay in
 * frames, picks the animation frame from elapsed time and recomputes the screen rectangle. OnGUI
 * draws only when Update left drawing on and the delay has passed. Normally the icon starts only
 * when the fade overlay's intensity is 0, and it stops when work ends or the intensity reaches 1.
 * SetForceDraw ignores the overlay, and force_draw_new counts as busy.
 */
using UnityEngine;


// ********************************************************************************
//
/// LoadIcon
/**
 \brief
 ロードアイコンの表示を行う
*/
//
// ********************************************************************************
public class LoadIcon : MonoBehaviour
{
	public Texture2D[] FrameTextures;
	public float FramePerSecond = 10;
	public int WaitFrame = 3;

	private int wait_frame_count_;
	private FadeInAndFadeOutOnGUI screen_overlay_;
	private Rect render_rect = new Rect();
	private Vector2 window_size_ = Vector2.zero;
	private int tex_index_ = -1;
	private GUITexture gui_tex_;
	private int frame_count_;
	private bool draw_enabled_;
	/// <summary>
	/// A one-shot flag set by NextLoadIcontImmediatelyDisplay and cleared on the next show or hide.
	/// </summary>
	private bool next_immediately_display_;
	private bool force_draw_;

	public void Awake()
	{
		// In real VR mode screen_overlay_ and gui_tex_ stay unassigned, and Update and OnGUI
		// return early in that mode before reading them.
		if (GameMain.Instance.VRMode == false || GameMain.Instance.VRDummyMode == true)
		{
			screen_overlay_ = GameMain.Instance.MainCamera.m_FadeTargetCamera;
			gui_tex_ = GetComponent<GUITexture>();
			Update();
		}
	}

	public void NextLoadIcontImmediatelyDisplay()
	{
		next_immediately_display_ = true;
	}

	public void Update()
	{
		if (GameMain.Instance.CharacterMgr == null)
		{
			return;
		}
		//VRは表示させない
		if (GameMain.Instance.VRMode == true && GameMain.Instance.VRDummyMode == false)
		{
			return;
		}

		bool charamgr_busy = GameMain.Instance.CharacterMgr.IsBusy() || force_draw_new;


		if (!draw_enabled_)
		{
			if (force_draw_ || screen_overlay_.intensity == 0)
			{
				if (charamgr_busy)
				{
					draw_enabled_ = true;
					wait_frame_count_ = 0;

					if (next_immediately_display_)
					{
						// Pre-loading the counter with WaitFrame makes the first increment exceed
						// it, so the icon shows on this frame. Normally the counter starts at 0,
						// and with WaitFrame 3 the icon shows on the third enabled Update.
						wait_frame_count_ = WaitFrame;
					}
					next_immediately_display_ = false;
				}
			}
		}
		if (draw_enabled_)
		{
			// With force draw on, only the end of work hides the icon. Otherwise it also hides
			// once the overlay intensity is exactly 1.
			if (force_draw_ && !charamgr_busy ||
				!force_draw_ && (!charamgr_busy || screen_overlay_.intensity == 1))
			{
				draw_enabled_ = false;
				wait_frame_count_ = 0;
				next_immediately_display_ = false;
			}
		}
		if (!draw_enabled_)
		{
			return;
		}

		wait_frame_count_ += 1;
		if (wait_frame_count_ < WaitFrame)
		{
			return;
		}

		bool update = UpdateRenderRect();


		frame_count_ += 1;
		// For example, Time.time 2.35 at 10 frames per second gives 23, and with 8 textures 23 % 8
		// = 7.
		var tex_index = (int)(Time.time * FramePerSecond);
		tex_index %= FrameTextures.Length;

		// The texture and rectangle are rebuilt only when the frame index changes or the window
		// was resized.
		if (tex_index_ != tex_index || update)
		{
			tex_index_ = tex_index;
			if (tex_index_ == FrameTextures.Length - 1)
			{
				frame_count_ = 0;
			}

			tex_index %= FrameTextures.Length;
			var gui_tex = GetComponent<GUITexture>();
			gui_tex.texture = FrameTextures[tex_index_];
			var t = new Vector2(gui_tex.texture.width, gui_tex.texture.height);

			if (!is_center_draw)
			{
				// GUI coordinates start at the top-left, so a 64×64 icon on 1920×1080 lands at
				// (1836, 1006), 20 px from the right edge and 10 px from the bottom.
				render_rect = new Rect(Screen.width - t.x - 20, Screen.height - t.y - 10, t.x, t.y);
			}
			else
			{
				// Uses the same offsets measured from the screen centre, e.g. (876, 466) on
				// 1920×1080, so the icon sits up and to the left of centre.
				render_rect = new Rect(Screen.width * 0.5f - t.x - 20, Screen.height * 0.5f - t.y - 10, t.x, t.y);
			}
		}
	}
	//強制描画フラグ設定
	public void SetForceDraw(bool value)
	{
		force_draw_ = value;
	}

	//強制描画フラグ2
	public bool force_draw_new { get; set; }
	public bool is_center_draw { get; set; }
	public void OnGUI()
	{
		if (GameMain.Instance.VRMode == true && GameMain.Instance.VRDummyMode == false)
		{
			return;
		}

		if (!draw_enabled_ || wait_frame_count_ < WaitFrame)
		{
			return;
		}
		GUI.DrawTexture(render_rect, gui_tex_.texture);
	}

	/// <summary>
	/// Stores the screen size and returns true only on a call where it differs from the stored
	/// size. The first call compares against zero, so it reports a change.
	/// </summary>
	public bool UpdateRenderRect()
	{
		//VRは表示させない
		if (GameMain.Instance.VRMode == true && GameMain.Instance.VRDummyMode == false)
		{
			return false;
		}

		if (window_size_.x != Screen.width || window_size_.y != Screen.height)
		{
			window_size_.x = Screen.width;
			window_size_.y = Screen.height;
			return true;
		}

		return false;
	}
}
