/*
 * Shows a cursor-following text box made of a UISprite background and a UILabel, fading both in
 * while text is set and out once it is empty. GetObject returns the instance found at UI
 * Root/MouseExposition, or otherwise gets a new one from wf.Utility.CreatePrefab. Each frame,
 * Update places the box below and right of the mouse, or at the parent's origin in VR mode. It
 * then starts an iTween alpha fade toward 1 or 0 when none is running. SetText sets the text,
 * starts the fade at once, and adds a timed tween whose completion clears the text, so Update
 * fades the box out.
 */
using System;
using System.Linq;

using UnityEngine;

public class MouseExposition : MonoBehaviour
{
	//===============================================================
	// プロパティ

	public static MouseExposition GetObject()
	{
		if(GameObject.Find("UI Root/MouseExposition") != null) {
			return GameObject.Find("UI Root/MouseExposition").GetComponent<MouseExposition>();
		}
		GameObject obj = wf.Utility.CreatePrefab(GameObject.Find("UI Root"), "System/Prefab/MouseExposition", true);
		// Stripping "(Clone)" lets the next Find("UI Root/MouseExposition") return this object
		// instead of creating another one.
		obj.name = obj.name.Replace("(Clone)", string.Empty);
		MouseExposition me = obj.GetComponent<MouseExposition>();
		// 初期化
		me.text			= string.Empty;
		me.visible		= true;

		GameObject dummyObj = new GameObject();
		dummyObj.transform.SetParent(obj.transform);
		me.dummy_object_ = dummyObj;

		return obj.GetComponent<MouseExposition>();
	}
	public string text
	{
		get { return label_.text; }
		set
		{
			label_.text		= value;
			label_.width	= 0;
			label_.MakePixelPerfect();
			// The label width is reset to 0 before MakePixelPerfect so it fits the new text. The
			// background is 15 wider, so a label 120 wide gives a sprite 135 wide.
			sprite_.width	= label_.width + 15;

			if(visible_) {
				iTween.Stop(this.gameObject);
				foreach(var tween in gameObject.GetComponents<iTween>())
					DestroyImmediate(tween);
			}
		}
	}
	public bool visible
	{
		get { return this.gameObject.activeSelf; }
		set
		{
			visible_ = value;

			if(!visible_) {
				iTween.Stop(this.gameObject);
				foreach(var tween in GetComponentsInChildren<iTween>())
					DestroyImmediate(tween);
				// Hiding sets alpha and scale straight to their zero-alpha state. Setting true
				// only records the flag, and the getter reports activeSelf rather than visible_.
				UpdateAlpha(0);
			}
		}
	}

	void UpdateAlpha(float value)
	{
		sprite_.alpha = value;
		label_.alpha = value;
		float magni = wf.Math.RoundMinMax(0.5f + value, 0, 1);
		sprite_.transform.localScale = new Vector2(magni, magni);
	}

	//===============================================================
	// メソッド

	void Awake()
	{
		if(sprite_ != null)
			return;

		camera_		= GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		sprite_		= GetComponentInChildren<UISprite>();
		label_		= GetComponentInChildren<UILabel>();

		visible_	= true;
		UpdateAlpha(0);
	}

	public void Update ()
	{
		// UIの位置を取得
		if(!GameMain.Instance.VRMode) {
			Vector3 world_pos = camera_.ScreenToWorldPoint(Input.mousePosition);
			Vector3 local_pos = transform.parent.InverseTransformPoint(world_pos);
			local_pos.z = 0;
			// A sprite 30 high puts the box 45 units below the mouse and 10 units to its right.
			local_pos.y -= sprite_.height + 15;
			local_pos.x += 10;

			// 座標を反映
			transform.localPosition = local_pos;
		} else
			transform.localPosition = Vector3.zero;

		// フェードアップ
		if(!string.IsNullOrEmpty(label_.text) && sprite_.alpha < 1.0f) {
			if(GetComponent<iTween>() == null)
				iTween.ValueTo(this.gameObject, iTween.Hash (
					"easetype", iTween.EaseType.easeInOutQuad,
					"from",		sprite_.alpha,
					"to",		1,
					"time",		kFadeTime,
					"onupdate",	"UpdateAlpha"
				));
		}
		// フェードダウン
		else if(string.IsNullOrEmpty(label_.text) && 0 < sprite_.alpha && GetComponent<iTween>() == null) {
			iTween.ValueTo(this.gameObject, iTween.Hash (
				"easetype", iTween.EaseType.easeInOutQuad,
				"from",		sprite_.alpha,
				"to",		0,
				"time",		kFadeTime,
				"onupdate",	"UpdateAlpha"
			));
		}
	}

	public void SetText(string draw_text, float time)
	{
		// 表示文字の変更
		text = draw_text;

		// フェードアップ
		if(!string.IsNullOrEmpty(label_.text) && sprite_.alpha < 1.0f) {
			if(GetComponent<iTween>() == null)
				iTween.ValueTo(this.gameObject, iTween.Hash (
					"easetype", iTween.EaseType.easeInOutQuad,
					"from",		sprite_.alpha,
					"to",		1,
					"time",		kFadeTime,
					"onupdate",	"UpdateAlpha"
				));
		}
		// フェードダウン
		else if(string.IsNullOrEmpty(label_.text) && 0 < sprite_.alpha && GetComponent<iTween>() == null) {
			iTween.ValueTo(this.gameObject, iTween.Hash (
				"easetype", iTween.EaseType.easeInOutQuad,
				"from",		sprite_.alpha,
				"to",		0,
				"time",		kFadeTime,
				"onupdate",	"UpdateAlpha"
			));
		}

		// 時間に関する処理
		iTween.ValueTo(this.gameObject, iTween.Hash (
			"easetype",		iTween.EaseType.linear,
			"from",			0,
			"to",			1,
			"time",			time,
			"onUpdate",		"OnUpdateDummy",
			"onComplete",	"OnComplete"
		));
	}
	public void OnUpdateDummy() { }
	public void OnComplete() { text = string.Empty; }

	//===============================================================
	// フィールド

	Camera	camera_;		// カメラ
	UISprite	sprite_;	// スプライト
	UILabel	label_;			// ラベル

	bool	visible_;		// 表示状態

	GameObject dummy_object_;

	static float	kFadeTime	= 0.3f;
}
