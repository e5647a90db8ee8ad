/*
 * Tests feed typed lines such as "60 W" or "1 click=PLAY" to Program.Line, which returns the shown
 * state as space-separated key=value text, and small helpers pull single values out of that text.
 * Run plays lines in order and keeps only the last text returned. Room adds the menu clicks and a
 * wait so a test begins in the practice room. Later Runs in the same test carry on from the state
 * left by the earlier ones, so each assertion depends on the lines played before it.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the real scene and plays typed lines through the start's own line handling.
public class JobTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test starts from a freshly built scene.
	/// </summary>
	public JobTests() => Scene.Build();

	/// <summary>
	/// Returns null when given no lines; otherwise the text of the last line only.
	/// </summary>
	static string Run(params string[] lines)
	{
		string shown = null;
		foreach (string line in lines)
			shown = Program.Line(line);
		return shown;
	}
	/// <summary>
	/// Room() with no extra lines returns the text shown after the "140" line.
	/// </summary>
	static string Room(params string[] lines) => Run(new[] { "1 click=PLAY", "1 click=START", "140" }.Concat(lines).ToArray());
	/// <summary>
	/// The lookbehind stops a key matching the tail of a longer key, so "delay" is not found inside
	/// "e_delay=". An absent key gives "", and tests use "" to mean not shown.
	/// </summary>
	static string Get(string shown, string key) => Regex.Match(shown, "(?<![\\w])" + key + "=(\\S*)").Groups[1].Value;
	/// <summary>
	/// Invariant culture keeps "0.3" parsing the same on any machine locale.
	/// </summary>
	static float Num(string shown, string key) => float.Parse(Get(shown, key), CultureInfo.InvariantCulture);
	/// <summary>
	/// "(3,-0.875,6)" has its parentheses trimmed and is split on commas, giving {3, -0.875, 6}.
	/// </summary>
	static float[] Pos(string shown) => Get(shown, "pos").Trim('(', ')').Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
	/// <summary>
	/// One entry per "bot=" in shown order; empty when no bot is shown.
	/// </summary>
	static string[] Bots(string shown) => Regex.Matches(shown, "bot=(\\S*)").Select(m => m.Groups[1].Value).ToArray();
	/// <summary>
	/// Melee(2) gives "1 V", "35", "1 V", "35".
	/// </summary>
	static string[] Melee(int times) => Enumerable.Repeat(new[] { "1 V", "35" }, times).SelectMany(l => l).ToArray();
	/// <summary>
	/// mx=27 is the turn the Look test reads as yaw 90; the melee tests then see Bots(...)[1] lose
	/// health.
	/// </summary>
	static string[] NearBot => new[] { "1 mx=27", "75 W" };

	[Fact]
	public void Walk_MovesAtMoveSpeed_AndLessInTheAir()
	{
		// Z ends at 6 after 60 lines of W; the second Run continues from there, so z grows only to
		// 6.35 while in the air.
		Assert.Equal(new[] { 3f, -0.875f, 6f }, Pos(Room("60 W", "30 D")));
		Assert.Equal(6.35f, Pos(Run("1 Space", "10 W"))[2], 2);
	}

	[Fact]
	public void Jump_GoesUpAndGravityBringsItBack()
	{
		Assert.True(Pos(Room("1 Space", "20"))[1] > 0.5f);
		// -0.875 is the standing height the Walk test also shows.
		Assert.Equal(-0.875f, Pos(Run("40"))[1], 3);
	}

	[Fact]
	public void Crouch_LowersHeightCameraAndSpeed_UntilReleased()
	{
		string shown = Room("30 LeftControl");
		Assert.Equal("1", Get(shown, "height"));
		// Eye sits 0.3 above the position while crouched and 0.6 once released.
		Assert.Equal(0.3f, Num(shown, "eye") - Pos(shown)[1], 3);
		// 60 lines of W while crouched reach z 3, half the 6 the Walk test reaches.
		Assert.Equal(3, Pos(Run("60 W LeftControl"))[2], 2);
		shown = Run("1");
		Assert.Equal("2", Get(shown, "height"));
		Assert.Equal(0.6f, Num(shown, "eye") - Pos(shown)[1], 3);
	}

	[Fact]
	public void Dash_DoublesSpeed_ThenCountsDownItsDelay()
	{
		string shown = Room("1 LeftShift", "60 W");
		// Twice the Walk test's 6 over the same 60 lines.
		Assert.Equal(12, Pos(shown)[2], 2);
		Assert.Equal("yellow", Get(shown, "shift"));
		Assert.Equal("", Get(shown, "shift_delay"));
		// The delay counts down as lines pass: 8, then 7 after 60 more, then cleared with the icon
		// back to white.
		Assert.Equal("8", Get(Run("200"), "shift_delay"));
		Assert.Equal("7", Get(Run("60"), "shift_delay"));
		shown = Run("480");
		Assert.Equal("white", Get(shown, "shift"));
		Assert.Equal("", Get(shown, "shift_delay"));
	}

	[Fact]
	public void Look_TurnsTheBodyAndTiltsTheCameraWithinLimits()
	{
		string shown = Room("1 mx=27 my=-100");
		// my=-100 clamps pitch at 85 and my=60 clamps it at -85.
		Assert.Equal("90", Get(shown, "yaw"));
		Assert.Equal("85", Get(shown, "pitch"));
		Assert.Equal("-85", Get(Run("1 my=60"), "pitch"));
	}

	[Fact]
	public void Pause_OpensTheWindow_FreesTheCursor_AndStopsEverything()
	{
		Assert.Equal("on", Get(Room("1 Escape"), "esc"));
		// Walking, looking and firing while paused leave position, yaw and ammo unchanged.
		string shown = Run("1", "60 W mx=10 Mouse0");
		Assert.Equal("None+shown", Get(shown, "cursor"));
		Assert.Equal(new[] { 0f, -0.875f, 0f }, Pos(shown));
		Assert.Equal("0", Get(shown, "yaw"));
		Assert.Equal("20", Get(shown, "AMMO"));
		Assert.Equal("off", Get(Run("1 Escape"), "esc"));
		Assert.Equal("Locked", Get(Run("1"), "cursor"));
	}

	[Fact]
	public void Help_ShowsF1WhileHeld_NeverWhilePaused()
	{
		Assert.Equal("on", Get(Room("1 F1"), "F1"));
		Assert.Equal("off", Get(Run("1"), "F1"));
		Assert.Equal("off", Get(Run("1 Escape", "1 F1"), "F1"));
	}

	[Fact]
	public void AimLine_EndsWhereTheCameraRayHits_ElseAtItsEnd()
	{
		Assert.Equal("(0,-0.275,14.5)", Get(Room(), "aim"));
		Assert.Equal("(9.5,-0.275,0)", Get(Run("1 mx=27", "1"), "aim"));
		Assert.Equal("(8.716,99.344,0)", Get(Run("1 my=60", "1"), "aim"));
	}

	[Fact]
	public void Shoot_HitsABot_PushesIt_AndFillsUlt()
	{
		string shown = Room("1 mx=27", "1 Mouse0", "30");
		Assert.Equal("19", Get(shown, "AMMO"));
		Assert.StartsWith("25(", Get(shown, "bullet"));
		shown = Run("60");
		Assert.Equal("", Get(shown, "bullet"));
		// 175 is 25 below the 200 the bots show at start, the same 25 that begins the bullet
		// entry.
		Assert.Matches("^175\\(1[0-9.]+,.*\\+hit$", Bots(shown)[1]);
		Assert.Equal("12", Get(shown, "ULT"));
		Assert.Equal("0.125", Get(shown, "ULTbar"));
	}

	[Fact]
	public void Bullet_IsGoneOnAWall_OrAfterFiveSeconds()
	{
		Assert.Equal("", Get(Room("1 Mouse0", "120"), "bullet"));
		Assert.NotEqual("", Get(Run("1 my=60", "1 Mouse0", "60"), "bullet"));
		Assert.Equal("", Get(Run("300"), "bullet"));
	}

	[Fact]
	public void Reload_RefillsAfterTheHandMoves_AndBlocksShooting()
	{
		Assert.Equal("19", Get(Room("1 Mouse0", "40", "1 R", "1", "1 Mouse0", "20"), "AMMO"));
		Assert.Equal("20", Get(Run("60"), "AMMO"));
		Assert.Equal("19", Get(Run("1 R", "1", "1 Mouse0", "40"), "AMMO"));
	}

	[Fact]
	public void Reload_StartsByItselfAtNoAmmo()
	{
		// Twenty shots use all 20 rounds; the count then refills without R.
		string shown = Room(Enumerable.Repeat(new[] { "1 Mouse0", "34" }, 20).SelectMany(l => l).ToArray());
		Assert.Equal("0", Get(shown, "AMMO"));
		Assert.Equal("20", Get(Run("70"), "AMMO"));
	}

	[Fact]
	public void Upgrade_TurnsBulletsToTheNearestBot_AndCountsDown()
	{
		Assert.StartsWith("25(", Get(Room("1 mx=54", "1 Mouse0", "35", "1 Mouse1", "20"), "bullet"));
		Assert.StartsWith("50(", Get(Run("15"), "bullet"));
		string shown = Run("35");
		Assert.Equal("yellow", Get(shown, "rightclick"));
		Assert.Equal("10", Get(shown, "rightclick_delay"));
		Assert.Contains(Bots(Run("30")), b => b.StartsWith("150("));
		shown = Run("600");
		Assert.Equal("", Get(shown, "rightclick_delay"));
		Assert.Equal("gray", Get(shown, "rightclick"));
	}

	[Fact]
	public void Upgrade_WithNoBulletInFlight_DoesNothing()
	{
		string shown = Room("1 Mouse1", "70");
		Assert.Equal("gray", Get(shown, "rightclick"));
		Assert.Equal("", Get(shown, "rightclick_delay"));
	}

	[Fact]
	public void Melee_EitherKey_CostsABotInReach40()
	{
		// 200 drops to 160 with V, then to 120 with F: 40 per hit with either key.
		Assert.StartsWith("160(", Bots(Room(NearBot.Concat(Melee(1)).ToArray()))[1]);
		Assert.StartsWith("120(", Bots(Run("1 F", "35"))[1]);
	}

	[Fact]
	public void Bot_DiesAt0_WithSoundsAndKillImage_AndIsDestroyed()
	{
		// Four hits leave 40 health, so the fifth brings it to 0.
		string shown = Room(NearBot.Concat(Melee(4)).Concat(new[] { "1 V", "12" }).ToArray());
		Assert.Matches("^0\\(.*\\+dead$", Bots(shown)[1]);
		Assert.Equal("on", Get(shown, "kill"));
		Assert.StartsWith("1/", Get(shown, "killimage"));
		Assert.Equal(3, Scene.pr.enemy.Count);
		shown = Run("40");
		// The dead bot is still shown until these 40 lines have passed.
		Assert.Equal(3, Bots(shown).Length);
		Assert.StartsWith("0/", Get(shown, "killimage"));
	}

	[Fact]
	public void Bots_WithNoEnemyLeft_FourStandAgainAfterOneSecond()
	{
		Room();
		foreach (bot b in Object.FindObjectsOfType<bot>())
			b.SendMessage("hit", new Vector4(0, 0, 0, 200));
		Assert.Empty(Bots(Run("50")));
		Assert.Equal(new[] { "200(0,-0.875,25)", "200(10,-0.875,0)", "200(0,-0.875,-25)", "200(-10,-0.875,0)" }, Bots(Run("12")));
	}

	[Fact]
	public void Hud_ShowsHpOnNineBars_UltAndAmmo()
	{
		string shown = Room();
		Assert.Equal(("225", "9", "0", "0", "20"), (Get(shown, "HP"), Get(shown, "HPbars"), Get(shown, "ULT"), Get(shown, "ULTbar"), Get(shown, "AMMO")));
		// Two more hits after ULT reaches 100 leave it at 100.
		Assert.Equal("100", Get(Run(NearBot.Concat(Melee(5)).ToArray()), "ULT"));
		Assert.Equal("100", Get(Run(Melee(2)), "ULT"));
	}

	[Fact]
	public void Portal_CarriesThePlayerThroughTheWall_UntilItCloses()
	{
		Assert.Equal("green", Get(Room("1 E", "1"), "portal"));
		string shown = Run("1 Mouse0");
		Assert.Equal("11/wall_portal", Get(shown, "wall"));
		Assert.Equal("8", Get(shown, "e_delay"));
		// The walker passes z 16, beyond the wall that stops the walker at z 14 in the next test.
		Assert.True(Pos(Run("150 W"))[2] > 16);
		shown = Run("480");
		Assert.Equal("6/wall_basic", Get(shown, "wall"));
		Assert.Equal(("white", "", "off"), (Get(shown, "e"), Get(shown, "e_delay"), Get(shown, "portal")));
		Assert.Equal("green", Get(Run("1 E", "1"), "portal"));
	}

	[Fact]
	public void Portal_IsRedOffTheFace_AbsentOnTheFloor_AndTheWallStopsTheWalker()
	{
		Assert.Equal("off", Get(Room("1 my=-30", "1 E", "1"), "portal"));
		Assert.Equal("red", Get(Run("1 my=25.5 mx=5.2", "1"), "portal"));
		Assert.Equal(14, Pos(Run("1 mx=-5.2", "200 W"))[2], 3);
	}

	[Fact]
	public void Portal_MakesABulletStrong_ThatReachesTheBotBehindTheWall()
	{
		string shown = Room("1 E", "1", "1 Mouse0", "10", "1 Mouse0", "90");
		Assert.StartsWith("50(", Get(shown, "bullet"));
		Assert.StartsWith("150(", Bots(Run("40"))[0]);
	}

	[Fact]
	public void Ult_PullsAndHurtsTheBotsBeforeTheWall_ForItsDuration()
	{
		Assert.Equal("off", Get(Room("1 Q", "1"), "ult"));
		string shown = Run(NearBot.Concat(Melee(5)).Concat(new[] { "1 mx=-54", "1 Q", "1" }).ToArray());
		Assert.Equal(("0", "green"), (Get(shown, "ULT"), Get(shown, "ult")));
		Assert.Equal("on", Get(Run("1 Mouse0"), "ulting"));
		shown = Run("120");
		Assert.Contains(Bots(shown), b => Regex.IsMatch(b, "^1[0-9.]+\\(-1[1-4]"));
		Assert.Equal("off", Get(Run("360"), "ulting"));
	}

	[Fact]
	public void Menu_PlayThenBackThenStartIntoThePracticeRoom()
	{
		Assert.Equal("yellow", Get(Run("1 hover=PLAY"), "PLAY"));
		Assert.Equal("white", Get(Run("1 hover="), "PLAY"));
		string shown = Run("1 click=PLAY", "70");
		Assert.Equal(("play", "1"), (Get(shown, "open"), Get(shown, "bgm1")));
		shown = Run("1 Escape");
		Assert.Equal(("main", "1", ""), (Get(shown, "open"), Get(shown, "bgm0"), Get(shown, "bgm1")));
		// START is clicked twice, yet only one object named "landing" exists.
		shown = Run("1 click=PLAY", "70", "1 click=START", "1 click=START", "70");
		Assert.Equal(("practice", "1"), (Get(shown, "open"), Get(shown, "bgm2")));
		Assert.True(Num(shown, "black") > 0.8f);
		Assert.Equal(1, Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "landing"));
		Assert.Equal("0", Get(Run("40"), "black"));
	}

	[Fact]
	public void Start_ReportsUnknownWords_AndRunsNothingForComments()
	{
		// A comment line runs nothing and returns null; unknown words are listed before the shown
		// state.
		Assert.Null(Program.Line("# note"));
		Assert.StartsWith("unknown: Jump\nunknown: click=nowhere\nopen=main", Program.Line("1 Jump click=nowhere"));
	}
}
