namespace Agilent.B1500.CommandInterface
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// Indices of string delimitered by empty and/or single character.
	/// </summary>
	public class StringExtractor
	{
		private const string newlineChars    = "\r\n";
		private const string whitespaceChars = "\t\v\f ";
		private const string forbiddenDelimiters = "0123456789+-.Ee";

		private readonly string source;
		private readonly string delimiters;
		private readonly string[] chunks;

		/// <summary>
		/// Splits the string with whitespace character(s)
		/// </summary>
		/// <param name="source">String to be split</param>
		public StringExtractor( string source ):this(source, null){
		}

		/// <summary>
		/// Splits the string with white space(s) and specified character(s)
		/// </summary>
		/// <param name="source">String to be split</param>
		/// <param name="delimiters">
		/// List of delimiter.  eg)"acb" = {"a","c","b"}
		/// <para>Forbidden delimiters are '0123456789+-.Ee'</para>
		/// <para>However valid delimiter means 'allowed delimiters - forbidden delimiters' </para>
		/// </param>
		/// <remarks> ex) StringExtractor( "112,3, , 4",",")
		/// <para> delimiter := "\r\n" + ","  , interpretation as below: </para>
		/// <para>  source split by delimiters := {"112", "3", ""(empty), "4"} </para>
		/// </remarks>
		public StringExtractor( string source , string delimiters ){
			source = (source != null) ? source : string.Empty;
			if( delimiters != null && delimiters.Length > 0 ){
				// Newlines are always added when custom delimiters are given; digits, signs, '.',
				// 'E' and 'e' are stripped so numbers are never split.
				delimiters = toValidDelimiters( delimiters + newlineChars );
			}else{
				// With no delimiters, String.Split on an empty set splits on whitespace, and each
				// chunk is then trimmed.
				delimiters = string.Empty;
			}
			this.source     = source;
			this.delimiters = delimiters;
			this.chunks     = splitString( source , delimiters );
		}

		private string toValidDelimiters(string delimiters){
			StringBuilder sb = new StringBuilder();
			IList forbidden = forbiddenDelimiters.ToCharArray();

			foreach( char c in delimiters.ToCharArray() )
				if( !forbidden.Contains(c) )
					sb.Append( c );

			return sb.ToString();
		}

		private string[] splitString( string str , string delimiters ){
			string[] result = str.Split( delimiters.ToCharArray() );
			for( int i=0; i<result.Length; i++ )
				result[i] = result[i].Trim();

			return result;
		}

		/// <summary>Returns source string.</summary>
		public string Source{ get{ return source; } }

		/// <summary>Returns delimiters where invalid delimiters are removed.</summary>
		public string Delimiters{ get{ return delimiters; } }

		/// <summary>Return an array which contains the each source string splitted by delimiters.</summary>
		public string[] Chunks{ get{ return chunks; } }

		/// <summary>Returns a chunks index of numeric type. It is no numeric type, returning -1. </summary>
		public int IndexOfNumericType{ get{ return searchIndexForNumericType(0); } }

		/// <summary>Returns all of chunks' indices of numeric type.  ex). { 1, 4 }.</summary>
		public int[] IndicesOfNumericType{ get{ return gatherIndicesForNumericType(0); } }

		/// <summary>Returns all of continuity chunks' indices of numeric type.  ex)  { 1, 4 }. </summary>
		public int[] ContinuousIndicesOfNumericType{ get{ return searchIndexBlockForNumericType(0); }}

		private int searchIndexForNumericType( int startIndex ){
			int result = -1;
			for( int i=startIndex ; i<chunks.Length ; i++ ){
				try{
					double.Parse( chunks[i] , CultureInfo.InvariantCulture );
					result = i;
				}catch( SystemException ){
					continue;
				}
				// Stops at the first chunk that parses; -1 remains when none do.
				break;
			}
			return result;
		}

		private int[] searchIndexBlockForNumericType( int startIndex ){
			ArrayList alist = new ArrayList();
			for( int i=startIndex ; i<chunks.Length ; i++ ){
				try{
					double.Parse( chunks[i] , CultureInfo.InvariantCulture );
					alist.Add( i );
				}catch( SystemException ){
					// Non-numeric chunks before the first number are skipped; the first one after
					// it ends the block, e.g. {"a","1","2","b","3"} gives {1,2}.
					if ( alist.Count>0) break ;
				}
			}
			return (int[])alist.ToArray( typeof(int) );
		}

		private int[] gatherIndicesForNumericType( int startIndex ){
			ArrayList alist = new ArrayList();
			int _origin = startIndex;

			while( _origin < chunks.Length ){
				int[] indices = searchIndexBlockForNumericType( _origin );
				if( 0 >= indices.Length )
					break;

				alist.AddRange( indices );
				// Resumes after the last index of the previous block, so all numeric chunks are
				// gathered, e.g. {1,2,4} for the example above.
				_origin = indices[ indices.Length-1 ] +1;
			}

			return (int[])alist.ToArray( typeof(int) );
		}

		/// <summary>
		/// Returns a whole source string before it chunk located in at index.
		/// </summary>
		/// <param name="index">index of chunks array</param>
		public string GetPrefixStringAtIndex( int index ){
			string result = string.Empty;
			if( 0<=index && index<chunks.Length ){
				int pos = seekPositionInSourceString( index );
				result  = source.Substring( 0 , pos );
			}
			return result;
		}

		/// <summary>
		/// Returns a whole source string after it chunk located in at index.
		/// </summary>
		/// <param name="index">index of chunks array</param>
		public string GetPostfixStringAtIndex( int index ){
			string result = string.Empty;
			if( 0<=index && index<chunks.Length ){
				int pos = seekPositionInSourceString( index );
				result  = source.Substring( pos + chunks[index].Length );
			}
			return result;
		}

		private int seekPositionInSourceString( int index ){
			int pos = 0;
			for( int i=0 ; i<index ; i++ ){
				// Chunks are trimmed, so their positions are found by searching forward from the
				// end of the previous chunk; an empty chunk matches at the current position.
				pos = source.IndexOf( chunks[i] , pos );
				pos += chunks[i].Length;
			}
			pos = source.IndexOf( chunks[index] , pos );
			return pos;
		}
	}
}
