/*
 * Defines the WPF application class. On startup it takes a named mutex so that a second running
 * instance exits at once. It also holds plain data classes that carry image sources and sizes for
 * button, combo box and check box styles, and a static DoEvents helper that runs the dispatcher
 * until queued background-priority work has been processed.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using System.Windows.Threading;
using System.Security.AccessControl;


namespace Magnifier
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        public class BigButtonStyleInfo
        {
            public ImageSource NormalImg { get; set; }
            public ImageSource OverImg { get; set; }
            public ImageSource CurNormaImg { get; set; }

        }

        public class ComboxButtonInfo
        {
            public ImageSource CurNormaImg { get; set; }
            public double iWidth { get; set; }
            public double iHeight { get; set; }
            public bool ComboxIsOpen { get; set; }

        }

        public class ComboBoxStyleInfo
        {
            public ComboxButtonInfo DownDataContent { get; set; }
            public ComboxButtonInfo UpDataContent { get; set; }
        }

        public class ChieckStyleInfo : IDisposable
        {
            #region Properties

            /* User property declaration begins */
            public ImageSource CheckImage { get; set; }
            public ImageSource UnCheckImage { get; set; }

            /* User property declaration ends */
            #endregion end properties

            #region Dispose Methods

            // Dispose() calls Dispose(true)
            public void Dispose()
            {
                Dispose(true);

                System.GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Images are cleared only on the explicit Dispose path, and the disposed flag makes
            /// repeated calls do nothing.
            /// </summary>
            protected void Dispose(bool disposing)
            {
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        /* Clear Managed objects in this block */
                        this.CheckImage = null;
                        this.UnCheckImage = null;

                    }

                }

                this.disposed = true;

            }

            #endregion

            private bool disposed = false;
        }

        /// <summary>
        /// Kept in a field so the owned mutex stays referenced while the application runs.
        /// </summary>
        private Mutex mutex; //实现应用程序互斥

        public App() : base()
        {
            Startup += this.App_Startup;

        }

        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // The callback is queued at Background priority, so pending higher-priority items run
            // first; it then ends the nested frame pushed below.
            DispatcherOperation oper = Dispatcher.CurrentDispatcher.BeginInvoke
                (DispatcherPriority.Background, exitFrameCallback, frame);
            Dispatcher.PushFrame(frame);
            // If the frame ended before the callback ran, the queued operation is aborted so it
            // cannot fire later.
            if (oper.Status != DispatcherOperationStatus.Completed)
            {
                oper.Abort();
            }
        }

        private static DispatcherOperationCallback exitFrameCallback = ExitFrame;

        private static object ExitFrame(object state)
        {
            ((DispatcherFrame)state).Continue = false;
            return null;
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
            //禁止程序多实例运行
            bool ret;
            // The first argument asks for initial ownership; ret is true only when this call
            // created the mutex, so false means another process already holds the name.
            mutex = new Mutex(true, "IQSmartPen", out ret);
            if (!ret)
            {
                System.Environment.Exit(0);
                return;
            }
        }
    }
}
