using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives the scene that the example builds, as its commands do.
public class Jobs {
	public Jobs() {
		Host.Reset();
		Var.simulate = Var.step = Var.nextStep = Var.collision = Var.orderError = Var.moduleError = false;
		Var.speed = 0;
		PlayerPrefs.DeleteAll();
		Program.Build();
	}

	static void Do(params string[] commands) {
		foreach (var c in commands) Program.Command(c);
	}

	static GameObject Find(string name) => Host.objects.First(o => o.name == name);
	static float CameraX => Find("Main Camera").transform.position.x;

	[Fact]
	public void IntroClickOpensTheMainMenu() {
		Assert.Equal(-22, CameraX);
		Do("click INTRO");
		Assert.Equal(-8, CameraX);
		Assert.DoesNotContain(Host.objects, o => o.name == "INTRO");
	}

	[Fact]
	public void EscapeOnTheMainMenuQuits() {
		Do("click INTRO", "key escape");
		Assert.True(Host.quit);
	}
}
