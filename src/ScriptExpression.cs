namespace Agilent.B1500.CommandInterface
{
	using System;

	using Agilent.B1500.Scripting;
	using Agilent.B1500.Scripting.ServiceInterface;
	using Agilent.B1500.DataModels;

	/// <summary>
	/// Represents a script expression which can be compiled at runtime.
	/// </summary>
	public class ScriptExpression
	{
		private object val;

		/// <summary>
		/// Initializes the new instance of <see cref="ScriptExpression"></see>.
		/// </summary>
		/// <param name="expression">An expression. Operators, constants and parameters can exist in the expression. It does not accept a parameter including an escape character.</param>
		/// <param name="pool">The instance includes object(s) which are called as parameter by the expression.</param>
		public ScriptExpression( string expression, IdentifiableScriptObjectPool pool )
		{
			if( expression!=null && expression.Length>0 && pool!=null ){
				ExpressionParser parser = new ExpressionParser();
				// The expression is parsed and evaluated once here; later GetValue calls return
				// this stored result and never re-evaluate.
				val = parser.Parse(expression, pool).DoEvaluation();
				return;
			}

			// Null, empty expression or null pool all raise ArgumentNullException, including the
			// empty-string case.
			throw new ArgumentNullException();
		}

		/// <summary>
		/// Gets the evaluation result of this expression with the need type conversion trial.
		/// </summary>
		/// <param name="val">In which the evaluation result is stored.</param>
		public void GetValue( ref string val )
		{
			// Each typed overload leaves the caller's value untouched when the result has another
			// type, so the caller's initial value acts as a fallback.
			if( GetValue() is string )
				val = (string)GetValue();
		}

		/// <summary>
		/// Gets the evaluation result of this expression with the need type conversion trial.
		/// </summary>
		/// <param name="val">In which the evaluation result is stored.</param>
		public void GetValue( ref double val )
		{
			if( GetValue() is double )
				val = (double)GetValue();
		}

		/// <summary>
		/// Gets the evaluation result of this expression with the need type conversion trial.
		/// </summary>
		/// <param name="val">In which the evaluation result is stored.</param>
		public void GetValue( ref double[][] val )
		{
			if( GetValue() is double[][] )
				val = (double[][])GetValue();
		}

		/// <summary>
		/// Gets the evaluation result of this expression.
		/// </summary>
		/// <returns>The evaluation result of this expression.</returns>
		public object GetValue()
		{
			object result = val;
			// Qualified doubles are unwrapped to plain double and vector collections to
			// double[][], so the typed overloads can match on those types.
			if( result is IQualifiedDouble )
				result = ((IQualifiedDouble)result).Value;
			else if( result is IQualifiedDoubleVectorCollection )
				result = createVectorArray( (IQualifiedDoubleVectorCollection)result );

			return result;
		}

		/// <summary>
		/// Produces a jagged array, one row per vector; each row keeps its own length, e.g. vectors
		/// of 3 and 5 points give rows of length 3 and 5.
		/// </summary>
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
	}
}
