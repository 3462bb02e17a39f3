namespace Commons
{
	/// <summary>
	/// General interface for any precondition check
	/// </summary>
	public interface IPrecondition
	{
		/// <summary>
		/// Check reports whether the condition holds, and HandleError reacts when it does not.
		/// </summary>
		bool Check();
		void HandleError();
	}
}
