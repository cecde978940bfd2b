using System.IO;
using System.Xml.Linq;

namespace MODManager_v3.RESOURSE.ModExtractor
{
    /// <summary>
    /// One of the game's own store items: its title and the link of its XML ("$data/...",
    /// relative to the game folder).
    /// </summary>
    public class ItemExtract
    {
        private XDocument Document_;

        /// <summary>Reads an item element of storeItemsFS19.xml; throws when it has no xmlFilename.</summary>
        public ItemExtract(XElement item)
        {
            Link = item.Attribute("xmlFilename").Value;
            Title = (string)item.Attribute("title") ?? "";
        }

        public string Title { get; set; }

        public string Link { get; set; }

        /// <summary>The store item's XML, read from the game folder on first use; null when it can't be read.</summary>
        public XDocument Document
        {
            get
            {
                if (Document_ == null)
                    Document_ = XML_WORKER.ReadXML(Path.Combine(GLOBAL.FarmingSimulator_Directory_, Link.TrimStart('$')));
                return Document_;
            }
        }

        /// <summary>The store image of the item (storeData/image), from the game folder.</summary>
        public System.Windows.Media.ImageSource Logo
        {
            get { return IMAGE_CONVERTER.Get_BitmapImage(GLOBAL.GameFolderMOD_DATA_, (string)Document?.Root?.Element("storeData")?.Element("image")); }
        }

        public override string ToString()
        {
            return Title != "" ? Title : Path.GetFileNameWithoutExtension(Link);
        }
    }
}
