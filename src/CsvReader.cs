using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;

namespace Agilent.B1500.CommandInterface {
	/// <summary>
	/// CSV (comma separated values) format is targeted.
	/// </summary>
	public class CsvReader {
		const string Header = "CSV";
		static readonly string[] Delimiters = new string[] { "," };
		readonly double[][] datum;
		CsvReader(string text) {
			using (var parser = CreateParser(text)) {
				List<double>[] vectors = null;
				while (!parser.EndOfData) {
					var fields = parser.ReadFields();

					if (vectors == null) {
						// The first row fixes the column count; a row of another width throws
						// ArgumentException, for which Create returns null.
						vectors = new List<double>[fields.Length];
						for(var i=0; i<vectors.Length;++i) {
							vectors[i] = new List<double>();
						}
					}

					if (fields.Length != vectors.Length) {
						throw new ArgumentException("fields.Length != vectors.Length");
					}

					for (var i = 0; i < vectors.Length; ++i) {
						var field = fields[i].Trim();
						// Empty or unparsable fields become NaN so columns stay aligned.
						var value = double.NaN;
						try {
							if (field != string.Empty) {
								value = double.Parse(field, CultureInfo.InvariantCulture);
							}
						}
						catch { /* Supposing any exception is parsing failure */ }
						vectors[i].Add(value);
					}
				}

				datum = new double[vectors == null ? 0 : vectors.Length][];
				for (var i = 0; i < datum.Length; ++i) {
					datum[i] = vectors[i].ToArray();
				}
			}
		}
		/// <summary>
		/// Double-sequential data are retrieved.
		/// </summary>
		public double[][] Datum { get { return datum; } }
		/// <summary>
		/// When a CSV-format text is specified, an instance is returned.
		/// Otherwise, null is returned.
		/// </summary>
		/// <param name="text">A parsing target.</param>
		/// <returns>Dependent on input text.</returns>
		public static CsvReader Create(string text) {
			try {
				return new CsvReader(text);
			}
			catch (NonCsvException) {
			}
			catch (ArgumentException) {
			}
			return null;
		}
		static TextFieldParser CreateParser(string text) {
			var reader = new StringReader(text);
			string line;
			while ((line = reader.ReadLine()) != null) {
				if (line.Trim().Length > 0) break;
			}
			// The first non-blank line must contain "CSV" (any case); it is consumed as a header
			// and not parsed as data.
			if (line == null || !line.ToUpper().Contains(Header)) {
				throw new NonCsvException();
			}
			var parser = new TextFieldParser(new StringReader(reader.ReadToEnd()));
			parser.TextFieldType = FieldType.Delimited;
			parser.Delimiters = Delimiters;
			return parser;
		}
		class NonCsvException : ApplicationException { }
	}
}
