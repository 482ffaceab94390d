// Stand-in for the host program that loads this plug-in: a plain replacement of its scripting types.
// The host's expression language is not rebuilt: an expression is a number, a quoted string or a name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Scripting.ServiceInterface;

namespace Agilent.B1500.Scripting.ServiceInterface{

	/// <summary>A script object known by its label</summary>
	public interface IIdentifiableScriptObject{
		/// <summary>The label</summary>
		string Label{ get; }
	}
}

namespace Agilent.B1500.Scripting{

	/// <summary>A failure of the scripting engine</summary>
	public class ScriptingException: Exception{

		/// <summary>ctor</summary>
		/// <param name="message">Message</param>
		public ScriptingException(string message):base(message){
		}
	}

	/// <summary>A typed script value</summary>
	public abstract class ScriptDataType{

		/// <summary>Evaluate the value as the plug-in reads it</summary>
		/// <returns>The value</returns>
		public abstract object DoEvaluation();
	}

	/// <summary>A numeric value</summary>
	public class NumericType: ScriptDataType{

		/// <summary>The value</summary>
		private readonly double value;

		/// <summary>ctor</summary>
		/// <param name="value">The value</param>
		public NumericType(double value){
			this.value = value;
		}

		/// <summary>Evaluate</summary>
		/// <returns>An IQualifiedDouble</returns>
		public override object DoEvaluation(){
			return new FullScaleQualifiedDouble(value);
		}
	}

	/// <summary>A string value</summary>
	public class StringType: ScriptDataType{

		/// <summary>The value</summary>
		private readonly string value;

		/// <summary>ctor</summary>
		/// <param name="value">The value</param>
		public StringType(string value){
			this.value = value;
		}

		/// <summary>Evaluate</summary>
		/// <returns>The string</returns>
		public override object DoEvaluation(){
			return value;
		}
	}

	/// <summary>A vector value</summary>
	public class VectorDataType: ScriptDataType{

		/// <summary>The value</summary>
		private readonly QualifiedDoubleVectorCollection value;

		/// <summary>ctor</summary>
		/// <param name="value">The vectors</param>
		public VectorDataType(QualifiedDoubleVectorCollection value){
			this.value = value;
		}

		/// <summary>Evaluate</summary>
		/// <returns>An IQualifiedDoubleVectorCollection</returns>
		public override object DoEvaluation(){
			return value;
		}
	}

	/// <summary>A labelled script object that holds a value</summary>
	public abstract class ValuedScriptObject: IIdentifiableScriptObject{

		/// <summary>The label</summary>
		private readonly string label;

		/// <summary>ctor</summary>
		/// <param name="label">The label</param>
		/// <param name="value">The value</param>
		protected ValuedScriptObject(string label, ScriptDataType value){
			this.label = label;
			this.Value = value;
		}

		/// <summary>The label</summary>
		public string Label{ get{ return label; } }

		/// <summary>The current value</summary>
		public ScriptDataType Value{ get; protected set; }

		/// <summary>Evaluate the current value</summary>
		/// <returns>The value as the plug-in reads it</returns>
		public object DoEvaluation(){
			return Value.DoEvaluation();
		}
	}

	/// <summary>A script variable</summary>
	public class Variable: ValuedScriptObject{

		/// <summary>ctor</summary>
		/// <param name="label">The label</param>
		/// <param name="value">The value</param>
		public Variable(string label, ScriptDataType value):base(label, value){
		}

		/// <summary>Replace the value</summary>
		/// <param name="value">The new value</param>
		public void Assign(ScriptDataType value){
			Value = value;
		}
	}

	/// <summary>A script constant</summary>
	public class Constant: ValuedScriptObject{

		/// <summary>ctor</summary>
		/// <param name="label">The label</param>
		/// <param name="value">The value</param>
		public Constant(string label, ScriptDataType value):base(label, value){
		}
	}

	/// <summary>A pool of script objects inside its parents</summary>
	public class IdentifiableScriptObjectPool{

		/// <summary>The parent</summary>
		private readonly IdentifiableScriptObjectPool parent;
		/// <summary>This pool's own objects</summary>
		private readonly List<IIdentifiableScriptObject> objects = new List<IIdentifiableScriptObject>();

		/// <summary>ctor</summary>
		public IdentifiableScriptObjectPool():this(null){
		}

		/// <summary>ctor</summary>
		/// <param name="parent">The parent</param>
		public IdentifiableScriptObjectPool(IdentifiableScriptObjectPool parent){
			this.parent = parent;
		}

		/// <summary>The parent</summary>
		public IdentifiableScriptObjectPool Parent{ get{ return parent; } }

		/// <summary>This pool's own objects</summary>
		public ICollection Pool{ get{ return objects; } }

		/// <summary>Add an object</summary>
		/// <param name="obj">The object</param>
		public void Add(IIdentifiableScriptObject obj){
			objects.Add(obj);
		}

		/// <summary>Find an object here, else in the parents</summary>
		/// <param name="name">The label</param>
		/// <returns>The object, or null</returns>
		public IIdentifiableScriptObject QueryObject(string name){
			foreach(IIdentifiableScriptObject obj in objects){
				if(obj.Label == name){
					return obj;
				}
			}
			return (parent != null)? parent.QueryObject(name) : null;
		}

		/// <summary>Select the objects of a type whose value is of a type, level by level</summary>
		/// <param name="objectType">The object type</param>
		/// <param name="valueType">The value type</param>
		/// <returns>A pool of the selected objects, its parent the same selection of this parent</returns>
		public IdentifiableScriptObjectPool QueryObjectsByIDAndTypedEvaluationType(Type objectType, Type valueType){
			IdentifiableScriptObjectPool result = new IdentifiableScriptObjectPool(
				(parent != null)? parent.QueryObjectsByIDAndTypedEvaluationType(objectType, valueType) : null);
			foreach(IIdentifiableScriptObject obj in objects){
				ValuedScriptObject valued = obj as ValuedScriptObject;
				if(objectType.IsInstanceOfType(obj) && valued != null && valueType.IsInstanceOfType(valued.Value)){
					result.Add(obj);
				}
			}
			return result;
		}
	}

	/// <summary>Parses script expressions</summary>
	public class ExpressionParser{

		/// <summary>Parse an expression: a number, a double-quoted string or the name of a value in the pool</summary>
		/// <param name="expression">The expression</param>
		/// <param name="pool">The pool</param>
		/// <returns>The value</returns>
		/// <exception cref="ScriptingException">Any other text</exception>
		public ScriptDataType Parse(string expression, IdentifiableScriptObjectPool pool){
			string text = expression.Trim();
			double number;
			if(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)){
				return new NumericType(number);
			}
			if(text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"'){
				return new StringType(text.Substring(1, text.Length - 2));
			}
			ValuedScriptObject obj = pool.QueryObject(text) as ValuedScriptObject;
			if(obj != null){
				return obj.Value;
			}
			throw new ScriptingException("Cannot evaluate: " + expression);
		}
	}
}
