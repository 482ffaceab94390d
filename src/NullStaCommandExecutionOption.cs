namespace Agilent.B1500.CommandInterface
{
	/// <summary>
	/// A public interface class which provides the null object.
	/// </summary>
	public class NullStaCommandExecutionOption : IStaCommandExecutionOption
	{
		/// <summary>
		/// Gets the zero value.
		/// </summary>
		public int Timeout
		{
			// Zero is returned instead of a real timeout; callers must treat 0 as the absence of a
			// configured timeout.
			get { return 0; }
		}

		/// <summary>
		/// Do nothing.
		/// </summary>
		public void RequestAbort()
		{
		}

		/// <summary>
		/// Do nothing.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
