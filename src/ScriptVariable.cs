namespace Agilent.B1500.CommandInterface
{
	using System;

	using Agilent.B1500.Scripting;
	using Agilent.B1500.Scripting.ServiceInterface;
	using Agilent.B1500.DataModels;

	/// <summary>
	/// Represents a script variable which can be accessed at runtime.
	/// </summary>
	public class ScriptVariable
	{
		private string variableName;
		private ScriptObject scriptObject;

		/// <summary>
		/// Initializes the new instance of <see cref="ScriptVariable"></see>.
		/// </summary>
		/// <param name="variableName">Variable name.</param>
		/// <param name="pool">Pool which may include the variable.</param>
		public ScriptVariable( string variableName, IdentifiableScriptObjectPool pool )
		{
			if( variableName!=null && variableName.Length>0 && pool!=null ){
				this.variableName = variableName;
				scriptObject = new ScriptObject(pool);
				// The name must resolve to a Variable or Constant when constructed; the lookup is
				// repeated on every later access, so a name removed afterwards yields null or
				// no-op.
				if( !this.isVariable && !this.isConstant )
					throw new ArgumentException();
			} else throw new ArgumentNullException();
		}

		/// <summary>
		/// Gets whether the variable can be changed
		/// </summary>
		public bool CanChange
		{
			// Constants can be read but not assigned, so only Variable counts as changeable.
			get{ return this.isVariable; }
		}

		private bool isVariable
		{
			get{
				IIdentifiableScriptObject sobj = scriptObject.GetObject( variableName );
				return sobj is Variable;
			}
		}

		private bool isConstant
		{
			get{
				IIdentifiableScriptObject sobj = scriptObject.GetObject( variableName );
				return sobj is Constant;
			}
		}

		/// <summary>
		/// Gets a variable.
		/// </summary>
		/// <param name="val">In which the result is stored.</param>
		public void GetValue( ref string val )
		{
			if( GetValue() is string )
				val = (string)GetValue();
		}

		/// <summary>
		/// Gets a variable.
		/// </summary>
		/// <param name="val">In which the result is stored.</param>
		public void GetValue( ref double val )
		{
			if( GetValue() is double )
				val = (double)GetValue();
		}

		/// <summary>
		/// Gets a variable.
		/// </summary>
		/// <param name="val">In which the result is stored.</param>
		public void GetValue( ref double[][] val )
		{
			if( GetValue() is double[][] )
				val = (double[][])GetValue();
		}

		/// <summary>
		/// Gets a variable.
		/// </summary>
		/// <returns>The result of this acquisition.</returns>
		public object GetValue()
		{
			IIdentifiableScriptObject sobj = scriptObject.GetObject( variableName );

			object result = null;
			if( sobj is Variable )
				result = ((Variable)sobj).DoEvaluation();
			else if( sobj is Constant )
				result = ((Constant)sobj).DoEvaluation();

			// An unresolved name returns null rather than throwing.
			if( result != null )
			{
				if( result is IQualifiedDouble )
					result = ((IQualifiedDouble)result).Value;
				else if( result is IQualifiedDoubleVectorCollection )
					result = createVectorArray( (IQualifiedDoubleVectorCollection)result );
			}

			return result;
		}

		/// <summary>
		/// Sets data to a variable.
		/// </summary>
		/// <param name="val">Full string.</param>
		public void SetValue( string val )
		{
			// A null string is stored as String.Empty.
			this.setValue( new StringType(val != null ? val : String.Empty));
		}

		/// <summary>
		/// Sets data to a variable.
		/// </summary>
		/// <param name="val">A value.</param>
		public void SetValue( double val )
		{
			this.setValue( new NumericType(val) );
		}

		/// <summary>
		/// Sets data to a variable.
		/// </summary>
		/// <param name="val">Data array.</param>
		public void SetValue( double[][] val )
		{
			// A null array throws NullReferenceException from createVectorCollection before
			// setValue's null check is reached.
			this.setValue( new VectorDataType(createVectorCollection(val)) );
		}

		private void setValue( ScriptDataType val )
		{
			if( val != null )
			{
				IIdentifiableScriptObject sobj = scriptObject.GetObject( variableName );
				// Assigning to a Constant is silently ignored; only Variables are changed.
				if( sobj is Variable )
					((Variable)sobj).Assign( val );
			}
			else throw new ArgumentNullException();
		}

		private double[][] createVectorArray( IQualifiedDoubleVectorCollection vectors )
		{
			double[][] varray = new double[vectors.Count][];
			for(int i=0; i<vectors.Count; i++){
				IQualifiedDouble[] qvector = vectors[i];
				double[] vector = new double[qvector.Length];
				for(int j=0; j<qvector.Length; j++) vector[j] = qvector[j].Value;
				varray[i] = vector;
			}
			return varray;
		}

		private QualifiedDoubleVectorCollection createVectorCollection( double[][] varray )
		{
			IQualifiedDouble[][] vectors = new IQualifiedDouble[varray.Length][];
			for(int i=0; i<varray.Length; i++){
				double[] vector = varray[i];
				IQualifiedDouble[] qvector = new IQualifiedDouble[vector.Length];
				// Every element is wrapped as a full-scale qualified double, so any qualifier from
				// an earlier value is not kept.
				for(int j=0; j<vector.Length; j++) qvector[j] = new FullScaleQualifiedDouble(vector[j]);
				vectors[i] = qvector;
			}
			return new QualifiedDoubleVectorCollection( vectors );
		}
	}
}
