/*
 * Runs state-machine actions and conditions on a StateMachineRunner and checks their effects. The
 * animator actions tested are play, read state, set avatar and a damped float, along with the IK
 * goal and look-at actions. Also covered are the loaded-level name, path smoothing through the
 * pathfinding library's simple smooth modifier, and the A* scanning condition. Owner resets the
 * engine and builds the runner's object, with or without an Animator. Actions run through Run, IK
 * actions through AnimatorIK and conditions through Validate.
 */
using System.Collections.Generic;
using StateMachine;
using StateMachine.Action;
using StateMachine.Action.AStar;
using StateMachine.Action.UnityAnimator;
using StateMachine.Condition.AStar;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StateMachineTests
	{
		/// <summary>
		/// Engine.Reset runs first, so a second call to Owner, as in the first test, starts from a
		/// new engine state.
		/// </summary>
		static StateMachineRunner Owner(bool withAnimator)
		{
			Engine.Reset();
			var go = new GameObject("Owner");
			if (withAnimator) go.AddComponent<Animator>();
			return go.AddComponent<StateMachineRunner>();
		}

		[Fact]
		public void AnimatorActionsPlaySetAndReadTheOwnersAnimatorAndDampOverFrames()
		{
			var runner = Owner(true);
			var animator = runner.GetComponent<Animator>();
			var state = new IntParameter();
			var avatar = new Avatar();
			// This action is the only one with everyFrame set. The others finish inside Run, which
			// is why their results can be checked before any frame and why only this action stays
			// in runner.running.
			var damped = new SetFloat { parameter = new StringParameter("blend"), value = new FloatParameter(1f), dampTime = new FloatParameter(0.3f), everyFrame = true };
			runner.Run(
				new Play { hash = new IntParameter(Animator.StringToHash("Run")) },
				new GetPlayingState { store = state },
				new SetAvatar { avatar = new ObjectParameter(avatar) },
				new SetFloat { parameter = new StringParameter("speed"), value = new FloatParameter(2f) },
				damped);
			Assert.Equal(Animator.StringToHash("Run"), state.Value);
			Assert.Same(avatar, animator.avatar);
			Assert.Equal(2f, animator.GetFloat("speed"));
			Assert.Equal(new StateAction[] { damped }, runner.running);
			// With a damp time of 0.3 s, blend moves from 0 toward 1 over the frames. It is small
			// after one step, larger after 0.1 s and 1 to two decimals after 2 s more.
			Engine.Step();
			float early = animator.GetFloat("blend");
			Assert.InRange(early, 0.001f, 0.5f);
			Engine.Run(0.1f);
			Assert.InRange(animator.GetFloat("blend"), early + 0.01f, 0.9f);
			Engine.Run(2f);
			Assert.Equal(1f, animator.GetFloat("blend"), 2);

			var bare = Owner(false);
			var none = new IntParameter(-1);
			// The owner has no Animator. The action logs that it is disabled and leaves the stored
			// -1 untouched rather than throwing, which NoExceptions checks.
			bare.Run(new GetPlayingState { store = none, everyFrame = true });
			Engine.Step();
			Assert.Equal(-1, none.Value);
			Assert.True(TestHost.Logged("GetPlayingState > no Animator on Owner, action disabled"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void IKActionsSetTheirGoalsOnEachIKPassFollowingAMovingTarget()
		{
			var runner = Owner(true);
			var animator = runner.GetComponent<Animator>();
			var target = new GameObject("Target");
			target.transform.position = new Vector3(5, 0, 0);
			runner.Run(
				new SetIKPosition { goal = AvatarIKGoal.LeftHand, position = new Vector3Parameter(new Vector3(1, 2, 3)) },
				new SetIKPosition { goal = AvatarIKGoal.RightFoot, target = new ObjectParameter(target) },
				new SetIKRotation { goal = AvatarIKGoal.LeftHand, euler = new Vector3Parameter(new Vector3(0, 90, 0)) },
				new SetLookAtPosition { position = new Vector3Parameter(new Vector3(0, 1, 9)) });
			// A plain frame sets no IK goal. The goals appear only when the runner's AnimatorIK
			// pass is called.
			Engine.Step();
			Assert.Equal(Vector3.zero, animator.GetIKPosition(AvatarIKGoal.LeftHand));
			runner.AnimatorIK(0);
			Assert.Equal(new Vector3(1, 2, 3), animator.GetIKPosition(AvatarIKGoal.LeftHand));
			Assert.Equal(new Vector3(5, 0, 0), animator.GetIKPosition(AvatarIKGoal.RightFoot));
			Assert.Equal(Quaternion.Euler(0, 90, 0), animator.GetIKRotation(AvatarIKGoal.LeftHand));
			Assert.Equal(new Vector3(0, 1, 9), animator.lookAtPosition);
			// The right-foot goal follows the target's new position on the next IK pass, and all
			// four actions keep running.
			target.transform.position = new Vector3(6, 1, 0);
			runner.AnimatorIK(0);
			Assert.Equal(new Vector3(6, 1, 0), animator.GetIKPosition(AvatarIKGoal.RightFoot));
			Assert.Equal(4, runner.running.Count);
			TestHost.NoExceptions();
		}

		[Fact]
		public void LevelNameSmoothedPathAndScanningConditionComeFromTheEngineAndThePathfinder()
		{
			Engine.Reset();
			Engine.RegisterLevel(0, "Arena", () => { });
			Engine.RegisterLevel(1, "Yard", () => { });
			Engine.Start(0);
			var runner = new GameObject("Owner").AddComponent<StateMachineRunner>();
			// DontDestroyOnLoad keeps the runner alive through the load of level 1, so its
			// every-frame action can report the new name.
			Object.DontDestroyOnLoad(runner.gameObject);
			var level = new StringParameter();
			runner.Run(new GetLoadedLevel { _name = level, everyFrame = true });
			Assert.Equal("Arena", level.Value);
			Application.LoadLevel(1);
			// Two steps pass before "Yard" is read back.
			Engine.Step();
			Engine.Step();
			Assert.Equal("Yard", level.Value);

			var path = new ListParameter(new List<object> { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 4) });
			var smooth = new ListParameter();
			// Simple smoothing of the three-point path with an L-shaped corner gives 5 points,
			// keeping the first and last points as they were.
			runner.Run(new SmoothPath { vectorPath = path, storePath = smooth });
			Assert.Equal(5, smooth.Value.Count);
			Assert.Equal(Vector3.zero, (Vector3)smooth.Value[0]);
			Assert.Equal(new Vector3(1.875f, 0, 0.125f), (Vector3)smooth.Value[1]);
			Assert.Equal(new Vector3(3.25f, 0, 0.75f), (Vector3)smooth.Value[2]);
			Assert.Equal(new Vector3(4, 0, 4), (Vector3)smooth.Value[4]);
			// Bezier: 2^2 samples per segment on a curve through the corner that bends off the straight line.
			runner.Run(new SmoothPath { vectorPath = path, storePath = smooth, type = Pathfinding.SimpleSmoothModifier.SmoothType.Bezier });
			Assert.Equal(9, smooth.Value.Count);
			Assert.Equal(new Vector3(4, 0, 0), (Vector3)smooth.Value[4]);
			Assert.True(((Vector3)smooth.Value[2]).z < -0.1f);
			// Offset simple: the corner is cut into two points the set offset along its segments.
			var offsetSmooth = new SmoothPath { vectorPath = path, storePath = smooth, type = Pathfinding.SimpleSmoothModifier.SmoothType.OffsetSimple, iterations = new IntParameter(1), offset = new FloatParameter(1f) };
			runner.Run(offsetSmooth);
			// With an offset of 1, the corner (4, 0, 0) becomes (4 - 1, 0, 0) on the first segment
			// and (4, 0, 0 + 1) on the second.
			Assert.Equal(new List<object> { Vector3.zero, new Vector3(3, 0, 0), new Vector3(4, 0, 1), new Vector3(4, 0, 4) }, smooth.Value);
			// The same action is run again after its offset parameter changes, so the corner point
			// moves to 4 - 0.5 = 3.5 on x.
			offsetSmooth.offset.Value = 0.5f;
			runner.Run(offsetSmooth);
			Assert.Equal(new Vector3(3.5f, 0, 0), (Vector3)smooth.Value[1]);
			// The modifier's helper objects are gone by the end of the frame.
			Engine.Step();
			Assert.True(GameObject.Find("Smooth Path") == null);
			// An entry that is not a Vector3 makes the smoothing throw an InvalidCastException.
			path.Value[1] = "corner";
			Assert.Throws<System.InvalidCastException>(() => runner.Run(new SmoothPath { vectorPath = path, storePath = smooth }));

			// Without an AstarPath component, Validate throws a NullReferenceException. Once a
			// scanning AstarPath exists, the condition is true only when equals matches its state.
			Assert.Throws<System.NullReferenceException>(() => runner.Validate(new IsScanning { equals = new BoolParameter(true) }));
			runner.gameObject.AddComponent<AstarPath>().isScanning = true;
			Assert.True(runner.Validate(new IsScanning { equals = new BoolParameter(true) }));
			Assert.False(runner.Validate(new IsScanning { equals = new BoolParameter(false) }));
		}
	}
}
