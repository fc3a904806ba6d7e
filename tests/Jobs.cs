/*
 * Drives the whole program through text commands passed to Program.Command (clicks, drags, keys
 * and waits), then checks the scene, the static Var flags and PlayerPrefs. The constructor wipes
 * that shared static state and builds a fresh scene, and console output is captured so tests can
 * look for printed sounds, links and the no-receiver warning. Because the state is static,
 * parallel test runs are turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the scene that the example builds, with the example's commands.
public class Jobs {
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Host is reset before Build so the new scene does not mix with the last test's objects;
	/// output is redirected only after Build, so nothing Build prints lands in it.
	/// </summary>
	public Jobs() {
		Host.Reset();
		Var.simulate = Var.step = Var.nextStep = Var.collision = Var.orderError = Var.moduleError = false;
		Var.speed = 0;
		PlayerPrefs.DeleteAll();
		Program.Build();
		Console.SetOut(output);
	}

	static void Do(params string[] commands) {
		foreach (var c in commands) Program.Command(c);
	}

	// Opens a level from its node and puts a module on each of the cells.
	static void Open(string node, params string[] cells) {
		// Each cell gets a drag and then done, which closes that module's panel before the next
		// drop.
		Do("click INTRO", "click " + node, "wait 0.1");
		foreach (var c in cells) Do("drag Rotator " + c, "click done");
	}

	/// <summary>
	/// Searches Host.objects directly, unlike GameObject.Find, so hidden objects are found too;
	/// First throws if the name is absent.
	/// </summary>
	static GameObject Find(string name) => Host.objects.First(o => o.name == name);
	static bool Active(string name) => Find(name).activeSelf;
	static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
	static float CameraX => Find("Main Camera").transform.position.x;
	static Vector3 Unit => Find("Unit").transform.position;
	static Rotator[] Modules => GameObject.FindGameObjectsWithTag("Obj").Select(o => o.GetComponent<Rotator>()).ToArray();
	static Rotator At(int x, int y) => Modules.Single(m => m.transform.position == new Vector3(x, y, 0));
	static float Angle(int x, int y) => At(x, y).transform.rotation.eulerAngles.z;
	static ClickOptions Clicks => Find("Main Camera").GetComponent<ClickOptions>();

	[Fact]
	public void IntroClickOpensTheMainMenu() {
		// Camera x tells the screens apart in these tests: -22 intro, -8 main menu, 4 a level, 18
		// the hint screen and 32 after but3.
		Assert.Equal(-22, CameraX);
		Do("click INTRO");
		Assert.Equal(-8, CameraX);
		Assert.DoesNotContain(Host.objects, o => o.name == "INTRO");
	}

	[Fact]
	public void EscapeGoesBackByScreen() {
		Open("node3", "4x5");
		Do("click simulate", "click play", "key escape");
		Assert.Equal(-8, CameraX);
		Assert.False(Var.simulate || Var.step);
		// Escape steps back one screen at a time: hint (18) to level (4), level to main menu (-8),
		// and from the main menu it quits.
		Do("click node3", "click hint", "key escape");
		Assert.Equal(4, CameraX);
		Do("key escape", "key escape");
		Assert.True(Host.quit);
	}

	[Fact]
	public void VolumeButtons() {
		Do("click INTRO", "click optionsMenu", "click s_volume_down", "click m_volume_up");
		Assert.Equal(0.9f, Find("Audio").GetComponent<AudioSource>().volume);
		Assert.Equal(1, Find("Music").GetComponent<AudioSource>().volume);
		Assert.Contains("sound arrowClick", output.ToString());
	}

	[Fact]
	public void MainMenuSettings() {
		// Taken before the menu opens so its flag can be followed: while SoundMenu is up the
		// node's collider is off, so the node1 click opens no level.
		var node = Find("node1").GetComponent<Collider2D>();
		Do("click INTRO", "click optionsMenu", "click node1");
		Assert.True(Active("SoundMenu"));
		Assert.False(node.enabled);
		Assert.Equal(-8, CameraX);
		Do("click close");
		Assert.False(Active("SoundMenu"));
		Assert.True(node.enabled);
		Do("click optionsMenu", "click closeMenu");
		Assert.False(Active("SoundMenu") || !node.enabled);
		Do("click optionsMenu", "click nodeEditor");
		Assert.True(node.enabled);
		Do("click moreGames");
		Assert.False(Active("SoundMenu"));
		Assert.Contains("open market://", output.ToString());
		Do("click optionsMenu", "click closeApplication");
		Assert.True(Host.quit);
	}

	[Fact]
	public void NodePages() {
		Do("click INTRO", "click but1");
		Assert.Equal((-14.5f, 6.5f), (Find("Nodes1").transform.position.y, Find("Nodes2").transform.position.y));
		// The but1 click made with the options menu open leaves the layout that but2 set, so the
		// two y values come out swapped from the first check.
		Do("click but2", "click optionsMenu", "click but1");
		Assert.Equal((6.5f, -14.5f), (Find("Nodes1").transform.position.y, Find("Nodes2").transform.position.y));
		Do("click close", "click but3");
		Assert.Equal(32, CameraX);
	}

	[Fact]
	public void OpenLevelFromItsNode() {
		Open("node1");
		Assert.Equal("Level1", GameObject.FindWithTag("Level").name);
		Assert.Equal(4, CameraX);
		Assert.True(Clicks.enabled && Clicks.GetComponent<Drag>().enabled && Clicks.GetComponent<Drop>().enabled);
		Do("wait 2");
		Assert.True(Active("MainObjective"));
		Do("key escape", "click but1", "click node50", "wait 0.1");
		Assert.Equal("Level50", GameObject.FindWithTag("Level").name);
		// With LevelDone3 set, clicking node3 plays arrowClick instead of nodeSelect; clearing
		// output first keeps only that click's lines.
		PlayerPrefs.SetInt("LevelDone3", 1);
		Do("key escape", "click but2");
		output.GetStringBuilder().Clear();
		Do("click node3");
		Assert.Equal(4, CameraX);
		Assert.Contains("sound arrowClick", output.ToString());
		Assert.DoesNotContain("sound nodeSelect", output.ToString());
		Assert.DoesNotContain("no receiver", output.ToString());
	}

	[Fact]
	public void TutorialBlocksLevelButtonsUntilClosed() {
		Open("node1", "4x5");
		// While MainObjective is shown, simulate and hint do nothing and the camera stays at 4;
		// clicking it closes it, and simulate then works.
		Do("wait 2", "click simulate", "click hint");
		Assert.False(Var.simulate);
		Assert.Equal(4, CameraX);
		Do("click MainObjective", "click simulate");
		Assert.False(Active("MainObjective"));
		Assert.True(Var.simulate);
	}

	[Fact]
	public void DropNumbersModulesAndFillsAGap() {
		Open("node3");
		Do("drag Rotator 4x5");
		Assert.Equal(1, At(4, 5).orderCounter);
		Assert.Equal("1", At(4, 5).Order.GetComponent<TextMesh>().text);
		Assert.True(At(4, 5).Select.gameObject.activeSelf && Active("OrderCount") && !Active("objectIcons"));
		// Drops on the occupied 4x5, on 4x6 and on the simulate button add nothing, leaving two
		// modules numbered 1 and 2.
		Do("click done", "drag Rotator 2x5", "click done", "drag Rotator 4x5", "drag Rotator 4x6", "drag Rotator simulate");
		Assert.Equal(2, At(2, 5).orderCounter);
		Assert.Equal(2, Modules.Length);
		// Recycling the module with order 1 frees that number, so the next drop at 6x5 takes 1
		// again rather than 3.
		Do("click 4x5", "click recycle", "drag Rotator 6x5");
		Assert.Equal(1, At(6, 5).orderCounter);
	}

	[Fact]
	public void DropCountSkipsADuplicate() {
		Open("node3", "4x5", "2x5");
		// With orders 1 (4x5) and 2 (2x5) taken, sending DropCount to 2x5 again yields 3.
		At(2, 5).SendMessage("DropCount");
		Assert.Equal(3, At(2, 5).orderCounter);
	}

	[Fact]
	public void ModulePanel() {
		Open("node3");
		// ord_arrow_up moves order 1 to 2; two downs from 2 end at 1, so the order does not go
		// below 1.
		Do("drag Rotator 4x5", "click ord_arrow_up");
		Assert.Equal(2, At(4, 5).orderCounter);
		Do("click ord_arrow_down", "click ord_arrow_down");
		Assert.Equal(1, At(4, 5).GetComponent<OrderVar>().orderCounter);
		Do("click rot_Left");
		Assert.Equal(90, Angle(4, 5));
		Do("click rot_Right", "click RP");
		Assert.True(Angle(4, 5) == 0 && At(4, 5).green);
		Do("click RP", "click switcher");
		Assert.True(At(4, 5).red && At(4, 5).switchOff && At(4, 5).Standby.gameObject.activeSelf);
		Do("click switch_arrow_up");
		Assert.False(At(4, 5).switchOff);
		Do("click switch_arrow_down");
		Assert.True(At(4, 5).switchOff);
		Do("click help");
		Assert.True(Active("HelpPanel"));
		Do("click HelpPanel", "click done");
		Assert.False(Active("HelpPanel") || Active("OrderCount") || At(4, 5).Select.gameObject.activeSelf);
		Assert.True(Active("objectIcons"));
		Do("click 4x5");
		Assert.True(At(4, 5).Select.gameObject.activeSelf);
	}

	[Fact]
	public void RunCollectsTheUnit() {
		Open("node1", "4x5");
		// After 1.3 s the module has turned to 270 and the unit has moved from its start (4,6) to
		// (5,5), where it is collected; the indicator shows 1.
		Do("click simulate", "click play", "wait 1.3");
		Assert.Equal(270, Angle(4, 5));
		Assert.Equal(new Vector3(5, 5, 0), Unit);
		Assert.True(Find("Unit").GetComponent<Unit>().collected && Active("CompleteAlert"));
		Assert.Equal("1", Text("Indicator"));
	}

	[Fact]
	public void SwitchedOffModulePassesItsTurn() {
		Open("node3", "4x5", "6x5");
		Do("click 4x5", "click switcher", "click simulate", "click play", "wait 0.3");
		Assert.Equal(0, Angle(4, 5));
		Assert.NotEqual(0, Angle(6, 5));
		Assert.Equal("2", Text("Indicator"));
	}

	[Fact]
	public void Speeds() {
		Open("node3", "4x5");
		// Step mode sets speed 0 and lights stepLight, and the indicator stays empty until play; a
		// step click during a run freezes the angle.
		Do("click simulate", "click step");
		Assert.True(Var.step && Var.speed == 0 && Active("stepLight"));
		Assert.Equal("", Text("Indicator"));
		Do("click play");
		Assert.Equal("1", Text("Indicator"));
		Do("wait 0.5", "click step");
		float angle = Angle(4, 5);
		Do("wait 0.5");
		Assert.Equal(angle, Angle(4, 5));
		Do("click play2");
		Assert.True(Var.speed == 6 && Active("play2Light") && !Active("stepLight"));
		Do("click play3");
		Assert.Equal(10, Var.speed);
		Do("click play");
		Assert.Equal(3, Var.speed);
	}

	[Fact]
	public void StopResetsTheBoardAndRestarts() {
		Open("node1", "4x5");
		// stop puts the unit back at (4,6) and the module at 0, but stays in simulation with the
		// module active again.
		Do("click simulate", "click play", "wait 0.9", "click stop");
		Assert.Equal(new Vector3(4, 6, 0), Unit);
		Assert.Equal(0, Angle(4, 5));
		Assert.True(Var.simulate && !Var.collision && At(4, 5).activate);
	}

	[Fact]
	public void BackToBuildResetsTheBoard() {
		Open("node1", "4x5");
		foreach (var back in new[] { "click build", "click 4x5" }) {
			Do("click simulate", "click play", "wait 0.9", back, "wait 0.1");
			Assert.False(Var.simulate || Active("SimulateMenu"));
			Assert.Equal(new Vector3(4, 6, 0), Unit);
			Assert.Equal(0, Angle(4, 5));
		}
	}

	[Fact]
	public void CollisionStopsTheTurn() {
		Open("node2", "4x5");
		// Level 2 with a module at 4x5 collides within 1 s, so the module shows Error and
		// CollisionAlert opens; play and hint are then ignored.
		Do("click simulate", "click play", "wait 1");
		Assert.Contains("Collision!!!", output.ToString());
		Assert.True(Var.collision && At(4, 5).Error.gameObject.activeSelf && Active("CollisionAlert"));
		float angle = Angle(4, 5);
		Do("click play", "click hint", "wait 0.5");
		Assert.Equal(angle, Angle(4, 5));
		Assert.Equal(4, CameraX);
		Do("click CollisionAlert", "wait 0.1");
		Assert.False(Var.simulate || Var.collision || Active("CollisionAlert"));
		Assert.Equal(new Vector3(4, 6, 0), Unit);
	}

	[Fact]
	public void SharedOrderStopsTheRun() {
		Open("node3", "4x5", "2x5");
		// Lowering 2x5 from 2 to 1 gives both modules order 1, which raises orderError and marks
		// every module before any turn runs.
		Do("click 2x5", "click ord_arrow_down", "click done", "click simulate", "click play", "wait 0.5");
		Assert.True(Var.orderError && Active("OrderAlert") && Modules.All(m => m.Error.gameObject.activeSelf));
		Assert.Equal("", Text("Indicator"));
		Do("click OrderAlert");
		Assert.False(Var.orderError || Var.simulate || Modules.Any(m => m.Error.gameObject.activeSelf));
	}

	[Fact]
	public void Hint() {
		Open("node3", "4x5");
		Do("click hint");
		Assert.Equal("Rotator 0 1 False False", PlayerPrefs.GetString("3 4x5"));
		Assert.Equal(18, CameraX);
		Assert.Equal("0", Text("HintPointsCounter"));
		// With 0 hint points GetHint shows a message for about 2 s and plays errorHP; with 1 point
		// it shows the hint and spends the point.
		Do("click GetHint");
		Assert.True(Active("message"));
		Assert.Contains("sound errorHP", output.ToString());
		Do("wait 2.1");
		Assert.False(Active("message"));
		PlayerPrefs.SetInt("HintPoints", 1);
		Do("click GetHint");
		Assert.True(Active("Hint") && Clicks.enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("HintPoints"));
		Do("click CloseHint");
		Assert.Equal(4, CameraX);
	}

	[Fact]
	public void InGameOptions() {
		Open("node3", "4x5");
		Do("click options");
		Assert.True(Active("InGameMenu"));
		Do("click closeInGame");
		Assert.False(Active("InGameMenu") || Active("SimulateMenu"));
		Do("click simulate", "click play", "click options", "click closeInGame");
		float angle = Angle(4, 5);
		Do("wait 0.5");
		Assert.True(Var.simulate && Active("SimulateMenu"));
		Assert.NotEqual(angle, Angle(4, 5));
		Do("click options", "click exitToMainMenu");
		Assert.Equal(-8, CameraX);
		Assert.False(Active("InGameMenu") || Var.simulate);
		Assert.Null(GameObject.FindWithTag("Level"));
	}

	[Fact]
	public void ResetModulesClearsTheBoard() {
		Open("node3", "4x5", "2x5");
		Do("click resetModules", "wait 0.1");
		Assert.Empty(Modules);
	}

	[Fact]
	public void CompletingLevelsEarnsHintPoints() {
		Open("node1", "4x5");
		// The first completion marks LevelDone1 and raises LevelCounter to 1 with no hint point;
		// the second, on level 2, brings the counter to 2 with 1 point and shows HintPointsAlert.
		Do("click simulate", "click play", "wait 1.3", "click CompleteAlert");
		Assert.Equal((1, 1, 0), (PlayerPrefs.GetInt("LevelDone1"), PlayerPrefs.GetInt("LevelCounter"), PlayerPrefs.GetInt("HintPoints")));
		Assert.Equal(-8, CameraX);
		Do("click node2", "wait 0.1", "drag Rotator 4x5", "click RP", "click done", "click simulate", "click play", "wait 1.3", "click CompleteAlert", "wait 0.1");
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("LevelCounter"), PlayerPrefs.GetInt("HintPoints")));
		Assert.True(Active("HintPointsAlert"));
		Do("click HintPointsAlert");
		Assert.False(Active("HintPointsAlert"));
	}

	[Fact]
	public void CompleteLevelRules() {
		Do("click INTRO");
		void Complete(int level, int counter, int points) {
			Clicks.nc = level;
			Clicks.CompleteLevel();
			Assert.Equal((counter, points), (PlayerPrefs.GetInt("LevelCounter"), PlayerPrefs.GetInt("HintPoints")));
		}
		PlayerPrefs.SetInt("LevelCounter", 6);
		// From counter 6, level 9 gives 7 and records LevelEarned9; completing 9 again changes
		// nothing.
		Complete(9, 7, 0);
		Assert.True(PlayerPrefs.HasKey("LevelEarned9"));
		Complete(9, 7, 0);
		PlayerPrefs.SetInt("LevelCounter", 48);
		// From 48, level 50 gives counter 49 and a point, 51 gives 50 and a second point, and
		// repeating 50 gives neither.
		Complete(50, 49, 1);
		Complete(51, 50, 2);
		Complete(50, 50, 2);
	}

	[Fact]
	public void BoardIsSavedPerLevel() {
		Open("node3");
		// Opening level 3 alone writes a key for each of 63 cells, x 1 to 7 by y 3 to 11.
		Assert.Equal(63, Enumerable.Range(1, 7).SelectMany(x => Enumerable.Range(3, 9).Select(y => "3 " + x + "x" + y)).Count(PlayerPrefs.HasKey));
		Do("drag Rotator 4x5", "click rot_Left", "click RP", "click done", "click hint");
		// The saved value follows the module: 90 after rot_Left, order 1, and True after RP.
		Assert.Equal("Rotator 90 1 True False", PlayerPrefs.GetString("3 4x5"));
		Do("key escape", "key escape", "click node3", "wait 0.1");
		Assert.True(Angle(4, 5) == 90 && At(4, 5).green && At(4, 5).orderCounter == 1);
		// Level 1 is not restored: the module placed and saved there is gone on reopening.
		Do("key escape", "click node1", "wait 0.1", "drag Rotator 4x5", "click done", "click hint", "key escape", "key escape", "click node1", "wait 0.1");
		Assert.Empty(Modules);
	}

	[Fact]
	public void LoadLevelWipesLevels1And2And32() {
		foreach (var level in new[] { 2, 3, 32 }) {
			// Seeds saves for levels 2, 3 and 32; opening level 2 then shows no module, while
			// level 3 keeps its one.
			PlayerPrefs.SetString(level + " 1x3", "");
			PlayerPrefs.SetString(level + " 4x5", "Rotator 0 1 False False");
		}
		Open("node2");
		Assert.Empty(Modules);
		Do("key escape", "click node3", "wait 0.1");
		Assert.Single(Modules);
		// No level 32 is in the scene: its wipe runs before the missing prefab is loaded.
		Find("node1").GetComponent<Node>().NodeCounter = 32;
		Do("key escape", "click node1");
		Assert.Equal("", PlayerPrefs.GetString("32 4x5"));
	}
}
