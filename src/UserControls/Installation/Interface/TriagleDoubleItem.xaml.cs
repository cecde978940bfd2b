/*
 * Each control shows one installed mod that matched a queued mod, with its logo, its version and a
 * background colour taken from a Triagle standard message. Clicking its button raises Celect with
 * the DublicateClass entry assigned to the control.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Media;
using static MODManager_v3.MOD_MANAGER;

namespace MODManager_v3.UserControls.Installation.Interface
{
    /// <summary>
    /// Interaction logic for TriagleDoubleItem.xaml
    /// </summary>
    public partial class TriagleDoubleItem : UserControl
    {
        public Triagle.StandartMessages SetStandartMessage
        {
            set
            {
                // The message's GetHashCode() value is the index into Triagle.ListColor, so every
                // message needs an index holding a Brush. An index out of range throws.
                SetStandartColorINT(value.GetHashCode());
            }
        }

        /// <summary>
        /// The number is used directly as an index into Triagle.ListColor, so it must lie within
        /// that list's range.
        /// </summary>
        public void SetStandartColorINT(Int32 i)
        {
            StackPanel_Version.Background = Triagle.ListColor[i];
        }
        #region [ДЛЯ ВЫЗОВА СОБЫТИЯ ПЕРЕДАЧИ МОДА В ИНСТАЛЛЯЦИУ]
        public delegate void Celect_EventHandler(Select_EventArgs arg);

        /// <summary>
        /// The entry is fixed when the arguments are constructed and is read-only afterwards.
        /// </summary>
        public class Select_EventArgs : EventArgs
        {
            private Triagle.DublicateClass DublicateClass_;
            public Triagle.DublicateClass DublicateClass
            {
                get
                {
                    return DublicateClass_;
                }
            }

            public Select_EventArgs(Triagle.DublicateClass dublicateClass_) : base()
            {
                DublicateClass_ = dublicateClass_;

            }
        }
        #endregion [ДЛЯ ВЫЗОВА СОБЫТИЯ ПЕРЕДАЧИ МОДА В ИНСТАЛЛЯЦИУ]

        public TriagleDoubleItem()
        {
            InitializeComponent();
        }

        public ImageSource SetLogo
        {
            get
            {
                return Image_Logo.Source;
            }
            set
            {
                Image_Logo.Source = value;
            }

        }

        public string Version
        {
            get { return Label_Version.Content.ToString(); }
            set { Label_Version.Content = value; }
        }

        /// <summary>
        /// This entry is what Celect passes on; if it was never assigned, the event carries null.
        /// </summary>
        public Triagle.DublicateClass DublicateClass { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Celect_();
        }


        public event Celect_EventHandler Celect;
        /// <summary>
        /// Raised only when there are subscribers, with whatever entry DublicateClass holds at the
        /// time of the click.
        /// </summary>
        private void Celect_()
        {
            if (Celect != null)
            {
                Celect(new Select_EventArgs(DublicateClass));
            }
        }
    }
}
