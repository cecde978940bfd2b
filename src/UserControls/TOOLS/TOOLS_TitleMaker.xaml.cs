/*
 * Builds an XML snippet from a form. The root element is named by the title box, and up to three
 * child elements take their names from the language boxes and their text from the matching text
 * boxes. The built element, or the XML error message, is shown in the document box.
 */
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS
{
    public partial class TOOLS_TitleMaker : UserControl
    {
        public TOOLS_TitleMaker()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty title stops here and leaves the document box unchanged.
            if (TextBox_titl.Text == "")
            {
                return;
            }

            try
            {
                // Title and language boxes supply element names, so each must be a valid XML name or
                // XElement throws, and the error is shown in place of the result; the text boxes
                // supply element content.
                var title = new System.Xml.Linq.XElement(TextBox_titl.Text);

                // A child is added only when its language box is filled; an empty text box still
                // gives an empty element.
                if (TextBox_lan1.Text != "")
                {
                    title.Add(new System.Xml.Linq.XElement(
                        TextBox_lan1.Text,
                        TextBox_text1.Text
                    ));
                }

                if (TextBox_lan2.Text != "")
                {
                    title.Add(new System.Xml.Linq.XElement(
                        TextBox_lan2.Text,
                        TextBox_text2.Text
                    ));
                }

                if (TextBox_lan3.Text != "")
                {
                    title.Add(new System.Xml.Linq.XElement(
                        TextBox_lan3.Text,
                        TextBox_text3.Text
                    ));
                }

                // ToString gives the indented element without an XML declaration.
                TextBox_Doc.Text = title.ToString();

                // Clearing happens only after a successful build, and the language boxes keep
                // their values for the next title.
                TextBox_titl.Text = "";
                TextBox_text3.Text = TextBox_text2.Text = TextBox_text1.Text = "";
            }
            catch (System.Xml.XmlException ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, nameof(Button_Click));
                TextBox_Doc.Text = ex.Message;
            }
        }
    }
}
