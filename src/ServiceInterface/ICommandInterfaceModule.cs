using Agilent.B1500.Scripting.Program.ServiceInterface;

namespace Agilent.B1500.CommandInterface.ServiceInterface{

	/// <summary>Service interface of the command interface module</summary>
	public interface ICommandInterfaceModule: IPlugin{

		/// <summary>Get or set the command information</summary>
		CommandInfo CommandInfo{ get; set; }

		/// <summary>Get or set the variables information</summary>
		VariableInfo VariableInfo{ get; set; }

		/// <summary>Get the result information</summary>
		ResultInfo ResultInfo{ get; }

		/// <summary>Get the names of numeric variables</summary>
		/// <returns>The names</returns>
		string[] GetNumericVariables();

		/// <summary>Get the names of string variables</summary>
		/// <returns>The names</returns>
		string[] GetStringVariables();

		/// <summary>Get the names of vector variables</summary>
		/// <returns>The names</returns>
		string[] GetVectorVariables();
	}
}
