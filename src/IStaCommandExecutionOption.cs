namespace Agilent.B1500.CommandInterface
{
	using System;

	/// <summary>
	/// A public interface class which provides the execution option of STA command.
	/// </summary>
	public interface IStaCommandExecutionOption : IDisposable
	{
		/// <summary>
		/// Gets the timeout value (milliseconds). This value may be changed by executing script.
		/// </summary>
		int Timeout { get; }

		/// <summary>
		/// Sets the abort signal. The method is called from the daemon process which is not blocked. Thus being call-backed by the daemon process;
		/// </summary>
		void RequestAbort();
	}
}
