// Stand-in for the host program that loads this plug-in: a plain replacement of its function-module types.
using System;
using Agilent.B1500.Library.ServiceInterface;

namespace Agilent.B1500.Library.ServiceInterface{

	/// <summary>Properties of a function module</summary>
	[Flags]
	public enum ModuleProperties{
		/// <summary>Not a standard component of the host</summary>
		NonStandardComponent = 1
	}
}

namespace Agilent.B1500.Library{

	/// <summary>A function module that the host saves and disposes</summary>
	public abstract class FunctionModule: IDisposable{

		/// <summary>The module's properties</summary>
		private ModuleProperties properties;

		/// <summary>The module's properties, as the host reads them</summary>
		public ModuleProperties Properties{ get{ return properties; } }

		/// <summary>Dispose</summary>
		public void Dispose(){
			Dispose(true);
		}

		/// <summary>Release resources</summary>
		/// <param name="disposing">Whether this should be disposed</param>
		protected virtual void Dispose(bool disposing){
		}

		/// <summary>Save the module</summary>
		public void Save(){
			OnSave();
		}

		/// <summary>Called when the module is saved</summary>
		protected virtual void OnSave(){
		}

		/// <summary>Add a property to the module</summary>
		/// <param name="property">The property</param>
		protected void SetProperty(ModuleProperties property){
			properties |= property;
		}
	}

	/// <summary>Names the code, data and profile types of a function module</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class FunctionModuleAttribute: Attribute{

		/// <summary>ctor; the stand-in keeps none of the types, which only the host reads</summary>
		/// <param name="code">Code module type</param>
		/// <param name="data">Data module type</param>
		/// <param name="profile">Profile type</param>
		public FunctionModuleAttribute(Type code, Type data, Type profile){
		}

		/// <summary>Whether the host controls modification</summary>
		public bool ModificationControl{ get; set; }
	}

	/// <summary>Code part of a function module</summary>
	public class CodeModule{
	}

	/// <summary>Data part of a function module</summary>
	public class DataModule{
	}

	/// <summary>Private profile of a function module</summary>
	public class PrivateProfile{
	}
}
