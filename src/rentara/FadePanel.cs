namespace rentara
{
	/// <summary>継承するだけの軽いやつ</summary>
	public sealed class FadePanel : FadePanelBase
	{
	}
}
