/*
 * Tests the helpers the module rests on, each on its own: number extraction from text, CSV
 * parsing, the options file beside a command, process execution and read-only constants.
 */
using System;
using System.IO;
using System.Threading;
using Agilent.B1500.CommandInterface;
using Agilent.B1500.Scripting;
using Xunit;

namespace Agilent.B1500.CommandInterface.Tests{

	/// <summary>The rules and error paths that the jobs rest on</summary>
	public class RuleTests{

		[Fact]
		public void StringExtractorFindsNumbersBlocksAndTheirSurroundings(){
			StringExtractor ex = new StringExtractor("a 1 2 b 3");
			Assert.Equal(1, ex.IndexOfNumericType);
			// Indices count whitespace-separated tokens: a=0, 1=1, 2=2, b=3, 3=4; the continuous
			// indices are the first run of adjacent numbers, {1, 2}.
			Assert.Equal(new[]{ 1, 2, 4 }, ex.IndicesOfNumericType);
			Assert.Equal(new[]{ 1, 2 }, ex.ContinuousIndicesOfNumericType);
			// The prefix is the text before token 2 and the postfix the text after it.
			Assert.Equal("a 1 ", ex.GetPrefixStringAtIndex(2));
			Assert.Equal(" b 3", ex.GetPostfixStringAtIndex(2));
			Assert.Equal(-1, new StringExtractor("no numbers").IndexOfNumericType);

			StringExtractor split = new StringExtractor("1.5e3;x,-2", ",;e");
			// ',' and ';' are kept but 'e' is dropped and "\r\n" added, so "1.5e3" stays one
			// chunk.
			Assert.Equal(",;\r\n", split.Delimiters);
			Assert.Equal(new[]{ "1.5e3", "x", "-2" }, split.Chunks);
		}

		[Fact]
		public void CsvReaderNeedsAHeaderAndGivesNaNForEmptyOrBadFields(){
			Assert.Null(CsvReader.Create("1,2\n3,4"));
			// A missing "CSV" header gives null, and so does a row with fewer fields, such as "3".
			Assert.Null(CsvReader.Create("CSV\n1,2\n3"));
			Assert.Empty(CsvReader.Create("CSV\n").Datum);
			// A header line containing "csv" after a blank line still counts; Datum is column by
			// column, and blank or non-numeric fields become NaN.
			double[][] datum = CsvReader.Create("\nData csv\n1, ,x\n2,3,4\n").Datum;
			Assert.Equal(new[]{ 1.0, 2.0 }, datum[0]);
			Assert.Equal(new[]{ double.NaN, 3.0 }, datum[1]);
			Assert.Equal(new[]{ double.NaN, 4.0 }, datum[2]);
		}

		[Fact]
		public void StaCommandExecutionOptionReadsTheConfigBesideTheCommand(){
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			// Both a missing config file and a config without the element throw ArgumentException.
			Assert.Throws<ArgumentException>(() => new StaCommandExecutionOption(file));

			File.WriteAllText(file + ".config", "<configuration />");
			Assert.Throws<ArgumentException>(() => new StaCommandExecutionOption(file));

			File.WriteAllText(file + ".config", "<configuration><StaCommandExecutionOption /></configuration>");
			using(StaCommandExecutionOption option = new StaCommandExecutionOption(file))
			using(EventWaitHandle termination = EventWaitHandle.OpenExisting(Path.GetFileName(file))){
				Assert.Equal(2000, option.Timeout);
				option.RequestAbort();
				Assert.True(termination.WaitOne(0));
			}

			File.WriteAllText(file + ".config", "<configuration><StaCommandExecutionOption Timeout=\"-5\" /></configuration>");
			using(StaCommandExecutionOption option = new StaCommandExecutionOption(file)){
				// A negative Timeout, -5, is raised to 1.
				Assert.Equal(1, option.Timeout);
			}
			File.Delete(file + ".config");
		}

		[Fact]
		public void CommandProcessorPassesStdinAndCollectsOutputs(){
			CommandProcessor command = new CommandProcessor("/bin/sh", "-c 'cat; echo e >&2; exit 4'", new[]{ "x", "y" });
			// ExitCode throws InvalidOperationException until the process has been started.
			Assert.Throws<InvalidOperationException>(() => command.ExitCode);
			command.Start();
			command.Wait();
			Assert.Equal("x\ny\n", command.Stdout);
			Assert.Equal("e\n", command.Stderr);
			Assert.Equal(4, command.ExitCode);
			command.Close();
		}

		[Fact]
		public void ScriptVariableReadsButDoesNotChangeAConstant(){
			IdentifiableScriptObjectPool pool = new IdentifiableScriptObjectPool();
			pool.Add(new Constant("C", new NumericType(5)));
			ScriptVariable constant = new ScriptVariable("C", pool);
			Assert.False(constant.CanChange);
			// Setting a constant is silently ignored rather than thrown; only a missing name
			// throws ArgumentException.
			constant.SetValue(7.0);
			Assert.Equal(5.0, constant.GetValue());
			Assert.Throws<ArgumentException>(() => new ScriptVariable("missing", pool));
		}
	}
}
