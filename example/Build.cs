// The host's helpers for building level objects in code, as a scene file would hold them.
using UnityEngine;

namespace Example
{
	public static class Build
	{
		/// <summary>The layers the levels use: NGUI's UI layer, the ground, and pickups the player's activator looks for.</summary>
		public const int UILayer = 5, GroundLayer = 8, PickupLayer = 9;

		public static GameObject Obj(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
		{
			var go = Obj(name, parent);
			go.transform.localPosition = localPosition;
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			return Obj(name, parent).AddComponent<T>();
		}

		public static UILabel Label(string name, Transform parent, string text = "")
		{
			var label = Add<UILabel>(name, parent);
			label.text = text;
			return label;
		}

		public static UISprite Sprite(string name, Transform parent, string spriteName)
		{
			var sprite = Add<UISprite>(name, parent);
			sprite.spriteName = spriteName;
			return sprite;
		}

		/// <summary>A button whose click calls target.method, as a scene wires an NGUI button.</summary>
		public static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
		{
			var button = Add<UIButton>(name, parent);
			if (target != null) button.onClick.Add(new EventDelegate(target, method));
			return button;
		}

		/// <summary>A menu panel with a show tween (group 0) that slides it in.</summary>
		public static T Panel<T>(string name, Transform parent, float duration = 0.25f) where T : MenuPanel
		{
			var panel = Add<T>(name, parent);
			panel.showTweenGroup = 0;
			var tween = panel.gameObject.AddComponent<TweenPosition>();
			tween.tweenGroup = 0;
			tween.duration = duration;
			tween.from = new Vector3(0, -800, 0);
			tween.to = Vector3.zero;
			return panel;
		}

		public static PropertyReference Ref(Component target, string member)
		{
			return new PropertyReference(target, member);
		}

		public static T Bind<T>(UILabel label, Component source, string member, string format = "{0}") where T : BindLabelValue
		{
			var bind = label.gameObject.AddComponent<T>();
			bind.source = Ref(source, member);
			bind.textFormat = format;
			return bind;
		}

		public static AudioClip Clip(string name, float length = 1f)
		{
			return AudioClip.Create(name, length);
		}

		/// <summary>Sets a serialized field by name, as a scene file does for protected and private ones.</summary>
		public static void Field(Component target, string field, object value)
		{
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, flags | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new System.ArgumentException(target.GetType().Name + " has no field " + field);
		}

		public static AnimationClip Anim(string name, float length)
		{
			return new AnimationClip { name = name, length = length };
		}

		/// <summary>A visible world object: a renderer with its material, at a local position.</summary>
		public static GameObject Shape(string name, Transform parent, Vector3 localPosition, string material)
		{
			var go = Obj(name, parent, localPosition);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(material);
			return go;
		}

		public static T Box<T>(GameObject go, Vector3 size) where T : Collider
		{
			var c = go.AddComponent<T>();
			if (c is BoxCollider box) box.size = size;
			else if (c is SphereCollider sphere) sphere.radius = size.x * 0.5f;
			return c;
		}
	}
}
