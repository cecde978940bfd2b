/*
 * Builds one L10N_ELEMENT row per item of a local localization list and stacks them in
 * StackPanel_L10n. The add button opens a dialog that receives this editor. AddCategoryL10n puts a
 * new entry marked New at the top of the panel. Save later passes each New row's XML to the mod
 * description and to the local list. EditMODE switches the whole panel between editable and
 * read-only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;


using System.Xml.Linq;
using MODManager_v3;
namespace MODManager_v3.UserControls.l10n {
    public partial class L10N_EDITOR : UserControl {
        public WINDOW_MODIFICATION WINDOW_MODIFICATION
        {
            get;
            set;
        }

        public L10N.LOCAL_L10N LOCAL_L10N 
        {
            get;
            set;
        }
        public L10N_EDITOR(L10N.LOCAL_L10N LOCAL_L10N_, WINDOW_MODIFICATION WINDOW_MODIFICATION_)
        {
            WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            // A null list is replaced by an empty one, so CreateList and Save always have an
            // object to work on.
            if(LOCAL_L10N_ != null)
            {
                LOCAL_L10N = LOCAL_L10N_;
            }
            else
            {
                LOCAL_L10N = new L10N.LOCAL_L10N();
            }

            // Button_Add and StackPanel_L10n exist only after InitializeComponent, so it must run
            // before they are touched.
            InitializeComponent();
            // The add button starts hidden until EditMODE is set to Edit.
            Button_Add.Visibility = Visibility.Collapsed;
            CreateList(LOCAL_L10N);
        }
        private void CreateList(L10N.LOCAL_L10N LOCAL_L10N_)
        {
            foreach (L10N.LOCAL_L10N.L10N_ITEM Element in LOCAL_L10N_.LIST_L10N)
            {
                StackPanel_L10n.Children.Add(new L10N_ELEMENT (Element, WINDOW_MODIFICATION));
            }
            
        }

        private void Button_addClick(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomDialog customDialog = new CustomDialog();

                customDialog.Content = new L10N_ADD_ELEMENT_DAILOG(this);

                SHARED_FUNCTIONS.ShowMessage(this.WINDOW_MODIFICATION, customDialog);
            }
            catch (Exception Ex)
            {
                // Failures are traced rather than rethrown, so a failing dialog does not escape
                // the click handler.
                SHARED_FUNCTIONS.TraceMessage(Ex.Message, "Button_addClick");
            }
        }

        public void AddCategoryL10n(string attributValue_, XElement element_)
        {
            // For example, attributValue_ "title" with element_ <en>Hello</en> yields <text
            // name="title"><en>Hello</en></text>.
            XElement textelement = new XElement("text");
                textelement.SetAttributeValue("name", attributValue_);
 
            L10N_ELEMENT L10N_ELEMENT_Insert = new L10N_ELEMENT(new L10N.LOCAL_L10N.L10N_ITEM { Xelement = textelement }, WINDOW_MODIFICATION)
                                                                 { New = true};
            L10N_ELEMENT_Insert.AddTextElement(element_);
            
            // Index 0 puts the new entry at the top of the panel, above the loaded ones.
            StackPanel_L10n.Children.Insert(0, L10N_ELEMENT_Insert);
        }
        public TYPE.EditMode EditMODE
        {
            set
            {
                switch (value)
                {
                    // Every mode other than Edit disables and hides the controls.
                    default:
                        StackPanel_L10n.IsEnabled = Button_Add.IsEnabled = false;
                    Button_Add.Visibility = Visibility.Collapsed;
                        break;
                    case TYPE.EditMode.Edit:
                        StackPanel_L10n.IsEnabled = Button_Add.IsEnabled = true;
                        Button_Add.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        public void Save()
        {
            // The foreach casts every panel child to L10N_ELEMENT, so a child of any other type
            // would throw an InvalidCastException.
            foreach(L10N_ELEMENT Element in StackPanel_L10n.Children)
            {
                if (Element.New == true)
                {
                    L10N.LOCAL_L10N.L10N_ITEM LOCAL_L10N_ITEM_ = new L10N.LOCAL_L10N.L10N_ITEM() { Xelement = Element.Document };

                    // When Add_LocalL10n returns false, the row stays New and is tried again on
                    // the next Save.
                    if (this.WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.MODDESC_.Add_LocalL10n(LOCAL_L10N_ITEM_) == true)
                    {
                        this.LOCAL_L10N.Add(LOCAL_L10N_ITEM_);
                        // It is in the description now, so a later save doesn't add it again.
                        Element.New = false;
                    }

                }
            }
        }
    }
}
