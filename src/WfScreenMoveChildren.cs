/*
 * A page with a fade time of 0 that calls Finish once its fade status reaches Wait, checking both
 * in Update and in FadeIn. It holds the label of the next page, which is cleared when the page
 * finishes.
 */
using UnityEngine;

//メニューパネルから対象のメニューにしか移動しないページ
public class WfScreenMoveChildren : WfScreenChildren
{

    private string next_label_ = string.Empty;

    public override void Awake()
    {
        base.Awake();
        SetFadeTime(0);
    }

    public void SetNextLabel(string label)
    {
        next_label_ = label;
    }

    /// <summary>
    /// Left empty and does not call the base OnCall.
    /// </summary>
    protected override void OnCall()
    {
    }

    public override void Update()
    {
        base.Update();
        if (fade_status == FadeStatus.Wait)
            Finish();
    }

    protected override void OnFinish()
    {
        base.OnFinish();
        // The label is cleared on finish, so next_label and IsExistNextLabel must be read before
        // OnFinish runs.
        if (!string.IsNullOrEmpty(next_label_))
        {
            next_label_ = string.Empty;
        }
    }

    protected override void FadeIn()
    {
        base.FadeIn();
        if (fade_status == FadeStatus.Wait)
            Finish();
    }

    public bool IsExistNextLabel() { return !string.IsNullOrEmpty(next_label_); }

    public string next_label { get { return next_label_; } }
}
