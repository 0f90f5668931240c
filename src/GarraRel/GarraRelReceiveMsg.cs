/*
 * Hosts a hidden Windows Forms window that receives WM_COPYDATA messages and writes their text to
 * the debug output. The form is placed at -999,-999 and kept off the taskbar. Once it has loaded,
 * a timer hides it on the first tick where it is visible, then stops itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarraRel
{
    public class GarraRelReceiveMsg : Form
    {
        /// <summary>
        /// Numeric id of the Windows WM_COPYDATA message.
        /// </summary>
        private const int WM_COPYDATA = 74;

        /// <summary>
        /// Field layout must match the native COPYDATASTRUCT so that the block lParam points to can
        /// be marshalled; lpData is read as an ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;

            public int cData;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        private IContainer components;

        private Timer thihide;

        public GarraRelReceiveMsg()
        {
            InitializeComponent();
        }

        private void thihide_Tick(object sender, EventArgs e)
        {
            // No Interval is set, so the timer ticks at the WinForms default; while the form is
            // not yet visible it keeps ticking.
            if (Visible)
            {
                Hide();
                thihide.Enabled = false;
            }
        }

        private void GarraRelReceiveMsg_Load(object sender, EventArgs e)
        {

            thihide.Start();
        }

        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                // The structure lParam points to is copied into a managed COPYDATASTRUCT. Messages
                // handled here are not passed on to the base handler.
                COPYDATASTRUCT cp = (COPYDATASTRUCT)m.GetLParam(new COPYDATASTRUCT().GetType());
                string receiveStr = cp.lpData;
                Debug.WriteLine("RSV7  SendReceiveCopyMsg  Receive:" + receiveStr);
            }
            else
            {
                base.DefWndProc(ref m);
            }
        }

        protected override void Dispose(bool disposing)
        {
       

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            thihide = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            thihide.Tick += new System.EventHandler(thihide_Tick);

            AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(396, 85);
            Location = new System.Drawing.Point(-999, -999);
            Name = "GarraRelReceiveMsg";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "GarraRelReceiveMsg";
            Load += new System.EventHandler(GarraRelReceiveMsg_Load);
            ResumeLayout(false);
        }
    }
}
