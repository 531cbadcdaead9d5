// Stand-in for the JsonFx writer bundled with the PlayFab SDK: writes JSON text into a TextWriter.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace PlayFab.Serialization.JsonFx
{
	public class JsonWriter
	{
		private static readonly JsonSerializerOptions m_options = new JsonSerializerOptions() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public JsonWriter(TextWriter output)
		{
			Writer = output;
		}

		public JsonWriter(StringBuilder output) : this(new StringWriter(output, CultureInfo.InvariantCulture))
		{
		}

		public TextWriter Writer { get; private set; }

		public void WriteObjectProperty(string key, object value)
		{
			Write(key);
			Writer.Write(':');
			Write(value);
		}

		// Strings, enums (by name) and dates (UTC, ISO 8601) quoted; numbers invariant; bools and null as literals.
		public void Write(object value)
		{
			if (value == null)
			{
				Writer.Write("null");
			}
			else if (value is bool)
			{
				Writer.Write((bool)value ? "true" : "false");
			}
			else if (value is DateTime)
			{
				DateTime date = (DateTime)value;
				if (date.Kind == DateTimeKind.Local)
				{
					date = date.ToUniversalTime();
				}
				Write(date.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture));
			}
			else if (value is Enum)
			{
				Write(value.ToString());
			}
			else if (value is string)
			{
				Writer.Write(JsonSerializer.Serialize((string)value, m_options));
			}
			else if (value is IFormattable)
			{
				Writer.Write(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
			else
			{
				Write(value.ToString());
			}
		}
	}
}
