/*
 * Code-behind for the main window. The constructor sets the thread culture, registers the window
 * in GLOBAL and runs the start dialog that searches for games. It then maps the chosen game
 * version to the application-level "BrushYellow" brush and loads the language priority and
 * settings, all before InitializeComponent creates the controls. Once content is rendered, it sets
 * up dev-mode visibility, initializes categories, starts a MOD_MANAGER through Start, opens the
 * "all" category group and loads the fast-pack tab. Reload stops the workers and clears the panels
 * before calling Start again. Settings, window bounds and the category buttons read and write
 * shared state in GLOBAL and Properties.Settings.Default.
 */
using LiveCharts;
using LiveCharts.Wpf;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using static MODManager_v3.CATEGORY;
using static MODManager_v3.MOD_MANAGER;
using static MODManager_v3.SHARED_FUNCTIONS;
using E = MODManager_v3.UserControls.ELEMENTS;

namespace MODManager_v3
{
	/// <summary>
	/// Логика взаимодействия для MainWindow.xaml
	/// </summary>
	public partial class MainWindow : MetroWindow
	{
		#region Variables

		/// <summary>
		/// Running total shown in Label_Count; it changes only through SetCount and is zeroed in
		/// Reload.
		/// </summary>
		private int count = 0;
		/// <summary>
		/// Makes the category tab's first header click also open the "all" group, and only that
		/// first click.
		/// </summary>
		private bool firstLoad = false;
		/// <summary>
		/// Guards OnlineManager1.StartLoad so it runs on the first click of its tab only.
		/// </summary>
		private bool start = false;
		/// <summary>
		/// Read for the version number shown in the title and in the about label.
		/// </summary>
		private Assembly assembly = Assembly.GetExecutingAssembly();

		#endregion Variables

		#region Main

		/// <summary>
		/// Any exception escaping the inner blocks is logged as fatal and swallowed, so the window
		/// can end up only partly set up. The calls after InitializeComponent use named controls,
		/// so they must stay after it.
		/// </summary>
		public MainWindow()
		{
			try
			{
				// Get_Setting sets the culture again after the serialized configuration has been
				// loaded.
				SET_PROGRAM_SETTING.Set_GlobalCulture(System.Threading.Thread.CurrentThread);

				// Reload later reaches this same window back through GLOBAL.MainWindow_.
				GLOBAL.MainWindow_ = this;

				if (Properties.Settings.Default.StartMessage)
				{
					new StartupMesage().ShowDialog();
				}

				try
				{
					WindowStartDialog windowStartDialog = new WindowStartDialog();
					bool closed = false;
					// Records whether the dialog closed itself while SarchGames ran, which the
					// check below relies on.
					windowStartDialog.Closed += (s, a) => closed = true;
					windowStartDialog.SarchGames();
					// Closed also when it was never shown, so it doesn't keep the program running.
					if (!closed)
						windowStartDialog.Close();
					// GLOBAL.GAME_VERSION is read after the search. Each known version stores an
					// existing brush under the key "BrushYellow": for FarmingSimulator2017 that is
					// BrushGreen, so selected category buttons get a green underline. Any other
					// version adds nothing at application level.
					switch (GLOBAL.GAME_VERSION)
					{
						case GLOBAL.GameVersion.FarmingSimulator2017:
							Application.Current.Resources.Add("BrushYellow", FindResource("BrushGreen") as SolidColorBrush);
							break;

						case GLOBAL.GameVersion.FarmingSimulator2019:
							Application.Current.Resources.Add("BrushYellow", FindResource("BrushYellow") as SolidColorBrush);
							break;

						case GLOBAL.GameVersion.FarmingSimulator2022:
							Application.Current.Resources.Add("BrushYellow", FindResource("BrushBlye22") as SolidColorBrush);
							break;
						case GLOBAL.GameVersion.FarmingSimulator2025:
							Application.Current.Resources.Add("BrushYellow", FindResource("BrushGrean25") as SolidColorBrush);
							break;

						default:
							break;
					}
				}
				catch (Exception ex)
				{
					// A failed search or a failed brush registration is only a warning;
					// construction continues.
					GLOBAL.Logger_.Warn(ex.Message);
				}

				try
				{
					// SortLang stays false until Button_SaveSetting_Click stores a priority list,
					// so until then the priority is computed afresh on each start.
					if (!Properties.Settings.Default.SortLang)
					{
						GLOBAL.LangPriority_ = MODManager_v3.UserControls.LanPriority.SortingLanguagePriority();
					}
				}
				catch (Exception ex)
				{
					TraceMessage(ex.Message, ".ctor");
				}
				// Loads the configuration and the mods path before any control exists.
				Get_Setting();

				InitializeComponent();
				Title = $"MOD Manager {assembly.GetName().Version.ToString()}";
				// The game version's enum name, such as FarmingSimulator2019, is appended after a
				// run of spaces.
				Title += $"         { GLOBAL.GAME_VERSION.ToString()}";

				FastPackDirectory_FastPackDirectory.SetReadDocument();
				MMCONFIG_Serialization.AddScrolls(ScrollViewer_Category);
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Fatal(ex.Message);
			}
		}

		/// <summary>
		/// Adds to the total instead of replacing it. With count 5, SetCount(3) shows 8, and
		/// SetCount(0) only refreshes the label.
		/// </summary>
		public void SetCount(int i)
		{
			count += i;
			Label_Count.Content = count;
		}

		/// <summary>
		/// Runs after the first render, when the user controls inside the window are available.
		/// Only dev mode shows the debug tab and Button_ShowAll; otherwise the debug tab is
		/// collapsed.
		/// </summary>
		private void MetroWindow_ContentRendered(object sender, EventArgs e)
		{
			if (GLOBAL.DeV_Mode == GLOBAL.DevMode.Dev)
			{
				try
				{
					GLOBAL.Logger_.Info("    -----------------        LOAD IN DEVMode       -----------------    ");
				}
				catch { }
				Title += " DEVMode";
				TabItem_Dedug.Visibility = Visibility.Visible;
				Button_ShowAll.Visibility = Visibility.Visible;
			}
			else
			{
				TabItem_Dedug.Visibility = Visibility.Collapsed;
			}

			MMCONFIG_Serialization._Scrolling = GLOBAL.Scrolling_;
			// Reload clears this panel, so the property has to point at AllMod_All's panel before
			// any reload.
			WrapPanel_Install = AllMod_All.WrapPanel_Install;

			// Categories exist before Start runs and before Button_CategoryGroup fills
			// WrapPanel_Catygory from ListCategories.
			GLOBAL.CATEGORY_.Initialize_CATEGORY();

			ProgressRing_About.IsActive = false;
			ProgressRing_About.Visibility = Visibility.Collapsed;

			Start();
			// Passing Button_AllCategory underlines it and takes the "all" branch of
			// Button_CategoryGroup.
			Button_CategoryGroup(Button_AllCategory, null);
			// The fast-pack tab is the one shown first.
			TabItem_FastSet_MouseLeftButtonUp(null, null);
			try
			{
				// Versions without an entry in ImagePaths fall back to the default image.
				string path = GLOBAL.ImagePaths.ContainsKey(GLOBAL.GAME_VERSION) ? GLOBAL.ImagePaths[GLOBAL.GAME_VERSION] : @"\RESOURSE\Default.png";
				Image_GameVersion.Source = IMAGE_CONVERTER.Get_BitmapImage(path);
			}
			catch (Exception ex)
			{
				TraceMessage(ex.Message, "MetroWindow_ContentRendered");
			}
		}

		/// <summary>
		/// Order: diagnostics context, serialized configuration, culture, then the mods directory
		/// read from the game's settings.
		/// </summary>
		private void Get_Setting()
		{
			GLOBAL.SET_PROGRAM_SETTING_.Set_GlobalDiagnosticsContext();
			MMCONFIG_Serialization.LoadSerelization();
			SET_PROGRAM_SETTING.Set_GlobalCulture(System.Threading.Thread.CurrentThread);

			//Load Path
			GLOBAL.ModPath_ = GAME_FILE_SETTING_EDITOR.Get_modsDirectory();
		}

		/// <summary>
		/// Workers are stopped before the panels are cleared and before Start creates a new
		/// MOD_MANAGER. The view then returns to the category list.
		/// </summary>
		public void Reload()
		{
			try
			{
				GLOBAL.Logger_.Info("    -----------------        RELOAD        -----------------    ");
			}
			catch { }
			GLOBAL.ThreadWorker.StopAll();
			try
			{
				GLOBAL.Logger_.Info("NEW MOD PATH = " + GLOBAL.ModPath_);
			}
			catch { }

			// Installed items are removed; only the categories are reloaded in place.
			WrapPanel_Install.Children.Clear();

			foreach (UserControls.UC_Category_Item item in CATEGORY.ListCategories)
				item.Reload();
			CATEGORY.Reload_XCategory();

			GLOBAL.MainWindow_.DockPanel_OpenCategory.Visibility = Visibility.Collapsed;
			GLOBAL.MainWindow_.DockPanel_Category.Visibility = Visibility.Visible;

			count = 0;
			// count is zeroed first because SetCount adds; SetCount(0) then shows 0.
			SetCount(0);
			Start();
		}

		#endregion Main

		#region PLAY_TREAD

		/// <summary>
		/// Each call replaces GLOBAL.MOD_MANAGER_ with a new instance. On failure the dialog is not
		/// awaited, so Start returns before it is closed.
		/// </summary>
		public void Start()
		{
			try
			{
				GLOBAL.MOD_MANAGER_ = new MOD_MANAGER();

				GLOBAL.MOD_MANAGER_.Preparation_Download();
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Fatal(ex.Message);
				DialogManager.ShowMessageAsync(this, "Critical error", ex.Message);
			}
		}

		/// <summary>
		/// async void, so callers cannot await it, and an exception from the dialog is not caught
		/// here.
		/// </summary>
		public async void Show_DialogMessage(string title, string message)
		{
			await DialogManager.ShowMessageAsync(this, title, message);
		}

		#endregion PLAY_TREAD

		#region CategorySelect

		private void TabItem_Category_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Clicks inside the tab's content also bubble here: act only for the header.
			if (e.Source != sender) return;

			CategorySetRoot();

			// The first header click also fills the category panel with the "all" group.
			if (!firstLoad)
			{
				firstLoad = true;
				Button_CategoryGroup(Button_AllCategory, null);
			}
		}

		/// <summary>
		/// Hides an opened category and shows the category list again.
		/// </summary>
		public void CategorySetRoot()
		{
			DockPanel_OpenCategory.Visibility = Visibility.Collapsed;
			ScrollViewer_Category.Visibility = Visibility.Visible;
		}

		#endregion CategorySelect

		#region Setting

		private void TabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (e.Source != sender) return;

			try
			{
				// GameVersion 1-4 is item 0-3; 0 ("ask at start") selects none.
				ComboBox_GameVersion.SelectedIndex = Properties.Settings.Default.GameVersion - 1;
				// Detached from an earlier click, so it is attached once and preselection doesn't fire it.
				ComboBox_Language.SelectionChanged -= ComboBox_Language_SelectionChanged;

				try
				{
					// The combo item whose Tag equals the current language is selected; an empty
					// language shows "(Default)" instead.
					if (GLOBAL.Language_ != "")
					{
						foreach (var item in ComboBox_Language.Items)
						{
							if (((item as ComboBoxItem).Tag as string) == GLOBAL.Language_)
							{
								(item as ComboBoxItem).IsSelected = true;
							}
						}
					}
					else
					{
						ComboBox_Language.Text = "(Default)";
					}
				}
				catch (Exception ex)
				{
					GLOBAL.Logger_.Error(ex.Message);
				}

				MMCONFIG_Serialization.GetSetting();
				ComboBox_Language.SelectionChanged += ComboBox_Language_SelectionChanged;

				// Loads the language priority controls each time the settings tab is opened.
				LanPrioritySetting.Load();
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Error(ex.Message);
			}
		}

		/// <summary>
		/// A failure while reading the controls is logged, and the settings are still saved. The
		/// sorting refresh has its own try, so it runs even when saving fails.
		/// </summary>
		private void Button_SaveSetting_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				try
				{
					if (ComboBox_Language.SelectedIndex > -1)
						Properties.Settings.Default.Language = (ComboBox_Language.SelectedItem as ComboBoxItem).Tag as string;

					int gameVersionIndex = ComboBox_GameVersion.SelectedIndex;
					if (gameVersionIndex > -1)
						Properties.Settings.Default.GameVersion = gameVersionIndex + 1;
					GLOBAL.LangPriority_ = LanPrioritySetting.Get_ListPriorytiAREY();
					// Marks the priority as stored, so the constructor stops recomputing it on
					// later starts.
					Properties.Settings.Default.SortLang = true;
				}
				catch (Exception ex)
				{
					GLOBAL.Logger_.Error(ex.Message);
				}

				Properties.Settings.Default.Save();
				MMCONFIG_Serialization.SaveSerelization(true);

				// The new UI culture is applied to this thread only; the message tells the user a
				// restart is needed.
				CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(Properties.Settings.Default.Language);

				SHARED_FUNCTIONS.ShowMessage(this, Properties.Resources.REBOOT, Properties.Resources.SETTING_SAVE_MESSAGE);
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Error(ex.Message);
			}

			try
			{
				AllMod_All.Sortings_sort.OnSortingChange();
			}
			catch (Exception ex)
			{
				SHARED_FUNCTIONS.TraceMessage(ex.Message, "Button_SaveSetting_Click");
			}
		}

		/// <summary>
		/// A chosen folder is accepted only when SET_PROGRAM_SETTING.Verification passes. It goes
		/// into GLOBAL.FarmingSimulator_Directory_ and the text block; nothing is saved here.
		/// </summary>
		private void Button_Browse_FarmingSimulator_Directory_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
				if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (SET_PROGRAM_SETTING.Verification(fbd.SelectedPath))
					{
						TextBlock_FarmingSimulator_Directory.Text = GLOBAL.FarmingSimulator_Directory_ = fbd.SelectedPath;
						GLOBAL.Logger_.Info("Farming Simulator Directory select: " + fbd.SelectedPath);
					}
					else
					{
						GLOBAL.Logger_.Info("Farming Simulator Directory NOT CORRECT(data)!" + fbd.SelectedPath);
						Show_DialogMessage(" NOT CORRECT DIRECTORY", "Directory NOT CORRECT(data)!");
					}
				}
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Error(ex.Message);
				Show_DialogMessage("ERROR", ex.Message);
			}
		}

		/// <summary>
		/// Write-only; it forwards to AllMod_All.
		/// </summary>
		public Visibility ProgresRingTittle
		{
			set
			{
				AllMod_All.ProgresRingTittle = value;
			}
		}

	

		/// <summary>
		/// Assigned in MetroWindow_ContentRendered to AllMod_All's panel.
		/// </summary>
		public WrapPanel WrapPanel_Install { get; set; }

		/// <summary>
		/// Rebuilds the debug text on every click: a count line and one line per category, the
		/// None, Maps and Script categories, and the fill type groups and fill types. It then
		/// recreates the test controls and draws a fixed test chart.
		/// </summary>
		private void MetroTabItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			DebugTextBox_Category.Text = "";
			DebugTextBox_Category.Text += "Count:" + ListCategories.Count.ToString() + Environment.NewLine;
			foreach (var c in ListCategories)
			{
				DebugTextBox_Category.Text += c.Category + ">" + c.Count + Environment.NewLine;
			}
			DebugTextBox_Category.Text += NoneCategory.Category + ">" + NoneCategory.Count + Environment.NewLine;
			DebugTextBox_Category.Text += MapsCategory.Category + ">" + MapsCategory.Count + Environment.NewLine;
			DebugTextBox_Category.Text += ScriptCategory.Category + ">" + ScriptCategory.Count + Environment.NewLine;

			TextBox_DebugLog.Text = "";

			TextBox_DebugLog.Text = SHARED_FUNCTIONS.DebLog;

			DebugTextBox_FillTypeGroup.Text = "Count:" + TYPE.FillTypesGroup.Count + Environment.NewLine;
			foreach (var ft in TYPE.FillTypesGroup)
			{
				DebugTextBox_FillTypeGroup.Text += ft.TypeCategory + Environment.NewLine;
			}

			DebugTextBox_FillTypes.Text = "Count:" + TYPE.FillTypes.Count + Environment.NewLine;
			foreach (var ft in TYPE.FillTypes)
			{
				DebugTextBox_FillTypes.Text += ft.Type+ Environment.NewLine;
			}

			DockPanel_TestControls.Children.Clear();
			var TESTX = new E.FillType("maize soybean testFill");
			DockPanel_TestControls.Children.Add(TESTX);

			Label_DebugTestFillTypes.Content = TESTX.GetCelectedFill();

			DockPanel_TestControls2.Children.Clear();
			var TESTY = new E.FillTypeCategories_ComboBox("combine forageHarvester testFill");
			DockPanel_TestControls2.Children.Add(TESTY);

			Label_DebugTestFillTypesCategory.Content = TESTY.GetCelectedFill();

			LiveChartsControl.SetAxisXLabels = new string[]
						{
							"test1",
							"test2",
							"test3",

			};

			LiveChartsControl.CreateSeries(new ChartValues<double> { 100, 200,300,500,700,}, new ChartValues<double> { 850, 1200, 1600, 1800, 2000 ,});
		}

		/// <summary>
		/// The tools content is created on the first click only; OpenRedactor calls this to make
		/// sure it exists.
		/// </summary>
		private void TabItem_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
		{
			if (TabItem_Tools.Content == null)
				TabItem_Tools.Content = new UserControls.TOOLS.TOOLS_TITLE();
		}

		/// <summary>
		/// Shows the debug and tools tabs whatever the dev mode.
		/// </summary>
		private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			TabItem_Dedug.Visibility = Visibility.Visible;
			TabItem_Tools.Visibility = Visibility.Visible;
		}

		private void DockPanel_MouseEnter(object sender, MouseEventArgs e)
		{
		}

		private void DockPanel_MouseLeave(object sender, MouseEventArgs e)
		{
		}

		#endregion Setting

		#region Fast_SET_DIR

		/// <summary>
		/// Loads the fast-directory controls for the directory held in
		/// GLOBAL.FastSet_SelectDirectory_.
		/// </summary>
		private void MetroTabItem_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
		{
			InstallationWindow_InstalationWindow.FastDirectoryControls_FastDirectoryControls.Load(GLOBAL.FastSet_SelectDirectory_);
		}

		/// <summary>
		/// Detaches itself after the first run, so the fast-pack directory loads only once: either
		/// from MetroWindow_ContentRendered or on the first click.
		/// </summary>
		private void TabItem_FastSet_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			FastPackDirectory_FastPackDirectory.Load();
			TabItem_FastSet.MouseLeftButtonUp -= TabItem_FastSet_MouseLeftButtonUp;
		}

		#endregion Fast_SET_DIR

		#region SCrollCategory

		/// <summary>
		/// The wheel scrolls sideways: at offset 300, Delta 120 (wheel up) moves to 180.
		/// </summary>
		private void ScrollViewer_Category_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			(sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
		}

		/// <summary>
		/// Lays the category items out in rows when horizontal scrolling is disabled, and in
		/// columns otherwise.
		/// </summary>
		private void ScrollViewer_Category_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((sender as ScrollViewer).HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
			{
				WrapPanel_Catygory.Orientation = Orientation.Horizontal;
			}
			else
			{
				WrapPanel_Catygory.Orientation = Orientation.Vertical;
			}
		}

		/// <summary>
		/// Same sideways wheel scrolling as the category scroller.
		/// </summary>
		private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			(sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
		}

		#endregion SCrollCategory

		#region ABOUT

		private void Label_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
		{
			ContextMenu_context.IsOpen = true;
		}

		private void MenuItem_Click_1(object sender, RoutedEventArgs e)
		{
			Clipboard.SetText("support@modmanager.example");
		}

		private void goToSite_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			System.Diagnostics.Process.Start(goToSite.Text);
		}

		private void Label_UC_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Label_version.Content = assembly.GetName().Version.ToString();
		}

		private void Button_SearhUpdate_Click(object sender, RoutedEventArgs e)
		{
			Button_SearhUpdate.Visibility = Visibility.Collapsed;
			ProgressRing_About.IsActive = true;
			ProgressRing_About.Visibility = Visibility.Visible;
			new Update().GetSite();
		}

		private void StackPanel_update_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Opens the link only when Update.Link holds a non-empty value.
			if (Update.Link != null && Update.Link != "")
			{
				try
				{
					System.Diagnostics.Process.Start(Update.Link);
				}
				catch (Exception ex)
				{
					GLOBAL.Logger_.Error(ex.Message);
				}
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				new Donat().ShowDialog();
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Error(ex.Message);
			}
		}

		/// <summary>
		/// Builds "Resources.&lt;tag&gt;.resx" from the selected item (tag "de" gives
		/// "Resources.de.resx"). It copies that resource stream to the chosen file, then copies
		/// Tag2019.xml and Tag2017.xml from the current directory into the same folder. Nothing
		/// happens when no language or no file is chosen.
		/// </summary>
		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			try
			{
				if (ComboBox_lacalize.SelectedIndex != -1)
				{
					string fileName = "Resources." + (ComboBox_lacalize.SelectedItem as ComboBoxItem).Tag + ".resx";
					var saveFile = FILE_WORKER.GetSaveFile(fileName);
					if (saveFile != null)
					{
						StreamResourceInfo sr = Application.GetResourceStream(new Uri(@"\RESOURSE\Localization\" + fileName, UriKind.RelativeOrAbsolute));
						using (Stream stream = sr.Stream)
						using (FileStream fileStream = new FileStream(saveFile.FileName, FileMode.Create))
							stream.CopyTo(fileStream);
						FILE_WORKER.FileCopy(Path.Combine(Directory.GetCurrentDirectory(), "Tag2019.xml"), Path.GetDirectoryName(saveFile.FileName) + @"\Tag2019.xml");
						FILE_WORKER.FileCopy(Path.Combine(Directory.GetCurrentDirectory(), "Tag2017.xml"), Path.GetDirectoryName(saveFile.FileName) + @"\Tag2017.xml");
					}
				}
			}
			catch (Exception ex)
			{
				GLOBAL.Logger_.Error(ex);
			}
		}

		private void TabItem_FEEDBACK_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Stores the current bounds and the maximized flag for MetroWindow_Loaded to restore.
		/// </summary>
		private void MetroWindow_Closing(object sender, CancelEventArgs e)
		{
			Properties.Settings set = Properties.Settings.Default;

			set.Top = this.Top;
			set.Left = this.Left;
			set.Width = this.Width;
			set.Height = this.Height;
			if (this.WindowState == WindowState.Maximized)
			{
				set.Maximized = true;
			}
			else
			{
				set.Maximized = false;
			}
			set.Save();
		}

		private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
		{
			Properties.Settings set = Properties.Settings.Default;
			this.Top = set.Top;
			this.Left = set.Left;
			this.Width = set.Width;
			this.Height = set.Height;
			// The bounds are set first, so restoring from maximized returns to the saved size.
			if (set.Maximized)
			{
				this.WindowState = WindowState.Maximized;
			}
		}

		#endregion ABOUT

		#region TEST

		private void MetroTabItem_MouseLeftButtonUp_2(object sender, MouseButtonEventArgs e)
		{
			if (!start)
			{
				start = true;
				OnlineManager1.StartLoad();
			}
		}
		#endregion TEST

		private Button SelButt_;

		/// <summary>
		/// Removes the underline from the previously selected button and gives the new one a
		/// 4-pixel bottom border in "BrushYellow". value must not be null.
		/// </summary>
		private Button SelButt
		{
			set
			{
				if (SelButt_ != null)
					SelButt_.BorderThickness = new Thickness(0, 0, 0, 0);
				value.BorderThickness = new Thickness(0, 0, 0, 4);
				value.BorderBrush = FindResource("BrushYellow") as SolidColorBrush;
				SelButt_ = value;
			}
		}

		/// <summary>
		/// Maps the button's Tag to a view. "tractor", "trealer", "box" and "hause" list categories
		/// of one CategoryType. "script", "world" and "none" open a single category. "all" lists
		/// every non-empty category. A null or unknown Tag leaves the panel empty.
		/// </summary>
		private void Button_CategoryGroup(object sender, RoutedEventArgs e)
		{
			WrapPanel_Catygory.Children.Clear();
			CategorySetRoot();
			SelButt = sender as Button;

			string location = SelButt_.Tag as string;
			if (location != null)
			{
				switch (location)
				{
					case "tractor":
						SortingCategory(CategoryType.VEHICLE);
						break;
					case "trealer":
						SortingCategory(CategoryType.TOOL);
						break;
					case "box":
						SortingCategory(CategoryType.OBJECT);
						break;
					case "hause":
						SortingCategory(CategoryType.PLACEABLE);
						break;
					case "script":
						ScriptCategory.OpenThisCategory();

						break;
					case "world":
						MapsCategory.OpenThisCategory();
						break;
					case "all":
						foreach (var item in CATEGORY.ListCategories)
						{
							if (item.Count > 0)
							{
								WrapPanel_Catygory.Children.Add(item);
							}
						}
						break;
					case "none":
						NoneCategory.OpenThisCategory();
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Adds categories of the given type with Count above zero, in ListCategories order.
		/// </summary>
		private void SortingCategory(CategoryType _type)
		{
			foreach (var item in CATEGORY.ListCategories)
			{
				if (item.Type == _type && item.Count > 0)
				{
					WrapPanel_Catygory.Children.Add(item);
				}
			}
		}

		#region C_OPENCATEGORY

		/// <summary>
		/// Write-only; it shows or hides the None category button.
		/// </summary>
		public Visibility Button_C_NoneCategoryVisibility
		{
			set
			{
				Button_Category_NoneCategory.Visibility = value;
			}
		}

		#endregion C_OPENCATEGORY

		/// <summary>
		/// Selects the tools tab, creates its content if needed, then calls Button_Click_2 on it.
		/// The first child of DockPanel_Tools must then be a TOOL_TAGCREATOR20; otherwise the cast
		/// yields null and the call throws.
		/// </summary>
		public void OpenRedactor(MOD_DATA _ModData)
		{
			this.Focus();
			TabItem_Tools.IsSelected = true;
			TabItem_MouseLeftButtonUp_1(null, null);
			var toolsTitle = TabItem_Tools.Content as UserControls.TOOLS.TOOLS_TITLE;
			if (toolsTitle != null)
			{
				toolsTitle.Button_Click_2(null, null);
				(toolsTitle.DockPanel_Tools.Children[0] as UserControls.TOOLS.TOOL_TAGCREATOR20).SearhAndOpen(_ModData);
			}
		}

		private void ComboBox_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// Reduces the selected Tag to its two-letter language name; a Tag of "de-DE" gives
				// "de".
				LanPrioritySetting.SetLanguagePriority(CultureInfo.GetCultureInfo((string)((sender as ComboBox).SelectedItem as ComboBoxItem).Tag).TwoLetterISOLanguageName);
			}
			catch (Exception ex)
			{
				TraceMessage(ex.Message, "ComboBox_Language_SelectionChanged");
			}
		}

		/// <summary>
		/// Calls Visibility_ on every category.
		/// </summary>
		private void Button_ShowAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (var item in ListCategories)
			{
				item.Visibility_();
			}
		}
	}
}
