using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.CommandInterface{

	/// <summary>Command processor</summary>
	public class CommandProcessor{

		/// <summary>Process start-information of external command</summary>
		private ProcessStartInfo		startInfo;
		/// <summary>External command process</summary>
		private Process		process;
		/// <summary>Stdin</summary>
		private string[]	stdin;
		/// <summary>Stdout reader</summary>
		private ConsoleReader			stdout;
		/// <summary>Stderr reader</summary>
		private ConsoleReader			stderr;
		/// <summary>StaCommandExecutionOption</summary>
		private IStaCommandExecutionOption option;

		/// <summary>Console reader</summary>
		private class ConsoleReader{

			/// <summary>TextReader</summary>
			private TextReader reader;
			/// <summary>String</summary>
			private	string			output;
			/// <summary>Thread</summary>
			private	Thread			thread;
			/// <summary>The exception, if any</summary>
			private Exception		exception;

			/// <summary>ctor</summary>
			/// <param name="reader">Text reader to read output</param>
			/// <exception cref="ArgumentNullException">reader is unspecified</exception>
			public ConsoleReader(TextReader reader){
				if(reader != null){
					this.reader    = reader;
					this.output    = null;
					this.thread    = null;
					this.exception = null;
				}
				else{
					throw new ArgumentNullException();
				}
			}

			/// <summary>Output string</summary>
			public string Output{ get{ if(output == null) return string.Empty; return output; } }

			/// <summary>The exception, if any</summary>
			public Exception Exception{
				get{ return exception; }
			}

			/// <summary>Start to read</summary>
			public void Start(){
				exception = null;
				if(thread == null){
					Thread th = new Thread(new ThreadStart(Procedure));
					th.Start();
					thread = th;
				}
			}

			/// <summary>Stop reading</summary>
			public void Stop(){
				if(thread != null){
					// The join is bounded to ten seconds so a child that keeps its pipe open
					// cannot hang the caller; output may then be partial.
					thread.Join(10000);
					thread = null;
				}
			}

			/// <summary>Processing procedure</summary>
			public void Procedure(){
				try{
                    // Each stream is read on its own thread so a full stdout or stderr pipe cannot
                    // block the child.
                    output = reader.ReadToEnd();
				}
				catch(ThreadInterruptedException){
				}
				catch(Exception e){
					exception = e;
				}
			}
		}

		/// <summary>ctor</summary>
		/// <param name="fileName">Name of command file</param>
		/// <exception cref="ArgumentNullException">fileName is unspecified</exception>
		public CommandProcessor(string fileName):this(fileName, null){
		}

		/// <summary>ctor</summary>
		/// <param name="fileName">Name of command file</param>
		/// <param name="argument">Argument of command</param>
		/// <exception cref="ArgumentNullException">fileName is unspecified</exception>
		public CommandProcessor(string fileName, string argument):this(fileName, argument, null){
		}

		/// <summary>ctor</summary>
		/// <param name="fileName">Name of command file</param>
		/// <param name="argument">Argument of command</param>
		/// <param name="inputs">Lines written to the standard input</param>
		/// <exception cref="ArgumentNullException">fileName is unspecified</exception>
		public CommandProcessor(string fileName, string argument, string[] inputs){
			if(fileName != null && fileName.Length > 0){
				this.startInfo = new ProcessStartInfo();
				// The original name, not the reinterpreted one, selects the abort option below.
				this.startInfo.FileName = PathAnalogy.Reinterpret(fileName);
				this.startInfo.Arguments = (argument != null)? argument : string.Empty;
				this.startInfo.CreateNoWindow = true;
				this.startInfo.WindowStyle = ProcessWindowStyle.Hidden;
				// Shell execution must be off for stream redirection to work.
				this.startInfo.UseShellExecute = false;
				this.startInfo.RedirectStandardInput = true;
				this.startInfo.RedirectStandardOutput = true;
				this.startInfo.RedirectStandardError = true;
				this.process = null;
				this.stdin  = inputs;
				this.stdout = null;
				this.stderr = null;
				try{
					this.option = new StaCommandExecutionOption(fileName);
				}
				catch(ArgumentException){
					// Commands without a matching option get a null option, used by Stop.
					this.option = new NullStaCommandExecutionOption();
				}
			}
			else{
				throw new ArgumentNullException();
			}
		}

		/// <summary>Name of command file</summary>
		public string FileName{ get{ return this.startInfo.FileName; } }

		/// <summary>Argument of command</summary>
		public string Argument{ get{ return this.startInfo.Arguments; } }

		/// <summary>Stdin</summary>
		public string[] Stdin{ get{ return this.stdin; } }

		/// <summary>Stdout</summary>
		public string Stdout{ get{ if(this.stdout == null) return string.Empty; return this.stdout.Output; } }

		/// <summary>Stderr</summary>
		public string Stderr{ get{ if(this.stderr == null) return string.Empty; return this.stderr.Output; } }

		/// <summary>Exit code</summary>
		public int ExitCode{ get{ return getExitCode(); } }

		/// <summary>Get exit code</summary>
		/// <returns>Exit code</returns>
		private int getExitCode(){
			int code = -1;
			if(this.process != null){
				code = this.process.ExitCode;
			}
			else{
				throw new InvalidOperationException();
			}
			return code;
		}

		/// <summary>Start</summary>
		public void Start(){
			if(this.process != null){
				// A finished process is restarted with the same start information.
				if(this.process.HasExited){
					this.process.Start();
				}
			}
			else{
				this.process = Process.Start(this.startInfo);
				if(this.process == null){
					// Failed to start command process.
					throw new InvalidOperationException();
				}
			}
			// Readers start before input is written so a child that writes while reading stdin
			// cannot fill its output pipe and deadlock.
			startConsoleReader();
			writeInputParameters();
		}

		/// <summary>Stop</summary>
		public void Stop(){
			if(this.process != null && this.process.HasExited == false){
				try{
					this.option.RequestAbort();
					int wait = 50;
					int total = this.option.Timeout;
					// The loop always waits the whole option timeout in 50 ms steps even if the
					// process exits early; Kill then throws InvalidOperationException, which is
					// swallowed.
					while(total > 0){
						this.process.WaitForExit(wait);
						total -= wait;
					}
					this.process.Kill();
					Thread.Sleep(20);
				}
				catch(InvalidOperationException){
				}
			}
		}

		/// <summary>Wait the termination of the process</summary>
		public void Wait(){
			if(this.process != null){
				if(this.process.HasExited == false){
					this.process.WaitForExit();
				}
				stopConsoleReader();
			}
		}

		/// <summary>Wait the external termination of the process</summary>
		public void StopAndWait(){
			Stop();
			Wait();
		}

		/// <summary>Close</summary>
		public void Close(){
			Process process = this.process;
			this.process = null;
			if(process != null){
				process.Close();
			}
			this.option.Dispose();
		}

		/// <summary>Write all lines in the input paramters</summary>
		private void writeInputParameters(){
			if(this.stdin != null){
				// Disposing the writer closes stdin, so the child sees end of input after the last
				// line.
				using(TextWriter  writer = process.StandardInput){
					foreach(string input in this.stdin){
						writer.WriteLine(input);
					}
				}
			}
		}

		/// <summary>Start console reader</summary>
		private void startConsoleReader(){
			this.stdout = new ConsoleReader(process.StandardOutput);
			this.stderr = new ConsoleReader(process.StandardError);
			this.stdout.Start();
			this.stderr.Start();
		}

		/// <summary>Stop console reader</summary>
		private void stopConsoleReader(){
			// Only valid after Start, which creates both readers.
			this.stdout.Stop();
			this.stderr.Stop();
		}
	}
}
