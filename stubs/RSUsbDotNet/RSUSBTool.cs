// Stand-in for the RSUsbDotNet library, which is not to be had: it finds the pen among the
// attached USB HID devices, handing the enumeration on to HidSharp.
using System.Linq;
using HidSharp;

namespace RSUsbDotNet
{
    public class RSUSBTool
    {
        /// <summary>
        /// True while a HID device with this product and vendor id is attached.
        /// </summary>
        public bool FindDevice(int pid, int vid)
        {
            return DeviceList.Local.GetHidDevices(vid, pid).Any();
        }
    }
}
