using System;

namespace Agilent.B1500.CommandInterface.ServiceInterface{

	/// <summary>Serializable names of the script variables that receive the results</summary>
	[Serializable]
	public class VariableInfo{

		/// <summary>The variable names as plain fields</summary>
		[Serializable]
		public class VariableInformationSet{
			/// <summary>Variable of the exit code</summary>
			public string ExitCodeOutput     = string.Empty;
			/// <summary>Variable of stdout</summary>
			public string StdoutOutput       = string.Empty;
			/// <summary>Variable of stderr</summary>
			public string StderrOutput       = string.Empty;
			/// <summary>Variable of the length of stdout</summary>
			public string StdoutLengthOutput = string.Empty;
			/// <summary>Variable of the length of stderr</summary>
			public string StderrLengthOutput = string.Empty;
			/// <summary>Variable of the first number of stdout</summary>
			public string ValueOutput        = string.Empty;
			/// <summary>Vector variable of the numbers of stdout</summary>
			public string ValuesOutput       = string.Empty;

			/// <summary>Copy</summary>
			/// <returns>The copy</returns>
			internal VariableInformationSet copy(){
				return (VariableInformationSet)MemberwiseClone();
			}
		}

		/// <summary>The variable names</summary>
		private VariableInformationSet variable = new VariableInformationSet();

		/// <summary>Variable of the exit code</summary>
		public string ExitCodeOutput{ get{ return variable.ExitCodeOutput; } set{ variable.ExitCodeOutput = value; } }

		/// <summary>Variable of stdout</summary>
		public string StdoutOutput{ get{ return variable.StdoutOutput; } set{ variable.StdoutOutput = value; } }

		/// <summary>Variable of stderr</summary>
		public string StderrOutput{ get{ return variable.StderrOutput; } set{ variable.StderrOutput = value; } }

		/// <summary>Variable of the length of stdout</summary>
		public string StdoutLengthOutput{ get{ return variable.StdoutLengthOutput; } set{ variable.StdoutLengthOutput = value; } }

		/// <summary>Variable of the length of stderr</summary>
		public string StderrLengthOutput{ get{ return variable.StderrLengthOutput; } set{ variable.StderrLengthOutput = value; } }

		/// <summary>Variable of the first number of stdout</summary>
		public string ValueOutput{ get{ return variable.ValueOutput; } set{ variable.ValueOutput = value; } }

		/// <summary>Vector variable of the numbers of stdout</summary>
		public string ValuesOutput{ get{ return variable.ValuesOutput; } set{ variable.ValuesOutput = value; } }

		/// <summary>Get or set all names as one set</summary>
		public VariableInformationSet VariableInfoSet{ get{ return variable.copy(); } set{ variable = value.copy(); } }

		/// <summary>Copy</summary>
		/// <returns>The copy</returns>
		public VariableInfo Copy(){
			VariableInfo copy = new VariableInfo();
			copy.VariableInfoSet = VariableInfoSet;
			return copy;
		}
	}
}
