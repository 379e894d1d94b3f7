using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// Writes an object as its type name on the first line, then its public properties as JSON.
	/// Deserialize reads the type back from that line, so it returns an object of the type that
	/// was written. An object reached twice, such as a tier entry that is also a spline entry, is
	/// written once and comes back shared.
	/// </summary>
	internal class XSerializer
	{
		private static JsonSerializerOptions s_options = CreateOptions();

		public void Serialize(object anObject, Stream aStream, XSerializerTimings aTimings)
		{
			if (aTimings != null)
			{
				aTimings.PushScope("Serialize");
			}

			using (StreamWriter writer = new StreamWriter(aStream, new UTF8Encoding(false), 4096, true))
			{
				writer.Write(anObject.GetType().FullName);
				writer.Write('\n');
				writer.Write(JsonSerializer.Serialize(anObject, anObject.GetType(), s_options));
			}

			if (aTimings != null)
			{
				aTimings.PopScope();
			}
		}

		public object Deserialize(Stream aStream, XSerializerTimings aTimings)
		{
			if (aTimings != null)
			{
				aTimings.PushScope("Deserialize");
			}

			object result;
			using (StreamReader reader = new StreamReader(aStream, Encoding.UTF8, false, 4096, true))
			{
				Type type = Type.GetType(reader.ReadLine());
				result = JsonSerializer.Deserialize(reader.ReadToEnd(), type, s_options);
			}

			if (aTimings != null)
			{
				aTimings.PopScope();
			}
			return result;
		}

		private static JsonSerializerOptions CreateOptions()
		{
			JsonSerializerOptions options = new JsonSerializerOptions();
			options.ReferenceHandler = ReferenceHandler.Preserve;
			options.Converters.Add(new Vector2Converter());
			options.Converters.Add(new Vector3Converter());
			return options;
		}

		/// <summary>
		/// The PSM vectors keep X, Y in public fields, which the JSON serializer skips, so they
		/// are written as [x, y].
		/// </summary>
		private class Vector2Converter : JsonConverter<Vector2>
		{
			public override Vector2 Read(ref Utf8JsonReader aReader, Type aType, JsonSerializerOptions anOptions)
			{
				Vector2 vector = new Vector2();
				aReader.Read();
				vector.X = aReader.GetSingle();
				aReader.Read();
				vector.Y = aReader.GetSingle();
				aReader.Read();
				return vector;
			}

			public override void Write(Utf8JsonWriter aWriter, Vector2 aVector, JsonSerializerOptions anOptions)
			{
				aWriter.WriteStartArray();
				aWriter.WriteNumberValue(aVector.X);
				aWriter.WriteNumberValue(aVector.Y);
				aWriter.WriteEndArray();
			}
		}

		/// <summary>
		/// Written as [x, y, z], as Vector2Converter does.
		/// </summary>
		private class Vector3Converter : JsonConverter<Vector3>
		{
			public override Vector3 Read(ref Utf8JsonReader aReader, Type aType, JsonSerializerOptions anOptions)
			{
				Vector3 vector = new Vector3();
				aReader.Read();
				vector.X = aReader.GetSingle();
				aReader.Read();
				vector.Y = aReader.GetSingle();
				aReader.Read();
				vector.Z = aReader.GetSingle();
				aReader.Read();
				return vector;
			}

			public override void Write(Utf8JsonWriter aWriter, Vector3 aVector, JsonSerializerOptions anOptions)
			{
				aWriter.WriteStartArray();
				aWriter.WriteNumberValue(aVector.X);
				aWriter.WriteNumberValue(aVector.Y);
				aWriter.WriteNumberValue(aVector.Z);
				aWriter.WriteEndArray();
			}
		}
	}
}
