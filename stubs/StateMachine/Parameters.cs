// Stand-in for the state-machine runtime: action parameters (shared value holders) and their attributes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// A value an action reads or stores; actions that share one instance share its value.
	/// isNone marks a parameter left unassigned on purpose.
	/// </summary>
	[Serializable]
	public abstract class Parameter
	{
		public bool isNone;

		internal abstract void SetBoxed(object value);

		/// <summary>
		/// Gives every null parameter field of an action or condition a new parameter: holding its DefaultValue,
		/// marked isNone for RequiredField(None), holding the owner for RequiredField(Owner).
		/// </summary>
		internal static void FillUnset(object node, GameObject owner)
		{
			foreach (var f in node.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!typeof(Parameter).IsAssignableFrom(f.FieldType) || f.GetValue(node) != null) continue;
				var p = (Parameter)Activator.CreateInstance(f.FieldType);
				var def = f.GetCustomAttribute<DefaultValueAttribute>();
				if (def != null) p.SetBoxed(def.value);
				var req = f.GetCustomAttribute<RequiredFieldAttribute>();
				string reference = req != null ? req.reference.ToString() : "";
				if (reference == "None") p.isNone = true;
				else if (reference == "Owner" && p is ObjectParameter op) op.Value = owner;
				else if (reference == "Required") Debug.LogWarning(node.GetType().Name + " > required field " + f.Name + " is not set");
				f.SetValue(node, p);
			}
		}
	}

	[Serializable]
	public abstract class Parameter<T> : Parameter
	{
		public T Value { get; set; }

		internal override void SetBoxed(object value)
		{
			Value = value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
		}

		public override string ToString() { return Value == null ? "null" : Value.ToString(); }
	}

	[Serializable]
	public class IntParameter : Parameter<int>
	{
		public IntParameter() { }
		public IntParameter(int value) { Value = value; }
		public static implicit operator int(IntParameter p) { return p.Value; }
	}

	[Serializable]
	public class FloatParameter : Parameter<float>
	{
		public FloatParameter() { }
		public FloatParameter(float value) { Value = value; }
	}

	[Serializable]
	public class BoolParameter : Parameter<bool>
	{
		public BoolParameter() { }
		public BoolParameter(bool value) { Value = value; }
	}

	[Serializable]
	public class StringParameter : Parameter<string>
	{
		public StringParameter() { }
		public StringParameter(string value) { Value = value; }
	}

	[Serializable]
	public class Vector3Parameter : Parameter<Vector3>
	{
		public Vector3Parameter() { }
		public Vector3Parameter(Vector3 value) { Value = value; }
	}

	[Serializable]
	public class ObjectParameter : Parameter<UnityEngine.Object>
	{
		public ObjectParameter() { }
		public ObjectParameter(UnityEngine.Object value) { Value = value; }
	}

	[Serializable]
	public class ListParameter : Parameter<List<object>>
	{
		public ListParameter() { Value = new List<object>(); }
		public ListParameter(List<object> value) { Value = value; }
	}

	/// <summary>Editor info of an action or condition.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class InfoAttribute : Attribute
	{
		public string category;
		public string description;
		public string url;
	}

	/// <summary>Fields shown with one value of an enum field.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class CompoundAttribute : Attribute
	{
		public readonly int value;
		public readonly string[] fields;
		public CompoundAttribute(int value, params string[] fields) { this.value = value; this.fields = fields; }
	}

	/// <summary>The value a parameter starts with.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DefaultValueAttribute : Attribute
	{
		public readonly object value;
		public DefaultValueAttribute(object value) { this.value = value; }
	}

	/// <summary>The type of object an ObjectParameter accepts.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ObjectTypeAttribute : Attribute
	{
		public readonly Type type;
		public ObjectTypeAttribute(Type type) { this.type = type; }
	}

	/// <summary>A parameter that must be set; reference is a DefaultReference (None, Owner or Required).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
		public readonly object reference = "Required";
		public RequiredFieldAttribute() { }
		public RequiredFieldAttribute(object reference) { this.reference = reference; }
	}
}
