// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour): shortcuts, enabled, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectRaw;
		[NonSerialized] internal bool awoken, started, enabledCalled;
		internal bool enabledRaw = true;

		public GameObject gameObject { get { return gameObjectRaw; } internal set { gameObjectRaw = value; } }

		public override string name { get { return gameObjectRaw != null ? gameObjectRaw.name : base.name; } set { if (gameObjectRaw != null) gameObjectRaw.name = value; else base.name = value; } }

		public Transform transform { get { return gameObjectRaw.transform; } }
		public string tag { get { return gameObjectRaw.tag; } set { gameObjectRaw.tag = value; } }
		public Rigidbody rigidbody { get { return gameObjectRaw.rigidbody; } }
		public Collider collider { get { return gameObjectRaw.collider; } }
		public AudioSource audio { get { return gameObjectRaw.audio; } }
		public Animation animation { get { return gameObjectRaw.animation; } }
		public Renderer renderer { get { return gameObjectRaw.renderer; } }
		public Camera camera { get { return gameObjectRaw.camera; } }
		public Light light { get { return gameObjectRaw.light; } }

		public T GetComponent<T>() { return gameObjectRaw.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectRaw.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObjectRaw.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return gameObjectRaw.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObjectRaw.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObjectRaw.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObjectRaw.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRaw.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectRaw.GetComponentInParent<T>(); }
		public bool CompareTag(string tag) { return gameObjectRaw.tag == tag; }
		public void SendMessage(string methodName) { gameObjectRaw.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectRaw.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (value == enabledRaw) return;
				enabledRaw = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledRaw && gameObject != null && gameObject.activeInHierarchy; } }

	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly MonoBehaviour owner;
		internal float resumeAt = -1f;
		internal bool waitFixed, done;
		internal int lastFrame;
		internal Coroutine waitingOn;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();


		/// <summary>
		/// The coroutine starts even when the GameObject is inactive. Unity instead logs an error
		/// and does not start a coroutine on an inactive object.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			Engine.Advance(co);
			return co;
		}

		/// <summary>
		/// A name with no matching method leaves m null, and the Invoke call then throws here.
		/// Unity instead logs that the coroutine couldn't be started.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}


		public void StopAllCoroutines()
		{
			foreach (var co in coroutines) co.done = true;
			coroutines.Clear();
		}


	}
}
