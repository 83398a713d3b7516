/*
 * Drives the registration, planet, ship yard, shop and stock market screens through scripted steps
 * and checks what they draw, send and keep. Each test makes a Game at a starting level and passes
 * step strings to game.run: frames, clicks by label or position, typing, keys, settle and rpc
 * messages. Results are read back from Host.screen controls, Host.level, the ToServerMSG strings
 * in game.sent, game.log and PlayerPrefs keys built from Host.appid and a suffix. Host.load_level
 * reloads a screen inside the same Game, so whatever earlier steps stored stays in place.
 */
using System.Linq;
using EngineStandIn;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	/// <summary>
	/// Thirty-nine entries, b1 and u2 followed by 37 times -1, the same length SpaceTests' pad
	/// fills a list to; the tests send it after 1,1,: in a SectorMSG.
	/// </summary>
	static readonly string users = "b1,u2," + string.Join(",", Enumerable.Repeat("-1", 37));

	/// <summary>
	/// After the leading 4,1 come three groups of six: 10 to 60, 11 to 61 and 100 to 1600. The
	/// planet test reads them back as BUY_GOODS1 10, SELL_GOODS6 61 and QUANTITY_GOODS2 200.
	/// </summary>
	const string prices = "4,1,10,20,30,40,50,60,11,21,31,41,51,61,100,200,300,400,500,1600";

	/// <summary>The texts of the labels drawn at that x, top to bottom.</summary>
	static string column(float x)
	{
		return string.Join("|", Host.screen.Where(c => c.kind == "label" && c.rect.x == x).OrderBy(c => c.rect.y).Select(c => c.text));
	}

	/// <summary>
	/// Packs the level, two stored strings, the money and every drawn text into one string, so a
	/// single comparison shows that a message changed nothing stored or shown.
	/// </summary>
	static string state()
	{
		return Host.level + Game.pref_string(" SECTORUSERS") + Game.pref_string(" BUY_GOODS1") + Game.pref_int(" MONEY") + string.Join("|", Host.screen.Select(c => c.text));
	}

	static void set(string suffix, int value)
	{
		PlayerPrefs.SetInt(Host.appid + suffix, value);
	}

	[Fact]
	public void create_char_registers_a_new_pilot_with_a_fresh_password_and_refuses_taken_names()
	{
		using (Game game = new Game(0)) {
			game.run("frames 1", "type 400 216 pilot", "type 400 242 Newbie", "type 400 268 new@example.com", "click register this char", "settle");
			Assert.True(game.shows("Username already token."));
			game.run("type 400 216 newbie", "click register this char", "settle");
			// The '@' goes out URL-encoded as %40, and the password is eight random letters or
			// digits, so only its shape can be matched.
			Assert.Matches("Register.php login_name=newbie&nick_name=Newbie&user_email=new%40example.com&user_password=[A-Za-z0-9]{8} -> registered", game.log.ToString());
			Assert.Equal(new[] { "bTexture" }, Host.screen.Select(c => c.text));
			// The same Game keeps its web service, whose users table now holds the nickname
			// Newbie, so this second try with a new login fails on the nickname.
			Host.load_level(0);
			game.run("frames 1", "type 400 216 other", "type 400 242 Newbie", "type 400 268 o@example.com", "click register this char", "settle");
			Assert.True(game.shows("Nickname already token."));
		}
	}

	[Fact]
	public void planet_loads_the_game_data_tells_the_server_its_sector_and_launch_loads_space()
	{
		using (Game game = new Game(1)) {
			game.run("settle", "rpc SectorMSG 1,1,:" + users, "rpc SectorMSG " + prices);
			Assert.Equal(new[] { "ToServerMSG(7,14,1)" }, game.sent);
			// Slot strings come back with ':' turned into ',' by user_hanger_info; slot 3 gives
			// 0,0.
			Assert.Equal("1,1|2,3|0,0|Class 1|Type 3|Void Pirates|7,-20,5,4,1,1,8,9,0,0,0|1", string.Join("|", Game.pref_string(" SLOT_1"), Game.pref_string(" SLOT_2"), Game.pref_string(" SLOT_3"), Game.pref_string(" CLASS_1"), Game.pref_string(" TYPE_3"), Game.pref_string(" GUILD_2"), Game.pref_string(" SECTOR1_7"), Game.pref_int(" SECTOR")));
			// These keys have no leading space and hold the ship_info, gun_info and ext_info
			// replies as sent. For ship 2,3 that is class, type, cost, exp, hull, shields, jump,
			// reload min and max, evasion, gunports, extports and cargo.
			Assert.Equal("2,3,32000,2500,1800,600,5,10,20,26,4,3,220|3,Gun 3,9000,80,15,90,1500|1,Ext 1,3000,0", Game.pref_string("SHIP_2,3") + "|" + Game.pref_string("GUN_3") + "|" + Game.pref_string("EXT_1"));
			Assert.Equal(users, Game.pref_string(" SECTORUSERS"));
			Assert.Equal("10|61|200", Game.pref_string(" BUY_GOODS1") + "|" + Game.pref_string(" SELL_GOODS6") + "|" + Game.pref_string(" QUANTITY_GOODS2"));
			game.run("click Ship Yard", "settle", "click Back to entrance", "settle");
			Assert.Equal("ToServerMSG(7,14,1)", game.sent.Last());
			Host.load_level(1);
			game.run("frames 1");
			Assert.Equal(new[] { "Launch", "Ship Yard", "Stock Market", "Gen Irium Bar", "Your Home", "Information Center", "Leave The Reuinon" }, Host.screen.Where(c => c.kind == "button" && c.text != "").Select(c => c.text));
			// Launch sends ToServerMSG(7,2,1), and once the answer 2,7 is delivered the game is at
			// level 3.
			game.run("click Launch", "rpc ProtocolMSG 2,7");
			Assert.Equal("ToServerMSG(7,2,1)", game.sent.Last());
			Assert.Equal(3, Host.level);
		}
	}

	[Fact]
	public void planet_leave_ends_the_run_even_when_the_selected_slot_is_no_number()
	{
		using (Game game = new Game(1)) {
			game.run("settle");
			PlayerPrefs.SetString(Host.appid + " SLOT_1", "Not found");
			Host.load_level(1);
			game.run("frames 1", "click Leave The Reuinon");
			Assert.True(Host.quit);
		}
	}

	/// <summary>
	/// Accepted messages carry sector 1 and client 7. Each of these carries sector 2 or client 8
	/// instead, such as the buy answer 17,8 in the store, so state() must come out the same.
	/// </summary>
	[Theory]
	[InlineData(false, "ProtocolMSG", "2,8")]
	[InlineData(false, "SectorMSG", "1,2,:b1,u2,b2")]
	[InlineData(false, "SectorMSG", "4,2,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9")]
	[InlineData(true, "ProtocolMSG", "17,8,100,1,5")]
	[InlineData(true, "SectorMSG", "4,2,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9,9")]
	public void planet_and_store_ignore_messages_for_another_client_or_sector(bool store, string method, string message)
	{
		using (Game game = new Game(1)) {
			game.run("settle", "rpc SectorMSG " + prices);
			set(" GOODS1", 10);
			game.run(store ? "click Stock Market" : "frames 1", "settle");
			string before = state();
			game.run("rpc " + method + " " + message);
			Assert.Equal(before, state());
		}
	}

	[Fact]
	public void chat_panes_toggle_and_return_sends_the_public_text_once_per_press()
	{
		using (Game game = new Game(1)) {
			game.run("settle", "click 100 415", "click 500 415");
			Assert.Equal(new[] { 83, 449 }, Host.screen.Where(c => c.text == "chat_bg").Select(c => (int)c.rect.x));
			// Return is pressed twice but only one message goes out. Chat for sector 2 stays
			// hidden, while sector 1's hello is shown.
			game.run("type 480 322 hi there", "key Return", "key Return", "rpc SectorChatMSG 5,2,other");
			Assert.Equal(new[] { "ToServerMSG(7,17,1,hi there)" }, game.sent.Where(s => s.Contains(",17,")));
			Assert.False(game.shows("other"));
			Assert.Equal(new[] { "", "" }, Host.screen.Where(c => c.kind == "textfield").Select(c => c.text));
			game.run("rpc SectorChatMSG 5,1,hello");
			Assert.True(game.shows("hello"));
			game.run("click 100 415");
			Assert.Equal(new[] { 449 }, Host.screen.Where(c => c.text == "chat_bg").Select(c => (int)c.rect.x));
			game.run("click 500 415");
			Assert.False(game.shows("chat_bg"));
		}
	}

	[Fact]
	public void ship_yard_lists_the_slots_and_opens_the_shop_to_edit_or_buy()
	{
		using (Game game = new Game(1)) {
			game.run("settle", "click Ship Yard", "settle");
			Assert.Equal("Class 1 Type 1|Class 2 Type 3|Buy new ship|Empty slot|Empty slot", column(89));
			game.run("click edit", "settle");
			Assert.Equal(8, Host.level);
			Assert.Equal(2, Game.pref_int(" TAB"));
			game.run("click Back to entrance", "settle", "click 100 200", "settle");
			Assert.Equal(8, Host.level);
			Assert.Equal(1, Game.pref_int(" TAB"));
			game.run("click Back to entrance", "settle", "click Back to entrance", "settle");
			Assert.Equal(1, Host.level);
		}
	}

	[Fact]
	public void ship_yard_offers_buy_on_the_first_empty_slot_and_edit_on_the_selected_one()
	{
		using (Game game = new Game(1)) {
			game.run("settle");
			PlayerPrefs.SetString(Host.appid + " SLOT_1", "0,0");
			PlayerPrefs.SetString(Host.appid + " SLOT_2", "1,2");
			PlayerPrefs.SetString(Host.appid + " SLOT_4", "3,3");
			set(" SHIPSELECT", 4);
			game.run("click Ship Yard", "settle");
			Assert.Equal("Buy new ship|Class 1 Type 2|Empty slot|Class 3 Type 3|Empty slot", column(89));
			// The buy button has no text, so only its y tells it apart from edit. Rows are 70
			// apart: 61 is the first row and 271 the fourth, the selected slot.
			Assert.Equal(new[] { "61 ", "271 edit" }, Host.screen.Where(c => c.kind == "button" && c.rect.x < 500).Select(c => c.rect.y + " " + c.text));
			game.run("click edit", "settle");
			Assert.Contains("Class 3 Type 3|50,000", column(310));
			Screen.width = 1480;
			Screen.height = 860;
			Host.load_level(5);
			game.run("frames 1", "click 500 130", "settle");
			Assert.Equal(8, Host.level);
			Assert.Equal(1, Game.pref_int(" TAB"));
		}
	}

	[Fact]
	public void shop_shows_the_chosen_ship_on_tab_1_and_the_current_ship_guns_and_extensions_on_tab_2()
	{
		using (Game game = new Game(1)) {
			game.run("settle", "click Ship Yard", "settle", "click 100 200", "settle");
			// Money 50,000 and exp 1200, then the selected ship: cost, exp, hull, shields, jump,
			// reload range, evasion, cargo, gunports and extports. This is the ship_info order
			// with cargo moved ahead.
			Assert.Equal("50,000|1200|Selected Ship|Class 1 Type 1|12,000|0|900|300|5|10-20|30|100|2|1", column(170));
			game.run("click Class 1", "click Class 3", "click Type 1", "click Type 2");
			Assert.Equal("50,000|1200|Selected Ship|Class 3 Type 2|45,000|3500|2500|800|3|13-26|16|280|5|4", column(170));
			game.run("click Back to entrance", "settle", "click edit", "settle");
			Assert.Equal("Current Ship|Class 1 Type 1|12,000|0|900|300|5|10-20|30|100|2|1", column(310));
			game.run("click Current", "click Guns");
			Assert.Equal("50,000|0|1200|Gun 1|0|2000|70|10|40|0", column(170));
			game.run("click Gun 1", "click Gun 3");
			// Gun 3 is the GUN_3 reply 9000,80,15,90,1500 with exp 1500 shown first: name, exp,
			// cost, accuracy, fire rate, damage.
			Assert.Equal("50,000|0|1200|Gun 3|1500|9000|80|15|90|0", column(170));
			game.run("click Guns", "click Ext");
			Assert.Equal("50,000|0|1200|Ext 1|0|3000|0", column(170));
			Screen.width = 1480;
			Screen.height = 860;
			set(" TAB", 1);
			Host.load_level(8);
			game.run("frames 1");
			Assert.Equal(new[] { 118f, 162f, 206f }, Host.screen.Where(c => c.text == "Your Money" || c.text == "Current Experience" || c.text == "Selected Ship").Select(c => c.rect.y));
		}
	}

	[Fact]
	public void shop_extension_list_skips_its_none_entry_and_current_drops_the_preview()
	{
		using (Game game = new Game(1)) {
			game.run("settle", "click Ship Yard", "settle", "click edit", "settle", "click Current", "click Ext", "click Ext 1");
			Assert.False(game.shows("None"));
			game.run("click Ext 3");
			Assert.Equal("50,000|0|1200|Ext 3|2000|10000|0", column(170));
			Assert.Equal(new[] { "sprite ext \"Shop/ext/2/image1\" at (5.9,1.03,0)" }, Host.sprites());
			game.run("click Ext", "click Current");
			Assert.Empty(Host.sprites());
			Assert.Contains("Class 1 Type 1", column(310));
		}
	}

	[Fact]
	public void store_shows_the_market_buys_the_typed_amount_and_follows_server_answers()
	{
		using (Game game = new Game(1)) {
			game.run("settle");
			set(" GOODS1", 10);
			game.run("click Stock Market", "settle");
			Assert.True(game.shows("Back to entrance"));
			game.run("rpc SectorMSG " + prices);
			Assert.Equal("10|40|20|50|30|60", column(205));
			Assert.Equal("11|41|21|51|31|61", column(244));
			Assert.Equal("100|400|200|500|300|1,600", column(147));
			Assert.Equal("10|0|0|0|0|0", column(283));
			Assert.Equal("Your money: 50,000 Your Avalible cargo : 90", column(6));
			game.run("type 360 144 2a5", "click 414 143");
			Assert.Equal("ToServerMSG(7,15,1,4,25,)", game.sent.Last());
			// The answer carries the new money 49000, good 4 and 25. Free cargo drops from 90 (the
			// shop's cargo of 100 less the 10 of GOODS1) to 65.
			game.run("rpc ProtocolMSG 17,7,49000,4,25");
			Assert.Equal("10|25|0|0|0|0", column(283));
			Assert.Equal("Your money: 49,000 Your Avalible cargo : 65", column(6));
			game.run("rpc SectorMSG 4,1,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18");
			Assert.Equal("1|4|2|5|3|6", column(205));
		}
	}

	[Fact]
	public void store_sells_only_goods_in_cargo_and_sell_all_sends_each_cargo()
	{
		using (Game game = new Game(1)) {
			game.run("settle", "rpc SectorMSG " + prices);
			set(" GOODS1", 10);
			set(" GOODS3", 4);
			// Rows are 36 apart in the order 1, 4, 2, so y 108 is good 1 and y 180 is good 2. Good
			// 2 has no cargo, so only good 1's 7 is sent.
			game.run("click Stock Market", "settle", "type 360 108 7", "type 360 180 7", "click 451 179", "click 451 107");
			Assert.Equal(new[] { "ToServerMSG(7,16,1,1,7,)" }, game.sent.Where(s => s.Contains(",16,")));
			game.run("click 367 318");
			Assert.Equal(new[] { "ToServerMSG(7,16,1,1,10,)", "ToServerMSG(7,16,1,3,4,)" }, game.sent.Where(s => s.Contains(",16,")).Skip(1));
			// 7 of good 1's 10 are sold, leaving 3; good 3's 4 sits fifth in the column order.
			game.run("rpc ProtocolMSG 18,7,51000,1,7");
			Assert.Equal("3|0|0|0|4|0", column(283));
			Assert.Equal(51000, Game.pref_int(" MONEY"));
		}
	}
}
