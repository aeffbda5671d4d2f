/// <summary>
/// A close button that also reports a "no" answer to analytics after closing.
/// </summary>
public class RateUIViewNoBtn : CloseUIView {

    protected override void DoTouch() {
        base.DoTouch();
        RateUIViewAnalytics.NoBtn();
    }
}
