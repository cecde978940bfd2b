/*
 * Queues tasks in a shared static list and runs them one by one on the caller's thread, oldest
 * first, and builds WPF images from byte arrays.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

namespace MODManager_v3.ONLINE_MANAGER
{
	public class DOWLOADER
	{
		//Async list
		private static List<Task> DownloadTasks = new List<Task>();
		private static int Protect = 0;

		public static void AddToList(Task task_)
		{
			DownloadTasks.Add(task_);
			RunTasks();
			Protect = 0;
		}

		public static void RemoveList(Task task_)
		{
			DownloadTasks.Remove(task_);
		}

		public static void RunTasks()
		{
			while (DownloadTasks.Count > 0)
			{
				//Waiting protection
				Protect++;
				// Protect counts tasks run since AddToList last reset it; at 5000 the loop stops
				// and leaves the remaining tasks queued.
				if (Protect == 5000) return;
				//Task
				DownloadTasks[0].RunSynchronously();
				// Dropping the finished task makes index 0 the next one.
				RemoveList(DownloadTasks[0]);
			}
		}

		public static ImageSource GetImage(byte[] bytes)
		{
			//image
			MemoryStream ms = new MemoryStream(bytes);
			BitmapImage image = new BitmapImage();
			image.BeginInit();
			image.StreamSource = ms;
			image.EndInit();
			return image;
		}
	}
}
