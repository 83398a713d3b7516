/*
 * Tests three start-up behaviours: the hangar draws its two images in order; the registration form
 * rejects a blank or invalid field without sending a Register.php request; and the purchase
 * handler accepts only the test product id. Each Game is disposed by its using block.
 */
using GoogleMobileAds.Api;
using Xunit;

public class StartTests
{
	[Fact]
	public void hangar_draws_its_background_then_its_repair_panel_over_it()
	{
		using (Game game = new Game(7)) {
			game.run("frames 1");
			// The screen list is in draw order, so the background must come before the repair
			// panel.
			Assert.Equal(new[] { "back_img", "repair_bg_img" }, EngineStandIn.Host.screen.ConvertAll(c => c.text).ToArray());
		}
	}

	[Theory]
	[InlineData("", "", "", "Username is empty.")]
	[InlineData("newbie", "", "", "Nickname is empty.")]
	[InlineData("newbie", "Newbie", "", "Email is empty.")]
	[InlineData("newbie", "Newbie", "newbie.example.com", "Email Adress is not valid.")]
	public void create_char_refuses_an_incomplete_form_and_sends_nothing(string login, string nick, string email, string message)
	{
		using (Game game = new Game(0)) {
			game.run("frames 1", "type 400 216 " + login, "type 400 242 " + nick, "type 400 268 " + email, "click register this char", "settle");
			Assert.True(game.shows(message));
			Assert.DoesNotContain("Register.php", game.log.ToString());
		}
	}

	class Purchase : IInAppPurchaseResult
	{
		public bool finished;
		public bool message_was_set_after;

		public void FinishPurchase()
		{
			finished = true;
			// OutputMessage still being null here shows the purchase finished before the credit
			// message was set.
			message_was_set_after = GoogleMobileAdsDemoScript.OutputMessage == null;
		}

		public string ProductId
		{
			get { return "android.test.purchased"; }
		}
	}

	[Fact]
	public void purchase_handler_accepts_only_the_test_sku_and_finishes_before_crediting()
	{
		GoogleMobileAdsDemoHandler handler = new GoogleMobileAdsDemoHandler();
		Assert.True(handler.IsValidPurchase("android.test.purchased"));
		Assert.False(handler.IsValidPurchase("android.test.canceled"));
		Purchase purchase = new Purchase();
		// OutputMessage is static and outlives other tests, so it is reset for the check above.
		GoogleMobileAdsDemoScript.OutputMessage = null;
		handler.OnInAppPurchaseFinished(purchase);
		Assert.True(purchase.finished && purchase.message_was_set_after);
		Assert.Equal("Purchase Succeeded! Credit user here.", GoogleMobileAdsDemoScript.OutputMessage);
	}
}
