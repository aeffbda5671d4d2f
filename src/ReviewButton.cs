/// <summary>
/// Opens this app's store page to rate it.
/// </summary>
public class ReviewButton : ButtonWidget {
	protected override void DoTouch() {
		ReviewRequestProxy.OpenReview();
	}
}
