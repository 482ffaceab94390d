using System;

namespace Agilent.B1500.CommandInterface.ServiceInterface{

	/// <summary>The result of a command</summary>
	[Serializable]
	public class ResultInfo{

		/// <summary>ctor</summary>
		/// <param name="exitCode">Exit code</param>
		/// <param name="stdout">Stdout</param>
		/// <param name="stderr">Stderr</param>
		public ResultInfo(int exitCode, string stdout, string stderr){
			this.ExitCode = exitCode;
			this.Stdout   = stdout;
			this.Stderr   = stderr;
		}

		/// <summary>Exit code</summary>
		public int ExitCode{ get; private set; }

		/// <summary>Stdout</summary>
		public string Stdout{ get; private set; }

		/// <summary>Stderr</summary>
		public string Stderr{ get; private set; }

		/// <summary>Copy</summary>
		/// <returns>The copy</returns>
		public ResultInfo Copy(){
			return new ResultInfo(ExitCode, Stdout, Stderr);
		}
	}
}
