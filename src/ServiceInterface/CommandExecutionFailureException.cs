using System;

namespace Agilent.B1500.CommandInterface.ServiceInterface{

	/// <summary>The command could not be executed</summary>
	[Serializable]
	public class CommandExecutionFailureException: Exception{

		/// <summary>ctor</summary>
		/// <param name="inner">The cause</param>
		public CommandExecutionFailureException(Exception inner):base(inner.Message, inner){
		}
	}
}
