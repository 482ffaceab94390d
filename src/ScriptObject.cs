namespace Agilent.B1500.CommandInterface
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;

	using Agilent.B1500.Scripting;
	using Agilent.B1500.Scripting.ServiceInterface;

	/// <summary>
	/// Represents a script resource which can be accessed at runtime.
	/// </summary>
	public class ScriptObject
	{
		private IdentifiableScriptObjectPool pool;
		private bool systemReservedName;

		/// <summary>
		/// Initializes the new instance of <see cref="ScriptObject"></see>.
		/// </summary>
		/// <param name="pool">In which the script resource may exist.</param>
		public ScriptObject( IdentifiableScriptObjectPool pool )
		{
			if( pool!=null ){
				this.pool = pool;
				// Names starting with "@" are hidden from the name lists while this stays false;
				// nothing shown sets it to true.
				this.systemReservedName = false;
				return;
			}
			throw new ArgumentNullException();
		}

		/// <summary>
		/// Gets a script resource associated with the name specified by a parameter. The name can include a model number script object name.
		/// </summary>
		/// <param name="variableName">The object name.</param>
		/// <returns>Retrieved result.</returns>
		public IIdentifiableScriptObject GetObject( string variableName )
		{
			IIdentifiableScriptObject sobj = null;
			// Null or empty names return null without querying the pool.
			if( variableName != null && variableName.Length > 0 )
				sobj = pool.QueryObject( variableName );

			return sobj;
		}

		/// <summary>
		/// Gets all of what model number script object names are attached to a resource.
		/// </summary>
		/// <returns>Retrieved result.</returns>
		public IIdentifiableScriptObject[] GetObjectsByNumericVariable()
		{
			IdentifiableScriptObjectPool pool = this.pool.QueryObjectsByIDAndTypedEvaluationType( typeof(Variable), typeof(NumericType) );
			return createObjectArray( pool );
		}

		/// <summary>
		/// Gets all of what text script object names are attached to a resource.
		/// </summary>
		/// <returns>Retrieved result.</returns>
		public IIdentifiableScriptObject[] GetObjectsByStringVariable()
		{
			IdentifiableScriptObjectPool pool = this.pool.QueryObjectsByIDAndTypedEvaluationType( typeof(Variable), typeof(StringType) );
			return createObjectArray( pool );
		}

		/// <summary>
		/// Gets all of what vector script object names are attached to a resource.
		/// </summary>
		/// <returns>Retrieved result.</returns>
		public IIdentifiableScriptObject[] GetObjectsByVectorVariable()
		{
			IdentifiableScriptObjectPool pool = this.pool.QueryObjectsByIDAndTypedEvaluationType( typeof(Variable), typeof(VectorDataType) );
			return createObjectArray( pool );
		}

		private IIdentifiableScriptObject[] createObjectArray( IdentifiableScriptObjectPool pool )
		{
			ArrayList array = new ArrayList();

			// Walks from the filtered pool up through each Parent, so objects of outer pools
			// follow those of inner pools and a name defined at both levels appears twice.
			for( ; pool!=null ; pool=pool.Parent )
				array.AddRange( pool.Pool );

			return (IIdentifiableScriptObject[])array.ToArray(typeof(IIdentifiableScriptObject));
		}

		/// <summary>
		/// Gets all of what model number names are sorted and attached to a resource.
		/// </summary>
		/// <returns>Retrieved result.</returns>
		public string[] GetObjectNamesByNumericVariable()
		{
			return createObjectNameArray( GetObjectsByNumericVariable() );
		}

		/// <summary>
		/// Gets all of what text data names are sorted and attached to a resource.
		/// </summary>
		/// <returns>Retrieved result.</returns>
		public string[] GetObjectNamesByStringVariable()
		{
			return createObjectNameArray( GetObjectsByStringVariable() );
		}

		/// <summary>
		/// Gets all of what vector data names are sorted and attached to a resource.
		/// </summary>
		/// <returns>Retrieved result.</returns>
		public string[] GetObjectNamesByVectorVariable()
		{
			return createObjectNameArray( GetObjectsByVectorVariable() );
		}
		
		private string[] createObjectNameArray( IIdentifiableScriptObject[] sobjs )
		{
			StringCollection r = new StringCollection();
			foreach( IIdentifiableScriptObject sobj in sobjs )
			{
				string name = sobj.Label;
				// The "@" test keeps system-reserved names out unless systemReservedName is set.
				if( !name.StartsWith("@") || systemReservedName )
					r.Add( sobj.Label );
			}
			
			string[] names = new string[r.Count];
			r.CopyTo( names, 0 );
			// Sorting uses the current culture's ordinal rules of Array.Sort for strings, so the
			// order is alphabetical rather than by pool level.
			Array.Sort( names );
			return names;
		}
	}
}
