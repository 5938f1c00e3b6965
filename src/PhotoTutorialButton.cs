/*
 * Makes a button show one chosen page. Clicking it scales every sibling of the chosen page to
 * zero, restores the page to full scale and scrolls the enclosing scroll view back to the top.
 * SetTarget must run before the first click.
 */
using UnityEngine;

public class PhotoTutorialButton : MonoBehaviour
{
    private UIScrollView scroll_view_;
    private GameObject target_text_;

    public void Awake()
    {
        EventDelegate.Add(GetComponent<UIButton>().onClick, OnClickEvent);
    }

    /// <summary>
    /// 表示したいページを設定する
    /// </summary>
    /// <param name="target_object">表示したいページ</param>
    public void SetTarget(GameObject target_object)
    {
        target_text_ = target_object;
        scroll_view_ = NGUITools.FindInParents<UIScrollView>(target_text_.transform);
    }

    /// <summary>
    /// ボタンを押したときのイベント
    /// </summary>
    public void OnClickEvent()
    {
        // テキストを0番目に表示する
        scroll_view_.verticalScrollBar.value = 0;
        scroll_view_.ResetPosition();

        Transform parent = target_text_.transform.parent;
        for(int i = 0; i < parent.childCount; ++i)
        {
            // Hiding pages by zero scale keeps them in the hierarchy, so the target is shown again
            // by resetting its scale.
            parent.GetChild(i).localScale = Vector3.zero;
        }
        // 指定したページを表示する
        target_text_.transform.localScale = Vector3.one;

        // テキストを0番目に表示する
        scroll_view_.verticalScrollBar.value = 0;
        scroll_view_.ResetPosition();
    }
}
