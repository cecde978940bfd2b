/*
 * Shows one online category as a WPF tile, with an upper-cased title, an optional message that
 * appears on hover, and a logo image downloaded in the background. The constructor copies the
 * category data into the text blocks, then sets Logo last, which queues the download on DOWLOADER
 * instead of starting it at once. Progress and completion arrive on WebClient events and are
 * marshalled onto the main window's dispatcher, which updates the percentage label, the image and
 * the progress ring. Releasing the left button raises OpenCategory and then hands this tile to its
 * CategoryContentListItem.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static MODManager_v3.ONLINE_MANAGER.OnlineManager;

namespace MODManager_v3.ONLINE_MANAGER.UserElements
{
    public partial class CategoryUserElement : UserControl
    {
        string Logo_;
        int retryCount;

        public CategoryUserElement(ONLINE_Category_Data oNLINE_Category_Data_)
        {
            InitializeComponent();

            CategoryContentListItem = new CategoryContentListItem(this);

            BorderMessage = Visibility.Collapsed;
            NameCategory = oNLINE_Category_Data_.NameCategory;
            Message = oNLINE_Category_Data_.Message;
            ContentLink = oNLINE_Category_Data_.LinkToContent;

            // The hover handlers for the message border are attached only when the message is not
            // the empty string, so such a tile never shows the border, which starts collapsed
            // above.
            if (oNLINE_Category_Data_.Message != "")
            {
                MouseEnter += UserControl_MouseEnter;
                MouseLeave += UserControl_MouseLeave;
            }

            // Setting Logo starts LoadSourseImage, so it comes after the text fields are filled.
            Logo = oNLINE_Category_Data_.LinkImage;
        }


        Visibility ProgresRing
        {
            get
            {
                return CircularProgressBar1.Visibility;
            }
            set
            {
                // Visible shows both the ring and the percentage label; any other value, Hidden
                // included, collapses both, while the getter reads only the ring.
                if (value == Visibility.Visible)
                {
                    CircularProgressBar1.Visibility = Visibility.Visible;
                    Label_LoadPresent.Visibility = Visibility.Visible;
                }
                else
                {
                    CircularProgressBar1.Visibility = Visibility.Collapsed;
                    Label_LoadPresent.Visibility = Visibility.Collapsed;
                }
            }
        }

        Visibility BorderMessage
        {
            get
            {
                return Border_Message.Visibility;
            }
            set
            {
                Border_Message.Visibility = value;
            }
        }
            
        public string NameCategory
        {
            get
            {
                return TextBlock_Title.Text;
            }
            set
            {
                // Stored upper-cased, so setting "Mods" makes the getter return "MODS"; a null
                // value throws here.
                TextBlock_Title.Text = value.ToUpper();
            }
        }
        string Message
        {
            get
            {
                return TextBlock_Message.Text;
            }
            set
            {
                TextBlock_Message.Text = value;
            }
        }
        string Logo
        {
            get
            {
                return Logo_;
            }
            set
            {
                // Logo_ keeps the link so the completion handler can retry the same download.
                Logo_ = value;
                LoadSourseImage(value);
            }
        }
        public string ContentLink { get; set; }
        ImageSource ImageSource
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
        public CategoryContentListItem CategoryContentListItem { get; set; }

        void LoadSourseImage(string link_)
        {
            // An empty link skips the download and hides the ring; a null or malformed link makes
            // the Uri constructor below throw.
            if (link_ == "")
            {
                ProgresRing = Visibility.Collapsed;
                return;
            }

            // Each call, retries included, creates its own WebClient, which the completion handler
            // disposes.
            WebClient WebClient_ = new WebClient();
            Uri Uri_ = new Uri(link_);
           
            WebClient_.DownloadDataCompleted += WebClient_DownloadDataCompleted;
            WebClient_.DownloadProgressChanged += WebClient_DownloadProgressChanged;

            // The Task is created unstarted, so when the download actually begins is up to
            // DOWLOADER.AddToList.
            DOWLOADER.AddToList(new System.Threading.Tasks.Task(() =>
            {
                WebClient_.DownloadDataAsync(Uri_);
            }));
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Invoke blocks the event thread until the UI thread has set the label, e.g. 42
            // becomes "42%".
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                Label_LoadPresent.Content = e.ProgressPercentage + "%";
            }));
        }

        void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
          
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
            {
                if (e.Error != null)
                {
                    // retryCount counts failed attempts over this element's lifetime, so at most 5
                    // retries (6 downloads) happen.
                    if (retryCount < 5)
                    {
                        retryCount++;
                        LoadSourseImage(Logo_);
                    }

                    // The error text is shown even when a retry was just queued, and the ring is
                    // hidden below in both cases.
                    Label_LoadPresent.Content = e.Error.Message;
                }
                else
                {
                    // The downloaded bytes in e.Result are passed to DOWLOADER.GetImage and its
                    // result is shown in Image_Logo.
                    ImageSource = DOWLOADER.GetImage(e.Result);
                }

                ProgresRing = Visibility.Collapsed;
            }));
            (sender as WebClient).Dispose();
        }

        public event OpenCategory_EventHandler OpenCategory;
        public delegate void OpenCategory_EventHandler(OpenCategoryEventArgs arg);
        public class OpenCategoryEventArgs : EventArgs
        {
            public CategoryUserElement OpenCategory { get; set; }
            public OpenCategoryEventArgs(CategoryUserElement OpenCategory_)
            {
                OpenCategory = OpenCategory_;
            }
        }
        void OpenCategory_()
        {
            // With no subscribers nothing is raised.
            OpenCategory?.Invoke(new OpenCategoryEventArgs(this));
        }

        void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            BorderMessage = Visibility.Visible;
        }

        void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            BorderMessage = Visibility.Collapsed;
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Subscribers to OpenCategory run before the category content starts loading.
            OpenCategory_();
            CategoryContentListItem.LoadCtegory(this);
        }

        private void UserControl_MouseEnter_1(object sender, MouseEventArgs e)
        {
            // These handlers differ from the message hover ones and only swap the title brush;
            // FindResource throws if the key is not found.
            Border_Title.Background = (FindResource("BrushYellow") as SolidColorBrush);
        }

        private void UserControl_MouseLeave_1(object sender, MouseEventArgs e)
        {
            Border_Title.Background = (FindResource("BrushMouseEnter") as SolidColorBrush);
        }
    }
}
