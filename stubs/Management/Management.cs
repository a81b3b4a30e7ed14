// 替身：本文件代替 Windows Management Instrumentation（System.Management），只在非 Windows 下编译进 AutoClassSecurity。
// 它只提供 Security.cs 调用的成员，读取本机的信息：
// win32_processor 按 /proc/cpuinfo 每个处理器一个对象，ProcessorId 取 Serial 行（没有时为 null）；
// Win32_NetworkAdapterConfiguration 按 System.Net.NetworkInformation 每个网络接口一个对象。
#region 命名空间
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
#endregion

namespace System.Management
{
    /// <summary>
    /// 管理类（替身），类名不区分大小写
    /// </summary>
    public class ManagementClass
    {
        private string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        /// <summary>
        /// 读取该类的全部实例
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection moc = new ManagementObjectCollection();
            if (className.Equals("win32_processor", StringComparison.OrdinalIgnoreCase))
            {
                string[] lines = File.Exists("/proc/cpuinfo") ? File.ReadAllLines("/proc/cpuinfo") : new string[0];
                string serial = null;
                int processors = 0;
                foreach (string line in lines)
                {
                    string[] pair = line.Split(new char[] { ':' }, 2);
                    string name = pair[0].Trim();
                    if (name == "processor")
                        processors++;
                    else if (name == "Serial" && pair.Length == 2)
                        serial = pair[1].Trim();
                }
                for (int i = 0; i < processors; i++)
                {
                    ManagementObject mo = new ManagementObject();
                    mo.Properties["ProcessorId"] = new PropertyData(serial);
                    moc.Add(mo);
                }
            }
            else if (className.Equals("Win32_NetworkAdapterConfiguration", StringComparison.OrdinalIgnoreCase))
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    byte[] mac = ni.GetPhysicalAddress().GetAddressBytes();
                    ManagementObject mo = new ManagementObject();
                    // This stub reports IPEnabled for any interface that is up and not loopback,
                    // whereas WMI's IPEnabled tells whether TCP/IP is bound and enabled on the
                    // adapter.
                    mo.Properties["IPEnabled"] = new PropertyData(ni.OperationalStatus == OperationalStatus.Up
                                                                  && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                    mo.Properties["MacAddress"] = new PropertyData(mac.Length == 0 ? null : BitConverter.ToString(mac).Replace('-', ':'));
                    moc.Add(mo);
                }
            }
            return moc;
        }
    }

    /// <summary>
    /// 实例集合（替身）
    /// </summary>
    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    /// <summary>
    /// 实例（替身），属性名不区分大小写
    /// </summary>
    public class ManagementObject
    {
        private Dictionary<string, PropertyData> properties = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, PropertyData> Properties
        {
            get { return properties; }
        }

        public object this[string propertyName]
        {
            // A missing property name throws KeyNotFoundException here, whereas WMI throws
            // ManagementException.
            get { return properties[propertyName].Value; }
        }
    }

    /// <summary>
    /// 属性值（替身）
    /// </summary>
    public class PropertyData
    {
        private object value;

        public PropertyData(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}
