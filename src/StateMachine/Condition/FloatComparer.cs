using UnityEngine;

namespace StateMachine.Condition
{
	// summary
	//   Variable comparisson methods
	public enum FloatComparer
	{
		/// <summary>
		/// Each value names a comparison to apply between two float operands.
		/// </summary>
		Less,
		Greater,
		Equal,
		NotEqual,
		LessOrEqual,
		GreaterOrEqual
	}
}
