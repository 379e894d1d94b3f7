// Stands in for Polenter SharpSerializer (Polenter.Serialization.SharpSerializer): a small working
// replacement of the members the game calls, written from the game's callers. The object graph goes
// through System.Text.Json: public read/write properties only, as SharpSerializer stores them.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Sce.PlayStation.Core;

namespace Polenter.Serialization
{
	/// <summary>
	/// Writes the root object's type name on the first line and the object as JSON after it, so
	/// Deserialize can rebuild the object without being told its type. Shared references stay shared.
	/// Properties marked [ExcludeFromSerialization] are left out.
	/// </summary>
	public class SharpSerializer
	{
		private static JsonSerializerOptions s_options = CreateOptions();

		/// <summary>
		/// aBinarySerialization is accepted and ignored: the file is always the JSON text above.
		/// </summary>
		public SharpSerializer(bool aBinarySerialization)
		{
		}

		public void Serialize(object aData, string aFilename)
		{
			using (StreamWriter writer = new StreamWriter(File.Create(aFilename)))
			{
				writer.WriteLine(aData.GetType().AssemblyQualifiedName);
				writer.Write(JsonSerializer.Serialize(aData, aData.GetType(), s_options));
			}
		}

		public object Deserialize(string aFilename)
		{
			using (StreamReader reader = new StreamReader(aFilename))
			{
				Type type = Type.GetType(reader.ReadLine(), true);
				return JsonSerializer.Deserialize(reader.ReadToEnd(), type, s_options);
			}
		}

		private static JsonSerializerOptions CreateOptions()
		{
			JsonSerializerOptions options = new JsonSerializerOptions();
			options.IncludeFields = false;
			options.ReferenceHandler = ReferenceHandler.Preserve;
			options.Converters.Add(new Vector2Converter());
			options.Converters.Add(new Vector3Converter());
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(SkipExcluded);
			options.TypeInfoResolver = resolver;
			return options;
		}

		/// <summary>
		/// Drops the properties marked with the game's ExcludeFromSerializationAttribute (found by name,
		/// since it is declared in the game).
		/// </summary>
		private static void SkipExcluded(JsonTypeInfo aTypeInfo)
		{
			for (int i = aTypeInfo.Properties.Count - 1; i >= 0; i--)
			{
				ICustomAttributeProvider provider = aTypeInfo.Properties[i].AttributeProvider;
				if (provider == null)
				{
					continue;
				}
				foreach (object attribute in provider.GetCustomAttributes(true))
				{
					if (attribute.GetType().Name == "ExcludeFromSerializationAttribute")
					{
						aTypeInfo.Properties.RemoveAt(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// The PSM vectors keep X and Y in public fields, which the property-only options would skip.
		/// </summary>
		private class Vector2Converter : JsonConverter<Vector2>
		{
			public override Vector2 Read(ref Utf8JsonReader aReader, Type aType, JsonSerializerOptions someOptions)
			{
				float[] values = JsonSerializer.Deserialize<float[]>(ref aReader);
				return new Vector2(values[0], values[1]);
			}

			public override void Write(Utf8JsonWriter aWriter, Vector2 aValue, JsonSerializerOptions someOptions)
			{
				aWriter.WriteStartArray();
				aWriter.WriteNumberValue(aValue.X);
				aWriter.WriteNumberValue(aValue.Y);
				aWriter.WriteEndArray();
			}
		}

		private class Vector3Converter : JsonConverter<Vector3>
		{
			public override Vector3 Read(ref Utf8JsonReader aReader, Type aType, JsonSerializerOptions someOptions)
			{
				float[] values = JsonSerializer.Deserialize<float[]>(ref aReader);
				return new Vector3(values[0], values[1], values[2]);
			}

			public override void Write(Utf8JsonWriter aWriter, Vector3 aValue, JsonSerializerOptions someOptions)
			{
				aWriter.WriteStartArray();
				aWriter.WriteNumberValue(aValue.X);
				aWriter.WriteNumberValue(aValue.Y);
				aWriter.WriteNumberValue(aValue.Z);
				aWriter.WriteEndArray();
			}
		}
	}
}
