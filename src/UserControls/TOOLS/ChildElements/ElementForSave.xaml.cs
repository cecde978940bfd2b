/*
 * A WPF control whose Text reads and writes its TextBlock_Text element, plus a separate
 * Identificator string that is never displayed.
 */
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS.ChildElements
{
    public partial class ElementForSave : UserControl
    {
        public ElementForSave()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// There is no backing field, so Text is only usable after InitializeComponent has created
        /// TextBlock_Text.
        /// </summary>
        public string Text
        {
            get => TextBlock_Text.Text;
            set => TextBlock_Text.Text = value;
        }
        
        public string Identificator
        { get; set; }
    }
}
