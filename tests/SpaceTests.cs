/*
 * Drives space (level 3) and the sector map (level 4) with scripted steps and checks sprites,
 * drawn controls, sent messages and stored prefs. space() starts every test in sector 1, after
 * launching from the planet, with b1, u2, b2 and the player listed. Clicks are built from
 * positions: pod() and jump() turn a pod number or a map point into screen coordinates. pod_of,
 * panel and goods read back what was placed or shown.
 */
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;
using Xunit;

public class SpaceTests
{
	/// <summary>
	/// Horizontal spacing factor: pod x steps and the hull bar width are multiplied by it, while y
	/// values are not.
	/// </summary>
	const float W = 740 / 730f;
	const string ENGAGE = "click 479 384", GOODS = "click 285 384", JUMP = "click 340 300", FIELD1 = "click 517 293";

	/// <summary>A SectorMSG 1 list (after the colon) filled up to 39 entries with -1.</summary>
	static string pad(string message)
	{
		// A message without a list, such as 2,2,b1, passes through unchanged.
		if (!message.Contains(":")) {
			return message;
		}
		List<string> ids = message.Split(':')[1].Split(',').ToList();
		while (ids.Count < 39) {
			ids.Add("-1");
		}
		return message.Split(':')[0] + ":" + string.Join(",", ids);
	}

	/// <summary>Planet with b1, u2, b2 and the player in sector 1, then space.</summary>
	static Game space()
	{
		Game game = new Game(1);
		game.run("settle", "rpc SectorMSG " + pad("1,1,:b1,u2,b2,u1"), "click Launch", "rpc ProtocolMSG 2,7", "settle");
		return game;
	}

	static string at(float x, float y)
	{
		return "click " + Host.num(x) + " " + Host.num(y);
	}

	static string pod(int n)
	{
		// Pods run ten to a row, 71*W apart across and 60 down, and the click lands on a pod's
		// centre. For pod(15), column 5 and row 1 give x = 10.14 + 355*W + 35 ≈ 405.00 and y = 16
		// + 60 + 30 = 106.
		return at(10.14f + 71 * W * (n % 10) + 35, 16 + 60 * (n / 10) + 30);
	}

	static string center(Control c)
	{
		return at(c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
	}

	/// <summary>The pod of the first sprite named prefix + pod.</summary>
	static int pod_of(string prefix)
	{
		// Sprite lines read "sprite NAME ...", so the second word less the prefix is the pod
		// number: User_12 gives 12. The prefix must not contain a space.
		return int.Parse(Host.sprites().First(l => l.StartsWith("sprite " + prefix)).Split(' ')[1].Substring(prefix.Length));
	}

	static Control shown(string kind, string text)
	{
		return Host.screen.Find(c => c.kind == kind && c.text.StartsWith(text));
	}

	static int pod_buttons()
	{
		return Host.screen.Count(c => c.kind == "repeatbutton" && c.rect.y < 256);
	}

	/// <summary>The info labels at x≈600: name, guild, exp, ship, hull, money.</summary>
	static string[] panel()
	{
		return Host.screen.Where(c => c.kind == "label" && c.rect.x > 599 && c.rect.x < 601).Select(c => c.text).ToArray();
	}

	/// <summary>The six goods amounts of the goods panel.</summary>
	static string[] goods()
	{
		return Host.screen.Where(c => c.kind == "label" && c.rect.width == 60).Select(c => c.text).ToArray();
	}

	/// <summary>From space in a sector, through the full jump bar and the map, to the sector at map point (x, y).</summary>
	static void jump(Game game, float x, float y)
	{
		// Map points are 5 px per unit around 376.5,146.5, with y upward. For example,
		// jump(-15,-10) clicks 301.5,196.5, the point that leads from sector 1 to sector 3 in the
		// map test.
		game.run("wait 4", JUMP, "settle", at(376.5f + 5 * x, 146.5f - 5 * y), "settle");
	}

	static void to_gate(Game game)
	{
		// Three hops end in sector 6, the first one going to sector 3. The last hop clicks
		// 476.5,146.5, next to the gate mark drawn at 464,134.
		jump(game, -15, -10);
		jump(game, 5, -12);
		jump(game, 20, 0);
	}

	[Fact]
	public void sector_users_get_ships_on_free_pods_without_the_player_and_leave_on_minus_one()
	{
		using (Game game = space()) {
			int drone = pod_of("User_"), rock = pod_of("Asteroid_");
			// A user's sprite is placed from its pod: x = (-7.07 + 1.565*(pod%10))*1.07 and y =
			// (3.95 - 1.4*(pod/10))*0.98. Its path starts with 2_1_, the Class 2 Type 1 the panel
			// names.
			Assert.Contains(Host.sprites(), l => l.StartsWith("sprite User_" + drone + " \"inSpace/2_1_") && l.EndsWith(" at (" + Host.num((-7.07f + 1.565f * (drone % 10)) * 1.07f) + "," + Host.num((3.95f - 1.4f * (drone / 10)) * 0.98f) + ",0)"));
			Assert.Contains(Host.sprites(), l => l.StartsWith("sprite Asteroid_" + rock + " \"Asterid/1/image1\""));
			Control raider = shown("texture", "inSpace/3_2_");
			Assert.Contains(Host.screen, c => c.kind == "repeatbutton" && c.rect.Contains(new UnityEngine.Vector2(raider.rect.x + 30, raider.rect.y + 25)));
			Assert.Equal(4, pod_buttons());
			game.run("rpc SectorMSG " + pad("1,1,:-1,-1,b2,u1"));
			Assert.DoesNotContain(Host.sprites(), l => l.StartsWith("sprite User_"));
			Assert.Null(shown("texture", "inSpace/3_2_"));
			Assert.Equal(2, pod_buttons());
		}
	}

	[Fact]
	public void engaged_bot_is_fired_at_shows_its_hull_and_its_death_gives_exp()
	{
		using (Game game = space()) {
			game.run(pod(pod_of("User_")), "settle");
			Assert.Equal(new[] { "Drone", "Void Pirates", "???", "Class 2 Type 1", "???", "???" }, panel());
			game.run(ENGAGE, "frames 45");
			Assert.Equal("ToServerMSG(7,9,b1)", game.sent.Last());
			Assert.True(game.shows("Disengage"));
			Assert.Equal(80, Host.screen.Count(c => c.kind == "line"));
			game.run("frames 45");
			Assert.StartsWith("ToServerMSG(7,12,b1,", game.sent.Last());
			// Substring(20) skips "ToServerMSG(7,12,b1,", and the number after it must lie in 120
			// to 130.
			Assert.InRange(int.Parse(game.sent.Last().Substring(20).TrimEnd(')')), 120, 130);
			game.run("rpc ProtocolMSG 14,7,500,1500");
			Control bar = Host.screen.Find(c => c.kind == "texture" && c.rect.y == 277 && c.rect.height == 4);
			Assert.Equal(419.67, bar.rect.x, 2);
			Assert.Equal(41 * W, bar.rect.width, 2);
			game.run("rpc ProtocolMSG 15,7,b1,1500");
			Assert.True(game.shows("Engage"));
			Assert.Equal(1500, Game.pref_int(" EXP"));
			Assert.Equal(new[] { "pilot", "Star Traders", "1500", "Class 1 Type 1", "900/900", "50000" }, panel());
		}
	}

	[Fact]
	public void engaging_another_or_disengaging_leaves_the_engaged_one()
	{
		using (Game game = space()) {
			Control raider = shown("texture", "inSpace/3_2_");
			int before = game.sent.Count;
			game.run(pod(pod_of("User_")), "settle", ENGAGE, center(raider), "settle");
			Assert.Equal(new[] { "raider", "Void Pirates", "???", "Class 3 Type 2", "???", "???" }, panel());
			game.run(ENGAGE, ENGAGE);
			// Clicking the raider while b1 is engaged sends the disengage for b1 before engaging
			// u2. The second ENGAGE click then disengages u2.
			Assert.Equal(new[] { "ToServerMSG(7,9,b1)", "ToServerMSG(7,10,b1)", "ToServerMSG(7,9,u2)", "ToServerMSG(7,10,u2)" }, game.sent.Skip(before));
			Assert.True(game.shows("Engage"));
		}
	}

	/// <summary>
	/// Accepted messages in space carry sector 1 and client 7. These use sector 2 or client 8
	/// instead, so pods, explosions, goods and exp stay at their starting values.
	/// </summary>
	[Theory]
	[InlineData("SectorMSG 1,2,:-1,-1,b2,u1")]
	[InlineData("SectorMSG 2,2,b1")]
	[InlineData("ProtocolMSG 16,8,1,5")]
	[InlineData("ProtocolMSG 15,8,b1,1500")]
	public void messages_for_another_sector_or_client_change_nothing(string message)
	{
		using (Game game = space()) {
			game.run("rpc " + pad(message));
			Assert.Equal(4, pod_buttons());
			Assert.DoesNotContain(Host.sprites(), l => l.Contains("explosion1"));
			Assert.Equal(0, Game.pref_int(" GOODS1"));
			Assert.Equal(1200, Game.pref_int(" EXP"));
		}
	}

	[Fact]
	public void goods_panel_shows_the_goods_and_sends_the_typed_amount()
	{
		using (Game game = space()) {
			// Return before any field is chosen must not log an exception.
			game.run("rpc SectorMSG 3,1,10,0,7,0,0,3", GOODS, "frames 1", "key Return");
			Assert.DoesNotContain("Exception", game.log.ToString());
			Assert.True(game.shows("Cancel"));
			Assert.Equal(new[] { "10", "0", "7", "0", "0", "3" }, goods());
			int before = game.sent.Count;
			// The button at 555,293 and Return each send good 1 with the 5 typed on the keyboard.
			game.run(FIELD1, "keyboard 5", "frames 1", "click 555 293", FIELD1, "key Return");
			Assert.Equal(new[] { "ToServerMSG(7,13,1,1,5)", "ToServerMSG(7,13,1,1,5)" }, game.sent.Skip(before));
			game.run("rpc ProtocolMSG 16,7,1,5", "click 350 384", "frames 1");
			Assert.Equal(5, Game.pref_int(" GOODS1"));
			Assert.Equal(new[] { "5", "0", "0", "0", "0", "0" }, goods());
			Assert.NotNull(game.find("texture", "drop"));
		}
	}

	/// <summary>
	/// Return must send nothing in either case. 11 is more than the 10 of good 1 in space. After 96
	/// of good 2 are taken, only 4 of the ship's cargo of 100 stays free, fewer than 5.
	/// </summary>
	[Theory]
	[InlineData("11", "frames 1")]
	[InlineData("5", "rpc ProtocolMSG 16,7,2,96")]
	public void return_sends_nothing_beyond_the_space_or_free_cargo(string amount, string cargo)
	{
		using (Game game = space()) {
			game.run("rpc SectorMSG 3,1,10,0,7,0,0,3", GOODS, cargo, FIELD1, "keyboard " + amount, "frames 1");
			int before = game.sent.Count, log = game.log.ToString().Length;
			game.run("key Return");
			Assert.Equal(before, game.sent.Count);
			Assert.DoesNotContain("Exception", game.log.ToString().Substring(log));
		}
	}

	[Fact]
	public void planet_pod_asks_to_land_and_the_server_answer_lands()
	{
		using (Game game = space()) {
			game.run(pod(0), "settle");
			Assert.Equal("ToServerMSG(7,3,1)", game.sent.Last());
			Assert.Equal(3, Host.level);
			game.run("rpc ProtocolMSG 3,7", "settle");
			Assert.Equal(1, Host.level);
		}
	}

	[Fact]
	public void gate_pod_jumps_to_the_gates_sector_in_the_next_zone()
	{
		using (Game game = space()) {
			to_gate(game);
			Assert.Equal(6, Game.pref_int(" SECTOR"));
			Assert.Equal(new[] { "sprite New Game Object \"Planet Space/4/image1\" at (1.14,2.63,0)" }, Host.sprites().Where(l => l.Contains("Planet Space")));
			int before = game.sent.Count, log = game.log.ToString().Length;
			// Pod 15 is the gate. It sends two messages, moves SECTOR from 6 to 7 and reloads
			// level 3, after which the zone is 1.
			game.run(pod(15));
			Assert.Equal(new[] { "ToServerMSG(7,6,6)", "ToServerMSG(7,5,7)" }, game.sent.Skip(before));
			Assert.Equal(7, Game.pref_int(" SECTOR"));
			Assert.Contains("load level 3", game.log.ToString().Substring(log));
			game.run("settle");
			Assert.Equal(1, Game.pref_int(" ZONE"));
		}
	}

	[Fact]
	public void full_jump_bar_opens_the_map_and_a_dead_bot_explodes_on_its_pod()
	{
		using (Game game = space()) {
			// Before the 4 seconds of waiting the jump button leaves the game in space; after them
			// it opens the map, level 4.
			game.run(JUMP);
			Assert.Equal(3, Host.level);
			game.run("wait 4", "rpc SectorMSG 2,1,b1");
			string drone = Host.sprites().First(l => l.StartsWith("sprite User_"));
			Assert.Contains("sprite New Game Object \"explosion1\"" + drone.Substring(drone.IndexOf(" at ")), Host.sprites());
			game.run(JUMP);
			Assert.Equal(4, Host.level);
		}
	}

	[Fact]
	public void map_draws_the_zone_and_jumps_only_along_links_of_the_current_sector()
	{
		using (Game game = space()) {
			game.run("wait 4", JUMP, "settle");
			Assert.NotNull(game.find("texture", "zone0"));
			string[] marks = Host.screen.Where(c => c.kind == "texture" && c.rect.width < 30).Select(c => c.text + " " + c.rect.x + "," + c.rect.y).OrderBy(m => m).ToArray();
			// The current sector's mark at 214,134 sits 11 and 12 px from the line end 225,146
			// that leaves it.
			Assert.Equal(new[] { "gate_img 464,134", "long_img 295,190", "long_img 295,90", "long_img 395,200", "planet_current_img 214,134", "planet_img 364,94", "short_img 295,190", "short_img 295,90" }, marks);
			Assert.Equal(18, Host.screen.Count(c => c.kind == "line"));
			Assert.NotNull(game.find("line", "(225,146)-(300,96)"));
			Assert.NotNull(game.find("line", "(475,146)-(400,206)"));
			// The two buttons whose tooltip is 0 sit at 289,84 and 289,184, and the click below at
			// 301.5,196.5 falls on the second.
			Assert.Equal(new[] { "289,84", "289,184" }, Host.screen.Where(c => c.kind == "button" && c.tooltip == "0").Select(c => c.rect.x + "," + c.rect.y));
			int before = game.sent.Count;
			game.run("click 301.5 196.5");
			Assert.Equal(new[] { "ToServerMSG(7,6,1)", "ToServerMSG(7,5,3)" }, game.sent.Skip(before));
			Assert.Equal(3, Host.level);
			Assert.Equal(3, Game.pref_int(" SECTOR"));
		}
	}

	[Fact]
	public void map_scans_by_button_or_return_marks_the_scanned_sector_and_keeps_the_name()
	{
		using (Game game = space()) {
			game.run("wait 4", JUMP, "settle", "type 600 70 Kessel", "click Scan", "key Return");
			// The Scan button and Return each send the typed name, and SCAN keeps it for the next
			// map.
			Assert.Equal(new[] { "ToServerMSG(7,11,Kessel)", "ToServerMSG(7,11,Kessel)" }, game.sent.Skip(game.sent.Count - 2));
			Assert.Equal("Kessel", Game.pref_string(" SCAN"));
			// Answer 6,7,4 draws the large scan mark over the planet mark at 364,94. Answer 6,7,5
			// draws the small one over the long link at 395,200.
			game.run("rpc ProtocolMSG 6,7,4");
			Assert.Contains(Host.screen, c => c.text == "scan_large_img" && c.rect.x == 364 && c.rect.y == 94);
			game.run("rpc ProtocolMSG 6,7,5");
			Assert.Contains(Host.screen, c => c.text == "scan_small_img" && c.rect.x == 395 && c.rect.y == 200);
			game.run("click Back To Space", "settle");
			Assert.Equal(3, Host.level);
			game.run(JUMP, "settle");
			Assert.NotNull(game.find("textfield", "Kessel"));
		}
	}
}
