// Stand-in for the host program that loads this plug-in: a plain replacement of its plug-in types.
using System;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Scripting.Program;
using Agilent.B1500.Transport;

namespace Agilent.B1500.Scripting.Program.ServiceInterface{

	/// <summary>Gives the script object pool of the host</summary>
	/// <returns>The pool</returns>
	public delegate IdentifiableScriptObjectPool GetExternalScriptObjectPoolCallBack();

	/// <summary>A plug-in that a test script runs</summary>
	public interface IPlugin: ICloneable, IDisposable{
		/// <summary>Run on the script's pool</summary>
		void Run(IdentifiableScriptObjectPool pool);
		/// <summary>Abort a run</summary>
		void Abort();
		/// <summary>The line the script shows</summary>
		string GetLineString();
		/// <summary>Set the callback that gives the host's pool</summary>
		void SetGetExternalScriptObjectPoolCallBack(GetExternalScriptObjectPoolCallBack callback);
		/// <summary>Export the settings</summary>
		PluginData Export();
		/// <summary>Import the settings</summary>
		void Import(PluginData data);
	}

	/// <summary>Creates plug-ins for the host</summary>
	public interface IPluginProvider{
		/// <summary>Display name</summary>
		string Name{ get; }
		/// <summary>Display key</summary>
		string Keyword{ get; }
		/// <summary>Display icon</summary>
		RasterImageBearer Icon{ get; }
		/// <summary>Create a plug-in</summary>
		IPlugin CreatePlugin();
		/// <summary>Whether a plug-in comes from this provider</summary>
		bool IsPluginProvider(IPlugin plugin);
	}
}

namespace Agilent.B1500.Scripting.Program{

	/// <summary>The saved settings of a plug-in</summary>
	public class PluginData{

		/// <summary>The setup</summary>
		private readonly GenericSetup setup;

		/// <summary>ctor</summary>
		/// <param name="name">The plug-in name</param>
		/// <param name="setup">The setup</param>
		public PluginData(string name, GenericSetup setup){
			this.Name = name;
			this.setup = setup;
		}

		/// <summary>The plug-in name</summary>
		public string Name{ get; private set; }

		/// <summary>Get the setup</summary>
		/// <param name="setup">In which the setup is stored</param>
		public void GetData(ref GenericSetup setup){
			setup = this.setup;
		}
	}

	/// <summary>A plug-in ended abnormally</summary>
	public class PluginAbendException: Exception{

		/// <summary>ctor</summary>
		/// <param name="inner">The cause</param>
		public PluginAbendException(Exception inner):base("The plug-in ended abnormally.", inner){
		}
	}

	/// <summary>A plug-in was aborted</summary>
	public class PluginAbortedException: Exception{

		/// <summary>ctor</summary>
		public PluginAbortedException():base("The plug-in was aborted."){
		}
	}
}
