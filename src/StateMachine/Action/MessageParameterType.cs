/*
 * Lists the kinds of value a message parameter can carry, or none.
 */
using System;

namespace StateMachine.Action
{
	public enum MessageParameterType
	{
		None,
		Int,
		Float,
		String,
		Object
	}
}
