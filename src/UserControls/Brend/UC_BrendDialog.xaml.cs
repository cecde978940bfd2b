using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls.Dialogs;
using static MODManager_v3.SHARED_FUNCTIONS;

namespace MODManager_v3.UserControls.Brend
{
    /// <summary>
    /// Interaction logic for UC_BrendDialog.xaml
    /// </summary>
    public partial class UC_BrendDialog : UserControl
    {
        /// <summary>
        /// Главный экран редактора
        /// </summary>
        private WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        /// <summary>
        /// Редактор брендов техники
        /// </summary>
        private UC_BrendEditor UC_BrendEditor { get; set; }

        /// <summary>
        /// Диалоговое окно добавление и редактирование бренда
        /// </summary>
        /// <param name="WINDOW_MODIFICATION_"></param>
        /// <param name="UC_BrendEditor_"></param>
        public UC_BrendDialog(WINDOW_MODIFICATION WINDOW_MODIFICATION_, UC_BrendEditor UC_BrendEditor_)
        {
            InitializeComponent();

            this.WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            this.UC_BrendEditor = UC_BrendEditor_;
        }
        #region publick_api
        /// <summary>
        /// Добавление нового бренда
        /// </summary>
        public bool AddNew { get; set; }
        /// <summary>
        /// Установить или получить название бренда
        /// </summary>
        public string NameBrend
        {
            get
            {
                return TextBox_NameBrend.Text;

            }
            set
            {
                TextBox_NameBrend.Text = value;
            }
        }
        /// <summary>
        /// Установить или получить название бренда для показа в игре
        /// </summary>
        public string Title
        {
            get
            {
                return TextBox_Title.Text;
            }
            set
            {
                TextBox_Title.Text = value;
            }
        }
        /// <summary>
        /// Установить или получить имя файла логотпа
        /// </summary>
        public string ImageName
        {
            get
            {
                return TextBlock_ImageName.Text;
            }
            set
            {
                TextBlock_ImageName.Text = value;
            }
        }
        /// <summary>
        /// Установить или получить логотип
        /// </summary>
        public ImageSource SetImage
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
        #endregion
        /// <summary>
        /// Отмена действия
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Данные обработки события</param>
        private void Button_CancleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is closed through its parent CustomDialog. Any failure is only
                // traced.
                HideMessage(WINDOW_MODIFICATION, this.Parent as CustomDialog);
            }
            catch (Exception ex)
            {
                TraceMessage(ex.Message, "Button_CancleClick");
            }
        }
        /// <summary>
        /// Добавление или редактирование бренда в зависимости от площадке
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Данные обработки события</param>
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            // Checks run in order: name, title, then logo. The first missing value gets focus, and
            // nothing is saved.
            if (TextBox_NameBrend.Text.Trim() == "")
            {
                TextBox_NameBrend.Focus();
                return;
            }
            if (TextBox_Title.Text.Trim() == "")
            {
                TextBox_Title.Focus();
                return;
            }
            // With no logo chosen, the picker opens instead of saving. The user has to press OK
            // again afterwards.
            if (ImageName == "")
            {
                Button_Browse_Click(sender, e);
                return;
            }
            if (AddNew)
            {
                CreateBrend();
                // The dialog closes after creating, through the same path as Cancel.
                Button_CancleClick(sender, e);
            }
            else
            {
                EditBrend();
                Button_CancleClick(sender, e);
            }

        }
        /// <summary>
        /// Обработка кнопки выбора логотипа к бренду
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Данные обработки события</param>
        private void Button_Browse_Click(object sender, RoutedEventArgs e)
        {
            GET_MOD_IMAGE__WINDOW.ReturnDataImage returnData = new GET_MOD_IMAGE__WINDOW.ReturnDataImage();

            GET_MOD_IMAGE__WINDOW getModImage = new GET_MOD_IMAGE__WINDOW(this.WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA, returnData)
            {
                ImageLogo = SetImage,
                ImageName = ImageName
            };
            getModImage.ShowDialog();
            // returnData is created above, so it is never null here. A null ImageName means the
            // picker returned no choice, and the current logo is kept.
            if (returnData != null && returnData.ImageName != null)
            {
                this.ImageName = returnData.ImageName;
                this.SetImage = returnData.ImageLogo;
            }
        }
        /// <summary>
        /// Создание нового бренда
        /// </summary>
        private void CreateBrend()
        {
            try
            {
                UC_Brend uC_Brend = new UC_Brend(this, UC_BrendEditor);
                // The new brand is placed first in the list and becomes the selected one.
                UC_BrendEditor.WrapPanel_Brends.Children.Insert(0, uC_Brend);

                this.UC_BrendEditor.CelectBrend = uC_Brend;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }
        /// <summary>
        /// Редактирование бренда
        /// </summary>
        private void EditBrend()
        {
            try
            {
                // This edits whichever brand is currently selected. With no selection, the
                // exception is logged and nothing changes.
                UC_Brend uC_Brend = UC_BrendEditor.CelectBrend;

                uC_Brend.SetImage = this.SetImage;
                uC_Brend.ImageName = this.ImageName;
                uC_Brend.NameBrend = this.NameBrend;
                uC_Brend.Title = this.Title;

                this.UC_BrendEditor.CelectBrend = uC_Brend;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        private void TextBox_NameBrend_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Replacing Text moves the caret, so it is put back at the index saved before
                // validation, moved on by any characters validation added (a "_" before a digit).
                int caretIndex = TextBox_NameBrend.CaretIndex;
                int length = TextBox_NameBrend.Text.Length;
                TextBox_NameBrend.Text = VALID_NAME.Get_Validation_String(TextBox_NameBrend.Text);
                TextBox_NameBrend.CaretIndex = caretIndex + TextBox_NameBrend.Text.Length - length;
            }
            catch(Exception ex)
            {
                TraceMessage(ex.Message, "TextBox_NameBrend_TextChanged");
            }
        }
    }
}
