namespace Agilent.B1500.CommandInterface
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.XPath;
	using System.Threading;

	/// <summary>
	/// Provides the setting of STA command execution. Config file path: $(FileName).config.
	/// <para>Sample: <c>&lt;configuration&gt;
	/// <para>&#9642;&lt;StaCommandExecutionOption TerminationEvent="TESTING" Timeout="2000" /&gt; 
	/// <para>&lt;/configuration&gt;</c></para>
	/// </summary>
	public class StaCommandExecutionOption : IStaCommandExecutionOption
	{
		private const string configExt = ".config";

		private const string TopLevelXPath = "configuration/StaCommandExecutionOption";
		private const string EventNameAttr      = "TerminationEvent";
		private const string TimeoutNameAttr      = "Timeout";

		private readonly ConfigOption option;
		private readonly EventWaitHandle aborting;

		/// <summary>
		/// Instantiate a config setting that contains :
		/// <para> <c> exeFileName equals {exeFileName} </c> </para>
		/// <para> <see cref="TerminationEvent">TerminationEvent = StaCommandExecutionOption@TerminationEvent</see>  </para>
		/// <para> <see cref="Timeout">Timeout =  StaCommandExecutionOption@Timeout</see> </para>
		/// </summary>
		/// <param name="exeFileName">A full path of the EXE file being run.</param>
		public StaCommandExecutionOption( string exeFileName )
		{
			if( null == exeFileName    ) throw new ArgumentNullException();
			if( string.Empty == exeFileName ) throw new ArgumentException();

			option   = ReadConfigFile( exeFileName );
			// Named event: another process that opens the same name shares it, so RequestAbort in
			// one process signals all waiters.
			aborting = new EventWaitHandle( false , EventResetMode.ManualReset , option.TerminationEvent );
			// If a process already created the event in the signalled state, this clears it so a
			// fresh run does not start aborted.
			aborting.Reset();
		}

		/// <summary>
		/// Return read and calculated value of option.Timeout
		/// </summary>
		public int Timeout
		{
			get { return option.Timeout; }
		}

		/// <summary>
		/// Close and Release handle to Windows termination event object.
		/// </summary>
		public void Dispose()
		{
			aborting.Close();
		}

		/// <summary>
		/// Signals the termination event
		/// </summary>
		public void RequestAbort()
		{
			aborting.Set();
		}

		private static ConfigOption ReadConfigFile( string exeFileName ){
			string configFile = exeFileName + configExt;

			// The config file must sit beside the executable as "<exe>.config"; its absence is an
			// error, not a fallback to defaults.
			if( !File.Exists(configFile) )
				throw new ArgumentException( configFile + " does not exist." );

			XmlReaderSettings settings = new XmlReaderSettings();
			// DTDs are ignored and no resolver is set, so the file's external references are not
			// fetched.
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			XPathDocument xdoc;
			using( XmlReader reader = XmlReader.Create( configFile , settings ) )
				xdoc = new XPathDocument( reader );
			XPathNavigator navi = xdoc.CreateNavigator();
			XPathNodeIterator node  = navi.Select( TopLevelXPath );

			if( node.MoveNext() )
			{
				ConfigOption option = new ConfigOption();
				XPathNavigator ele = node.Current;
				string termName = ele.GetAttribute( EventNameAttr , string.Empty );
				// An empty or missing attribute uses the exe file name, e.g. "C:\x\run.exe" gives
				// the event name "run.exe".
				option.TerminationEvent = ( termName != string.Empty ) ? termName : Path.GetFileName(exeFileName);

				string timeoutString = ele.GetAttribute( TimeoutNameAttr , string.Empty ) ;
				// int.Parse throws on non-numeric text; the setter then clamps values below 1 up
				// to 1.
				option.Timeout = ( timeoutString != string.Empty ) ? int.Parse( timeoutString ) : ConfigOption.TimeoutTraits.DefaultValue;
				return option;
			}
			// Only the first matching element is read; a file without it is rejected.
			throw new ArgumentException( configFile + "does not include StaCommandExecutionOption element");
		}
	}
}
