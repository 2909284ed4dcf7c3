/*
 * Byte-array extension methods that gzip data behind a four-byte length prefix and turn objects
 * into bytes and back with BinaryFormatter. LayerCollection chains them: it serializes each layer,
 * serializes the list of those arrays, then compresses, and its reading constructor undoes these
 * steps in reverse.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galvolio.Data
{
    internal static class CompressionHelper
    {
        /// <summary>
        /// The result is the input length as four BitConverter bytes in machine byte order,
        /// followed by the gzip data. For example, a 100-byte input that compresses to 30 bytes
        /// gives 34 bytes whose prefix encodes 100.
        /// </summary>
        public static byte[] Compress(this byte[] buffer)
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so that Close can flush the gzip footer into ms without closing
            // ms, which is read back below.
            GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress, true);
            zipStream.Write(buffer, 0, buffer.Length);
            zipStream.Close();
            ms.Position = 0;

            var compressedData = new byte[ms.Length];
            ms.Read(compressedData, 0, compressedData.Length);

            var data = new byte[compressedData.Length + 4];
            Buffer.BlockCopy(compressedData, 0, data, 4, compressedData.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, data, 0, 4);
            return data;
        }

        public static byte[] Decompress(this byte[] gzBuffer)
        {
            MemoryStream ms = new MemoryStream();
            // The prefix from Compress sizes the output buffer, and ReadExactly throws if the gzip
            // data yields fewer bytes than that.
            int dataLength = BitConverter.ToInt32(gzBuffer, 0);
            ms.Write(gzBuffer, 4, gzBuffer.Length - 4);


            var buffer = new byte[dataLength];
            ms.Position = 0;
            GZipStream dataStream = new GZipStream(ms, CompressionMode.Decompress);
            dataStream.ReadExactly(buffer, 0, buffer.Length);
            return buffer;
        }

        public static byte[] ConvertObjectToByteArray(this object obj)
        {
            byte[] returnValue = null;
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                returnValue = ms.ToArray();
            }
            return returnValue;
        }
        public static object ConvertByteArrayToObject(this byte[] data)
        {
            object obj = null;
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream(data, 0, data.Length))
            {
                // Any deserialization failure is swallowed and null is returned, so callers that
                // cast the result get null instead of an exception.
                try
                {
                    obj = bf.Deserialize(ms);
                }
                catch { obj = null; }
            }

            return obj;
        }
    }
}
