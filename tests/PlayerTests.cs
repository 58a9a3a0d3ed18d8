// Player control: on-screen and keyboard input through VirtualInput, the kangaroo, the alien controller, the camera.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerTests
	{
		[Fact]
		public void JoystickAndButtonsWalkTurnJumpAndAttackUnlessControlsAreLocked()
		{
			// TestHost.StartMission returns the Player of the started mission.
			var player = TestHost.StartMission();
			var animator = player.GetComponent<Animator>();
			var weapon = player.GetComponent<KangarooController>().meleeWeapon;
			TestHost.Joystick(0f, 1f);
			Engine.Run(0.5f);
			// The joystick's y becomes movement.y.
			Assert.Equal(new Vector3(0f, 1f, 0f), player.movement);
			Assert.True(animator.GetBool("moving"));
			// Level 0 walks at 5 m/s.
			Assert.InRange(player.transform.position.z, 22.3f, 22.7f);
			TestHost.Joystick(1f, 0f);
			Engine.Run(0.5f);
			// Pushing right for 0.5 s turns the player to about 60 degrees rather than straight to
			// 90, so turning takes time.
			Assert.InRange(player.transform.eulerAngles.y, 55f, 65f);
			TestHost.Joystick(0f, 0f);

			TestHost.Tap("JumpButton");
			// A tap gives an upward speed above 9 at once and sets the jump flag.
			Assert.True(player.rigidbody.velocity.y > 9f && animator.GetBool("jump"));
			Engine.Run(0.3f);
			float rising = player.rigidbody.velocity.y;
			// A second tap in the air adds no lift: the speed 0.3 s later is already lower and
			// stays lower.
			TestHost.Tap("JumpButton");
			Assert.True(player.rigidbody.velocity.y < rising);
			Engine.Run(2f);
			// After 2 s the player is back on the ground at y 0.
			Assert.Equal(0f, player.transform.position.y, 2);

			// Facing a pickup in reach, fire activates it instead of attacking; elsewhere it swings the weapon.
			player.transform.rotation = Quaternion.identity;
			// An already used pickup found after the canister does not hide the canister.
			var used = new GameObject("UsedPickup");
			// On the pickup layer with a collider so the fire check finds it, but already
			// activated.
			used.layer = Example.Build.PickupLayer;
			used.AddComponent<SphereCollider>();
			used.transform.position = new Vector3(100f, 0.5f, 50.5f);
			used.AddComponent<ScoringObject>().activated = true;
			// Facing +z from z 48.5, the used pickup is 2 units ahead; the canister is expected
			// within reach of this spot too.
			player.transform.position = new Vector3(100f, 0f, 48.5f);
			Engine.Run(0.1f);
			TestHost.Tap("FireButton");
			// Fire here activates the canister, granting Canister1, and leaves the weapon ready
			// with no attack.
			Assert.True(weapon.isReady && !animator.GetBool("attack"));
			Assert.True(GameRoot.Game.HasPlayerAbility(GameManager.PlayerAbilities.Canister1));
			// Away from pickups the same tap swings the weapon, which is then no longer ready.
			player.transform.position = new Vector3(60f, 0f, 60f);
			Engine.Run(0.1f);
			TestHost.Tap("FireButton");
			Assert.True(!weapon.isReady && animator.GetBool("attack"));

			// With controls locked, joystick input neither moves nor turns the player.
			GameRoot.Game.LockControls();
			var at = player.transform.position;
			TestHost.Joystick(1f, 1f);
			Engine.Run(0.5f);
			Assert.Equal(at, player.transform.position);
			Assert.Equal(0f, player.transform.eulerAngles.y, 2);
			TestHost.NoExceptions();
		}

		[Fact]
		public void OffThePhoneTheKeyboardWalksRunsAndFires()
		{
			// With this platform the mission builds keyboard controls instead of touch ones;
			// finally sets Android back for the other tests.
			Application.platform = RuntimePlatform.WindowsPlayer;
			try
			{
				var player = TestHost.StartMission();
				Assert.True(GameObject.Find("KeyboardControls") != null && GameObject.Find("TouchControls") == null);
				int fired = 0;
				player.onFire += () => fired++;
				Input.SetAxis("Vertical", 1f);
				Input.SetAxis("Horizontal", -1f);
				Engine.Run(0.1f);
				// Full Vertical without Shift gives a walk of 0.3, and full left Horizontal gives
				// x -1; both also show on the Gas and SteerLeft buttons.
				Assert.Equal(new Vector3(-1f, 0.3f, 0f), player.movement);
				Assert.True(VirtualInput.GetButton(VirtualInput.Button.Gas) && VirtualInput.GetButton(VirtualInput.Button.SteerLeft));
				// Holding LeftShift runs at 1; Fire1 held raises onFire only once in these 0.1 s.
				Input.SetKey(KeyCode.LeftShift, true);
				Input.SetButton("Fire1", true);
				Engine.Run(0.1f);
				Assert.Equal(1f, player.movement.y);
				Assert.Equal(1, fired);
				GameRoot.Game.LockControls();
				Engine.Run(0.1f);
				// Locking controls zeroes movement even while the keys are still held.
				Assert.Equal(Vector3.zero, player.movement);
				TestHost.NoExceptions();
			}
			finally
			{
				Application.platform = RuntimePlatform.Android;
			}
		}

		[Fact]
		public void AlienControllerWalksJumpsAttacksAndLandsWithItsClipsAndSounds()
		{
			TestHost.Boot();
			// VirtualInput keeps its state between tests, so the axis and every button are reset
			// first.
			VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, 0f);
			foreach (VirtualInput.Button b in System.Enum.GetValues(typeof(VirtualInput.Button))) VirtualInput.SetButton(b, false);
			var ground = new GameObject("Floor");
			ground.layer = Example.Build.GroundLayer;
			// A 20 × 1 × 20 floor centred at y -0.5 puts its top at y 0, where the alien's
			// collider, centred at 0.5, rests.
			ground.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			var go = new GameObject("Alien");
			go.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			go.AddComponent<Rigidbody>();
			go.AddComponent<AudioSource>();
			var anim = go.AddComponent<Animation>();
			var alien = go.AddComponent<AlienPlayerController>();
			alien.groundLayers = 1 << Example.Build.GroundLayer;
			alien.jumpSpeed = 25f;
			var step = Example.Build.Clip("AlienStep");
			// The order matters: the lines below reach walk as index 1, jump as 2, in air as 3 and
			// attack as 5.
			alien.animations = new[]
			{
				State(anim, AlienPlayerController.BehaviourPattern.Idle, "idle", 2f),
				State(anim, AlienPlayerController.BehaviourPattern.Walk, "walk", 1f, "run"),
				State(anim, AlienPlayerController.BehaviourPattern.Jump, "jump", 0.5f),
				State(anim, AlienPlayerController.BehaviourPattern.InAir, "fall", 1f),
				State(anim, AlienPlayerController.BehaviourPattern.Land, "land", 0.3f),
				State(anim, AlienPlayerController.BehaviourPattern.Attack, "slash", 0.4f),
			};
			alien.animations[1].sounds = new[] { step };
			alien.animations[1].loopSound = true;
			alien.animations[1].speed = 4f;
			alien.animations[5].sounds = new[] { Example.Build.Clip("AlienSlash") };
			var whoosh = Example.Build.Clip("AlienWhoosh");
			alien.animations[2].sounds = new[] { Example.Build.Clip("AlienJumpLoop") };
			alien.animations[2].loopSound = alien.animations[3].loopSound = true;
			alien.animations[3].sounds = new[] { whoosh };

			// Slow input picks the first walk clip, full input the second; the step sound loops.
			VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0.5f);
			Engine.Run(0.5f);
			Assert.Equal(AlienPlayerController.BehaviourPattern.Walk, alien.pattern);
			Assert.True(anim.IsPlaying("walk") && go.audio.isPlaying && go.audio.loop && go.audio.clip == step);
			VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 1f);
			Engine.Run(0.5f);
			Assert.InRange(go.transform.position.z, 0.7f, 0.8f);
			Assert.True(anim.IsPlaying("run") && !anim.IsPlaying("walk"));
			VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0f);
			Engine.Run(0.2f);
			// 0.2 s after the input stops the alien is idle and the looping step sound has
			// stopped.
			Assert.Equal(AlienPlayerController.BehaviourPattern.Idle, alien.pattern);
			Assert.True(anim.IsPlaying("idle") && !go.audio.isPlaying);

			Press(VirtualInput.Button.Fire);
			Assert.Equal(AlienPlayerController.BehaviourPattern.Attack, alien.pattern);
			Assert.True(anim.IsPlaying("slash") && TestHost.Logged("plays AlienSlash"));
			Engine.Run(0.5f);
			// The 0.4 s slash is over within 0.5 s, and the alien returns to idle.
			Assert.Equal(AlienPlayerController.BehaviourPattern.Idle, alien.pattern);
			// Disabled and enabled again, it still takes fire.
			alien.enabled = false;
			alien.enabled = true;
			Press(VirtualInput.Button.Fire);
			Assert.Equal(AlienPlayerController.BehaviourPattern.Attack, alien.pattern);
			Engine.Run(0.5f);

			// The jump lifts it off the ground, it falls in the air and lands; no jump starts in the air.
			Press(VirtualInput.Button.Jump);
			Assert.Equal(AlienPlayerController.BehaviourPattern.Jump, alien.pattern);
			Engine.Run(0.5f);
			Assert.Equal(AlienPlayerController.BehaviourPattern.InAir, alien.pattern);
			Assert.True(go.transform.position.y > 1f && anim.IsPlaying("fall"));
			// The jump's loop gives way to the fall's loop.
			Assert.True(go.audio.clip == whoosh && go.audio.isPlaying);
			// A jump pressed in the air is ignored, so the pattern stays InAir.
			Press(VirtualInput.Button.Jump);
			Assert.Equal(AlienPlayerController.BehaviourPattern.InAir, alien.pattern);
			Engine.Run(2f);
			// After 2 s it has landed and is idle at y 0.
			Assert.True(TestHost.Logged("AlienStep") && anim.IsPlaying("idle"));
			Assert.Equal(AlienPlayerController.BehaviourPattern.Idle, alien.pattern);
			Assert.Equal(0f, go.transform.position.y, 2);

			// A step sound that does not loop plays once per walk, not every physics step.
			alien.animations[1].loopSound = false;
			VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0.5f);
			Engine.Run(0.5f);
			VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0f);
			Engine.Run(0.2f);
			// Across 0.5 s of walking, many physics steps, the one-shot step sound is logged
			// exactly once.
			Assert.Single(Debug.Lines.FindAll(l => l.Contains("One shot audio plays AlienStep")));

			GameRoot.Game.LockControls();
			// With controls locked, fire no longer starts an attack.
			Press(VirtualInput.Button.Fire);
			Assert.Equal(AlienPlayerController.BehaviourPattern.Idle, alien.pattern);
			TestHost.NoExceptions();
		}

		/// <summary>
		/// Adds each clip to the Animation under its own name so IsPlaying can find it; a second
		/// clip gets the same length, and sounds start empty for the test to fill in.
		/// </summary>
		static AlienPlayerController.StateAnimation State(Animation anim, AlienPlayerController.BehaviourPattern pattern, string clip, float length, string second = null)
		{
			var clips = second == null ? new[] { Example.Build.Anim(clip, length) } : new[] { Example.Build.Anim(clip, length), Example.Build.Anim(second, length) };
			foreach (var c in clips) anim.AddClip(c, c.name);
			return new AlienPlayerController.StateAnimation { pattern = pattern, clips = clips, sounds = new AudioClip[0] };
		}

		/// <summary>
		/// Holds the button down for one step, then up for one step, so the controller sees both a
		/// press and a release.
		/// </summary>
		static void Press(VirtualInput.Button button)
		{
			VirtualInput.SetButton(button, true);
			Engine.Step();
			VirtualInput.SetButton(button, false);
			Engine.Step();
		}

		[Fact]
		public void CameraFollowsSmoothOrAtOnceAndTurnsWithADrag()
		{
			var player = TestHost.StartMission();
			// The mission's follow camera, which keeps positionOffset from the player.
			var cam = GameState.instance.goatCamera;
			var t = player.transform;
			// Smooth or at once, the camera keeps its offset scaled by the player's size; smooth, it trails behind the walking player, then catches up.
			var offset = cam.positionOffset * t.localScale.y;
			TestHost.Joystick(0f, 1f);
			Engine.Run(1f);
			// After 1 s of walking with smoothing on, the camera trails its target by 0.3 to 3
			// units; 3 s after stopping it is within a fifth of that lag.
			float lag = Vector3.Distance(cam.transform.position, t.position + offset);
			Assert.InRange(lag, 0.3f, 3f);
			TestHost.Joystick(0f, 0f);
			Engine.Run(3f);
			Assert.True(Vector3.Distance(cam.transform.position, t.position + offset) < lag * 0.2f);

			// With smoothing off, a single step is enough to reach the target exactly.
			cam.smoothCamera = false;
			t.position += Vector3.right * 5f;
			Engine.Step();
			Assert.True(Vector3.Distance(cam.transform.position, t.position + offset) < 1e-3f);

			// A drag across a quarter of the screen swings the camera a quarter of 180 degrees around the player.
			cam.cameraTouchTurn = true;
			cam.cameraTouchTurnRatio = new Vector2(180f, 0f);
			// Pressing at x 640 and dragging to 320 covers 320 pixels, a quarter of a 1280-pixel
			// width, so the turn is 180 × 1/4 = 45 degrees.
			Input.SetMousePosition(new Vector3(640f, 400f, 0f));
			Input.SetMouseButton(0, true);
			Engine.Step();
			Input.SetMousePosition(new Vector3(320f, 400f, 0f));
			Engine.Step();
			var back = cam.transform.position - t.position;
			// Only the horizontal direction from the player to the camera is compared with
			// straight back.
			Assert.Equal(45f, Vector3.Angle(new Vector3(back.x, 0f, back.z), -Vector3.forward), 1);
			Input.SetMouseButton(0, false);
			Engine.Run(0.5f);
			// After release, with smoothing off, the camera is back at its offset from the player
			// within 0.5 s.
			Assert.True(Vector3.Distance(cam.transform.position, t.position + offset) < 1e-3f);
			TestHost.NoExceptions();
		}
	}
}
