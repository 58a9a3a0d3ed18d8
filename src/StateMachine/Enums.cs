/*
 * Declares three unrelated enums: default reference kinds, element value types, and which
 * reflected members to use.
 */
using System;

namespace StateMachine
{
	public enum DefaultReference
	{
		None,
		Owner,
		Required,
	}
	
	public enum ElementType
	{
		Int,
		Float,
		String,
		Object,
		Vector2,
		Vector3,
		Bool,
		Color,
		SystemObject
	}
	
	public enum ReflectionType
	{
		Fields,
		Properties,
		FieldsAndProperties,
		Methods
	}
}
