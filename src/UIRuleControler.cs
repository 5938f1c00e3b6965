/*
 * Hands rule-texture transition values to the sibling UI2DSprite's material each time it renders.
 */
using UnityEngine;

public class UIRuleControler : MonoBehaviour {
	public Texture2D	m_texRule;
	public float		m_fCutoff = 0.1f;
	public float		m_fStep = 0.5f;

	// Use this for initialization
	void Start () {
		UI2DSprite sprite = GetComponent<UI2DSprite>(); 
		sprite.onRender = delegate(Material mat)
		{
			mat.SetFloat("_Cutoff", m_fCutoff);
			// Maps a step of 0..1 onto -cutoff..1, so cutoff 0.1 with step 0.5 gives -0.1 + 1.1 *
			// 0.5 = 0.45.
			float alphaThreshold = -m_fCutoff + (1.0f + m_fCutoff) * m_fStep;
			mat.SetFloat("_Step", alphaThreshold);
			mat.SetTexture("_RuleTex", m_texRule);
		};
	}
}
