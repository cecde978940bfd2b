/*
 * Chooses which installed game version the program works with, either silently or by asking the
 * user. SarchGames reads the saved setting, where 0 means ask each time, and shows this window
 * modally only when several entries of GLOBAL.GamePathsList have an existing settings file.
 * Button_Click sets GLOBAL.GAME_VERSION from the pressed button's Tag and saves it unless the ask
 * switch is on, while checking the switch stores 0 again.
 */
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3
{
  /// <summary>
  /// Interaktionslogik für WindowStartDialog.xaml
  /// </summary>
  public partial class WindowStartDialog : Window
  {
    public WindowStartDialog()
    { 
      InitializeComponent();
    }

    /// <summary>
    /// Sucht nach vorhandenem Spiel.
    /// </summary>
    public void SarchGames()
    {
      try
      {
        if (Properties.Settings.Default.GameVersion == 0)
        {
          ToggleSwitchButton_ask.IsChecked = true;
          var list = GLOBAL.GamePathsList.Where(kvp => FILE_WORKER.ExistsFile(kvp.Value.SettingsPath)).Select(kvp => kvp.Key).ToList();

          // ShowDialog blocks until a button closes the window; with one match that version is
          // taken without showing it, and with none GAME_VERSION stays unchanged.
          if (list.Count > 1)
            ShowDialog();
          else if (list.Count == 1)
            GLOBAL.GAME_VERSION = list.First();
        }
        else
        {
          GLOBAL.GameVersion version = (GLOBAL.GameVersion)Properties.Settings.Default.GameVersion;

          // If the saved number is no key in GamePathsList or its file is missing, nothing is
          // chosen and no dialog appears.
          if (GLOBAL.GamePathsList.ContainsKey(version) && FILE_WORKER.ExistsFile(GLOBAL.GamePathsList[version].SettingsPath))
            GLOBAL.GAME_VERSION = version;
        }
      }
      catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message); }
    }

    /// <summary>
    /// Auswahl der entsprechenden Spielversion.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (sender is not Button button || button.Tag is null)
        {
          throw new ArgumentNullException("Button or its Tag property is null.");
        }

        // A Tag of "2" parses to 2, which Enum.IsDefined must then find as a declared GameVersion
        // member.
        if (!int.TryParse(button.Tag.ToString(), out int gameVersionTag))
        {
          throw new ArgumentException("Button Tag is not a valid integer.");
        }

        if (Enum.IsDefined(typeof(GLOBAL.GameVersion), gameVersionTag))
        {
          GLOBAL.GAME_VERSION = (GLOBAL.GameVersion)gameVersionTag;
        }
        else
        {
          throw new ArgumentOutOfRangeException("Invalid game version tag.");
        }

        try
        {
          // Saving only with asking switched off lets later starts take the else branch in
          // SarchGames and skip the dialog.
          if (ToggleSwitchButton_ask.IsChecked == false)
          {
            Properties.Settings.Default.GameVersion = gameVersionTag;
            Properties.Settings.Default.Save();
          }
        }
        catch (Exception ex_Inner)
        {
          SHARED_FUNCTIONS.TraceMessage($"Inner exception: {ex_Inner.Message}");
        }

        // A failed save still closes the window, but any outer exception leaves it open with no
        // version set.
        Close();
      }
      catch (Exception ex_Outer)
      {
        SHARED_FUNCTIONS.TraceMessage($"Outer exception: {ex_Outer.Message}");
      }
    }

    /// <summary>
    /// Beendet das Programm.
    /// </summary>
    private void Button_Click_2(object sender, RoutedEventArgs e)
    {
      // Exits the whole process, not just this dialog.
      Environment.Exit(0);
    }

    private void ToggleSwitchButton_Checked(object sender, RoutedEventArgs e)
    {
      try
      {
        Properties.Settings.Default.GameVersion = 0;
        Properties.Settings.Default.Save();
      }
      catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message); }
    }

    private void ToggleSwitchButton_Unchecked(object sender, RoutedEventArgs e)
    {

    }
  }
}
