using System;
using System.Collections.Generic;
using Galvolio.Data;
using Xunit;

namespace Galvolio.Tests
{
    public class CompressionHelperTests
    {
        /// <summary>
        /// Random bytes barely compress, so the data cannot come back in one read of the zip
        /// stream.
        /// </summary>
        [Fact]
        public void CompressAndDecompress_KeepALargeBuffer()
        {
            byte[] buffer = new byte[600 * 1024];
            new Random(7).NextBytes(buffer);

            byte[] restored = buffer.Compress().Decompress();

            Assert.Equal(buffer, restored);
        }

        /// <summary>
        /// The form in which a layer collection keeps its layers and a layer its shapes.
        /// </summary>
        [Fact]
        public void ObjectGraph_SurvivesSerializationAndCompression()
        {
            List<byte[]> items = new List<byte[]> { new byte[] { 1, 2, 3 }, "shape".ConvertObjectToByteArray() };

            List<byte[]> restored = (List<byte[]>)items.ConvertObjectToByteArray().Compress().Decompress().ConvertByteArrayToObject();

            Assert.Equal(2, restored.Count);
            Assert.Equal(items[0], restored[0]);
            Assert.Equal("shape", restored[1].ConvertByteArrayToObject());
        }

        [Fact]
        public void ConvertByteArrayToObject_GivesNullForBytesThatHoldNoObject()
        {
            Assert.Null(new byte[] { 1, 2, 3, 4, 5 }.ConvertByteArrayToObject());
        }
    }
}
