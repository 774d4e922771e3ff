/*
 * A custom exception type that keeps the standard Exception constructors and can be serialized
 * through the base class.
 */
using System;

[Serializable]
public class StaminaFailure : Exception {
	// Constructors

	public StaminaFailure() { }

	public StaminaFailure(string message) : base(message) { }

	public StaminaFailure(string message, Exception inner) : base(message, inner) { }

	/// <summary>
	/// Rebuilds the exception from serialized data during deserialization.
	/// </summary>
	protected StaminaFailure(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
