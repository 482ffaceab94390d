// Stand-in for the host program that loads this plug-in: a plain replacement of its setup transport types.
using System.Collections.Generic;

namespace Agilent.B1500.Transport{

	/// <summary>A tagged, indexed setup parameter</summary>
	public class Parameter{

		/// <summary>The value</summary>
		private readonly string value;

		/// <summary>ctor</summary>
		/// <param name="tag">The tag</param>
		/// <param name="index">The index</param>
		/// <param name="value">The value</param>
		public Parameter(string tag, int index, string value){
			this.Tag = tag;
			this.Index = index;
			this.value = value;
		}

		/// <summary>The tag</summary>
		public string Tag{ get; private set; }

		/// <summary>The index</summary>
		public int Index{ get; private set; }

		/// <summary>Get the value</summary>
		/// <param name="value">In which the value is stored</param>
		public void GetValue(ref string value){
			value = this.value;
		}
	}

	/// <summary>The parameters of a setup, in the order they were added</summary>
	public class ParameterCollection{

		/// <summary>The parameters</summary>
		private readonly List<Parameter> parameters;

		/// <summary>ctor</summary>
		/// <param name="parameters">The parameters</param>
		internal ParameterCollection(List<Parameter> parameters){
			this.parameters = parameters;
		}

		/// <summary>The first parameter of a tag, or null</summary>
		public Parameter this[string tag]{ get{ return parameters.Find(p => p.Tag == tag); } }

		/// <summary>The parameter at a position</summary>
		public Parameter this[int position]{ get{ return parameters[position]; } }

		/// <summary>The positions of all parameters of a tag</summary>
		/// <param name="tag">The tag</param>
		/// <returns>The positions</returns>
		public int[] IndicesOf(string tag){
			List<int> positions = new List<int>();
			for(int i = 0; i < parameters.Count; i++){
				if(parameters[i].Tag == tag){
					positions.Add(i);
				}
			}
			return positions.ToArray();
		}
	}

	/// <summary>Writes and reads the parameters of a setup</summary>
	public interface IParameterPack{
		/// <summary>Add a parameter</summary>
		void AddParameter(string tag, int index, string value);
		/// <summary>The parameters</summary>
		ParameterCollection Parameters{ get; }
	}

	/// <summary>A named setup holding a parameter list</summary>
	public class GenericSetup{

		/// <summary>The setup's own parameters</summary>
		private readonly List<Parameter> parameters = new List<Parameter>();

		/// <summary>ctor</summary>
		/// <param name="name">The name</param>
		public GenericSetup(string name){
			this.Name = name;
		}

		/// <summary>The name</summary>
		public string Name{ get; private set; }

		/// <summary>Create a pack over this setup's parameters</summary>
		/// <returns>The pack</returns>
		public IParameterPack CreateParameterPack(){
			return new ParameterPack(parameters);
		}

		/// <summary>A pack over a parameter list</summary>
		private class ParameterPack: IParameterPack{

			/// <summary>The parameter list</summary>
			private readonly List<Parameter> parameters;

			/// <summary>ctor</summary>
			/// <param name="parameters">The parameter list</param>
			public ParameterPack(List<Parameter> parameters){
				this.parameters = parameters;
			}

			/// <summary>Add a parameter</summary>
			public void AddParameter(string tag, int index, string value){
				parameters.Add(new Parameter(tag, index, value));
			}

			/// <summary>The parameters</summary>
			public ParameterCollection Parameters{ get{ return new ParameterCollection(parameters); } }
		}
	}
}
