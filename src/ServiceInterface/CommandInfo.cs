using System;
using System.Collections.Specialized;

namespace Agilent.B1500.CommandInterface.ServiceInterface{

	/// <summary>Serializable command settings</summary>
	[Serializable]
	public class CommandInfo{

		/// <summary>The command settings as plain fields</summary>
		[Serializable]
		public class CommandInformationSet{
			/// <summary>Command file name, or an expression giving it</summary>
			public string   CommandFileName = string.Empty;
			/// <summary>Command argument, or an expression giving it</summary>
			public string   CommandArgument = string.Empty;
			/// <summary>Input vector expression</summary>
			public string   InputVector     = string.Empty;
			/// <summary>Input format, or an expression giving it</summary>
			public string   InputFormat     = string.Empty;
			/// <summary>Input parameters, one stdin line each</summary>
			public string[] InputParameters = new string[0];
		}

		/// <summary>Command file name</summary>
		private string commandFileName;
		/// <summary>Command argument</summary>
		private string commandArgument;
		/// <summary>Input vector</summary>
		private string inputVector;
		/// <summary>Input format</summary>
		private string inputFormat;
		/// <summary>Input parameters</summary>
		private StringCollection inputParameters;

		/// <summary>ctor</summary>
		public CommandInfo(){
			CommandInfoSet = new CommandInformationSet();
		}

		/// <summary>Command file name, or an expression giving it</summary>
		public string CommandFileName{ get{ return commandFileName; } set{ commandFileName = value; } }

		/// <summary>Command argument, or an expression giving it</summary>
		public string CommandArgument{ get{ return commandArgument; } set{ commandArgument = value; } }

		/// <summary>Input vector expression</summary>
		public string InputVector{ get{ return inputVector; } set{ inputVector = value; } }

		/// <summary>Input format, or an expression giving it</summary>
		public string InputFormat{ get{ return inputFormat; } set{ inputFormat = value; } }

		/// <summary>Input parameters, one stdin line each</summary>
		public StringCollection InputParameters{ get{ return inputParameters; } }

		/// <summary>The file-name part of the command file name</summary>
		public string CommandName{
			get{
				string name = (commandFileName != null)? commandFileName : string.Empty;
				return name.Substring(name.LastIndexOfAny(new char[]{ '\\', '/' }) + 1);
			}
		}

		/// <summary>Whether a command file name is set</summary>
		public bool IsValid{ get{ return !string.IsNullOrEmpty(commandFileName); } }

		/// <summary>Get or set all settings as one set</summary>
		public CommandInformationSet CommandInfoSet{
			get{
				CommandInformationSet command = new CommandInformationSet();
				command.CommandFileName = commandFileName;
				command.CommandArgument = commandArgument;
				command.InputVector     = inputVector;
				command.InputFormat     = inputFormat;
				command.InputParameters = new string[inputParameters.Count];
				inputParameters.CopyTo(command.InputParameters, 0);
				return command;
			}
			set{
				commandFileName = value.CommandFileName;
				commandArgument = value.CommandArgument;
				inputVector     = value.InputVector;
				inputFormat     = value.InputFormat;
				inputParameters = new StringCollection();
				inputParameters.AddRange(value.InputParameters);
			}
		}

		/// <summary>Deep copy</summary>
		/// <returns>The copy</returns>
		public CommandInfo Copy(){
			CommandInfo copy = new CommandInfo();
			copy.CommandInfoSet = CommandInfoSet;
			return copy;
		}
	}
}
