/*
 * Shows the mods of one category, opened from the online catalogue. LoadCtegory sets the title
 * and, only while the panel is empty and no download is running, calls StartLoad with the
 * category's ContentLink. The completion handler parses the returned XML and adds one OnlineItemUC
 * per child element, through ModItem. Loading_ is set by StartLoad and cleared when its download
 * completes. The back button returns to the catalogue menu and the refresh button reloads the
 * items.
 */
using MahApps.Metro.Controls;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace MODManager_v3.ONLINE_MANAGER.UserElements
{
    public partial class CategoryContentListItem : UserControl
    {
        /// <summary>
        /// Kept for the refresh button, which reloads from this element's ContentLink.
        /// </summary>
        private CategoryUserElement CategoryUserElement { get; set; }

        public CategoryContentListItem(CategoryUserElement categoryUserElement_)
        {
            this.CategoryUserElement = categoryUserElement_;
            InitializeComponent();
            MMCONFIG_Serialization.AddScrolls(this.ScrollViewer_CategoryContent);
        }

        private Visibility ProgresRing
        {
            get { return this.ProgressRing_1.Visibility; }

            set
            {
                if (value == Visibility.Visible)
                {
                    this.ProgressRing_1.Visibility = Visibility.Visible;
                    this.ProgressRing_1.IsActive = true;
                }
                else
                {
                    this.ProgressRing_1.Visibility = Visibility.Collapsed;
                    this.ProgressRing_1.IsActive = false;
                }
            }
        }

        /// <summary>
        /// The title is stored in upper case, so the getter, which is also used in the load log,
        /// returns it upper-cased: "Tractors" reads back as "TRACTORS".
        /// </summary>
        private string NameCategory
        {
            get { return this.TextBlock_Title.Text; }
            set { this.TextBlock_Title.Text = value.ToUpper(); }
        }

        /// <summary>
        /// Set while a download runs, so reopening the category meanwhile starts no second one.
        /// </summary>
        private bool Loading_ { get; set; }

        /// <summary>
        /// The title is updated on every open, but items are fetched only while the panel is empty
        /// and no download runs. An empty ContentLink loads nothing.
        /// </summary>
        public void LoadCtegory(CategoryUserElement categoryUserElement_)
        {
            NameCategory = categoryUserElement_.NameCategory;
            if (this.WrapPanel_Items.Children.Count > 0 || Loading_)
                return;

            if (categoryUserElement_.ContentLink != "")
            {
                StartLoad(categoryUserElement_.ContentLink);
            }
        }


        /// <summary>
        /// Creates a new WebClient on each call and sets Loading_. It does not check the panel or
        /// Loading_ itself, so callers decide whether a load is due.
        /// </summary>
        public void StartLoad(string link_)
        {
            GLOBAL.Logger_.Info("ONLINEManager Load Category =" + NameCategory);
            Loading_ = true;
            WebClient request = new WebClient();
            request.DownloadStringAsync(new Uri(link_));

            request.DownloadStringCompleted += new DownloadStringCompletedEventHandler((sender, e) =>
                WebClient_DownloadStringCompleted(sender, e));

            request.DownloadProgressChanged += new DownloadProgressChangedEventHandler((sender, e) =>
                WebClient_DownloadProgressChanged(sender, e));
        }


        /// <summary>
        /// The ring is hidden only on success. On a download error it stays as it was, and the
        /// failure is only logged; so is text that is not XML.
        /// </summary>
        private void WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            Loading_ = false;
            if (e.Error == null)
            {
                ProgresRing = Visibility.Collapsed;
                try
                {
                    XDocument doc = XDocument.Load(new StringReader(e.Result));
                    if (doc != null)
                    {
                        ParseStartPage(doc);
                    }
                }
                catch (Exception _exe)
                {
                    GLOBAL.Logger_.Warn("ONLINEManager Load Category ERROR= " + _exe.Message);
                }
            }
            else
            {
                GLOBAL.Logger_.Warn("ONLINEManager Load Category ERROR= " + e.Error.Message);
            }
            (sender as WebClient).Dispose();
        }


        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }


        /// <summary>
        /// Each child of the root becomes one OnlineItemUC, in document order, appended after
        /// whatever the panel already holds.
        /// </summary>
        private void ParseStartPage(XDocument doc_)
        {
            var _itemsPL = doc_.Root.Elements();
            if (_itemsPL != null)
            {
                foreach (var _Item in _itemsPL)
                {
                    var _mItem = new ModItem(_Item);
                    if (_mItem != null)
                    {
                        this.WrapPanel_Items.Children.Add(new OnlineItemUC(_mItem));
                    }
                }
                GLOBAL.Logger_.Info("ONLINEManager Category Items= " + _itemsPL.Count().ToString());
            }
        }

        /// <summary>
        /// Goes back to the category menu of the main window's OnlineManager without clearing this
        /// control. The loaded items stay, so reopening the category shows them without a new
        /// download.
        /// </summary>
        private void Button_UC_Click(object sender, RoutedEventArgs e)
        {
            GLOBAL.MainWindow_.OnlineManager1.DockPanel_Menu.Visibility = Visibility.Visible;
            GLOBAL.MainWindow_.OnlineManager1.DockPanel_openCategory.Visibility = Visibility.Collapsed;
        }

        private void Button_UC_Click_1(object sender, RoutedEventArgs e)
        {
            // The items are cleared first so the reloaded ones are not appended after the old
            // ones.
            this.WrapPanel_Items.Children.Clear();
            StartLoad(this.CategoryUserElement.ContentLink);
        }

        /// <summary>
        /// Same wheel-to-horizontal mapping as the catalogue: a Delta of 120 moves the offset 120
        /// units left.
        /// </summary>
        private void ScrollViewer__PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
        }

        /// <summary>
        /// Rows when horizontal scrolling is disabled, otherwise columns that extend sideways.
        /// </summary>
        private void ScrollViewer_CategoryContent_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as ScrollViewer).HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
                WrapPanel_Items.Orientation = Orientation.Horizontal;
            else
                WrapPanel_Items.Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// Attribute view of one mod element, also used by the top list in OnlineManager. Each
        /// property reads its attribute on every access and returns an empty string when the
        /// attribute is missing.
        /// </summary>
        public class ModItem
        {
            public string NameMod { get { return GetAtribute("Name"); } }
            public string Link { get { return GetAtribute("Link"); } }
            public string Version { get { return GetAtribute("Version"); } }
            public string Logo { get { return GetAtribute("Logo"); } }
            public string Message { get { return GetAtribute("Message"); } }


            private XElement LoadData { get; set; }
            public ModItem(XElement _loadData) { LoadData = _loadData; }


            private string GetAtribute(string attribyt_)
            {
                var att_ = LoadData.Attribute(attribyt_);
                if (att_ != null) return att_.Value; else return "";
            }
        }
    }
}
