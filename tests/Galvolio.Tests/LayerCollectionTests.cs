using Galvolio.Data;
using Galvolio.Data.Layers;
using Xunit;

namespace Galvolio.Tests
{
    public class LayerCollectionTests
    {
        /// <summary>
        /// A document keeps its layers in this form; one saved with no layers loads again.
        /// </summary>
        [Fact]
        public void Deserialization_LoadsACollectionSavedWithNoLayers()
        {
            LayerCollection restored = (LayerCollection)new LayerCollection().ConvertObjectToByteArray().ConvertByteArrayToObject();

            Assert.NotNull(restored);
            Assert.Empty(restored);
        }
    }
}
