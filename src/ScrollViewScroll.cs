/*
 * Scrolls a view continuously while this object is held down, by delta per second, and can copy
 * the scroll bar's alpha onto a sprite each frame.
 */
using UnityEngine;

public class ScrollViewScroll : MonoBehaviour {

	public UIScrollView scrollView;
	public float delta;
	public UIProgressBar m_ScrollBar;
	public UIWidget m_Sprite;

	// アルファ値を同期させるか
	public bool m_bAlphatSync = true;		

	private bool m_bPress;

	void OnPress(bool pressed){
		
		m_bPress = pressed;
	} 
	public void OnEnable(){
		// Cleared on enable and disable so a press that ends while the object is inactive does not
		// keep scrolling.
		m_bPress = false;
	}
	public void OnDisable(){
		m_bPress = false;
	}
	void Update(){
		// Scrolling runs only while the bar value is within 0 to 1; with no scroll view it moves
		// the bar value itself by the same per-second amount.
		if (m_bPress && m_ScrollBar.value >= 0 && m_ScrollBar.value <= 1) {
			if (scrollView != null) {
				scrollView.Scroll (delta * Time.deltaTime);
			} else {
				m_ScrollBar.value += delta * Time.deltaTime;
			}
		}

		if (m_bAlphatSync) {
			if (m_ScrollBar != null && m_Sprite != null) {
				m_Sprite.alpha = m_ScrollBar.alpha;
			}
		}
	}
}
