// Vehicles and water in level 3: the buggy of Mission12 and the pond.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class VehicleTests
	{
		/// <summary>
		/// GameObject.Find only returns active objects, so a hidden button or driver model reads as
		/// absent here.
		/// </summary>
		static bool Active(string name) { return GameObject.Find(name) != null; }

		[Fact]
		public void WalkingIntoTheBuggyDrivesItWithTheButtonsAndLeavingPutsThePlayerBeside()
		{
			var player = TestHost.StartMission(GameManager.MissionKeys.Mission12);
			var buggy = GameObject.Find("Buggy");
			var car = buggy.GetComponent<CarControl>();
			// Pushing the stick forward for two seconds walks the player into the buggy. The
			// asserts after it expect the player hidden, parented to the buggy and kinematic,
			// while the buggy's own body and CarControl take over.
			TestHost.Joystick(0f, 1f);
			Engine.Run(2f);
			TestHost.Joystick(0f, 0f);

			Assert.False(player.gameObject.activeSelf);
			Assert.Same(buggy.transform, player.transform.parent);
			Assert.True(player.rigidbody.isKinematic && !buggy.rigidbody.isKinematic && car.enabled);
			Assert.True(Active("BuggyDriver") && Active("GasButton") && !Active("JoystickBack"));
			Assert.Same(buggy.transform, GameState.instance.goatCamera.target);
			// Mission12 wants two rides, so the game goes on while driving.
			Assert.Equal(1, GameRoot.Game.currentMission.tasks[0].progress);
			Assert.False(GameRoot.Game.gameEnded);

			var start = buggy.transform.position;
			UIInput.Press(GameObject.Find("GasButton"), true);
			Engine.Run(1f);
			Assert.Equal(1f, car.motorInput);
			// One second of full gas is expected to carry the buggy between 3 and 5 units along z
			// from where it stood.
			Assert.InRange(buggy.transform.position.z - start.z, 3f, 5f);
			UIInput.Press(GameObject.Find("SteerRightButton"), true);
			Engine.Run(1f);
			Assert.True(car.steerInput > 0.5f);
			Assert.InRange(buggy.transform.eulerAngles.y, 5f, 90f);
			UIInput.Press(GameObject.Find("GasButton"), false);
			UIInput.Press(GameObject.Find("SteerRightButton"), false);

			TestHost.Click("LeaveVehicleButton");
			Engine.Run(0.5f);
			Assert.True(player.gameObject.activeSelf && player.transform.parent == null && !player.rigidbody.isKinematic);
			// Leaving is expected to put the player 10 units to the buggy's negative x side,
			// checked to one decimal place.
			Assert.Equal(buggy.transform.position.x - 10f, player.transform.position.x, 1);
			Assert.True(buggy.rigidbody.isKinematic && !car.enabled && !Active("BuggyDriver"));
			Assert.True(Active("JoystickBack") && !Active("GasButton"));
			Assert.False(buggy.GetComponent<ScoringObject>().activated);
			Assert.Same(player.transform, GameState.instance.goatCamera.target);
			TestHost.NoExceptions();
		}

		[Fact]
		public void ThePondFloatsThePlayerWithASplashAndLetsItGo()
		{
			var player = TestHost.StartMission();
			var floater = player.GetComponent<FloatInWater>();
			floater.rippleEffectInWater = true;
			// The point x 150, z 40 is inside the pond. The later point x 100, z 20 is outside it.
			player.transform.position = new Vector3(150f, 0f, 40f);
			Engine.Step();
			Assert.True(floater.isInWater && Active("Ripple(Clone)"));
			// Drag is expected to be 1 while floating and back to 0 once out of the water.
			Assert.Equal(1f, player.rigidbody.drag);
			Assert.True(Active("Splash(Clone)") && TestHost.Logged("plays Splash"));
			Engine.Run(1.5f);
			Assert.InRange(player.transform.position.y, 1f, 3f);
			Engine.Run(1f);
			Assert.False(Active("Splash(Clone)"));

			player.transform.position = new Vector3(100f, 0f, 20f);
			Engine.Step();
			Assert.False(floater.isInWater);
			Assert.Equal(0f, player.rigidbody.drag);
			TestHost.NoExceptions();
		}
	}
}
