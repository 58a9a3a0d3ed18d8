/*
 * Exercises the scene-dressing behaviours through the test engine: randomizers, platform and
 * edition hiders, one-time popups, camera and quality setup, dropping to colliders, walkers, path
 * followers, minimap markers, dudes, and ambient, player and manager sounds. Most tests start from
 * Engine.Reset, build objects inactive with Off, set their fields and only then activate them, so
 * Awake and OnEnable see the wiring. Engine.Step and Engine.Run then advance frames of game time.
 * Sounds are checked through the log lines they leave, which Played counts. Tests that need
 * GameRoot boot the whole game with TestHost.Boot instead.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DressingTests
	{
		// Inactive, so fields are wired before Awake and OnEnable, as a scene does.
		static GameObject Off(string name, Vector3 position = default(Vector3))
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = position;
			return go;
		}

		/// <summary>
		/// Matches whole log lines only, so "Bee plays Buzz" counts "[Sound] Bee plays Buzz" and no
		/// longer line that merely contains it.
		/// </summary>
		static int Played(string line) { return Debug.Lines.FindAll(l => l == "[Sound] " + line).Count; }

		/// <summary>
		/// All four combinations of two materials and two meshes must turn up over twenty enables,
		/// which shows a fresh pick on every OnEnable rather than a single one. Before uniform is
		/// turned off, the scale is the same on all three axes and lies between minScale and
		/// maxScale.
		/// </summary>
		[Fact]
		public void RandomizersPickAMaterialMeshAndScaleOnEachEnableAndAPitchAtStart()
		{
			Engine.Reset();
			var go = Off("Crate");
			var body = new GameObject("Body");
			body.transform.SetParent(go.transform, false);
			var renderer = body.AddComponent<MeshRenderer>();
			// With materialIndex 1, the pick goes into the second of the child renderer's two
			// slots, which the loop reads back. The renderer is on a child, so the randomizer has
			// to reach below its own object.
			renderer.sharedMaterials = new[] { new Material("Base"), new Material("Trim") };
			var material = go.AddComponent<RandomizeMaterial>();
			material.materials = new[] { new Material("Red"), new Material("Blue") };
			material.materialIndex = 1;
			var filter = go.AddComponent<MeshFilter>();
			go.AddComponent<RandomizeMesh>().meshes = new[] { new Mesh { name = "A" }, new Mesh { name = "B" } };
			var scale = go.AddComponent<RandomizeScale>();
			scale.minScale = 2f;
			scale.maxScale = 3f;
			var picked = new HashSet<string>();
			for (int i = 0; i < 20; i++)
			{
				go.SetActive(true);
				var s = go.transform.localScale;
				Assert.True(s.x == s.y && s.y == s.z && s.x >= 2f && s.x <= 3f);
				picked.Add(renderer.sharedMaterials[1].name + filter.sharedMesh.name);
				go.SetActive(false);
			}
			Assert.Equal(new HashSet<string> { "RedA", "RedB", "BlueA", "BlueB" }, picked);

			// A single mesh leaves no choice. With uniform off, each axis is drawn on its own, so
			// x and y differ.
			go.GetComponent<RandomizeMesh>().meshes = new[] { new Mesh { name = "Only" } };
			scale.uniform = false;
			go.SetActive(true);
			Assert.Equal("Only", filter.sharedMesh.name);
			Assert.NotEqual(go.transform.localScale.x, go.transform.localScale.y);
			go.SetActive(false);
			// Index 2 is past the renderer's two slots, so the randomizer logs the index and
			// switches its own object off rather than throwing.
			material.materialIndex = 2;
			go.SetActive(true);
			Assert.False(go.activeSelf);
			Assert.True(TestHost.Logged("RandomizeMaterial > material index #2 not found"));

			var pitch = Off("Cricket").AddComponent<RandomizePitch>();
			pitch.clips = new[] { AudioClip.Create("Chirp", 1f) };
			pitch.minPitch = 1.5f;
			pitch.maxPitch = 2f;
			pitch.gameObject.SetActive(true);
			// The pitch and the clip are checked after one step, since they are set at Start. The
			// clip plays exactly once there.
			Engine.Step();
			Assert.InRange(pitch.audio.pitch, 1.5f, 2f);
			Assert.Equal(1, Played("Cricket plays Chirp"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void PlatformAndEditionSwitchesKeepOnlyTheirShownObjects()
		{
			Engine.Reset();
			// Application.platform is shared by every test, so the finally block restores it even
			// when an assert fails.
			var was = Application.platform;
			Application.platform = RuntimePlatform.IPhonePlayer;
			try
			{
				var shown = "";
				// Wires the component while the object is inactive and then activates it. It
				// appends 1 if the object is still active afterwards and 0 if the component
				// switched it off.
				void Wake<T>(System.Action<T> wire) where T : Component
				{
					var go = Off(typeof(T).Name);
					wire(go.AddComponent<T>());
					go.SetActive(true);
					shown += go.activeSelf ? "1" : "0";
				}
				// On an iPhone build, PlatformSpecific keeps its object when the platform matches
				// and show is true, or when the platform differs and show is false. The four cases
				// give 1, 0, 0, 1.
				foreach (var platform in new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.Android })
					foreach (var show in new[] { true, false })
						Wake<PlatformSpecific>(p => { p.platform = platform; p.show = show; });
				foreach (var show in new[] { true, false })
				{
					Wake<HideInAmazon>(h => h.show = show);
					Wake<HideInFree>(h => h.show = show);
					Wake<HideInPro>(h => h.show = show);
				}
				// The three edition hiders give 0, 1, 0 with show true and the reverse with show
				// false, so show flips each one's result.
				Assert.Equal("1001" + "010" + "101", shown);
			}
			finally { Application.platform = was; }
		}

		/// <summary>
		/// The tutorial sets Time.timeScale to 0 on its first frame, and a click restores 1 and
		/// destroys it. A second tutorial made afterwards destroys itself on its first frame
		/// without pausing. The == null checks rely on the engine's equality, which treats a
		/// destroyed object as null.
		/// </summary>
		[Fact]
		public void ShowOneTimePausesUntilClickedAndNeverShowsAgain()
		{
			Engine.Reset();
			var first = new GameObject("Tutorial");
			first.AddComponent<ShowOneTime>();
			Engine.Step();
			Assert.Equal(0f, Time.timeScale);
			TestHost.Click("Tutorial");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(first == null);
			var again = new GameObject("Tutorial");
			again.AddComponent<ShowOneTime>();
			Engine.Step();
			Assert.True(again == null);
		}

		[Fact]
		public void DecorationRidesOnTheMainCameraAndQualitySetupSetsItsDistancesEachFrame()
		{
			Engine.Reset();
			var camera = new GameObject("Camera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(10, 0, 0);
			var rain = Off("Rain", new Vector3(0, 2, 1));
			rain.AddComponent<CameraDecoration>();
			rain.SetActive(true);
			Assert.Same(camera.transform, rain.transform.parent);
			// Rain's world position (0, 2, 1) becomes its offset from the camera at (10, 0, 0),
			// which gives (10, 2, 1) once it is parented.
			Assert.Equal(new Vector3(10, 2, 1), rain.transform.position);

			var quality = Off("Quality").AddComponent<QualitySetup>();
			quality.drawingDistance = 1000f;
			quality.gameObject.SetActive(true);
			var d = camera.layerCullDistances;
			Assert.Equal(new[] { 1000f, 800f, 100f, 200f, 300f, 500f, 0f }, new[] { d[0], d[9], d[21], d[22], d[23], d[24], d[1] });
			// The far clip equals the drawing distance, and fog ends at 0.99 of it (990 for 1000).
			// Layer 1 is left at 0.
			Assert.Equal(1000f, camera.farClipPlane);
			Assert.Equal(300f, RenderSettings.fogStartDistance);
			Assert.Equal(990f, RenderSettings.fogEndDistance);
			// Overwriting the fog end with 50 and lowering the distance to 200 shows that the
			// setup is redone each frame. After one step the far clip is 200 and the fog end is
			// 0.99 × 200 = 198.
			RenderSettings.fogEndDistance = 50f;
			quality.drawingDistance = 200f;
			Engine.Step();
			Assert.Equal(200f, camera.farClipPlane);
			Assert.Equal(198f, RenderSettings.fogEndDistance);
		}

		/// <summary>
		/// The ground box is 1 high at y 0, so its top is at 0.5; the plank is 1 high at y 1.5, so
		/// its top is at 2. A rock lands 0.01 above the first collider below it on its masked
		/// layers: 0.51 with layer 8 alone, 2.01 with layer 9 added. At x 20, past the 10-wide
		/// boxes, nothing is hit and the rock stays at y 3.
		/// </summary>
		[Fact]
		public void DropToColliderLandsOnTheNearestColliderOfItsLayersBelow()
		{
			Engine.Reset();
			var ground = new GameObject("Ground");
			ground.layer = 8;
			ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
			var plank = new GameObject("Plank");
			plank.layer = 9;
			plank.transform.position = new Vector3(0, 1.5f, 0);
			plank.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
			DropToCollider Drop(Vector3 at, int layers)
			{
				var rock = Off("Rock", at).AddComponent<DropToCollider>();
				rock.collisionLayers = layers;
				rock.gameObject.SetActive(true);
				return rock;
			}
			Assert.Equal(new Vector3(1, 0.51f, 1), Drop(new Vector3(1, 3, 1), 1 << 8).transform.position);
			Assert.Equal(new Vector3(1, 2.01f, 1), Drop(new Vector3(1, 3, 1), 1 << 8 | 1 << 9).transform.position);
			Assert.Equal(new Vector3(20, 3, 1), Drop(new Vector3(20, 3, 1), 1 << 8).transform.position);
		}

		[Fact]
		public void SpiderTurnsThenWalksItsPointsInALoopUntilPhysicsTakesOver()
		{
			Engine.Reset();
			var go = Off("Spider");
			go.AddComponent<Rigidbody>().isKinematic = true;
			var spider = go.AddComponent<SpiderController>();
			var a = new GameObject("A").transform;
			// A lies 2 straight ahead of the spider's start and B lies 2 to the right of A. The
			// asserts check that it reaches each point, turns to face the next, and after B heads
			// back to A, already below x 1.5.
			a.position = new Vector3(0, 0, 2);
			var b = new GameObject("B").transform;
			b.position = new Vector3(2, 0, 2);
			spider.walkPoints = new[] { a, b };
			spider.turnSpeed = 900f;
			go.SetActive(true);
			Engine.Run(0.4f);
			Assert.True(Vector3.Distance(go.transform.position, a.position) < 0.1f);
			Engine.Run(0.1f);
			Assert.True(Vector3.Angle(go.transform.forward, b.position - go.transform.position) < 0.1f);
			Engine.Run(0.4f);
			Assert.True(Vector3.Distance(go.transform.position, b.position) < 0.1f);
			Engine.Run(0.4f);
			Assert.True(Vector3.Angle(go.transform.forward, a.position - go.transform.position) < 0.1f);
			Assert.True(go.transform.position.x < 1.5f);

			// Once the body stops being kinematic, the controller removes itself but the object
			// survives, left to physics.
			go.rigidbody.isKinematic = false;
			Engine.Step();
			Assert.True(go.GetComponent<SpiderController>() == null);
			Assert.True(go != null);

			// With only one walk point, the whole object is destroyed on its first frame after it
			// logs.
			var lone = Off("LoneSpider");
			lone.AddComponent<SpiderController>().walkPoints = new[] { a };
			lone.SetActive(true);
			Engine.Step();
			Assert.True(lone == null);
			Assert.True(TestHost.Logged("SpiderController > need at least 2 points to play"));

			// At 20 frames a second each step (0.25) is longer than a fixed step's walk; the spider still reaches A and heads on to B.
			var slow = Off("SlowSpider", new Vector3(0, 0, -0.125f));
			slow.AddComponent<Rigidbody>().isKinematic = true;
			var slowSpider = slow.AddComponent<SpiderController>();
			slowSpider.walkPoints = new[] { a, b };
			slowSpider.turnSpeed = 900f;
			slow.SetActive(true);
			Engine.FrameStep = 0.05f;
			Engine.Run(0.6f);
			// Sets frames back to 0.02 s so the steps that follow run at the usual rate.
			Engine.FrameStep = 0.02f;
			Assert.True(Vector3.Angle(slow.transform.forward, b.position - slow.transform.position) < 0.1f);
			Assert.True(slow.transform.position.x > 0.1f);
			TestHost.NoExceptions();
		}

		/// <summary>
		/// The nodes run 10 forward and then 10 right, 20 in all, so at followSpeed 10 the tween
		/// lasts 2 s.
		/// </summary>
		[Fact]
		public void PathFollowerLoopsAlongThePathEasedAndFacingAlongIt()
		{
			Engine.Reset();
			var path = new GameObject("Path").AddComponent<iTweenPath>();
			path.nodes = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 10) };
			var follower = Off("Bird").AddComponent<iTweenPathFollower>();
			follower.pathRef = path;
			follower.followType = iTweenPathFollower.FollowType.Speed;
			follower.followSpeed = 10f;
			follower.gameObject.SetActive(true);
			var t = follower.transform;
			// The tween is added at Start and moves from the next frame on: 0.52 s of frames is 0.5 s of its 2 s.
			Engine.Run(0.52f);
			// At fraction 0.25, easeInSine gives 1 - cos(π/8) ≈ 0.076, which is about 1.52 along
			// the first leg, facing +z.
			float eased = 1f - Mathf.Cos(0.25f * Mathf.PI * 0.5f);
			Assert.True(Vector3.Distance(new Vector3(0, 0, 20 * eased), t.position) < 1e-3f);
			Assert.True(Vector3.Angle(Vector3.forward, t.forward) < 0.1f);
			Engine.Run(1f);
			// At 1.5 s the fraction is 0.75, which eases to 1 - cos(3π/8) ≈ 0.617, or 12.35 along
			// the path. That is 2.35 into the second leg, at (2.35, 0, 10), facing +x.
			eased = 1f - Mathf.Cos(0.75f * Mathf.PI * 0.5f);
			Assert.True(Vector3.Distance(new Vector3(20 * eased - 10, 0, 10), t.position) < 1e-3f);
			Assert.True(Vector3.Angle(Vector3.right, t.forward) < 0.1f);
			Engine.Run(1f);
			// At 2.5 s the loop wraps elapsed back to 0.5 s, so the bird is again 1.52 along the
			// first leg. A ping-pong loop would have reversed instead, leaving it near the far
			// end.
			eased = 1f - Mathf.Cos(0.25f * Mathf.PI * 0.5f);
			Assert.True(Vector3.Distance(new Vector3(0, 0, 20 * eased), t.position) < 1e-3f);

			// A follower with no pathRef logs an error instead of throwing.
			Off("Lost").AddComponent<iTweenPathFollower>().gameObject.SetActive(true);
			Engine.Step();
			Assert.True(TestHost.Logged("iTweenPathFollower > path not defined"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void MinimapMarkersFilterToTheMissionsNextTargetType()
		{
			TestHost.Boot();
			GameRoot.Game.SelectMission(GameManager.MissionKeys.Mission11);
			// With the food done, the barrel task (on the same object as the food task) is next.
			GameRoot.Game.currentMission.tasks[0].UpdateProgress(1);
			// Each marker sits on an object whose ScoringObject sets the type. Icon type 4 is set
			// so it can be checked on the map item the marker adds.
			MinimapMarker Marker(ScoringObjectType type, bool filter)
			{
				var go = Off(type.ToString());
				go.AddComponent<ScoringObject>().objectType = type;
				var marker = go.AddComponent<MinimapMarker>();
				marker.iconType = 4;
				marker.disableIfNotMissionTarget = filter;
				go.SetActive(true);
				return marker;
			}
			var food = Marker(ScoringObjectType.Food, true);
			var barrel = Marker(ScoringObjectType.Barrel, true);
			var plain = Marker(ScoringObjectType.Barrel, false);
			// After one frame, the barrel marker, which matches the next target, has a map item
			// carrying its icon type. The food marker adds none and disables itself. The
			// unfiltered marker adds its item whatever the mission needs.
			Engine.Step();
			Assert.Equal(4, barrel.GetComponent<NJGMapItem>().type);
			Assert.Null(food.GetComponent<NJGMapItem>());
			Assert.False(food.enabled);
			Assert.NotNull(plain.GetComponent<NJGMapItem>());
			TestHost.NoExceptions();
		}

		/// <summary>
		/// Sets Dude's animator, looks, sounds and wave chance in one call, so the test can wire
		/// them before the object wakes and rewire them between frames.
		/// </summary>
		class WavingDude : Dude
		{
			public void Wire(Animator animator, Material[] looks, AudioClip[] hellos, float chance)
			{
				controller = animator;
				materials = looks;
				sounds = hellos;
				waveChance = chance;
			}
		}

		[Fact]
		public void DudeWearsARandomLookAndWavesForOneFrameWithASound()
		{
			Engine.Reset();
			var dude = Off("Dude").AddComponent<WavingDude>();
			var skin = new GameObject("Skin");
			skin.transform.SetParent(dude.transform, false);
			skin.AddComponent<MeshRenderer>();
			var looks = new[] { new Material("Blue"), new Material("Green") };
			var animator = dude.gameObject.AddComponent<Animator>();
			dude.Wire(animator, looks, new[] { AudioClip.Create("Hey", 0.5f) }, 1f);
			dude.gameObject.SetActive(true);
			// With waveChance 1, the first frame puts one of the looks on the child renderer, sets
			// RandomValue between 1 and 5 and plays the only clip once.
			Engine.Step();
			Assert.Contains(skin.GetComponent<Renderer>().sharedMaterial, looks);
			Assert.InRange(animator.GetInteger("RandomValue"), 1, 5);
			Assert.Equal(1, Played("Dude plays Hey"));
			// With chance 0 and no clips, the next frame sets RandomValue back to 0, so a wave
			// lasts a single frame.
			dude.Wire(animator, looks, new AudioClip[0], 0f);
			Engine.Step();
			Assert.Equal(0, animator.GetInteger("RandomValue"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void AmbientSoundSwitchesToTheDayClipWhenTheSkyPassesMorning()
		{
			TestHost.Boot();
			var go = Off("Sky");
			var ambient = go.AddComponent<AmbientSound>();
			ambient.daySound = AudioClip.Create("Birds", 30f);
			ambient.nightSound = AudioClip.Create("Crickets", 30f);
			var sky = go.GetComponent<MobileSkySystem>();
			sky.time = 0.295f;
			sky.dayLength = 10f;
			go.SetActive(true);
			Engine.Step();
			Assert.Same(ambient.nightSound, GameRoot.Sound.audio.clip);
			// Sky time advances by frame time over dayLength. The first step adds 0.002 and 0.2 s
			// adds 0.02, taking 0.295 to about 0.317; by then the day clip has replaced the night
			// one and started once.
			Engine.Run(0.2f);
			Assert.InRange(sky.time, 0.31f, 0.32f);
			Assert.Same(ambient.daySound, GameRoot.Sound.audio.clip);
			Assert.True(GameRoot.Sound.audio.isPlaying);
			Assert.Equal(1, Played("SoundManager plays Birds"));
			// The track is started once for the day and again only when night comes.
			Engine.Run(3.5f);
			Assert.Single(Debug.Lines.FindAll(l => l.StartsWith("Sound > play music Birds")));
			// In all 4.22 s have run, 0.422 of a day, which takes the sky to about 0.717. The
			// night clip is back and has been started for the second time.
			Engine.Run(0.5f);
			Assert.InRange(sky.time, 0.7f, 0.72f);
			Assert.Same(ambient.nightSound, GameRoot.Sound.audio.clip);
			Assert.Equal(2, Debug.Lines.FindAll(l => l.StartsWith("Sound > play music Crickets")).Count);
			TestHost.NoExceptions();
		}

		[Fact]
		public void PlayerSoundsPlayOnTheirSourceAtWakeTouchFootstepAndInterval()
		{
			Engine.Reset();
			Debug.Lines.Clear();
			var bee = Off("Bee").AddComponent<PlayerBeeMee>();
			bee.sounds = new[] { AudioClip.Create("Buzz", 0.2f) };
			bee.frequency = 1f;
			// The bee plays on waking and then once per frequency seconds, so 1.5 s later it has
			// played twice.
			bee.gameObject.SetActive(true);
			Assert.Equal(1, Played("Bee plays Buzz"));
			Engine.Run(1.5f);
			Assert.Equal(2, Played("Bee plays Buzz"));

			var pop = Off("Bubble");
			pop.AddComponent<AudioSource>();
			pop.AddComponent<PlayAudioOneShot>().clips = new[] { AudioClip.Create("Pop", 0.1f) };
			pop.SetActive(true);
			Assert.Equal(1, Played("Bubble plays Pop"));

			var roo = Off("Roo");
			roo.AddComponent<AudioSource>();
			roo.AddComponent<Animator>();
			roo.AddComponent<KangarooController>().footstepSound = AudioClip.Create("Thump", 0.1f);
			roo.AddComponent<PlayerEventReceiver>().footstepSound = AudioClip.Create("Pad", 0.1f);
			roo.SetActive(true);
			// SendMessage reaches both components on the object, and each plays its own footstep
			// clip.
			roo.SendMessage("OnFootstep");
			Assert.Equal(1, Played("Roo plays Thump"));
			Assert.Equal(1, Played("Roo plays Pad"));
			roo.SetActive(false);
			// A receiver on a bare object, with no source, is called directly; NoExceptions at the
			// end covers this call.
			new GameObject("Mute").AddComponent<PlayerEventReceiver>().OnFootstep();

			var gong = new GameObject("Gong");
			gong.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
			gong.AddComponent<PlayerSound>().clips = new[] { AudioClip.Create("Bong", 1f) };
			// Makes an active, default-size box with a rigidbody at y 1. Its bottom at 0.5 meets
			// the top of the 1-high gong box.
			GameObject Body(string name, string tag, float x)
			{
				var go = Off(name, new Vector3(x, 1f, 0));
				go.tag = tag;
				go.AddComponent<BoxCollider>();
				go.AddComponent<Rigidbody>();
				go.SetActive(true);
				return go;
			}
			// An untagged body touching the gong plays nothing.
			Body("Crate", "Untagged", 0f);
			Engine.Step();
			Assert.Equal(0, Played("Gong plays Bong"));
			// Two players touch the gong in the same frame, and it plays once.
			Body("Player1", "Player", 1f);
			Body("Player2", "Player", -1f);
			Engine.Step();
			Assert.Equal(1, Played("Gong plays Bong"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void SoundManagerPicksCollisionSoundsByMaterialLimitsThemAndPlaysPickupsAndMusic()
		{
			TestHost.Boot();
			Debug.Lines.Clear();
			var sound = GameRoot.Sound;
			GameRoot.Game.SetPlayer(new GameObject("Player").AddComponent<Player>());
			var wood = new GameObject("Shelf").AddComponent<BoxCollider>();
			wood.sharedMaterial = new PhysicMaterial("Wood (Instance)");
			var stone = new GameObject("Stone").AddComponent<BoxCollider>();
			Engine.Run(0.2f);
			// A material named with the " (Instance)" suffix still picks WoodKnock. The stone call
			// in the same frame plays no Thud.
			sound.GenerateSoundForCollider(wood, Vector3.one);
			sound.GenerateSoundForCollider(stone, Vector3.one, true);
			Assert.Equal(1, Played("One shot audio plays WoodKnock"));
			Assert.Equal(0, Played("One shot audio plays Thud"));
			Engine.Step();
			// Without the true argument the stone plays no Thud; on the next frame, with it, one
			// Thud plays.
			sound.GenerateSoundForCollider(stone, Vector3.one);
			Assert.Equal(0, Played("One shot audio plays Thud"));
			Engine.Step();
			sound.GenerateSoundForCollider(stone, Vector3.one, true);
			Assert.Equal(1, Played("One shot audio plays Thud"));
			Engine.Run(0.12f);
			// Of these two calls 0.12 s later, only one adds a Thud.
			sound.GenerateSoundForCollider(stone, new Vector3(31, 0, 0), true);
			sound.GenerateSoundForCollider(stone, Vector3.one);
			Assert.Equal(2, Played("One shot audio plays Thud"));

			var food = new GameObject("Apple").AddComponent<ScoringObject>();
			food.objectType = ScoringObjectType.Food;
			GameRoot.Game.HitScoringObject(food);
			Assert.Equal(1, Played("One shot audio plays Munch"));

			// Index 1 picks GameMusic and the call without an argument picks MenuMusic. Calling it
			// twice leaves the track looping and playing.
			sound.PlayMusic(1);
			Assert.Equal("GameMusic", sound.audio.clip.name);
			sound.PlayMusic();
			sound.PlayMusic();
			Assert.Equal("MenuMusic", sound.audio.clip.name);
			Assert.True(sound.audio.loop && sound.audio.isPlaying);
			// SwitchMusicState clears the clip, and after that PlayMusic(1) no longer starts
			// playback.
			sound.SwitchMusicState();
			Assert.Null(sound.audio.clip);
			sound.PlayMusic(1);
			Assert.False(sound.audio.isPlaying);
			TestHost.NoExceptions();
		}
	}
}
