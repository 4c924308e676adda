// Replacement of FullSerializer (JSON object serializer) over Newtonsoft.Json: public fields and properties, as Newtonsoft does by default.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsSerializer
    {
        // Replace: a deserialized collection holds what the text holds, not the initializer's items too.
        readonly JsonSerializer json = JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                // storageType is not used here; FullSerializer compares it with the instance's
                // runtime type to decide whether to write a $type entry.
                data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, json));
                return fsResult.Success;
            }
            catch (Exception e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                // Always builds a new object and ignores what result held before; FullSerializer
                // fills a non-null result in place.
                result = data.Token.ToObject(storageType, json);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }
    }

    public sealed class fsData
    {
        internal readonly JToken Token;

        internal fsData(JToken token)
        {
            Token = token;
        }
    }

    public struct fsResult
    {
        readonly string error;

        internal static readonly fsResult Success = new fsResult();

        fsResult(string error)
        {
            this.error = error;
        }

        internal static fsResult Fail(string error)
        {
            return new fsResult(error ?? "failure");
        }

        public bool Failed { get { return error != null; } }
        public bool Succeeded { get { return error == null; } }

        public fsResult AssertSuccess()
        {
            if (Failed) throw new Exception(error);
            return this;
        }

        // This replacement gives no warnings.
        public fsResult AssertSuccessWithoutWarnings()
        {
            return AssertSuccess();
        }
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None })
                return new fsData(JToken.ReadFrom(reader));
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return data.Token.ToString(Formatting.None);
        }
    }
}
