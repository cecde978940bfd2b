/*
 * Keeps a panel of UC_Brend tiles. SetBrends fills it from a list and selects the first tile, and
 * a click on any tile selects that tile. Selecting a tile enables the buttons and loads its image
 * into the owning window. Add and edit open a UC_BrendDialog inside a CustomDialog. Delete removes
 * the selected tile and then selects the first tile that is left.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MODManager_v3.UserControls.Brend;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static MODManager_v3.XML_WORKER.MODDESC;

namespace MODManager_v3.UserControls
{
    public partial class UC_BrendEditor : UserControl
    {
        /// <summary>
        /// This window supplies the mod data used to load images. It also receives the loaded brand
        /// image and hosts the dialogs.
        /// </summary>
        private WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        public UC_BrendEditor(WINDOW_MODIFICATION WINDOW_MODIFICATION_)
        {
            WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            InitializeComponent();
            DockPanel_Panel.Visibility = Visibility.Hidden;
        }
        private UC_Brend CelectBrend_;
        #region stage
        public UC_Brend CelectBrend
        {
            get
            { return CelectBrend_; }
            set
            {
                try
                {
                    // The field and the buttons are updated before ImageName is read. If value is
                    // null, that read throws and the exception is only traced.
                    CelectBrend_ = value;
                    PanelEnabled(true, false, false);//Если м выбили то включаем панель
                    // Loads the image named by the tile from FAST_LOAD_.MOD_DATA through the
                    // global converter, passing 206 and 50.
                    WINDOW_MODIFICATION.BrendImage = GLOBAL.IMAGE_CONVERTER_.Get_BitmapImage(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA, value.ImageName, 206, 50);
                }
                catch (Exception ex)
                {
                    SHARED_FUNCTIONS.TraceMessage(ex.Message, "CelectBrend");
                }
            }
        }
        public void SetBrends(List<BRENDS> list)
        {
            try
            {
                //Добавляем в панель существующие баннери и ставим первый 
                foreach (BRENDS BRENDS in list)
                {
                    // Each tile gets this editor as its owner so that a click on it can set
                    // CelectBrend. The panel is not cleared first, so a second call appends more
                    // tiles.
                    WrapPanel_Brends.Children.Add(new UC_Brend(BRENDS, this));
                }
                CelectFirstBrend();//Выбираем первый
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "SetBrends");
            }
        }
        private void CelectFirstBrend()
        {
            // With no tiles, nothing is selected and the buttons keep whatever state they have.
            if (WrapPanel_Brends.Children.Count > 0)
            {
                CelectBrend = WrapPanel_Brends.Children[0] as UC_Brend;
            }
        }
        #endregion

        #region event
        private void Button_AddClick(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomDialog customDialog = new CustomDialog();

                // AddNew is set only here. The edit dialog below leaves it unset.
                customDialog.Content = new UC_BrendDialog(WINDOW_MODIFICATION, this)
                {
                    AddNew = true,
                };
                SHARED_FUNCTIONS.ShowMessage(WINDOW_MODIFICATION, customDialog);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Button_AddClick");
            }
        }
        private void Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomDialog customDialog = new CustomDialog();
                // Fills the dialog with the selected tile's values. If nothing is selected,
                // reading CelectBrend throws and the error is only traced.
                customDialog.Content = new UC_BrendDialog(WINDOW_MODIFICATION, this)
                {
                    Title = CelectBrend.Title,
                    NameBrend = CelectBrend.NameBrend,
                    SetImage = CelectBrend.SetImage,
                    ImageName = CelectBrend.ImageName,
                };
                SHARED_FUNCTIONS.ShowMessage(WINDOW_MODIFICATION, customDialog);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Button_Edit_Click");
            }
        }
        private void Button_Delite_Click(object sender, RoutedEventArgs e)
        {
            WrapPanel_Brends.Children.Remove(CelectBrend);
            // Disables both buttons first. CelectFirstBrend then re-enables them through the
            // setter if any tile remains. Example: deleting one of three tiles leaves two, so
            // Delete stays enabled. Deleting down to one tile leaves Delete disabled.
            PanelEnabled(false, true, false);
            CelectFirstBrend();//Выбираем первый
        }
        #endregion

        private void PanelEnabled(bool celect, bool remove, bool add)
        {
            // The flags are tested in order and only the first true one acts. If all three are
            // false, nothing happens.
            if (celect == true)
            {
                Panel_ButtobDelete();
                Button_Edit.IsEnabled = true;
            }
            else if (remove == true)
            {
                Button_Delite.IsEnabled = false;
                Button_Edit.IsEnabled = false;
            }
            else if (add == true) { Panel_ButtobDelete(); }
        }

        private void Panel_ButtobDelete()
        {
            // At least one brand must be kept. With 0 or 1 tiles Delete is disabled, and with 2 or
            // more it is enabled.
            if (WrapPanel_Brends.Children.Count <= 1)//Если одна или ноли пуцанка то некудьзя удалить
            { Button_Delite.IsEnabled = false; }
            else if (WrapPanel_Brends.Children.Count > 1) { Button_Delite.IsEnabled = true; }
        }
        public TYPE.EditMode EditMODE
        {
            set
            {
                // Only Edit shows the panel and enables the header. Every other mode hides and
                // disables them.
                if (value == TYPE.EditMode.Edit)
                {
                    DockPanel_Panel.Visibility = Visibility.Visible;
                    DockPanel_ExpanderHeader.IsEnabled = true;
                }
                else
                {
                    DockPanel_Panel.Visibility = Visibility.Hidden;
                    DockPanel_ExpanderHeader.IsEnabled = false;
                }
            }
        }
    }
}
