/*
 * A WPF card that shows one mod in the main window's install panel and keeps the shared list of
 * deactivated cards current. The first constructor fills the card from its FAST_LOAD, places it in
 * the panel according to activation and the deactivated-first setting, and raises the mod count.
 * The second constructor builds an error card: it shows only the file name and an error image, and
 * a click on it opens the file's folder. After construction, the toggle handlers keep the
 * background and ListDeactiveMod in step, and the search methods let the panel filter cards by
 * their own fields or by child modifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;

namespace MODManager_v3.UserControls
{
  public partial class UC_Mod_Data_Interface : UserControl
  {
    /// <summary>
    /// Source of every value the card shows, and the object that the delete, search and open-window
    /// actions work on.
    /// </summary>
    public MOD_MANAGER.MOD_DATA.FAST_LOAD FAST_LOAD { get; set; }

    /// <summary>
    /// Each card has its own dialog shell with a reddish background; every delete click puts new
    /// content into this same shell.
    /// </summary>
    private CustomDialog DeleteCustomDialog = new CustomDialog()
    {
        Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(201, 155, 155))
    };

    /// <summary>
    /// Деактивируемый список для быстрой деактовации
    /// </summary>
    public static List<UC_Mod_Data_Interface> ListDeactiveMod = new List<UC_Mod_Data_Interface>();

    /// <summary>True for a card that raised the "Mods:" count; an error card never does.</summary>
    private bool Counted;
    
    /// <summary>
    /// Normal card: fills the fields first, then inserts itself into the panel, then counts itself,
    /// so the card is complete before it becomes visible.
    /// </summary>
    public UC_Mod_Data_Interface(MOD_MANAGER.MOD_DATA.FAST_LOAD FAST_LOAD_)
    {
        FAST_LOAD = FAST_LOAD_;
      
      InitializeComponent();
        FastFirstSet(FAST_LOAD_);

      // Placement rule: with the setting on, deactivated cards go to the front and active cards to
      // the end; with it off, the reverse. Because each front insertion uses index 0, cards
      // inserted there end up in reverse order of creation.
      if (GLOBAL.DeactiveModFirst_)
      {
          if (FAST_LOAD.Activite)
          {
              GLOBAL.MainWindow_.WrapPanel_Install.Children.Add(this);
          }
          else
          {
              GLOBAL.MainWindow_.WrapPanel_Install.Children.Insert(0, this);
              this.Background = this.FindResource("SolidColorBrush_Deactive") as System.Windows.Media.SolidColorBrush;

              //ListDeactiveMod
              try
              {
                  ListDeactiveMod.Add(this);
              }
              catch (Exception ex)
              {
                  SHARED_FUNCTIONS.TraceMessage(ex.Message, ".ctor");
              }
          }
      }
      else
      {
          if (FAST_LOAD.Activite)
          {
              GLOBAL.MainWindow_.WrapPanel_Install.Children.Insert(0, this);
          }
          else
          {
              GLOBAL.MainWindow_.WrapPanel_Install.Children.Add(this);
              this.Background = this.FindResource("SolidColorBrush_Deactive") as System.Windows.Media.SolidColorBrush;

              //ListDeactiveMod
              try
              {
                  ListDeactiveMod.Add(this);
              }
              catch (Exception ex)
              {
                  SHARED_FUNCTIONS.TraceMessage(ex.Message, ".ctor");
              }
          }
      }

      // Only this constructor increments the count; Remove decrements it for these cards only.
      GLOBAL.MainWindow_.SetCount(+1);
      Counted = true;
    }

    /// <summary>
    /// Error card: it is placed first in the panel but is never counted and never put into
    /// ListDeactiveMod.
    /// </summary>
    public UC_Mod_Data_Interface(MOD_MANAGER.MOD_DATA.FAST_LOAD FAST_LOAD_, MOD_MANAGER.MOD_DATA.StatusLoadMod status_)
    {
      FAST_LOAD = FAST_LOAD_;

      InitializeComponent();
      // The swap makes a left click open the mod's folder instead of the modification window.
      MouseLeftButtonUp -= UserControl_UC_MouseLeftButtonUp;
      MouseLeftButtonUp += UserControl_UC_MouseLeftButtonUpError;

      Title = System.IO.Path.GetFileName(FAST_LOAD_.MOD_DATA.ModPath);
      // The toggle is disabled, so the Checked and Unchecked handlers cannot add this card to
      // ListDeactiveMod.
      ToggleSwitchButton_Activation.IsEnabled = false;
      Logo = IMAGE_CONVERTER.GetErrorImage();

      GLOBAL.MainWindow_.WrapPanel_Install.Children.Insert(0, this);
    }

    /// <summary>
    /// Специальное удаления для ошибочных модификаций
    /// </summary>
    public bool Remove()
    {
      GLOBAL.MainWindow_.WrapPanel_Install.Children.Remove(this);
      if (Counted) GLOBAL.MainWindow_.SetCount(-1);

      // Always returns true, whether or not the card was still in the panel.
      return true;
    }

    //Первая быстрая установка
    private void FastFirstSet(MOD_MANAGER.MOD_DATA.FAST_LOAD FAST_LOAD)
    {
        // The toggle is bound before any label is set; everything after this point is copied once
        // and does not follow later FAST_LOAD changes.
        FAST_LOAD.Binding(ToggleSwitchButton_Activation);

        Title = FAST_LOAD.Title;
        Version = FAST_LOAD.Version;
        Avtor = FAST_LOAD.Avtor;
        Description = FAST_LOAD.Description;
        Logo = FAST_LOAD.Image;
        // Runs before the badge setters and swallows its own errors, so a bad version leaves the
        // badges unaffected.
        SetGameVersionLogo();

        Pack = FAST_LOAD.Pack;
        Map = FAST_LOAD.Map;
        Script = FAST_LOAD.Script;
        Repair = FAST_LOAD.Repair;
        Rename = FAST_LOAD.Rename;
        BadName = FAST_LOAD.BadName;
        BadDocument = FAST_LOAD.BadDocument;
        NewCategory = FAST_LOAD.NewCategory;
    }

    public string Title
    {
      get => TextBlock_Title.Text;
      set => TextBlock_Title.Text = value;
    }

    public string Version
    {
      get => (Label_Version.Content ?? "").ToString();
      set => Label_Version.Content = value;
    }

        public string Avtor
    {
      get => (Label_Avtor.Content ?? "").ToString();
      set => Label_Avtor.Content = value;
    }

        public string Description
    {
      get => TextBlock_Description.Text;
      set => TextBlock_Description.Text = value;
    }

        public System.Windows.Media.ImageSource Logo
    {
      get => Image_Logo.Source;
      set => Image_Logo.Source = value;
    }

    public bool Pack
    {
      // These badge setters only ever show their label; passing false leaves the current
      // visibility as it is, so a badge cannot be hidden again through them.
      set { if (value) Label_Pack.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool Map
    {
      set { if (value) Label_Map.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool Script
    {
      set { if (value) Label_Script.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool Repair
    {
      set { if (value) Label_Repair.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool Rename
    {
      set { if (value) Label_Rename.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool BadName
    {
      set { if (value) Label_BadName.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool BadDocument
    {
      set { if (value) Label_BadDocument.Visibility = System.Windows.Visibility.Visible; }
    }

    public bool NewCategory
    {
      set { if (value) Label_NewCategory.Visibility = System.Windows.Visibility.Visible; }
    }

    public System.Windows.Visibility ShowGameVersion
    {
      set
      {
        this.Image_GameVersion.Visibility = value;
      }
    }
    /// <summary>
    /// Setting a source also applies the ShowGameVersion user setting: Collapsed when it is off,
    /// Visible otherwise. ShowGameVersion can override that later.
    /// </summary>
    public System.Windows.Media.ImageSource LogoGameVersion
    {
      get => Image_GameVersion.Source;
      set
      {
        Image_GameVersion.Source = value;
        System.Windows.Visibility Vis = System.Windows.Visibility.Visible;

        if (!Properties.Settings.Default.ShowGameVersion)
          Vis = System.Windows.Visibility.Collapsed;

        Image_GameVersion.Visibility = Vis;
      }
    }
    private void SetGameVersionLogo()
    {
      try
      {
        // A missing descVersion throws in the getter and non-numeric text throws FormatException;
        // both end in the Error log below and the card stays without the logo.
        string _descVersion = FAST_LOAD.DescVersion;
        int GameVersion_ = Convert.ToInt32(_descVersion);

        // Each key is a test on the version number, and the first pair whose test accepts it
        // supplies the path; for example, text "44" becomes 44 and is checked against the keys in
        // order. If no key accepts the number, no path is found and only a warning is logged.
        string LogoPath = GLOBAL.LogoPaths.FirstOrDefault(pair => pair.Key(GameVersion_)).Value;

        if (!string.IsNullOrEmpty(LogoPath))
          LogoGameVersion = IMAGE_CONVERTER.Get_BitmapImage(LogoPath);
        else
          GLOBAL.Logger_.Warn("Unrecognized descVersion: " + _descVersion);
      }
      catch (Exception Ex)
      {
        GLOBAL.Logger_.Error(Ex.Message);
      }
    }

    private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
      UserControl_UC.Background = FindResource("UserControl_MousLeave") as System.Windows.Media.SolidColorBrush;
    }

    private void UserControl_UC_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
        // IsChecked is nullable, so only an explicit false gives the deactivated colour; null is
        // treated as active.
        if (ToggleSwitchButton_Activation.IsChecked == false)
            this.Background = this.FindResource("SolidColorBrush_Deactive") as System.Windows.Media.SolidColorBrush;
        else
            UserControl_UC.Background = this.FindResource("UserControl_MousEnter") as System.Windows.Media.SolidColorBrush;
    }

    /// <summary>
    /// At most one modification window is kept per card, and the click handler reuses it.
    /// </summary>
    public WINDOW_MODIFICATION OPEN_WINDOW_MODIFICATION { get; set; }

    public void UserControl_UC_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      try
      {
        GLOBAL.Logger_.Info("OPEN> " + Title);
      }
      catch (Exception ex)
      {
          SHARED_FUNCTIONS.TraceMessage(Title + " | " + ex.Message, "UserControl_UC_MouseLeftButtonUp");
      }

      // First click creates and shows a window that holds this card's title and FAST_LOAD.
      if (OPEN_WINDOW_MODIFICATION == null)
      {
          OPEN_WINDOW_MODIFICATION = new WINDOW_MODIFICATION();
          OPEN_WINDOW_MODIFICATION.Title = Title;
          OPEN_WINDOW_MODIFICATION.FAST_LOAD_ = FAST_LOAD;

          OPEN_WINDOW_MODIFICATION.Show();
      }
      else
      {
          // When Activate reports false, the old window is dropped and a new one is built the same
          // way.
          if (!OPEN_WINDOW_MODIFICATION.Activate())
          {
              OPEN_WINDOW_MODIFICATION = new WINDOW_MODIFICATION();
              OPEN_WINDOW_MODIFICATION.Title = Title;
              OPEN_WINDOW_MODIFICATION.FAST_LOAD_ = FAST_LOAD;

              OPEN_WINDOW_MODIFICATION.Show();
          }
      }
    }

    private void UserControl_UC_MouseLeftButtonUpError(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      try
      {
        GLOBAL.Logger_.Info("OPEN> Status == Error >" + Title);
      }
      catch (Exception ex)
      {
          SHARED_FUNCTIONS.TraceMessage(Title + " | " + ex.Message, "UserControl_UC_MouseLeftButtonUpError");
      }

      // Only the first recorded XML error is logged, and only when there is at least one.
      if (FAST_LOAD.MOD_DATA.XML_Document_.ListXmlExceptionMessage.Count > 0)
      {
        GLOBAL.Logger_.Info("      Error data >" + Environment.NewLine +
            FAST_LOAD.MOD_DATA.XML_Document_.ListXmlExceptionMessage[0]);
      }

      try
      {
          // The "/select," argument makes Explorer open the containing folder with the mod file
          // highlighted; a failure to start the process is only traced.
          System.Diagnostics.Process.Start("explorer.exe", "/select, " + FAST_LOAD.MOD_DATA.ModPath);
      }
      catch (Exception ex)
      {
          SHARED_FUNCTIONS.TraceMessage(ex.Message, "UserControl_UC_MouseLeftButtonUpError");
      }
    }
        
    //Open delete menu
    private void Button_Delete_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Every click builds a new dialog and subscribes to its events, so handlers from earlier
      // dialogs stay on those dialogs.
      UserControls.Dialogs.DeleteDialog DelDialog = new Dialogs.DeleteDialog();
      DelDialog.DeleteResultOK += DelDialog_DeleteResultOK;
      DelDialog.DeleteResultCancle += DelDialog_DeleteResultCancle; ;

      DelDialog.DeleteFile = Title;

      DeleteCustomDialog.Content = DelDialog;

      SHARED_FUNCTIONS.ShowMessage(GLOBAL.MainWindow_, DeleteCustomDialog);
    }

    private void DelDialog_DeleteResultCancle(UserControls.Dialogs.DeleteDialog.DeleteResultCancleEventArgs arg)
    {
      SHARED_FUNCTIONS.HideMessage(GLOBAL.MainWindow_, DeleteCustomDialog);
    }

    private void DelDialog_DeleteResultOK(UserControls.Dialogs.DeleteDialog.DeleteItemEventArgs arg)
    {
      // The dialog is hidden before the files are removed. This handler does not take the card out
      // of the panel or change the count.
      SHARED_FUNCTIONS.HideMessage(GLOBAL.MainWindow_, DeleteCustomDialog);
        //Remove From Source Directory
        FAST_LOAD.MOD_DATA.Remove();
    }

    public bool Search(PanelElements.Searcher Searcher_)
    {
      // Enabled fields are tested in the order name, file, author, description, and the first
      // match returns true. With no field enabled, the result is false.
      if (Searcher_.S_Name)
        if (Searcher_.Searh(Title))
          return true;

      if (Searcher_.S_File)
        if (Searcher_.Searh(FAST_LOAD.MOD_DATA.FileName))
          return true;

      if (Searcher_.S_Avtor)
        if (Searcher_.Searh(Avtor))
          return true;

      if (Searcher_.S_Description)
        if (Searcher_.Searh(Description))
          return true;

      return false;
    }

    public bool SearhInChildren(PanelElements.Searcher Searcher_)
    {
      foreach (MOD_MANAGER.MOD_DATA.MODIFICATION item_s in FAST_LOAD.MOD_DATA.ListModification)
      {
        // A modification that is not a child or has no MODEDITOR_ is skipped, and the search goes
        // on with the next one.
        if (item_s.PARENT_MOD_DATA.Identificator != TYPE.Modification.MOD || item_s.MODEDITOR_ == null)
        {
          continue;
        }

        // In All mode, the name is passed through the parent's localization before matching, and
        // the brand is tried if the name fails.
        if (Searcher_.CHILDSearh == PanelElements.Searcher.ChildSearh.All)
        {
          if (Searcher_.Searh(
            item_s.PARENT_MOD_DATA.LOCAL_L10N_.Get_LocalL10n(item_s.MODEDITOR_.SetGet_Name)))
            return true;

          if (Searcher_.Searh(item_s.MODEDITOR_.SetGet_Brand))
            return true;

          continue;
        }

        // OnlyName matches the raw editor name without localization.
        if (Searcher_.CHILDSearh == PanelElements.Searcher.ChildSearh.OnlyName)
        {
          if (Searcher_.Searh(
            item_s.MODEDITOR_.SetGet_Name))
            return true;

          continue;
        }

        if (Searcher_.CHILDSearh == PanelElements.Searcher.ChildSearh.OnlyBrend)
        {
          if (Searcher_.Searh(
            item_s.MODEDITOR_.SetGet_Brand))
            return true;
          
          continue;
        }
      }

      // Also reached when every modification is skipped or the search mode matches none of the
      // three branches.
      return false;
    }

    /// <summary>
    /// The setters below only write to the UI, so the search result is shown without being stored
    /// on the card.
    /// </summary>
    public System.Windows.Visibility MatchFound
    {
      set { TextBlock_MatchFound.Visibility = value; }
    }

    public System.Windows.Visibility SetVisibility
    {
      set { this.Visibility = value; }
    }

    private void ToggleSwitchButton_Activation_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
        this.Background = this.FindResource("UserControl_MousEnter") as System.Windows.Media.SolidColorBrush;
        
        //ListDeactiveMod
        try
        {
            // List.Remove drops the first matching entry and does nothing when the card is absent.
            ListDeactiveMod.Remove(this);
        }
        catch (Exception ex)
        {
            SHARED_FUNCTIONS.TraceMessage(ex.Message, "ToggleSwitchButton_Activation_Checked");
        }
    }

    private void ToggleSwitchButton_Activation_Unchecked(object sender, System.Windows.RoutedEventArgs e)
    {
        this.Background = this.FindResource("SolidColorBrush_Deactive") as System.Windows.Media.SolidColorBrush;

        //ListDeactiveMod
        try
        {
            // List.Add does not check for duplicates, so each Unchecked event adds another entry
            // for this card.
            ListDeactiveMod.Add(this);
        }
        catch (Exception ex)
        {
            SHARED_FUNCTIONS.TraceMessage(ex.Message, "ToggleSwitchButton_Activation_Unchecked");
        }
    }
  }
}
