/*
 * When its window finishes loading, sends one UDP datagram to a fixed port on the local machine.
 * The datagram holds a command text with this window's native handle appended.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;

namespace GarraRel
{
    /// <summary>
    /// RSLinkFileSelectHide.xaml 的交互逻辑
    /// </summary>
    public partial class RSLinkFileSelectHide : System.Windows.Window
    {
        #region 构造函数

        public RSLinkFileSelectHide()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The native handle is available once the window has loaded, and the send uses it.
            var helper = new System.Windows.Interop.WindowInteropHelper(this);
            IntPtr windowHandle = helper.Handle;
            UdpClient udpClient = new UdpClient();
            try
            {
                //发送命令数据包
                string data = "@GarraRel@OpenFileDialg#" + windowHandle.ToString();
                byte[] sendBytes = Encoding.UTF8.GetBytes(data);
                // UDP gives no delivery confirmation, so a successful call only means the datagram
                // was handed to the socket. Send errors are logged, and the client is closed in
                // finally whether or not the send succeeded.
                udpClient.Send(sendBytes, sendBytes.Length, "127.0.0.1", 38899);
                Debug.WriteLine("SendMsgToServerDoSimulate: 1");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("SendMsgToServerDoSimulate: 3" + ex.Message);
            }
            finally
            {
                udpClient.Close();
                Debug.WriteLine("SendMsgToServerDoSimulate:4");
            }
            Debug.WriteLine("SendMsgToServerDoSimulate: 2");
        }
        #endregion
    }
}
