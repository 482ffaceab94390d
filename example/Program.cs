/*
 * Turns the command line into a variable pool and a command setting, names the result variables,
 * then creates the plug-in through its provider and runs it on that pool. The plug-in gets the
 * pool twice: through the callback and as the argument to Run. Afterwards each result variable is
 * read back from the pool and printed. The run returns 2 when no command word is given, 1 when the
 * plug-in aborts or ends abnormally, and 0 otherwise. The module is disposed once it has been
 * created, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.B1500.CommandInterface.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Scripting;
using Agilent.B1500.Scripting.Program;

namespace Agilent.B1500.CommandInterface.Example{

	/// <summary>Does the host's part: creates the plug-in through its provider and runs one command</summary>
	public static class Program{

		/// <summary>Usage</summary>
		private const string usage = "usage: [NAME=VALUE ...] COMMAND [ARGUMENT [INPUT ...]] [--format=FORMAT] [--vector=NAME]";

		/// <summary>The output variables, in the order they are printed</summary>
		private static readonly string[] outputs = { "ExitCode", "Stdout", "Stderr", "StdoutLength", "StderrLength", "Value", "Values" };

		/// <summary>Entry point</summary>
		/// <param name="args">Arguments, as in the usage</param>
		/// <returns>0, or non-zero when the run failed</returns>
		public static int Main(string[] args){
			IdentifiableScriptObjectPool pool = new IdentifiableScriptObjectPool();
			CommandInfo command = new CommandInfo();
			List<string> words = new List<string>();
			foreach(string arg in args){
				if(arg.StartsWith("--format=")){
					command.InputFormat = arg.Substring("--format=".Length);
				}
				else if(arg.StartsWith("--vector=")){
					command.InputVector = arg.Substring("--vector=".Length);
				}
				else if(words.Count == 0 && arg.IndexOf('=') > 0){
					int equal = arg.IndexOf('=');
					pool.Add(new Variable(arg.Substring(0, equal), parseValue(arg.Substring(equal + 1))));
				}
				else{
					words.Add(arg);
				}
			}
			if(words.Count == 0){
				Console.Error.WriteLine(usage);
				return 2;
			}
			command.CommandFileName = words[0];
			// A missing argument becomes an empty string rather than null.
			command.CommandArgument = (words.Count > 1)? words[1] : string.Empty;
			// Words after the argument become the input parameters, in the given order.
			command.InputParameters.AddRange(words.Skip(2).ToArray());

			VariableInfo variable = new VariableInfo();
			variable.ExitCodeOutput     = "ExitCode";
			variable.StdoutOutput       = "Stdout";
			variable.StderrOutput       = "Stderr";
			variable.StdoutLengthOutput = "StdoutLength";
			variable.StderrLengthOutput = "StderrLength";
			variable.ValueOutput        = "Value";
			variable.ValuesOutput       = "Values";
			// User variables come first in the pool, and QueryObject returns the first label that
			// matches. So "Value=5" on the command line shadows the zero added here.
			foreach(string name in new[]{ "ExitCode", "StdoutLength", "StderrLength", "Value" }){
				pool.Add(new Variable(name, new NumericType(0)));
			}
			pool.Add(new Variable("Stdout", new StringType(string.Empty)));
			pool.Add(new Variable("Stderr", new StringType(string.Empty)));
			pool.Add(new Variable("Values", new VectorDataType(new QualifiedDoubleVectorCollection(new IQualifiedDouble[0][]))));

			CommandInterfacePluginProvider provider = new CommandInterfacePluginProvider();
			Console.WriteLine(provider.Name);
			ICommandInterfaceModule module = (ICommandInterfaceModule)provider.CreatePlugin();
			try{
				module.CommandInfo  = command;
				module.VariableInfo = variable;
				// The callback gives back the same pool that Run receives.
				module.SetGetExternalScriptObjectPoolCallBack(() => pool);
				Console.WriteLine(module.GetLineString());
				Console.WriteLine("Numeric variables: " + string.Join(", ", module.GetNumericVariables()));
				Console.WriteLine("String variables: " + string.Join(", ", module.GetStringVariables()));
				Console.WriteLine("Vector variables: " + string.Join(", ", module.GetVectorVariables()));

				// Ctrl+C aborts the run, as the host's abort button does.
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; module.Abort(); };
				try{
					module.Run(pool);
				}
				catch(Exception e) when (e is PluginAbendException || e is PluginAbortedException){
					// PluginAbortedException has no inner exception, so only its own message is
					// printed.
					Console.WriteLine(e.Message + ((e.InnerException != null)? " " + e.InnerException.Message : string.Empty));
					return 1;
				}
				// Results are printed in the order of outputs, each read by name from the pool.
				foreach(string name in outputs){
					Console.WriteLine(name + " = " + show(new ScriptVariable(name, pool).GetValue()));
				}
				Console.WriteLine("Result exit code: " + module.ResultInfo.ExitCode);
				return 0;
			}
			finally{
				module.Dispose();
			}
		}

		/// <summary>A number, numbers joined by commas (one vector), else a string</summary>
		/// <param name="text">The text</param>
		/// <returns>The value</returns>
		private static ScriptDataType parseValue(string text){
			double number;
			// "2.5" gives a number. "1,2,3" fails this parse because thousands separators are not
			// allowed, so it is split and gives one vector of three. "1,a" and "" fall through to
			// a string.
			if(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)){
				return new NumericType(number);
			}
			string[] parts = text.Split(',');
			double[] values = new double[parts.Length];
			for(int i = 0; i < parts.Length; i++){
				if(!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])){
					return new StringType(text);
				}
			}
			IQualifiedDouble[] vector = values.Select(v => (IQualifiedDouble)new FullScaleQualifiedDouble(v)).ToArray();
			return new VectorDataType(new QualifiedDoubleVectorCollection(new[]{ vector }));
		}

		/// <summary>A value as text, a vector as its numbers</summary>
		/// <param name="value">The value</param>
		/// <returns>The text</returns>
		private static string show(object value){
			// Vectors print as their numbers, with vectors separated by " | ", so [[1,2],[3]]
			// shows as "1, 2 | 3". Anything else goes through invariant-culture conversion.
			double[][] vectors = value as double[][];
			if(vectors == null){
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			return string.Join(" | ", vectors.Select(v => string.Join(", ", v.Select(d => d.ToString(CultureInfo.InvariantCulture)))));
		}
	}
}
