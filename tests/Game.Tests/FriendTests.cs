using Xunit;

// Job "friends": the gate's Friends -> PopupFriendList; Facebook is not logged in, so the list is empty
// with its notice, and the Facebook button's login is cancelled.
[CleanLog]
public class FriendTests
{
	[Fact]
	public void FriendListWithoutFacebookLoginIsEmptyAndTheLoginIsCancelled()
	{
		Popups.Open("PageGate/Menu/Friends", () => PageFriendList.obj != null);
		try
		{
			string screen = GameSession.Screen();
			Assert.Contains("text PopupFriendList/Board/List/Empty = \"UI2262\"", screen);
			Assert.Contains("text PopupFriendList/Board/BtnFacebook/Text = \"UI2252\"", screen);
			Assert.DoesNotContain("FriendListElt", screen);
			GameSession.Click("PopupFriendList/Board/BtnFacebook");
			Assert.Contains("text PopupFriendList/Board/List/Empty = \"UI2263\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
