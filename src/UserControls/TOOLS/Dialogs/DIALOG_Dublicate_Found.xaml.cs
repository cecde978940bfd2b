/*
 * Asks how to resolve a tag whose counterpart already exists: it shows the existing element and
 * the incoming one. Each of its four button handlers raises one of Replace, Add, Cancle or Merge,
 * with the dialog itself as the argument. Callers set ReplaceDoc and AddDoc before showing it, and
 * a handler reads both elements back from the argument to carry out the chosen action. ERROR only
 * writes a message into the dialog.
 */
using MODManager_v3.Properties;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS.Dialogs
{
    public partial class DIALOG_Dublicate_Found : UserControl
    {
        /// <summary>
        /// Backing fields for ReplaceDoc and AddDoc, assigned only through those setters so that
        /// the displayed text stays in step with the stored element.
        /// </summary>
        System.Xml.Linq.XElement ReplaceDoc_;
        System.Xml.Linq.XElement AddDoc_;

        public DIALOG_Dublicate_Found()
        {
            InitializeComponent();        
            // Content is concatenated as a string, so the merge button's caption gains the
            // localized recommendation in parentheses once per construction.
            Button_marge.Content += " (" + Properties.Resources.RECOMMENDED+")";
        }




        public string TextExiting
        {
            get
            {
                return TextBlock_Existing.Text;
            }
            set
            {
                TextBlock_Existing.Text = value;
            }
        }

        public string TextAdd
        {
            get
            {
                return TextBlock_Add.Text;
            }
            set
            {
                TextBlock_Add.Text = value;
            }
        }

        public string ERROR
        {
            set
            {
                TextBlock_Error.Text = value;
            }
        }


        public System.Xml.Linq.XElement ReplaceDoc
        {
            get
            {
                return ReplaceDoc_;
            }
            set
            {               
                ReplaceDoc_ = value;
                // The element must carry a title attribute, because its Value is read directly; an
                // element <vehicle title="Tractor"> is shown as "vehicle (Tractor)".
                TextExiting = string.Format("{0} ({1})", value.Name.LocalName, value.Attribute("title").Value); ;                
            }
        }

        public System.Xml.Linq.XElement AddDoc
        {
            get
            {
                return AddDoc_;
            }
            set
            {
                AddDoc_ = value;
                // Same format as ReplaceDoc, written to the incoming-element text.
                TextAdd = string.Format("{0} ({1})", value.Name.LocalName, value.Attribute("title").Value); ;
            }
        }

        #region Событие Replace_

        public delegate void Replace_EventHandler(TagDialogEventArgs arg);
        public event Replace_EventHandler Replace;

        /// <summary>  
        /// Аргс для события  
        /// </summary>  
        public class TagDialogEventArgs : EventArgs
        {
            //Свойство аргс события  
            public DIALOG_Dublicate_Found DIALOG_Dublicate { get; set; }

            public TagDialogEventArgs(DIALOG_Dublicate_Found _DIALOG_Dublicate)
            {
                // Passing the dialog lets one handler serve several dialogs and read ReplaceDoc
                // and AddDoc from the one that fired.
                DIALOG_Dublicate = _DIALOG_Dublicate;
            }
        }

        /// <summary>  
        /// вызов события  
        /// </summary>  
        private void Replace_()
        {
            //Замена
            Replace?.Invoke(new TagDialogEventArgs(this));
        }

        #endregion Событие Replace_

        #region Событие Merge_

        public delegate void Merge_EventHandler(TagDialogEventArgs arg);
        public event Merge_EventHandler Merge;
       
        /// <summary>  
        /// вызов события  
        /// </summary>  
        private void Merge_()
        {
            Merge?.Invoke(new TagDialogEventArgs(this));
        }

        #endregion Событие Merge_

        #region Событие Add_
       
        public delegate void Add_EventHandler(TagDialogEventArgs arg);
        public event Add_EventHandler Add;
       
        /// <summary>  
        /// вызов события  
        /// </summary>  
        private void Add_()
        {
            Add?.Invoke(new TagDialogEventArgs(this));
        }

        #endregion Событие Add_

        #region Событие Cancle_       

        public delegate void Cancle_EventHandler(TagDialogEventArgs arg);
        public event Cancle_EventHandler Cancle;
      
        /// <summary>  
        /// вызов события  
        /// </summary>  
        private void Cancle_()
        {
            Cancle?.Invoke(new TagDialogEventArgs(this));
        }

        #endregion Событие Cancle_

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Each click handler raises exactly one of the four events and does nothing else, so
            // closing or removing the dialog is left to subscribers.
            Replace_();          
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Add_();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Cancle_();           
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Merge_();            
        }
    }
}
