/*
 * Formats arguments with string.Format under the invariant culture by switching the current
 * thread's culture for the call and then restoring it.
 */
using System.Globalization;
using System.Threading;


namespace Agilent.B1500.CommandInterface
{
    /// <summary>
    ///  Formats values with the invariant culture.
    /// </summary>
    public class Formatter
    {
        public static string ToEngineeringFormatString(string format, params object[] args)
        {
            CultureInfo orgCultureInfo = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                return string.Format(format, args);
            }
            finally
            {
                // This runs in finally, so a FormatException from a bad format string still leaves
                // the caller's thread culture unchanged.
                Thread.CurrentThread.CurrentCulture = orgCultureInfo;
            }
        }
    }
}
