/*
 * A clickable card for one online mod listing that shows the mod's title, version, optional
 * message and logo. The logo is downloaded as bytes through a WebClient whose start is queued with
 * DOWLOADER; progress and completion events are marshalled to the main window's dispatcher to
 * update the label, the ring and the image. Failed downloads are retried by calling
 * LoadSourseImage again. Clicking opens the mod's link in the default handler, and hovering swaps
 * brushes and reveals the message panel.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MODManager_v3.ONLINE_MANAGER.UserElements
{
    /// <summary>
    /// Interaction logic for OnlineItemUC.xaml
    /// </summary>
    public partial class OnlineItemUC : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// InitializeComponent must come first, because every property set below writes into named
        /// controls; Logo is set last and starts the download. Message is only assigned when it is
        /// not empty, so an empty message leaves TextBlock_Message as the markup defines it.
        /// </summary>
        public OnlineItemUC(CategoryContentListItem.ModItem ModItem_)
        {
            this.InitializeComponent();
            DockPanel_messge.Visibility = Visibility.Collapsed;
            this.NameMod = ModItem_.NameMod;
            if (ModItem_.Message != "")
            {
                this.Message = ModItem_.Message;
            }
            this.Link = ModItem_.Link;
            this.Version = ModItem_.Version;
            this.Logo = ModItem_.Logo;
        }
        /// <summary>
        /// The percentage label and the ring are always shown or hidden together; any value other
        /// than Visible, Hidden included, collapses both.
        /// </summary>
        Visibility ProgresRing
        {
            get { return ProgressRing_1.Visibility; }
            set
            {
                if (value == Visibility.Visible)
                {
                    this.Label_LoadPresent.Visibility = this.ProgressRing_1.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Label_LoadPresent.Visibility = this.ProgressRing_1.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Kept so that a retry can download the same link again.
        /// </summary>
        private string Logo_;
        public string Link { get; set; }

        public string NameMod
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }
        public string Version
        {
            get { return Label_Version.Content.ToString(); }
            set { Label_Version.Content = value; }
        }
        public string Message
        {
            get { return TextBlock_Message.Text; }
            set { TextBlock_Message.Text = value; }
        }
        /// <summary>
        /// Every assignment starts a new download, not only the first one.
        /// </summary>
        private string Logo
        {
            get { return Logo_; }
            set
            {
                Logo_ = value;
                LoadSourseImage(value);
            }
        }
        public ImageSource ImageSource
        {
            get
            {
                return this.Image_Logo.Source;
            }

            set { this.Image_Logo.Source = value; }
        }
        private int retryCount = 0;
        /// <summary>
        /// A link that is not an absolute URI makes the Uri constructor throw, and that exception
        /// reaches the caller, which is the constructor or the completion handler. The download
        /// does not start here: the task is handed to DOWLOADER, which decides when it runs.
        /// </summary>
        private void LoadSourseImage(string link_)
        {
            // With an empty logo link no download starts and the ring is hidden, so the card shows
            // no logo.
            if (link_ == "")
            {
                ProgresRing = Visibility.Collapsed;
                return;
            }
            WebClient webClient = new WebClient();
            System.Uri uri = new System.Uri(link_);

            // The handlers are attached before the task is queued, so no progress or completion
            // event can be missed.
            webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
            webClient.DownloadDataCompleted += WebClient_DownloadDataCompleted;
            DOWLOADER.AddToList(new Task(
                () =>
                {
                    webClient.DownloadDataAsync(uri);
                }));
        }
        /// <summary>
        /// Invoke runs the update synchronously on the main window's UI thread, whichever thread
        /// raises the event.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal,
                (ThreadStart)delegate ()
                {
                    Label_LoadPresent.Content = e.ProgressPercentage.ToString() + "%";
                });
        }
        /// <summary>
        /// On success the bytes are turned into an image by DOWLOADER.GetImage, and then the ring
        /// and the label are both collapsed.
        /// </summary>
        private void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal,
            (ThreadStart)delegate ()
            {
                if (e.Error != null)
                {
                    // retryCount is never reset. A card makes at most six attempts in its lifetime:
                    // the first plus five retries, each with a new WebClient.
                    // While a retry runs, the ring and the label stay; after the last attempt
                    // only the ring goes, and the label keeps the error.
                    if (retryCount < 5)
                    {
                        retryCount++;
                        LoadSourseImage(Logo_);
                    }
                    else
                        ProgressRing_1.Visibility = Visibility.Collapsed;
                    // This is set even when a retry has just started, so the error text shows
                    // until the next progress event replaces it with a percentage.
                    Label_LoadPresent.Content = e.Error.Message;
                }
                else
                {
                    this.ImageSource = DOWLOADER.GetImage(e.Result);
                    ProgresRing = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Only absolute http or https links are opened, through Process.Start; anything else, such
        /// as a bare host name without a scheme, fails TryCreate or the scheme check and is only
        /// logged.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Link != "")
            {
                if (System.Uri.TryCreate(Link, System.UriKind.Absolute, out System.Uri pageUri)
                    && (pageUri.Scheme == System.Uri.UriSchemeHttp || pageUri.Scheme == System.Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(pageUri.AbsoluteUri);
                }
                else
                {
                    GLOBAL.Logger_.Error("ONLINEManager GO TO '" + Link + "'");
                }
            }
            else
            {
                GLOBAL.Logger_.Error("ONLINEManager GO TO 'none'");
            }
        }
        /// <summary>
        /// The brushes come from resources by key, and FindResource throws when a key cannot be
        /// found. The message panel appears only for a non-empty message.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Border_Yellow.BorderBrush = this.FindResource("BrushYellow") as SolidColorBrush;
            DockPanel_Panel.Background = this.FindResource("DockPanelBrushMouse") as SolidColorBrush;
            this.Background = this.FindResource("BrushMouseEnter") as SolidColorBrush;
            if (Message != "")
            {
                DockPanel_messge.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Restores the normal brushes and always collapses the message panel, returning the card
        /// to the state the constructor set.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            Border_Yellow.BorderBrush = this.FindResource("BrushBordNormal") as SolidColorBrush;
            DockPanel_Panel.Background = this.FindResource("DockPanelBrushNormal") as SolidColorBrush;
            this.Background = this.FindResource("BrushNormal") as SolidColorBrush;
            DockPanel_messge.Visibility = Visibility.Collapsed;
        }
    }
}
