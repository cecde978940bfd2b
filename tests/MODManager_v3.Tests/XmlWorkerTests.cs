using System.Text;
using MODManager_v3;
using Xunit;

namespace MODManager_v3.Tests
{
    public class XmlWorkerTests
    {
        [Fact]
        public void XmlDocument_ReadsModDesc()
        {
            byte[] bytes = Encoding.UTF8.GetBytes("<modDesc descVersion=\"40\"><title><en>Tractor</en></title></modDesc>");

            var doc = new XML_WORKER.XML_Document(bytes);

            Assert.Equal("Tractor", doc.Document.Root.Element("title").Element("en").Value);
        }
    }
}
