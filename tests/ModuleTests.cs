/*
 * Exercises the command-execution plug-in the way a host drives it. The provider creates a module,
 * and the tests set its CommandInfo and VariableInfo, run it against a script object pool, and
 * read the results back through ScriptVariable. createPool fills every output variable with a
 * marker value (-99 or "none"), so a test can tell whether a run wrote to it. createModule points
 * all seven outputs at those variables. Tests then read CommandInfo, change it and assign it back.
 * Several tests start /bin/sh and /bin/sh scripts, so they need a Unix-like host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Agilent.B1500.CommandInterface;
using Agilent.B1500.CommandInterface.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Library;
using Agilent.B1500.Library.ServiceInterface;
using Agilent.B1500.Scripting;
using Agilent.B1500.Scripting.Program;
using Agilent.B1500.Scripting.Program.ServiceInterface;
using Agilent.B1500.Transport;
using Xunit;

namespace Agilent.B1500.CommandInterface.Tests{

	/// <summary>One test a job, through the provider and the module as the host drives them</summary>
	public class ModuleTests{

		/// <summary>A pool holding every output variable</summary>
		private static IdentifiableScriptObjectPool createPool(){
			IdentifiableScriptObjectPool pool = new IdentifiableScriptObjectPool();
			foreach(string name in new[]{ "ExitCode", "StdoutLength", "StderrLength", "Value" }){
				// The -99 marker lets the abort test show that an aborted run left ExitCode
				// untouched.
				pool.Add(new Variable(name, new NumericType(-99)));
			}
			pool.Add(new Variable("Stdout", new StringType("none")));
			pool.Add(new Variable("Stderr", new StringType("none")));
			// With no arguments, vector() gives a collection holding one empty vector.
			pool.Add(new Variable("Values", vector()));
			return pool;
		}

		/// <summary>A vector value of one vector</summary>
		private static VectorDataType vector(params double[] values){
			IQualifiedDouble[] qvalues = Array.ConvertAll(values, v => (IQualifiedDouble)new FullScaleQualifiedDouble(v));
			// Wrapping qvalues in an outer array makes the collection hold exactly one vector.
			return new VectorDataType(new QualifiedDoubleVectorCollection(new[]{ qvalues }));
		}

		/// <summary>A module from the provider that runs a command with every output set</summary>
		private static ICommandInterfaceModule createModule(string file, string argument, params string[] inputs){
			// The cast holds because CreatePlugin returns an ICommandInterfaceModule, as the
			// provider test asserts.
			ICommandInterfaceModule module = (ICommandInterfaceModule)new CommandInterfacePluginProvider().CreatePlugin();
			CommandInfo command = new CommandInfo();
			command.CommandFileName = file;
			command.CommandArgument = argument;
			// An input may name a pool variable or be literal text:
			// RunWritesInputsAndStoresOutputs resolves "Vd" and "Name" but writes "plain text" as
			// it is.
			command.InputParameters.AddRange(inputs);
			module.CommandInfo = command;
			VariableInfo variable = new VariableInfo();
			variable.ExitCodeOutput     = "ExitCode";
			variable.StdoutOutput       = "Stdout";
			variable.StderrOutput       = "Stderr";
			variable.StdoutLengthOutput = "StdoutLength";
			variable.StderrLengthOutput = "StderrLength";
			variable.ValueOutput        = "Value";
			variable.ValuesOutput       = "Values";
			module.VariableInfo = variable;
			return module;
		}

		/// <summary>The value of a variable</summary>
		private static object valueOf(IdentifiableScriptObjectPool pool, string name){
			// Through ScriptVariable, numbers read back as double and vectors as double[][], which
			// is what the asserts and casts below expect.
			return new ScriptVariable(name, pool).GetValue();
		}

		/// <summary>Another plug-in, not of this provider</summary>
		private class OtherPlugin: IPlugin{
			public void Run(IdentifiableScriptObjectPool pool){ }
			public void Abort(){ }
			public string GetLineString(){ return string.Empty; }
			public void SetGetExternalScriptObjectPoolCallBack(GetExternalScriptObjectPoolCallBack callback){ }
			public PluginData Export(){ return null; }
			public void Import(PluginData data){ }
			public object Clone(){ return this; }
			public void Dispose(){ }
		}

		[Fact]
		public void ProviderNamesItselfAndCreatesModulesItClaims(){
			CommandInterfacePluginProvider provider = new CommandInterfacePluginProvider();
			Assert.Equal("Command Execution", provider.Name);
			Assert.Equal("Command Execution", provider.Keyword);
			Assert.Equal(16, provider.Icon.Image.Width);
			Assert.Equal(16, provider.Icon.Image.Height);
			IPlugin plugin = provider.CreatePlugin();
			Assert.IsAssignableFrom<ICommandInterfaceModule>(plugin);
			Assert.True(provider.IsPluginProvider(plugin));
			// A plug-in of another type is not claimed by this provider.
			Assert.False(provider.IsPluginProvider(new OtherPlugin()));
		}

		[Fact]
		public void RunWritesInputsAndStoresOutputs(){
			IdentifiableScriptObjectPool pool = createPool();
			pool.Add(new Variable("Vd", new NumericType(0.5)));
			pool.Add(new Variable("Name", new StringType("abc")));
			// cat echoes stdin back, the echo writes to stderr and exit sets the code, so every
			// output channel gets a known value.
			ICommandInterfaceModule module = createModule("/bin/sh", "-c 'cat; echo oops >&2; exit 3'", "Vd", "Name", "plain text");
			CommandInfo command = module.CommandInfo;
			// The format applies only to numbers: 0.5 with {0:E2} gives "5.00E-001", while "abc"
			// and the literal text pass unchanged, each on its own line.
			command.InputFormat = "{0:E2}";
			module.CommandInfo = command;
			module.Run(pool);
			Assert.Equal("5.00E-001\nabc\nplain text\n", valueOf(pool, "Stdout"));
			Assert.Equal("oops\n", valueOf(pool, "Stderr"));
			// Numeric outputs are stored as doubles, but ResultInfo.ExitCode compares as the int
			// 3.
			Assert.Equal(3.0, valueOf(pool, "ExitCode"));
			// 25 is the length of stdout: "5.00E-001\n" is 10, "abc\n" is 4 and "plain text\n" is
			// 11; stderr "oops\n" is 5.
			Assert.Equal(25.0, valueOf(pool, "StdoutLength"));
			Assert.Equal(5.0, valueOf(pool, "StderrLength"));
			Assert.Equal(3, module.ResultInfo.ExitCode);
		}

		[Fact]
		public void InputVectorGoesToStdinOneValueALine(){
			IdentifiableScriptObjectPool pool = createPool();
			pool.Add(new Variable("V", vector(1, 2.5, 3)));
			// Once InputVector is set, the parameter "ignored" is not written; stdin gets the
			// vector's values instead, each formatted as 1→"1.0", 2.5→"2.5", 3→"3.0".
			ICommandInterfaceModule module = createModule("/bin/sh", "-c cat", "ignored");
			CommandInfo command = module.CommandInfo;
			command.InputVector = "V";
			command.InputFormat = "{0:F1}";
			module.CommandInfo = command;
			module.Run(pool);
			Assert.Equal("1.0\n2.5\n3.0\n", valueOf(pool, "Stdout"));
		}

		[Theory]
		[InlineData("x 1.5 y, 2, 3", 1.5, "2 3")]
		[InlineData("CSV 7\n1,2\n3,4", 7, "1 3|2 4")]
		public void ValueAndValuesComeFromStdout(string output, double value, string values){
			IdentifiableScriptObjectPool pool = createPool();
			// Newlines become a backslash and n, so printf, not the argument text, produces them
			// inside the single quotes.
			createModule("/bin/sh", "-c 'printf \"" + output.Replace("\n", "\\n") + "\"'").Run(pool);
			// Expected: from plain text, Value is the first number 1.5 and Values is one vector 2
			// 3; from a CSV header, Value is the header's 7 and the rows become columns 1 3 and 2
			// 4.
			Assert.Equal(value, valueOf(pool, "Value"));
			double[][] vectors = (double[][])valueOf(pool, "Values");
			Assert.Equal(values, string.Join("|", Array.ConvertAll(vectors, v => string.Join(" ", v))));
		}

		[Fact]
		public void AbortStopsTheCommandAndSignalsItsTerminationEvent(){
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, "wait.sh");
			// exec replaces the shell with sleep, so the process that runs 30 s is the command
			// itself.
			File.WriteAllText(file, "#!/bin/sh\nexec sleep 30\n");
			Process.Start("chmod", "+x " + file).WaitForExit();
			string eventName = "abort-" + Guid.NewGuid();
			// The options are read from a file named after the command plus ".config";
			// TerminationEvent names the event the abort must set.
			File.WriteAllText(file + ".config",
				"<configuration><StaCommandExecutionOption TerminationEvent=\"" + eventName + "\" Timeout=\"100\" /></configuration>");
			// The test creates the named event first, so it can check afterwards that the module
			// signalled it.
			using(EventWaitHandle termination = new EventWaitHandle(false, EventResetMode.ManualReset, eventName)){
				IdentifiableScriptObjectPool pool = createPool();
				ICommandInterfaceModule module = createModule(file, string.Empty);
				Task run = Task.Run(() => module.Run(pool));
				Stopwatch watch = Stopwatch.StartNew();
				// Abort is repeated every 50 ms until Run ends, so a call made before the process
				// started does not leave the test waiting.
				while(!run.IsCompleted){
					module.Abort();
					Thread.Sleep(50);
				}
				// Ten seconds is far below the 30 s sleep, so passing shows the command was
				// stopped rather than allowed to finish.
				Assert.True(watch.ElapsedMilliseconds < 10000);
				// The abort reaches the task as PluginAbortedException inside its
				// AggregateException.
				Assert.IsType<PluginAbortedException>(run.Exception.InnerException);
				Assert.NotNull(module.ResultInfo);
				// ResultInfo is set, yet ExitCode keeps its marker: an aborted run writes no
				// outputs.
				Assert.Equal(-99.0, valueOf(pool, "ExitCode"));
				Assert.True(termination.WaitOne(0));
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void CommandThatCannotStartAbends(){
			// A command that cannot start reaches the host as PluginAbendException wrapping
			// CommandExecutionFailureException.
			PluginAbendException e = Assert.Throws<PluginAbendException>(() =>
				createModule("/no/such/command", string.Empty).Run(createPool()));
			Assert.IsType<CommandExecutionFailureException>(e.InnerException);
		}

		[Fact]
		public void ExportThenImportKeepsTheSettings(){
			// The null input must survive export and import as null.
			ICommandInterfaceModule module = createModule("/bin/sh", "-c cat", "a", null, "c");
			CommandInfo command = module.CommandInfo;
			command.InputVector = "V";
			command.InputFormat = "{0}";
			module.CommandInfo = command;
			PluginData data = module.Export();

			ICommandInterfaceModule imported = (ICommandInterfaceModule)new CommandInterfacePluginProvider().CreatePlugin();
			imported.Import(data);
			CommandInfo.CommandInformationSet set = imported.CommandInfo.CommandInfoSet;
			Assert.Equal(new[]{ "/bin/sh", "-c cat", "V", "{0}" }, new[]{ set.CommandFileName, set.CommandArgument, set.InputVector, set.InputFormat });
			Assert.Equal(new[]{ "a", null, "c" }, set.InputParameters);
			Assert.Equal("Values", imported.VariableInfo.ValuesOutput);
			Assert.Equal("ExitCode", imported.VariableInfo.ExitCodeOutput);

			// Data built from a setup named "Other" is ignored on import: the earlier file name
			// "/bin/sh" stays.
			GenericSetup other = new GenericSetup("Other");
			other.CreateParameterPack().AddParameter("Command name", 0, "/bin/other");
			imported.Import(new PluginData("Command Interface", other));
			Assert.Equal("/bin/sh", imported.CommandInfo.CommandFileName);
		}

		[Fact]
		public void CloneKeepsItsOwnSettings(){
			ICommandInterfaceModule module = createModule("/bin/first", string.Empty);
			// The clone is taken before the change, and the later edit to the original must not
			// reach it.
			ICommandInterfaceModule clone = (ICommandInterfaceModule)module.Clone();
			CommandInfo command = module.CommandInfo;
			command.CommandFileName = "/bin/second";
			module.CommandInfo = command;
			Assert.Equal("/bin/first", clone.CommandInfo.CommandFileName);
			Assert.Equal("Stdout", clone.VariableInfo.StdoutOutput);
		}

		[Fact]
		public void LineStringShowsTheCommandName(){
			Assert.Equal("Command()", new CommandInterfacePluginProvider().CreatePlugin().GetLineString());
			// Only the file name, without its folder, is shown in quotes; a module without a
			// command shows "Command()".
			Assert.Equal("Command( 'sh' )", createModule("/bin/sh", string.Empty).GetLineString());
		}

		[Fact]
		public void VariableNamesComeSortedFromThePoolCallback(){
			IdentifiableScriptObjectPool parent = new IdentifiableScriptObjectPool();
			parent.Add(new Variable("A", new NumericType(1)));
			IdentifiableScriptObjectPool pool = new IdentifiableScriptObjectPool(parent);
			pool.Add(new Variable("B", new NumericType(2)));
			pool.Add(new Variable("@reserved", new NumericType(3)));
			pool.Add(new Constant("C", new NumericType(4)));
			pool.Add(new Variable("S", new StringType("s")));
			pool.Add(new Variable("V", vector(1)));
			ICommandInterfaceModule module = createModule("/bin/sh", string.Empty);
			// The callback pool has a parent: numeric names include the parent's A, leave out
			// "@reserved" and the constant C, and each list holds only its own type.
			module.SetGetExternalScriptObjectPoolCallBack(() => pool);
			Assert.Equal(new[]{ "A", "B" }, module.GetNumericVariables());
			Assert.Equal(new[]{ "S" }, module.GetStringVariables());
			Assert.Equal(new[]{ "V" }, module.GetVectorVariables());
		}

		[Fact]
		public void DisposedModuleThrows(){
			IPlugin module = new CommandInterfacePluginProvider().CreatePlugin();
			module.Dispose();
			// After Dispose even GetLineString throws.
			Assert.Throws<ObjectDisposedException>(() => module.GetLineString());
		}

		[Fact]
		public void SaveMarksANonStandardComponent(){
			FunctionModule module = (FunctionModule)new CommandInterfacePluginProvider().CreatePlugin();
			// Save sets Properties to NonStandardComponent; the cast requires the plug-in to
			// derive from FunctionModule.
			module.Save();
			Assert.Equal(ModuleProperties.NonStandardComponent, module.Properties);
		}
	}
}
