/*
 * Shows a toggle switch tied to the persisted ShowGameVersion setting. The constructor loads the
 * saved value into the switch. Each later toggle writes the new value back, saves the settings and
 * raises GameVersionShowChanged. The event carries no data, so subscribers read ShowGameVersion or
 * the setting themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.PanelElements
{
    /// <summary>
    /// Логика взаимодействия для GameVersionShow.xaml
    /// </summary>
    public partial class GameVersionShow : UserControl
    {
        public GameVersionShow()
        {
            InitializeComponent();
            // The setting is applied before the Checked and Unchecked handlers are attached, so
            // loading it neither re-saves the settings nor raises GameVersionShowChanged.
            ShowGameVersion = Properties.Settings.Default.ShowGameVersion;
            ToggleSwitchButton_ShowHide.Checked += ToggleSwitchButton_ShowHide_Checked;
            ToggleSwitchButton_ShowHide.Unchecked += ToggleSwitchButton_ShowHide_Unchecked;
        }

        public bool ShowGameVersion
        {
            get
            {
                // IsChecked.Value throws if IsChecked is null. This control only assigns true or
                // false.
                return ToggleSwitchButton_ShowHide.IsChecked.Value;
            }
            set
            {
                // Assigning a different value raises Checked or Unchecked, which saves the setting
                // and raises the event; assigning the current value does neither.
                ToggleSwitchButton_ShowHide.IsChecked = value;
            }
        }

        private void ToggleSwitchButton_ShowHide_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ShowGameVersion = true;
            // Saved before the event fires, so a subscriber that reads the settings already sees
            // the new value.
            Properties.Settings.Default.Save();
            OnGameVersionShowChange();
        }

        private void ToggleSwitchButton_ShowHide_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ShowGameVersion = false;
            Properties.Settings.Default.Save();
            OnGameVersionShowChange();
        }

        #region Событие

        //обьявление делегата
        public delegate void GameVersionShowEventHandler(GameVersionShowEventArgs arg);       
        //определение события:
        public event GameVersionShowEventHandler GameVersionShowChanged;
      
        //метод для запуска(вызова события)
        /// <summary>
        /// вызов события
        /// </summary>
        private void OnGameVersionShowChange()
        {
            GameVersionShowChanged?.Invoke(new GameVersionShowEventArgs());
        }

        // аргументы
        /// <summary>
        /// Аргс для события
        /// </summary>
        public class GameVersionShowEventArgs : EventArgs
        {                      
            public GameVersionShowEventArgs()
            {               
            }
        }
        #endregion

    }
}
