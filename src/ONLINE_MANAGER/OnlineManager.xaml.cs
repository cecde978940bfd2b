/*
 * Loads the online mod catalogue in steps. StartLoad first reads a short text file from a primary
 * address chosen by game version, and falls back once to a secondary address. ReadUrl takes the
 * list address from that text, and StartLoadDATA and ConectToServer download the list as XML.
 * ParseStartPage then builds one CategoryUserElement tile per category and starts a separate
 * download for the top-mods list. Opening a tile replaces the menu with that category's content
 * view. LinkData keeps the address and ErrPr tracks the fallback, so a refresh reuses the address
 * without reading the text file again.
 */
using MahApps.Metro.Controls;
using MODManager_v3.ONLINE_MANAGER.UserElements;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace MODManager_v3.ONLINE_MANAGER
{
    /// <summary>
    /// Interaction logic for OnlineManager.xaml
    /// </summary>
    public partial class OnlineManager : UserControl
    {
        /// <summary>
        /// Fallback state for finding the list address. It is 0 while the primary source may still
        /// be tried and 1 once the secondary source has been requested. StartLoad resets it to 0,
        /// and a failure while it is 1 ends in the "(0x1)" message.
        /// </summary>
        private int ErrPr = 0;
        /// <summary>
        /// Address of the category list XML. It stays empty until a text file has been read, and
        /// once it is set StartLoad skips that step and reuses it.
        /// </summary>
        private string LinkData { get; set; } = "";

        public OnlineManager()
        {
            GLOBAL.Logger_.Info("ONLINEManager Initialize...");
            InitializeComponent();
            MMCONFIG_Serialization.AddScrolls(this.ScrollViewer_OnlineCategory);
        }

        /// <summary>
        /// Any value other than Visible, including Hidden, collapses the ring and stops its
        /// animation, so after such a set the getter reports Collapsed.
        /// </summary>
        private Visibility ProgresRing
        {
            get { return this.ProgressRing_1_title.Visibility; }

            set
            {
                if (value == Visibility.Visible)
                {
                    this.ProgressRing_1_title.Visibility = Visibility.Visible;
                    this.ProgressRing_1_title.IsActive = true;
                }
                else
                {
                    this.ProgressRing_1_title.Visibility = Visibility.Collapsed;
                    this.ProgressRing_1_title.IsActive = false;
                }
            }
        }

        /// <summary>
        /// Writing a status through this property also hides the progress ring, so every message
        /// set here ends the busy indication.
        /// </summary>
        private string LabelStatus
        {
            get { return this.Label_Conect.Content.ToString(); }

            set
            {
                ProgresRing = Visibility.Collapsed;
                this.Label_Conect.Content = value;
            }
        }

        private void StartLoadDATA(string _url)
        {
            // The address is stored before the check, so a later refresh reuses it even when the
            // categories were already shown. The download runs only while the category panel is
            // empty, so repeated StartLoad calls do nothing until the panel is cleared.
            LinkData = _url;
            if (this.WrapPanel_Category.Children.Count > 0)
                return;

            ConectToServer(_url);
        }


        private void ConectToServer(string url_)
        {
            // An empty address is what ReadUrl returns when the text lacks the expected marker, so
            // that case ends in the no-connection message rather than an exception from the Uri
            // constructor.
            if (url_ != "")
            {
                GLOBAL.Logger_.Info("ONLINEManager Conecting to Server...");
                WebClient request = new WebClient();
                request.DownloadStringAsync(new Uri(url_));

                request.DownloadStringCompleted += new DownloadStringCompletedEventHandler((sender, e) =>
                    WebClient_DownloadStringCompleted(sender, e));

                request.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
                    WebClient_DownloadProgressChanged(sender, e));
            }
            else
            {
                NotConect("No Internet Conect!");
                GLOBAL.Logger_.Warn("ONLINEManager Conecting  faill");
            }
        }

        private void NotConect(string _message)
        {
            LabelStatus = _message;
            this.ProgressRing_1_title.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// On success the connecting panel is collapsed before parsing. A download error, or an
        /// exception while loading or parsing the XML, is written to Label_Conect and logged. The
        /// WebClient is disposed in every case, because each request creates its own.
        /// </summary>
        private void WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            ProgresRing = Visibility.Collapsed;
            if (e.Error == null)
            {
                try
                {
                    this.DockPanel_Conecting.Visibility = Visibility.Collapsed;
                    XDocument doc = XDocument.Load(new StringReader(e.Result));
                    if (doc != null)
                    {

                        ParseStartPage(doc);
                    }
                    else
                        GLOBAL.Logger_.Warn("ONLINEManager Server Data = null");
                }
                catch
                (Exception _exe)
                {
                    GLOBAL.Logger_.Error(_exe.Message);
                    this.Label_Conect.Content = _exe.Message;
                }
            }
            else
            {
                this.Label_Conect.Content = e.Error.Message;
                GLOBAL.Logger_.Warn("ONLINEManager Server Data = " + e.Error.Message);
            }
            (sender as WebClient).Dispose();
        }


        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }


        /// <summary>
        /// Expected shape: a root with an optional TopList element whose ContentLink attribute
        /// points to the top-mods XML, and an optional ListCategory element in which each child
        /// describes one category. An exception anywhere here, for example a TopList without
        /// ContentLink, stops parsing and is only logged, so categories after that point are not
        /// added.
        /// </summary>
        private void ParseStartPage(XDocument doc_)
        {
            try
            {
                XElement top_ = doc_.Root.Element("TopList");
                if (top_ != null)
                {
                    // The top list is fetched by its own request and fills StackPanel_TopMods
                    // independently of the categories below.
                    CreateTop(top_.Attribute("ContentLink").Value);
                }

                XElement listCategory_ = doc_.Root.Element("ListCategory");
                if (listCategory_ != null)
                {
                    var categories_ = listCategory_.Elements();
                    if (categories_ != null)
                    {
                        foreach (var _Item in categories_)
                        {
                            // Each child element becomes one tile whatever its name. Its
                            // attributes are read later through ONLINE_Category_Data, and missing
                            // ones come back as empty strings.
                            var _ONLINE_Category_Data = new ONLINE_Category_Data(_Item);
                            if (_ONLINE_Category_Data != null)
                            {
                                var categoryElement = new CategoryUserElement(_ONLINE_Category_Data);
                                // The tile raises OpenCategory when chosen, and the handler swaps
                                // the menu for that category's content view.
                                categoryElement.OpenCategory += CategoryUserElement_OpenCategory;
                                this.WrapPanel_Category.Children.Add(categoryElement);
                            }
                        }

                        GLOBAL.Logger_.Info("ONLINEManager ParseStartPage Cat.Count =" + categories_.Count().ToString());
                    }
                    else
                        GLOBAL.Logger_.Warn("ONLINEManager ParseStartPage = 0");
                }
                else
                    GLOBAL.Logger_.Warn("ONLINEManager ParseStartPage List = 0");
            }
            catch
            (Exception _exe)
            {
                GLOBAL.Logger_.Error(_exe.Message);
            }
        }

        // ============ TOP List
        private void CreateTop(string url_)
        {
            // Unlike ConectToServer, this method has no empty check. An empty or malformed
            // ContentLink makes the Uri constructor throw, and ParseStartPage catches and logs
            // that.
            WebClient request = new WebClient();
            request.DownloadStringAsync(new Uri(url_));
            request.DownloadStringCompleted += new DownloadStringCompletedEventHandler((sender, e) =>
                WebClient_DownloadStringCompletedTop(sender, e));
        }


        /// <summary>
        /// Failures here are only logged. The category tiles and the status label are not touched.
        /// </summary>
        private void WebClient_DownloadStringCompletedTop(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // Text that is not XML, such as an error page, is logged like a failed download.
                try
                {
                    XDocument doc = XDocument.Load(new StringReader(e.Result));
                    if (doc != null)
                    {
                        ParseTopPage(doc);
                    }
                }
                catch (Exception _exe)
                {
                    GLOBAL.Logger_.Warn("ONLINEManager Load Top ERROR= " + _exe.Message);
                }
            }
            else
            {
                GLOBAL.Logger_.Warn("ONLINEManager Load Top ERROR= " + e.Error.Message);
            }
            (sender as WebClient).Dispose();
        }

        /// <summary>
        /// Each child of the root becomes one OnlineItemUC, in document order, through the same
        /// ModItem wrapper that category pages use.
        /// </summary>
        private void ParseTopPage(XDocument doc_)
        {
            var _itemsPL = doc_.Root.Elements();
            if (_itemsPL != null)
            {
                foreach (var _Item in _itemsPL)
                {
                    var _mItem = new CategoryContentListItem.ModItem(_Item);
                    if (_mItem != null)
                    {
                        this.StackPanel_TopMods.Children.Add(new OnlineItemUC(_mItem));
                    }
                }
                GLOBAL.Logger_.Info("ONLINEManager Category Items= " + _itemsPL.Count().ToString());
            }
        }

        //  EVENTS

        private void CategoryUserElement_OpenCategory(CategoryUserElement.OpenCategoryEventArgs arg)
        {
            // Only one category view is shown at a time. The menu is collapsed and the previous
            // category content is removed before the new one is added. The back button in
            // CategoryContentListItem reverses both visibilities.
            this.DockPanel_Menu.Visibility = Visibility.Collapsed;
            this.DockPanel_openCategory.Visibility = Visibility.Visible;
            this.DockPanel_openCategory.Children.Clear();
            this.DockPanel_openCategory.Children.Add(arg.OpenCategory.CategoryContentListItem);

        }

        /// <summary>
        /// Both panels must be cleared because StartLoadDATA downloads only while
        /// WrapPanel_Category is empty. With a stored LinkData the text-file step is skipped.
        /// </summary>
        private void Button_UC_Click(object sender, RoutedEventArgs e)
        {
            GLOBAL.Logger_.Info("ONLINEManager Menu - REFRESH");
            this.WrapPanel_Category.Children.Clear();
            this.StackPanel_TopMods.Children.Clear();
            StartLoad();
        }

        /// <summary>
        /// Entry point for loading. GetLink and GetData read the text file, ReadUrl extracts the
        /// list address, StartLoadDATA stores it, and ConectToServer downloads and parses the list.
        /// </summary>
        public void StartLoad()
        {
            ErrPr = 0;
            if (LinkData == "")
                GetLink(0);
            else
                StartLoadDATA(LinkData);
        }

        /// <summary>
        /// i selects the source: 0 is the primary address for the current game version, and any
        /// other value is the secondary one, which also sets ErrPr to 1. Trace: if the primary
        /// fails, GetLink(1) tries the secondary; if that fails too, GetLink(1) finds ErrPr at 1
        /// and shows the "(0x1)" message.
        /// </summary>
        private void GetLink(Int16 i)
        {
            if (ErrPr < 1)
            {
                if (i == 0)
                {
                    if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017)
                        GetData("https://docs.google.com/uc?export=download&id=FILE_ID_FS17", 0);
                    else
                        GetData("https://docs.google.com/uc?export=download&id=FILE_ID_FS19", 0);
                }
                else
                {
                    ErrPr = 1;
                    if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017)
                        GetData("http://modsite.example/ONLINEManager/UrlToSite.txt", 1);
                    else
                        GetData("http://modsite.example/ONLINEManager/UrlToSiteV19.txt", 1);

                }

            }
            else
                NotConect("No Internet Conect! (0x1)");
        }

        /// <summary>
        /// An exception raised before the request starts, such as one for an invalid address, falls
        /// through to the secondary source just like a failed download.
        /// </summary>
        private void GetData(string url_, Int16 i)
        {
            try
            {
                GLOBAL.Logger_.Info("ONLINEManager Conecting to Server..." + i.ToString());

                WebClient request = new WebClient();
                request.DownloadStringAsync(new Uri(url_));

                request.DownloadStringCompleted += new DownloadStringCompletedEventHandler((sender, e) =>
                    WebClient_DownloadStringCompletedGetURL(sender, e));
            }
            catch
            (Exception _exe)
            {
                GLOBAL.Logger_.Info("ONLINEManager Conecting Server 1 / status = " + i.ToString() + " >" + _exe.Message);
                GetLink(1);
            }
        }

        /// <summary>
        /// A successful read goes on to StartLoadDATA even when the text lacks the marker. ReadUrl
        /// then yields an empty address and ConectToServer reports no connection.
        /// </summary>
        private void WebClient_DownloadStringCompletedGetURL(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                GLOBAL.Logger_.Error(e.Error.Message);
                GetLink(1);
            }
            else
            {
                StartLoadDATA(ReadUrl(e.Result));
            }

            (sender as WebClient).Dispose();
        }

        /// <summary>
        /// The text is split on '|'. When the first field is exactly MMFSv3, the second field is
        /// the list address. Example: "MMFSv3|abc|x" gives "abc", while any other first field gives
        /// an empty string.
        /// </summary>
        private string ReadUrl(string file_)
        {
            string[] _arr = file_.Split('|');
            if (_arr[0] == "MMFSv3")
            {
                GLOBAL.Logger_.Info("ONLINEManager Conecting - OK");
                return _arr[1];
            }

            return "";
        }

        private string StreamToString(Stream stream_)
        {
            using (var reader = new StreamReader(stream_, System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Turns the vertical wheel into horizontal scrolling. One wheel step up, with Delta 120,
        /// moves the offset 120 units left; e.Handled is not set.
        /// </summary>
        private void ScrollViewer__PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
        }

        /// <summary>
        /// With horizontal scrolling disabled the tiles wrap into rows; otherwise they stack into
        /// columns that extend sideways, the direction the wheel handler scrolls.
        /// </summary>
        private void ScrollViewer_OnlineCategory_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((sender as ScrollViewer).HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
                WrapPanel_Category.Orientation = Orientation.Horizontal;
            else
                WrapPanel_Category.Orientation = Orientation.Vertical;
        }

        private void Button_UC_Click_1(object sender, RoutedEventArgs e)
        {
            GLOBAL.MainWindow_.Show_DialogMessage(Properties.Resources.COMMENT_FROM_THE_AUTHOR, Properties.Resources.MESSAGE_ONLINEMANAGER_FROM_AUTOR);
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("http://modsite.example/news/razdel_rekomendovannye_mody/2019-04-28-16");
        }




        /// <summary>
        /// Read-only view over one category element. Each property reads its attribute from the
        /// stored XElement on every access, and a missing attribute yields an empty string.
        /// </summary>
        public class ONLINE_Category_Data
        {
            public string NameCategory { get { return GetAtribute("Name"); } }
            public string LinkToContent { get { return GetAtribute("ContentLink"); } }
            public string Message { get { return GetAtribute("Message"); } }

            public string LinkImage { get { return GetAtribute("Logo"); } }


            private XElement LoadData { get; set; }
            public ONLINE_Category_Data(XElement _loadData) { LoadData = _loadData; }


            private string GetAtribute(string attribyt_)
            {
                var att_ = LoadData.Attribute(attribyt_);
                if (att_ != null) return att_.Value; else return "";
            }
        }
    }
}
