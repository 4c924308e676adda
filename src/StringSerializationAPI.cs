/*
 * Converts objects to and from compact JSON text through FullSerializer, using one shared
 * serializer for both directions. Serialize turns a value into fsData and prints it. Deserialize
 * parses the text back into fsData and builds a new object of the requested type, which callers
 * then cast.
 */
using FullSerializer;
using System;

public static class StringSerializationAPI
{
    private static readonly fsSerializer _serializer = new fsSerializer();


    public static string Serialize(Type type, object value)
    {
        // serialize the data
        fsData data;
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();

        // emit the data via JSON
        return fsJsonPrinter.CompressedJson(data);
    }


    public static object Deserialize(Type type, string serializedState)
    {
        // step 1: parse the JSON data
        fsData data = fsJsonParser.Parse(serializedState);

        // step 2: deserialize the data
        object deserialized = null;
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }
}
