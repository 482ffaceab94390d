namespace Agilent.B1500.CommandInterface
{
	using System;

	/// <summary>
	/// Holds execution option.
	/// </summary>
	public class ConfigOption
	{
		/// <summary>
		/// Defines timeout specification.
		/// </summary>
		public class TimeoutTraits
		{
			/// <summary>
			/// minimum time out value.
			/// </summary>
			public static readonly int MinValue = 1;

			/// <summary>
			/// Default timeout value.
			/// </summary>
			public static readonly int DefaultValue = 2000;
		}

		private string terminationEventName = string.Empty;
		private int timeout = ConfigOption.TimeoutTraits.DefaultValue;

		/// <summary>
		/// Gets or sets terminating event name. <c>string.Empty</c> is the default value, which represents using process name as the default string.
		/// </summary>
		public string TerminationEvent
		{
			get{ return terminationEventName; }
			// Null is normalised to string.Empty so the getter never returns null.
			set{ terminationEventName = (value == null) ? string.Empty : value; }
		}

		/// <summary>
		/// Gets or sets Timeout according to math.Max(<see cref="TimeoutTraits.MinValue"></see> , value from script/config file).
		/// </summary>
		public int Timeout
		{
			get{ return timeout; }
			// Values below MinValue are raised to it, e.g. 0 or -5 become 1.
			set{ timeout = Clip( value ); }
		}

		private static int Clip( int timeout ){
			return Math.Max( ConfigOption.TimeoutTraits.MinValue , timeout );
		}
	}
}
