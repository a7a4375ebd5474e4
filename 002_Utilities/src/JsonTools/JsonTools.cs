/*
 * Converts objects to JSON text and back with DataContractJsonSerializer, which reads and writes
 * UTF-8, so both directions go through Encoding.UTF8.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Utilities.JsonTools
{
    public static class JsonTools
    {
        /// <summary>
        /// 对象转Json格式字符串
        /// </summary>
        public static string ObjectToJson(this object obj)
        {
            // The runtime type is used, so a derived object keeps its own members. A null obj
            // throws here.
            var jsonSerializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream stream = new MemoryStream();
            jsonSerializer.WriteObject(stream, obj);
            byte[] dataBytes = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(dataBytes, 0, (int)stream.Length);
            return Encoding.UTF8.GetString(dataBytes);
        }

        /// <summary>
        /// 将Json字符串转成对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static T JsonToObject<T>(this string jsonString)
        {
            // Any failure, malformed JSON included, returns default(T): null for classes and
            // zero-valued for structs. An int result of 0 therefore cannot be told apart from an
            // error.
            try
            {
                var ser = new DataContractJsonSerializer(typeof(T));
                MemoryStream mStream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                return (T)ser.ReadObject(mStream);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
