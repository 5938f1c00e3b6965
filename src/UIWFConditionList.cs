/*
 * Drives a fixed set of UITable rows as a variable-length list of condition texts. Awake caches
 * each row's "Message" label, records the font size and left margin, and hides every row. SetTexts
 * then shows one row per text, hides the remaining rows, and measures the block. The result is
 * height, from the top of the first row to the bottom of the last shown row, and width, the widest
 * label plus the margin.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UITable))]
public class UIWFConditionList : MonoBehaviour
{
    /// <summary>設定した文字の高さ</summary>
    public int height { get; private set; }
    /// <summary>設定した文字の横幅</summary>
    public int width { get; private set; }

    private int widthMargin = 0;

    private List<UILabel> condition_label_list_ = null;
    private int defaultFontSize;

    // Use this for initialization
    void Awake()
    {
        // SetTexts may call Awake before Unity does, so a second call must not rebuild the list.
        if (condition_label_list_ != null) return;

        condition_label_list_ = new List<UILabel>();

        UITable list = this.GetComponent<UITable>();
        List<Transform> child_list = list.GetChildList();
        foreach (Transform trans in child_list)
        {
            UILabel messageLabel = UTY.GetChildObject(trans.gameObject, "Message").GetComponent<UILabel>();
            condition_label_list_.Add(messageLabel);
            // Overwritten on each row, so the last row's font size is the one SetTexts restores.
            this.defaultFontSize = messageLabel.fontSize;

            // No番号の横幅
            widthMargin = (int)(messageLabel.transform.localPosition.x - UTY.GetChildObject(trans.gameObject, "No").GetComponent<UIWidget>().width / -2);

            // Rows start hidden; SetTexts reactivates only as many as it has texts for.
            trans.gameObject.SetActive(false);
        }
    }

    // 渡した配列に設定します
    public void SetTexts(string[] texts, int limitTextWidth = -1)
    {
        KeyValuePair<string, Color>[] colored_texts = new KeyValuePair<string, Color>[texts.Length];
        for (int i = 0; i < texts.Length; ++i)
            colored_texts[i] = new KeyValuePair<string, Color>(texts[i], Color.white);
        // Plain strings are shown in white through the coloured overload.
        SetTexts(colored_texts, limitTextWidth);
    }

    // 渡した配列に設定します
    public void SetTexts(KeyValuePair<string, Color>[] texts, int limitTextWidth = -1)
    {
        // Lets SetTexts work when it is called before this object has woken.
        if (condition_label_list_ == null) Awake();

        width = 0;
        float topY = 0;
        float botY = 0;
        for (int i = 0; (i < condition_label_list_.Count); ++i)
        {
            if (i < texts.Length)
            {
                UnityEngine.Transform parent = condition_label_list_[i].transform.parent;
                if (i == 0)
                {
                    // Only the first shown row sets the top edge.
                    topY = Mathf.Abs(parent.localPosition.y);
                }
                condition_label_list_[i].transform.parent.gameObject.SetActive(true);
                condition_label_list_[i].text = texts[i].Key;
                condition_label_list_[i].color = texts[i].Value;
                condition_label_list_[i].fontSize = this.defaultFontSize;
                // Clearing the width before MakePixelPerfect makes the measured width follow this
                // text and font size rather than the previous one.
                condition_label_list_[i].width = 0;
                condition_label_list_[i].MakePixelPerfect();
                // A negative limit, the default, skips shrinking the font to fit.
                if (0 <= limitTextWidth)
                    wf.Utility.ResizeUILabelFontSize(condition_label_list_[i], limitTextWidth);

                width = Mathf.Max(width, condition_label_list_[i].width);
                // Each shown row overwrites the bottom edge, so the last one wins: y -120 with a
                // 30-high row gives 150.
                botY = Mathf.Abs(parent.localPosition.y) + parent.gameObject.GetComponent<UIWidget>().height;
            }
            else
            {
                condition_label_list_[i].transform.parent.gameObject.SetActive(false);
            }
        }
        // With no texts both edges stay 0, so height is 0 and width is just the margin.
        height = (int)(botY - topY);
        width += widthMargin;
    }
}
