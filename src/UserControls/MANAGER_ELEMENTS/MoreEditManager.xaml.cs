/*
 * Shows an editing view for one XML document. The constructor keeps the given document as the
 * backup and wraps its Document in a new XML_Document for editing. ReadDocument walks the root
 * elements of the tag definition document. For each one whose name is also a root child of the
 * edit document, it adds an ExpanderWorker to StackPanel_Root and advances the owning
 * ITEM_VEHICLE's progress bar. The static TitleDocument is filled on the first read and shared by
 * all instances, and GetTitle uses it for labels. REFRESH clears the panel and reads again;
 * CancleEdit rebuilds the edit wrapper from the backup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using MODManager_v3.MODManager;
using static MODManager_v3.XML_WORKER;

namespace MODManager_v3.UserControls.MANAGER_ELEMENTS
{
    /// <summary>
    ///     Interaktionslogik für MoreEditManager.xaml
    /// </summary>
    public partial class MoreEditManager : UserControl
    {
        private WINDOW_MODIFICATION WINDOW_MODIFICATION { get; }
        private ITEM_VEHICLE ITEM_VEHICLE { get; }


        public XML_Document EditDocument { get; set; }
        public XML_Document BackupDocument { get; set; }

        public static XDocument TitleDocument { get; set; }
        public XML_Document Edit_XML_Document { get; set; }

        public MoreEditManager(XML_Document XML_Document_, WINDOW_MODIFICATION WINDOW_MODIFICATION_,
            ITEM_VEHICLE ITEM_VEHICLE_)
        {
            InitializeComponent();


            if (GLOBAL.DeV_Mode == GLOBAL.DevMode.Dev) Button_Dev1.Visibility = Visibility.Visible;

            WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            ITEM_VEHICLE = ITEM_VEHICLE_;

            // On this early return, EditDocument and BackupDocument both stay null.
            if (XML_Document_.Document == null)
            {
                GLOBAL.Logger_.Error("DOC = null");
                return;
            }

            BackupDocument = XML_Document_;
            EditDocument = new XML_Document(XML_Document_.Document);
        }


        // Counts the passes of ReadDocument; an older pass stops when a newer one has begun.
        private int ReadPass_;

        public async void ReadDocument(XDocument doc)
        {
            int pass = ++ReadPass_;
            XDocument TagDoc = TAG_ELEMENT_READER.GetTagDocument();
            // Without a tag document, the loading panel is never shown and nothing is added.
            if (TagDoc == null) return;

            ITEM_VEHICLE.StackPanel_LoadingMore.Visibility = Visibility.Visible;

            // Only the first read in the process sets the static titles, and every instance then
            // uses them.
            if (TitleDocument == null)
            {
                TitleDocument = new XDocument(TagDoc.Root.Element("Titles"));
            }


            ITEM_VEHICLE.ProgressBar_loadMore.Value = 0;
            // The maximum equals the number of tag elements, so the bar reaches it exactly when a
            // pass finishes.
            ITEM_VEHICLE.ProgressBar_loadMore.Maximum = TagDoc.Root.Elements().Count();
            foreach (var tagElement in TagDoc.Root.Elements())
            {
                // Yielding here lets the UI repaint the bar and handle a REFRESH that starts a
                // newer pass.
                await Task.Delay(1);
                // A superseded pass stops before adding more expanders, so a cleared panel is not
                // refilled with stale ones. The newer pass hides the loading panel when it ends.
                if (pass != ReadPass_) return;
                ITEM_VEHICLE.ProgressBar_loadMore.Value++;

                // The match uses the tag's local name against root children in no namespace. Tags
                // absent from the edited document produce no expander.
                var element = EditDocument.Document.Root.Element(tagElement.Name.LocalName);
                if (element != null)
                {
                    StackPanel_Root.Children.Add(new ExpanderWorker(element, tagElement, WINDOW_MODIFICATION, this, null));
                }
            }

            ITEM_VEHICLE.StackPanel_LoadingMore.Visibility = Visibility.Hidden;
        }

        public void REFRESH()
        {
            // The panel is cleared first so the new pass does not add duplicate expanders.
            StackPanel_Root.Children.Clear();
            ReadDocument(EditDocument.Document);
        }

        public void CancleEdit()
        {
            // This replaces only the edit wrapper; the panel keeps its expanders until REFRESH is
            // called.
            EditDocument = new XML_Document(BackupDocument.Document);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var doc = EditDocument.Document;
        }

        /// <summary>
        /// Looks up a display title. When Language_ is set and the title element has a child of
        /// that name, that child's value is returned; otherwise the title element is resolved
        /// through CelectedTag. For example, with Language_ "en" and
        /// &lt;MASS&gt;&lt;en&gt;Mass&lt;/en&gt;&lt;/MASS&gt;, GetTitle("MASS") returns "Mass". If
        /// titles are not loaded, the key is missing, or an exception is traced, the key itself is
        /// returned.
        /// </summary>
        public static string GetTitle(string _title)
        {
            try
            {
                if (TitleDocument != null)
                {
                    var el = TitleDocument.Root.Element(_title);

                    if (el != null)
                    {
                        if (GLOBAL.Language_ != "")
                        {
                            var el_Lang = el.Element(GLOBAL.Language_);
                            if (el_Lang != null) return el_Lang.Value;
                        }

                        return XML_WORKER.CelectedTag(el, _title, TitleDocument).Value;
                    }
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "GetTitle");
            }

            return _title;
        }
    }
}
