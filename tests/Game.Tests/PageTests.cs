using System.Linq;
using Server;
using Xunit;

// A page opened by name through PageMgr.Add on its view, a button of it pressed
// through the touch screen, and what the page did. The coupon page (the options keep its button
// hidden, so only code opens it): a code is typed and sent, the reply closes the page and says
// the reward went to the mailbox; an unknown code keeps the page open with the error.
[CleanLog]
public class PageTests
{
	[Fact]
	public void CouponPageOpenedByNameSendsTheCodeAndTheRewardGoesToTheMailbox()
	{
		GameSession.EnsureAtGate();
		Popups.CloseAll();
		try
		{
			PageCoupon page = (PageCoupon)PageMgr.Add("PopupCoupon");
			Assert.Same(page, PageCoupon.obj);
			GameSession.Wait(0.5f);

			GameSession.Type("PopupCoupon/Board/Input", "NOSUCHCODE");
			GameSession.Click("PopupCoupon/Board/BtnOK");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("eFRET_FAILED"), 10f), GameSession.Screen());
			Assert.NotNull(PageCoupon.obj);

			int mails;
			lock (Accounts.Sync)
				mails = Popups.ServerAccount.Posts.Count;
			GameSession.Type("PopupCoupon/Board/Input", "welcome");
			GameSession.Click("PopupCoupon/Board/BtnOK");
			Assert.True(GameSession.RunUntil(() => PageCoupon.obj == null && PageMsgBox.obj != null, 10f), GameSession.Screen());
			Assert.Contains("MsgBox/Board/Inner/Text = \"UI0980\"", GameSession.Screen());
			lock (Accounts.Sync)
			{
				Assert.Equal(mails + 1, Popups.ServerAccount.Posts.Count);
				Assert.Contains(Popups.ServerAccount.Posts.Last().m_listPostRewardInfo, r => r.m_eMoneyType == JClass.EMoneyType.eCubic && r.m_nRewardValue == 100);
			}
			GameSession.Click("MsgBox/Board/BtnYes");
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
