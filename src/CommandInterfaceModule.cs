using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Agilent.B1500.CommandInterface.ServiceInterface;
using Agilent.B1500.Library;
using Agilent.B1500.Library.ServiceInterface;
using Agilent.B1500.Scripting;
using Agilent.B1500.Scripting.Program;
using Agilent.B1500.Scripting.Program.ServiceInterface;
using Agilent.B1500.Scripting.ServiceInterface;
using Agilent.B1500.Transport;

namespace Agilent.B1500.CommandInterface{
	/// <summary>A function module of command interface</summary>
	[Guid("8FA49B03-423C-4704-B7CC-3AB55B01E321")]
	[FunctionModule(
		typeof(CommandInterfaceCode),
		typeof(CommandInterfaceData),
		typeof(PrivateProfile),
		ModificationControl = false
		)]
	public class CommandInterfaceModule: FunctionModule, ICommandInterfaceModule{

		/// <summary>Plugin name</summary>
		private const string pluginName    = "Command Interface";
		/// <summary>Setup name</summary>
		private const string setupName     = "Command";

		/// <summary>Command file name parameter tag</summary>
		private const string commandFileNameTag       = "Command name";
		/// <summary>Command argument parameter tag</summary>
		private const string commandArgumentTag       = "Command argument";
		/// <summary>Input parameters parameter tag</summary>
		private const string inputParametersTag       = "Input parameters";
		/// <summary>Input vector parameter tag</summary>
		private const string inputVectorTag           = "Input vector";
		/// <summary>Input format parameter tag</summary>
		private const string inputFormatTag           = "Input format";

		/// <summary>Exit-code output parameter tag</summary>
		private const string exitCodeOutputTag        = "Exit-code output";
		/// <summary>Stdout output parameter tag</summary>
		private const string stdoutOutputTag          = "Stdout output";
		/// <summary>Stderr output parameter tag</summary>
		private const string stderrOutputTag          = "Stderr output";
		/// <summary>Stdout length output parameter tag</summary>
		private const string stdoutLengthOutputTag     = "Stdout length output";
		/// <summary>Stderr length output parameter tag</summary>
		private const string stderrLengthOutputTag     = "Stderr length output";
		/// <summary>Value output parameter tag</summary>
		private const string valueOutputTag           = "Value output";
		/// <summary>Values output parameter tag</summary>
		private const string valuesOutputTag          = "Values output";

		/// <summary>Serializable command information</summary>
		private CommandInfo    commandInfo;
		/// <summary>Serializable variables information</summary>
		private VariableInfo   variableInfo;
		/// <summary>The specified results</summary>
		private ResultInfo     resultInfo;

		/// <summary>Command processor</summary>
		private CommandProcessor command;
		/// <summary>Whether aborting</summary>
		private bool aborting;

		/// <summary>Whether this was disposed</summary>
		private bool disposed;

		/// <summary>Script object pool</summary>
		private IdentifiableScriptObjectPool scriptPool;
		/// <summary>Callback for getting script object pool</summary>
		private GetExternalScriptObjectPoolCallBack getScriptPool;

		/// <summary>Command interface module code</summary>
		public class CommandInterfaceCode: CodeModule{
			/// <summary>ctor</summary>
			public CommandInterfaceCode(){
			}
		}

		/// <summary>Command interface module data</summary>
		public class CommandInterfaceData: DataModule{
			/// <summary>ctor</summary>
			public CommandInterfaceData(){
			}
		}

		/// <summary>ctor</summary>
		public CommandInterfaceModule():this(
			new CommandInfo(),
			null){
		}

		/// <summary>ctor</summary>
		/// <param name="commandInfo">The command information</param>
		/// <param name="variableInfo">The variables information</param>
		public CommandInterfaceModule(CommandInfo commandInfo, VariableInfo variableInfo){
			// The command information is required and later copied on every read and write; the
			// variables information may be null, in which case a run writes no results.
			if(commandInfo != null){
				this.commandInfo    = commandInfo;
				this.variableInfo   = variableInfo;
				this.resultInfo     = null;

				this.command        = null;
				this.aborting       = false;

				this.disposed       = false;

				this.scriptPool     = null;
				this.getScriptPool  = null;
			}
			else{
				throw new ArgumentNullException();
			}
		}

		/// <summary>Copy ctor</summary>
		/// <param name="module">Original instance</param>
		protected CommandInterfaceModule(CommandInterfaceModule module){
			if(module != null){
				// Deep copies keep the clone from sharing mutable settings with the original; the
				// running process and the pool are never carried over.
				this.commandInfo    = (module.commandInfo  != null)? module.commandInfo.Copy() : null;
				this.variableInfo   = (module.variableInfo != null)? module.variableInfo.Copy() : null;
				this.resultInfo     = (module.resultInfo   != null)? module.resultInfo.Copy() : null;

				this.command        = null;
				this.aborting       = false;

				this.disposed       = false;

				this.scriptPool     = null;
				// The pool callback is shared rather than copied, so the clone lists the same
				// external variables.
				this.getScriptPool  = module.getScriptPool;
			}
			else{
				throw new ArgumentNullException();
			}
		}

		/// <summary>Get or set the command information</summary>
		public CommandInfo CommandInfo{ get{ return getCommandInfo(); } set{ setCommandInfo(value); } }

		/// <summary>Get the command information</summary>
		/// <returns>The command information</returns>
		private CommandInfo getCommandInfo(){
			verifyInstance();
			if(commandInfo == null){
				return null;
			}
			// A copy is returned so callers cannot change the stored settings behind the module's
			// back.
			return commandInfo.Copy();
		}

		/// <summary>Set the command information</summary>
		/// <param name="commandInfo">The command information</param>
		private void setCommandInfo(CommandInfo commandInfo){
			verifyInstance();
			if(commandInfo != null){
				this.commandInfo = commandInfo.Copy();
			}
			else{
				throw new ArgumentNullException();
			}
		}

		/// <summary>Get or set the variables information</summary>
		public VariableInfo VariableInfo{ get{ return getVariableInfo(); } set{ setVariableInfo(value); } }

		/// <summary>Get the variables information</summary>
		/// <returns>The variables information</returns>
		private VariableInfo getVariableInfo(){
			verifyInstance();
			if(variableInfo == null){
				return null;
			}
			return variableInfo.Copy();
		}

		/// <summary>Set the variables information</summary>
		/// <param name="variableInfo">The variables information</param>
		private void setVariableInfo(VariableInfo variableInfo){
			verifyInstance();
			// Null is accepted here, unlike for the command information, and clears the output
			// variables.
			this.variableInfo = (variableInfo != null)? variableInfo.Copy() : null;
		}

		/// <summary>Get the result information</summary>
		[XmlIgnore]
		public ResultInfo ResultInfo{ get{ return getResultInfo(); } }

		/// <summary>Get the result information</summary>
		/// <returns>The result information</returns>
		private ResultInfo getResultInfo(){
			verifyInstance();
			if(resultInfo == null){
				return null;
			}
			return resultInfo.Copy();
		}

		/// <summary>Run with specified function module and result pool</summary>
		/// <param name="pool">Script object pool, if exists</param>
		public void Run(IdentifiableScriptObjectPool pool){
			verifyInstance();
			// A module already running a command ignores a second Run and returns at once.
			CommandProcessor command = this.command;
			if(command == null){
				CommandInfo commandInfo = this.commandInfo;
				if(commandInfo != null && commandInfo.IsValid){
					// The pool is held in a field only for the duration of the run so the helper
					// methods can resolve expressions; it is cleared in the finally block below.
					scriptPool = (pool != null)? pool : new IdentifiableScriptObjectPool();
					try{
						string    commandFileName = getCommandFileName(commandInfo);
						// An empty resolved file name skips the run without error.
						if(commandFileName != null && commandFileName.Length > 0){
							try{
								command = new CommandProcessor(
									commandFileName,
									getCommandArgument(commandInfo),
									getInputParameters(commandInfo));
								command.Start();
							}
							catch(SystemException e){
								// Start failures are wrapped so the scripting environment reports
								// them as a plugin abend.
								throw new PluginAbendException(new CommandExecutionFailureException(e));
							}
							try{
								// This second check catches another Run that stored its process
								// between the check above and now; the late process is stopped
								// rather than left running.
								if(this.command == null){
									this.command  = command;
									this.resultInfo  = null;
									this.aborting = false;
									try{
										// Wait also joins the output readers, so Stdout and Stderr
										// are complete before the result is built.
										command.Wait();
										this.resultInfo = new ResultInfo(command.ExitCode, command.Stdout, command.Stderr);
										// The result is still recorded on abort, but no variables
										// are written.
										if(this.aborting){
											throw new PluginAbortedException();
										}
										setResult();
									}
									finally{
										// Clearing the field after the wait keeps Abort from
										// stopping a process that has already been closed.
										this.command = null;
									}
								}
								else{
									command.StopAndWait();
								}
							}
							finally{
								command.Close();
							}
						}
					}
					finally{
						scriptPool = null;
					}
				}
			}
		}

		/// <summary>Abort</summary>
		public void Abort(){
			verifyInstance();
			CommandProcessor command = this.command;
			if(command != null){
				// The flag is set before stopping so that Run, waking from Wait, throws
				// PluginAbortedException instead of writing results.
				aborting = true;
				command.Stop();
			}
		}

		/// <summary>Get the file name of the command from the command information</summary>
		/// <param name="commandInfo">The command information</param>
		/// <returns>The file name of the command</returns>
		private string getCommandFileName(CommandInfo commandInfo){
			// The setting may be a script expression that yields a string; when it does not
			// evaluate to one, the text is used literally as the file name.
			string	name = commandInfo.CommandFileName;
			try{
				name = getStringValueFromPool(name);
			}
			catch(ArgumentException){
			}
			// A relative name is resolved against the plugin assembly's folder, not the current
			// directory.
			if(Path.IsPathRooted(name) == false){
				name = Path.Combine(
					Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
					name);
			}
			return name;
		}

		/// <summary>Get the argument string of the command from the command information</summary>
		/// <param name="commandInfo">The command information</param>
		/// <returns>The argument string of the command</returns>
		private string getCommandArgument(CommandInfo commandInfo){
			string arg = commandInfo.CommandArgument;
			try{
				arg = getStringValueFromPool(arg);
			}
			catch(ArgumentException){
			}
			return arg;
		}

		/// <summary>Get input parameters from the command information</summary>
		/// <param name="commandInfo">The command information</param>
		/// <returns>Input parameters</returns>
		private string[] getInputParameters(CommandInfo commandInfo){
			string[]   inputs = new string[commandInfo.InputParameters.Count];
			commandInfo.InputParameters.CopyTo(inputs, 0);
			double[][] vectors = null;
			string     format = commandInfo.InputFormat;
			try{
				// A vector variable takes precedence: when it resolves, the per-line input
				// parameters are ignored.
				vectors = getDoubleArrayFromPool(commandInfo.InputVector);
			}
			catch(ArgumentException){
			}
			try{
				format = getStringValueFromPool(format);
			}
			catch(ArgumentException){
			}
			if(vectors != null){
				inputs = buildStrings(vectors, format);
			}
			else{
				inputs = rebuildStrings(inputs, format);
			}
			return inputs;
		}

		/// <summary>Set the results to the variables</summary>
		private void setResult(){
			VariableInfo variable = this.variableInfo;
			ResultInfo   result = this.resultInfo;
			if(variable != null && result != null){
				string stdout = result.Stdout;
				string stderr = result.Stderr;
				// Each output is written only if its variable expression names a changeable
				// variable; failures are silently ignored.
				setValueToPool(variable.ExitCodeOutput,    result.ExitCode);
				setValueToPool(variable.StdoutOutput,      stdout);
				setValueToPool(variable.StderrOutput,      stderr);
				setValueToPool(variable.StdoutLengthOutput, stdout.Length);
				setValueToPool(variable.StderrLengthOutput, stderr.Length);
				var valueString = variable.ValueOutput;
				var valuesVector = variable.ValuesOutput;
				// Only the first numeric chunk of stdout is stored, parsed with the invariant
				// culture.
				if (valueString.Length > 0) {
					var ex = new StringExtractor(stdout);
					var index = ex.IndexOfNumericType;
					if (index >= 0) {
						setValueToPool(valueString, double.Parse(ex.Chunks[index], CultureInfo.InvariantCulture));
					}
				}
				if (valuesVector.Length > 0) {
					// Output with a header line containing "CSV" fills one vector per column;
					// otherwise numbers found between commas form a single vector.
					var csv = CsvReader.Create(stdout);
					if (csv != null) {
						setValueToPool(valuesVector, csv.Datum);
					}
					else {
						var ex = new StringExtractor(stdout, ",");
						var indices = ex.IndicesOfNumericType;
						var n = indices.Length;
						if (n > 0) {
							var data = new double[n];
							for (int i = 0; i < n; ++i) {
								data[i] = double.Parse(ex.Chunks[indices[i]], CultureInfo.InvariantCulture);
							}
							setValueToPool(valuesVector, new double[][] { data });
						}
					}
				}
			}
		}

		/// <summary>Rebuild strings of inputs</summary>
		/// <param name="strings">Original strings</param>
		/// <param name="format">Format string</param>
		/// <returns>Rebuilt inputs</returns>
		private string[] rebuildStrings(string[] strings, string format){
			string[] results = new string[strings.Length];
			for(int i = 0; i < strings.Length; i++){
				string inp = strings[i];
				results[i] = inp;
				// Each entry is tried first as a numeric expression, then as a string expression;
				// if neither resolves, the entry is sent unchanged.
				if(inp != null && inp.Length > 0){
					try{
						double num = getDoubleValueFromPool(inp);
						string str = num.ToString(CultureInfo.InvariantCulture);
						// A bad format string falls back to the invariant-culture number, e.g.
						// 0.001 stays "0.001".
						if(format != null && format.Length > 0){
							try{
								str = Formatter.ToEngineeringFormatString(format, num);
							}
							catch(SystemException){
							}
						}
						results[i] = str;
					}
					catch(ArgumentException){
						try{
							results[i] = getStringValueFromPool(inp);
						}
						catch(ArgumentException){
						}
					}
				}
			}
			return results;
		}

		/// <summary>Build strings of inputs</summary>
		/// <param name="vectors">Binary data</param>
		/// <param name="format">Format string</param>
		/// <returns>Built inputs</returns>
		private string[] buildStrings(double[][] vectors, string format){
			StringCollection col = new StringCollection();
			// All vectors are flattened into one line per value, row after row, e.g. {{1,2},{3}}
			// gives three lines.
			foreach(double[] values in vectors){
				foreach(double datum in values){
					string str = datum.ToString(CultureInfo.InvariantCulture);
					if(format != null && format.Length > 0){
						try{
							str = Formatter.ToEngineeringFormatString(format, datum);
						}
						catch(SystemException){
						}
					}
					col.Add(str);
				}
			}
			string[] results = new string[col.Count];
			col.CopyTo(results, 0);
			return results;
		}

		/// <summary>Get string value from script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <returns>String value</returns>
		/// <exception cref="ArgumentException">Failed to get string value</exception>
		private string getStringValueFromPool(string variable){
			string  str = null;
			try{
				// Any scripting failure or a value of another type is reported as
				// ArgumentException so callers can fall back with one catch.
				ScriptExpression exp = new ScriptExpression(variable, scriptPool);
				if(exp.GetValue() is string){
					str = (string)exp.GetValue();
				}
				else{
					throw new ArgumentException();
				}
			}
			catch(ScriptingException){
				throw new ArgumentException();
			}
			return str;
		}

		/// <summary>Get double value from script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <returns>Double value</returns>
		/// <exception cref="ArgumentException">Failed to get double value</exception>
		private double getDoubleValueFromPool(string variable){
			double  val = 0.0;
			try{
				ScriptExpression exp = new ScriptExpression(variable, scriptPool);
				if(exp.GetValue() is double){
					val = (double)exp.GetValue();
				}
				else{
					throw new ArgumentException();
				}
			}
			catch(ScriptingException){
				throw new ArgumentException();
			}
			return val;
		}

		/// <summary>Get integer value from script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <returns>Integer value</returns>
		/// <exception cref="ArgumentException">Failed to get integer value</exception>
		private int getIntValueFromPool(string variable){
			// The cast truncates toward zero, e.g. 2.9 becomes 2.
			return (int)getDoubleValueFromPool(variable);
		}

		/// <summary>Get binary data from script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <returns>Binary data</returns>
		/// <exception cref="ArgumentException">Failed to get binary data</exception>
		private double[][] getDoubleArrayFromPool(string variable){
			double[][]  values = null;
			try{
				ScriptExpression exp = new ScriptExpression(variable, scriptPool);
				if(exp.GetValue() is double[][]){
					values = (double[][])exp.GetValue();
				}
				else{
					throw new ArgumentException();
				}
			}
			catch(ScriptingException){
				throw new ArgumentException();
			}
			return values;
		}

		/// <summary>Set any specified value to variable in script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <param name="val">Value</param>
		private void setValueToPool(string variable, string val){
			try{
				ScriptVariable var = new ScriptVariable(variable, scriptPool);
				if(var.CanChange){
					var.SetValue(val);
				}
			}
			catch(ScriptingException){
			}
			catch(ArgumentException){
			}
		}

		/// <summary>Set any specified value to variable in script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <param name="val">Value</param>
		private void setValueToPool(string variable, double val){
			try{
				ScriptVariable var = new ScriptVariable(variable, scriptPool);
				if(var.CanChange){
					var.SetValue(val);
				}
			}
			catch(ScriptingException){
			}
			catch(ArgumentException){
			}
		}

		/// <summary>Set any specified value to variable in script object pool</summary>
		/// <param name="variable">Variable expression</param>
		/// <param name="val">Value</param>
		private void setValueToPool(string variable, double[][] val){
			try{
				ScriptVariable var = new ScriptVariable(variable, scriptPool);
				if(var.CanChange){
					var.SetValue(val);
				}
			}
			catch(ScriptingException){
			}
			catch(ArgumentException){
			}
		}

		/// <summary>Get a string containing plugin-in description</summary>
		/// <returns>A string containing plugin-in description</returns>
		public string GetLineString(){
			verifyInstance();
			CommandInfo commandInfo = this.commandInfo;
			string nameString = String.Empty;
			// Shown as e.g. "Command( 'name' )", or "Command()" when no name is set.
			if(commandInfo != null && commandInfo.CommandName.Length > 0){
				nameString = " '" + commandInfo.CommandName + "' ";
			}
			return "Command(" + nameString + ")";
		}

		/// <summary>Set callback for getting a script object pool</summary>
		/// <param name="callback">A callback function</param>
		public void SetGetExternalScriptObjectPoolCallBack(GetExternalScriptObjectPoolCallBack callback){
			verifyInstance();
			getScriptPool = callback;
		}

		/// <summary>Export command interface settings</summary>
		/// <returns>Plugin setup</returns>
		public PluginData Export(){
			verifyInstance();
			GenericSetup  setup = new GenericSetup(setupName);
			IParameterPack pack = setup.CreateParameterPack();
			packCommandInfo(pack);
			packVariableInfo(pack);
			return new PluginData(pluginName, setup);
		}

		/// <summary>Import command interface settings</summary>
		/// <param name="data">Plugin setup</param>
		public void Import(PluginData data){
			verifyInstance();
			if(data != null){
				GenericSetup setup = null;
				data.GetData(ref setup);
				// Data from another setup name is ignored and leaves the current settings
				// untouched.
				if(setup != null && setup.Name == setupName){
					IParameterPack pack = setup.CreateParameterPack();
					unpackCommandInfo(pack);
					unpackVariableInfo(pack);
				}
			}
		}

		/// <summary>Pack command information</summary>
		/// <param name="pack">Parameter pack</param>
		private void packCommandInfo(IParameterPack pack){
			CommandInfo commandInfo = this.commandInfo;
			if(commandInfo != null){
				CommandInfo.CommandInformationSet command = commandInfo.CommandInfoSet;
				pack.AddParameter(commandFileNameTag,     0,            command.CommandFileName);
				pack.AddParameter(commandArgumentTag,     0,            command.CommandArgument);
				pack.AddParameter(inputVectorTag,         0,            command.InputVector);
				pack.AddParameter(inputFormatTag,         0,            command.InputFormat);
				// Null input entries are skipped, so their indices are missing from the pack;
				// unpacking leaves those slots null.
				for(int i = 0; i < command.InputParameters.Length; i++){
					string input = command.InputParameters[i];
					if(input != null){
						pack.AddParameter(inputParametersTag, i, input);
					}
				}
			}
		}

		/// <summary>Pack variable information</summary>
		/// <param name="pack">Parameter pack</param>
		private void packVariableInfo(IParameterPack pack){
			VariableInfo variableInfo = this.variableInfo;
			if(variableInfo != null){
				VariableInfo.VariableInformationSet variable = variableInfo.VariableInfoSet;
				pack.AddParameter(exitCodeOutputTag,      0,        variable.ExitCodeOutput);
				pack.AddParameter(stdoutOutputTag,        0,        variable.StdoutOutput);
				pack.AddParameter(stderrOutputTag,        0,        variable.StderrOutput);
				pack.AddParameter(stdoutLengthOutputTag,  0,        variable.StdoutLengthOutput);
				pack.AddParameter(stderrLengthOutputTag,  0,        variable.StderrLengthOutput);
				pack.AddParameter(valueOutputTag,         0,        variable.ValueOutput);
				pack.AddParameter(valuesOutputTag,        0,        variable.ValuesOutput);
			}
		}

		/// <summary>Unpack command information</summary>
		/// <param name="pack">Parameter pack</param>
		private void unpackCommandInfo(IParameterPack pack){
			CommandInfo.CommandInformationSet command = new CommandInfo.CommandInformationSet();

			Parameter param = pack.Parameters[commandFileNameTag];
			if(param != null){
				param.GetValue(ref command.CommandFileName);
			}

			param = pack.Parameters[commandArgumentTag];
			if(param != null){
				param.GetValue(ref command.CommandArgument);
			}

			param = pack.Parameters[inputVectorTag];
			if(param != null){
				param.GetValue(ref command.InputVector);
			}

			param = pack.Parameters[inputFormatTag];
			if(param != null){
				param.GetValue(ref command.InputFormat);
			}

			int[]	indices = pack.Parameters.IndicesOf(inputParametersTag);
			if(indices.Length > 0){
				int	length  = 0;
				foreach(int index in indices){
					// The array is sized by the highest stored index, so gaps from skipped entries
					// stay null.
					length = Math.Max(length, pack.Parameters[index].Index);
				}
				string[]  strings = new string[length + 1];
				foreach(int index in indices){
					param = pack.Parameters[index];
					param.GetValue(ref strings[param.Index]);
				}
				command.InputParameters = strings;
			}

			// Missing tags leave their fields at the defaults of a new information set.
			commandInfo = new CommandInfo();
			commandInfo.CommandInfoSet = command;
		}

		/// <summary>Unpack variable information</summary>
		/// <param name="pack">Parameter pack</param>
		private void unpackVariableInfo(IParameterPack pack){
			VariableInfo.VariableInformationSet variable = new VariableInfo.VariableInformationSet();
			bool unpacked = false;

			Parameter param = pack.Parameters[exitCodeOutputTag];
			if(param != null){
				param.GetValue(ref variable.ExitCodeOutput);
				unpacked = true;
			}

			param = pack.Parameters[stdoutOutputTag];
			if(param != null){
				param.GetValue(ref variable.StdoutOutput);
				unpacked = true;
			}

			param = pack.Parameters[stderrOutputTag];
			if(param != null){
				param.GetValue(ref variable.StderrOutput);
				unpacked = true;
			}

			param = pack.Parameters[stdoutLengthOutputTag];
			if(param != null){
				param.GetValue(ref variable.StdoutLengthOutput);
				unpacked = true;
			}

			param = pack.Parameters[stderrLengthOutputTag];
			if(param != null){
				param.GetValue(ref variable.StderrLengthOutput);
				unpacked = true;
			}

			param = pack.Parameters[valueOutputTag];
			if(param != null){
				param.GetValue(ref variable.ValueOutput);
				unpacked = true;
			}

			param = pack.Parameters[valuesOutputTag];
			if(param != null){
				param.GetValue(ref variable.ValuesOutput);
				unpacked = true;
			}

			// When no variable tag is present the variables information is null, so no results are
			// written.
			if(unpacked){
				variableInfo = new VariableInfo();
				variableInfo.VariableInfoSet = variable;
			}
			else{
				variableInfo = null;
			}
		}

		/// <summary>Get clone</summary>
		/// <returns>Clone</returns>
		public object Clone(){
			verifyInstance();
			return new CommandInterfaceModule(this);
		}

		/// <summary>Get the names of supporting script objects as NumericVariable</summary>
		/// <returns>The names of supporting script objects as NumericVariable</returns>
		public string[] GetNumericVariables(){
			verifyInstance();
			var pool = createScriptPool();
			var obj = new ScriptObject(pool);
			return obj.GetObjectNamesByNumericVariable();
		}

		/// <summary>Get the names of supporting script objects as StringVariable</summary>
		/// <returns>The names of supporting script objects as StringVariable</returns>
		public string[] GetStringVariables(){
			verifyInstance();
			var pool = createScriptPool();
			var obj = new ScriptObject(pool);
			return obj.GetObjectNamesByStringVariable();
		}

		/// <summary>Get the names of supporting script objects as vector NumericVariable</summary>
		/// <returns>The names of supporting script objects as vector NumericVariable</returns>
		public string[] GetVectorVariables(){
			verifyInstance();
			var pool = createScriptPool();
			var obj = new ScriptObject(pool);
			return obj.GetObjectNamesByVectorVariable();
		}

		/// <summary>Create script object pool</summary>
		/// <returns>Script object pool</returns>
		private IdentifiableScriptObjectPool createScriptPool(){
			// The pool of a running command comes first, then the external callback, then an empty
			// pool.
			IdentifiableScriptObjectPool pool = this.scriptPool;
			if(pool == null && this.getScriptPool != null){
				pool = getScriptPool();
			}
			if(pool == null){
				pool = new IdentifiableScriptObjectPool();
			}
			return pool;
        }

		/// <summary>Release unmanaged resources</summary>
		/// <param name="disposing">Whether this should be disposed</param>
		protected override void Dispose(bool disposing){
			// The running process is stopped before base disposal so no child process outlives the
			// module.
			if(this.disposed == false){
				if(disposing){
					CommandProcessor command = this.command;
					this.command = null;
					if(command != null){
						command.StopAndWait();
						command.Close();
					}
				}
				disposed = true;
				base.Dispose(disposing);

				commandInfo    = null;
				variableInfo   = null;
				resultInfo     = null;

				command        = null;

				scriptPool     = null;
				getScriptPool  = null;
			}
		}

		/// <summary>OnSave</summary>
		protected override void OnSave(){
			// The module is marked as a non-standard component before the base saves it.
			SetProperty(ModuleProperties.NonStandardComponent);
			base.OnSave();
		}

		/// <summary>Verify whether this was already disposed</summary>
		/// <exception cref="ObjectDisposedException">At instance verification failure</exception>
		private void verifyInstance(){
			if(this.disposed){
				throw new ObjectDisposedException(this.ToString());
			}
		}
	}
}
