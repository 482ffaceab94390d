using System.Drawing;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Scripting.Program;
using Agilent.B1500.Scripting.Program.ServiceInterface;

namespace Agilent.B1500.CommandInterface{

	/// <summary>Command interface plugin provider</summary>
	public class CommandInterfacePluginProvider: IPluginProvider{

		/// <summary>Command execution title</summary>
		private const string title = "Command Execution";
		/// <summary>Command interface icon(16x16 bmp)</summary>
		private static readonly Image icon =
			new Bitmap(typeof(CommandInterfacePluginProvider), "Command.bmp");

		/// <summary>Display name of this provider</summary>
		public string Name{ get{ return title; } }

		/// <summary>Display key of this provider</summary>
		public string Keyword{ get{ return title; } }

		/// <summary>Display icon of this provider</summary>
		public RasterImageBearer Icon{ get{ return new RasterImageBearer(icon); } }

		/// <summary>Create an instance of command interface plugin</summary>
		/// <returns>An instance of command interface plugin</returns>
		public IPlugin CreatePlugin(){
			// Each call creates a module with empty command settings and no output variables.
			return new CommandInterfaceModule();
		}

		/// <summary>Distinguish whether a plugin was provided by self or not</summary>
		/// <param name="plugin">Instance of IPlugin to distinguish</param>
		/// <returns>Whether provided or not</returns>
		public bool IsPluginProvider(IPlugin plugin){
			// Only instances of this module type are claimed, including derived types.
			return plugin is CommandInterfaceModule;
		}
	}
}
