/*
 * Implements a machine-bound registration check for the application. A machine code is built from
 * the sorted CPU ProcessorId values and the MAC addresses of IP-enabled adapters, reversed and
 * cached in the registry. For display it is interleaved with an 8-digit time stamp, reversed again
 * and DES-encrypted. GetRegisterCode turns such an encrypted code into a registration code of 24
 * uppercase MD5 hex characters followed by the 8 time digits. CheckRegisterCode rebuilds the
 * expected code from the cached registry value and the code's own last 8 characters, and Start
 * prompts through frmRegister and stores accepted codes in a binary-serialized license file.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Management;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace AutoClassSecurity
{
    /// <summary>
    /// 安全管理
    /// </summary>
    public class Security
    {
        #region 默认值

        /// <summary>
        /// 默认CPU序列号
        /// </summary>
        private const string Default_Cpu = "BFEBFBFF00000F65";

        /// <summary>
        /// 默认Mac地址
        /// </summary>
        private const string Default_Mac = "00:19:21:2C:AC:99";

        #endregion

        #region 启动项

        /// <summary>
        /// Runs the startup license flow: base.dat must exist, then a missing or invalid license
        /// file leads to the registration dialog. If the dialog is not confirmed, nothing is
        /// written, so the next call prompts again; every path that does not throw returns true.
        /// </summary>
        public static bool Start()
        {
            //判断文件base.dat是否存在，不存在则抛出异常
            if (!File.Exists(Application.StartupPath.ToString() + @"\base.dat"))
            {
                throw new Exception("数据文件丢失，请联系星河软件！");
            }
            //判断AutoClass.License文件是否存在，若不存在，调用注册码窗体获取到RCode
            if (!File.Exists(Application.StartupPath.ToString()+@"\AutoClass.License"))
            {

                DateTime dateTime = DateTime.Now;
                // The out time stamp is not used here; it only seeds the ticks embedded in the
                // code shown to the user. This call also refreshes the machine code cached in the
                // registry, which a later CheckRegisterCode reads.
                string code = GetMachineCode(out dateTime);
                frmRegister cForm = new frmRegister(code);

                if (DialogResult.OK == cForm.ShowDialog())
                {
                    //注册序列成功后，写入AutoClass.License文件
                    WriteLicense("HHKEY", cForm.RCode);
                }
            }
            else
            {
                //读取AutoClass.License文件中的RCode
                string rCode = ReadLicense("HHKEY");
                //判断是否合法，不合法则重新注册
                if (!CheckRegisterCode(rCode))
                {
                    DateTime dateTime = DateTime.Now;
                    string code = GetMachineCode(out dateTime);
                    frmRegister cForm = new frmRegister(code);

                    if (DialogResult.OK == cForm.ShowDialog())
                    {
                        //注册序列成功后，写入AutoClass.License文件
                        WriteLicense("HHKEY", cForm.RCode);
                    }                               
                }
            }
            return true;
        }

        #endregion

        #region 字符串相关处理

        /// <summary>
        /// 反转字符
        /// </summary>
        private static string Reverse(string str)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = str.Length - 1; i >= 0; i--)
                sb.Append(str[i]);
            return sb.ToString();
        }

        /// <summary>
        /// 字符串合并
        /// </summary>
        private static string CombineString(string str1, string str2)
        {
            // Both trimmed strings are folded together: the overlapping prefix is XORed char by
            // char and the rest of the longer one is copied. For example, "AB" with "ABC" gives
            // '\0', '\0', 'C'. With equal lengths, str2 is taken as the longer one.
            if (str1 == null && str2 == null)
                return string.Empty;
            if (str1 != null)
                str1 = str1.Trim();
            if (str2 != null)
                str2 = str2.Trim();
            if (str1 == string.Empty)
                return str2;
            if (str2 == string.Empty)
                return str1;

            string big, small;
            if (str1.Length > str2.Length)
            {
                big = str1;
                small = str2;
            }
            else
            {
                big = str2;
                small = str1;
            }
            char[] returnCharArray = new char[big.Length];
            for (int i = 0; i < small.Length; i++)
            {
                returnCharArray[i] = (char)(big[i] ^ small[i]);
            }
            for (int i = small.Length; i < big.Length; i++)
            {
                returnCharArray[i] = big[i];
            }
            return new string(returnCharArray);
        }

        /// <summary>
        /// 时间截合并
        /// </summary>
        private static string SetTimeTicket(string timeTicket, string code)
        {
            // Keeps the last 8 characters of the ticket, which must be at least 8 long or
            // Substring throws. A code shorter than 8 is padded with the digits 0, 1, 2…, so "ABC"
            // becomes "ABC01234".
            timeTicket = timeTicket.Substring(timeTicket.Length - 8, 8);
            for (int i = 0; i < 8; i++)
            {
                if (code.Length >= 8) break;
                code += i;
            }
            char[] returnCharArray = new char[code.Length + 8];
            // Interleaves ticket and code for the first 16 positions, then appends the rest of the
            // code. For example, ticket "12345678" and code "ABCDEFGHIJ" give
            // "1A2B3C4D5E6F7G8HIJ".
            for (int i = 0, j = 0; i < 8; i++, j += 2)
            {
                returnCharArray[j] = timeTicket[i];
                returnCharArray[j + 1] = code[i];
            }
            for (int i = 8, j = 16; i < code.Length; i++, j++)
            {
                returnCharArray[j] = code[i];
            }
            return new string(returnCharArray);
        }

        /// <summary>
        /// 时间截分离
        /// </summary>
        private static string PickupTimeTicket(string code)
        {
            // Reverses SetTimeTicket by taking the characters at even positions 0 to 14. It
            // expects at least 16 characters, the length that layout always produces.
            if (code.Length < 8) return code;
            char[] returnCharArray = new char[8];
            for (int i = 0, j = 0; i < 8; i++, j += 2)
            {
                returnCharArray[i] = code[j];
            }
            return new string(returnCharArray);
        }

        #endregion

        #region 获取机器码

        /// <summary>
        /// 获取机器码（合并时间截并加密）
        /// </summary>
        private static string GetMachineCode(string timeTicket)
        {
            // Reverse is applied before encryption here, and GetRegisterCode applies it again
            // after decryption, so both sides work on the same interleaved string.
            string code = GetMachineCode();
            string encodeString = SetTimeTicket(timeTicket, code);
            return EncryptDES(Reverse(encodeString));
        }

        /// <summary>
        /// 获取机器码（未合并时间截，未加密）
        /// </summary>
        private static string GetMachineCode()
        {
            DataTable table = new DataTable();
            table.Columns.Add(new DataColumn("str", typeof(string)));
            ManagementClass cpuClasses = new ManagementClass("win32_processor");
            ManagementObjectCollection moc = cpuClasses.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                object str = mo.Properties["ProcessorId"].Value;
                if (str != null)
                    table.Rows.Add(str.ToString());
            }
            // Sorting by the filter "1=1" with "str asc" makes the result independent of the order
            // WMI returns processors in. The sorted values are then folded with CombineString.
            DataRow[] returnRow = table.Select("1=1", "str asc");
            string cpuString = returnRow.Length > 0 ? returnRow[0][0].ToString() : null;
            for (int i = 1; i < returnRow.Length; i++)
            {
                cpuString = CombineString(cpuString, returnRow[i][0].ToString());
            }
            // The default constant is used when no processor reported an ID, so such machines all
            // share one CPU part.
            if (cpuString == null || (cpuString = cpuString.Trim()) == string.Empty)
            {
                cpuString = Default_Cpu;
            }

            table.Rows.Clear();
            cpuClasses = new ManagementClass("Win32_NetworkAdapterConfiguration");
            moc = cpuClasses.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Only IP-enabled adapters count, so disabled or unconfigured adapters do not
                // change the code.
                if ((bool)mo["IPEnabled"])
                {
                    object str = mo.Properties["MacAddress"].Value;
                    if (str != null)
                        table.Rows.Add(str.ToString());
                }
            }
            returnRow = table.Select("1=1", "str asc");
            string macString = returnRow.Length > 0 ? returnRow[0][0].ToString() : null;
            for (int i = 1; i < returnRow.Length; i++)
            {
                macString = CombineString(macString, returnRow[i][0].ToString());
            }
            if (macString == null || (macString = macString.Trim()) == string.Empty)
            {
                macString = Default_Mac;
            }

            // Colons are removed so the MAC part is plain hex digits before the whole string is
            // reversed.
            string machineCode = cpuString + macString.Replace(":", "");

            machineCode = Reverse(machineCode);

            // Stores the code in the registry as a side effect; GetDESCode later reads it from
            // there. A failed write is ignored because the return value is not checked.
            RegisterOperat.WriteSysInfo(machineCode);
            return machineCode;
        }

        /// <summary>
        /// 从注册表读取机器码，合并时间截后加密
        /// </summary>
        private static string GetDESCode(string timeTicket)
        {
            // An empty registry value becomes "01234567" after SetTimeTicket pads it, so
            // validation then compares against a code derived from that padded string.
            string str = RegisterOperat.ReadSysInfo();

            string encodeString = SetTimeTicket(timeTicket, str);
            return EncryptDES(Reverse(encodeString));
        }

        #endregion

        #region ---获取机器码---

        /// <summary>
        /// 获取机器码加密数据
        /// </summary>
        public static string GetMachineCode(out DateTime dateTime)
        {
            dateTime = DateTime.Now;
            // DateTime.Ticks printed in decimal has well over 8 digits, so SetTimeTicket can take
            // its last 8.
            return GetMachineCode(dateTime.Ticks.ToString());
        }

        /// <summary>
        /// 获取序列码
        /// </summary>
        public static string GetRegisterCode(string code)
        {
            // Decrypting and reversing recovers the interleaved ticket and machine string. The
            // 32-char lowercase MD5 hex loses its last 8 chars, the remaining 24 are uppercased,
            // and the 8 ticket digits are appended, giving 32 characters in total.
            if (code == null || (code = code.Trim()) == string.Empty) return string.Empty;
            // If decryption fails, DecryptDES returns the input unchanged, so a malformed code
            // still yields a result instead of throwing.
            string desCode = DecryptDES(code);
            desCode = Reverse(desCode);
            string timeTicket = PickupTimeTicket(desCode);
            string md5Code = MD5(desCode);
            return md5Code.Substring(0, md5Code.Length - 8).ToUpper() + timeTicket;
        }
        #endregion

        #region DES加密解密

        /// <summary>
        /// DES加密
        /// </summary>
        private static string EncryptDES(string encryptString)
        {
            //密匙
            const string Key = "CHANGEME";
            // The UTF-8 bytes of the 8-character key match the 8-byte key size DES requires.
            // Output is Base64; on any exception the plaintext is returned as is.
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(Key);
                byte[] rgbIV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                return encryptString;
            }
        }

        /// <summary>
        /// DES解密
        /// </summary>
        private static string DecryptDES(string decryptString)
        {
            const string Key = "CHANGEME";
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(Key);
                byte[] rgbIV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
                // Input must be Base64 produced by EncryptDES with the same key and IV; anything
                // else ends in the catch and is returned unchanged.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return decryptString;
            }
        }

        #endregion

        #region MD5编码

        /// <summary>
        /// MD5编码
        /// </summary>
        private static string MD5(string str)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, so the 16-byte hash gives 32
                // characters, which GetRegisterCode relies on when it drops 8.
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }

        #endregion

        #region 确认序列号

        /// <summary>
        /// 确认序列号
        /// </summary>
        public static bool CheckRegisterCode(string code)
        {
            // The last 8 characters are the time ticket. Feeding them back through GetDESCode and
            // GetRegisterCode reproduces the expected code only when the registry machine code
            // matches the one the code was issued for.
            if (code == null || (code = code.Trim()).Length < 8)
            {
                return false;
            }
            string timeTicket = code.Substring(code.Length - 8, 8);
            string mc = GetDESCode(timeTicket);
            return GetRegisterCode(mc).Equals(code);
        }
        #endregion

        #region 授权序列号
        /// <summary>
        /// 读取序列号
        /// </summary>
        private static string ReadLicense(string KEY)
        {
            // Inverse of WriteLicense. The binder restricts deserialization to the three types the
            // license file contains.
            FileStream fileStream = new FileStream(Application.StartupPath.ToString()+@"\AutoClass.License", FileMode.Open);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter2 = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter2.Binder = new LicenseBinder();
            SerializableClass tempSerializableClass = new SerializableClass();
            tempSerializableClass = (SerializableClass)binaryFormatter2.Deserialize(fileStream);
            fileStream.Close();
            return tempSerializableClass.Info[KEY].ToString();
        }

        /// <summary>
        ///  写入序列号
        /// </summary>
        private static void WriteLicense(string KEY, string VALUE)
        {
            // FileMode.Create replaces any existing license, so the file always holds a single
            // key/value pair.
            FileStream fileStream = new FileStream(Application.StartupPath.ToString()+@"\AutoClass.License", FileMode.Create);
            Hashtable info = new Hashtable();
            info.Add(KEY, VALUE);
            SerializableClass Serialize = new SerializableClass();
            Serialize.Info = info;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Serialize(fileStream, Serialize);
            fileStream.Close();
        }
        #endregion

    }

    #region 序列化类
    /// <summary>
    /// The license file format: this object is serialized with BinaryFormatter and holds a
    /// Hashtable of keys and values.
    /// </summary>
    [Serializable]
    internal class SerializableClass
    {
        private Hashtable gInfo = new Hashtable();
        /// <summary>
        /// 属性
        /// </summary>
        public Hashtable Info
        {
            get { return gInfo; }
            set { gInfo = value; }
        }
    }

    /// <summary>
    /// 只允许反序列化授权文件所需的类型
    /// </summary>
    internal sealed class LicenseBinder : SerializationBinder
    {
        /// <summary>
        /// Matches on the type name only and ignores the assembly name. Any type other than these
        /// three throws a SerializationException, which aborts deserialization.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SerializableClass).FullName)
                return typeof(SerializableClass);
            if (typeName == typeof(Hashtable).FullName)
                return typeof(Hashtable);
            if (typeName == typeof(string).FullName)
                return typeof(string);
            throw new SerializationException("不允许的类型：" + typeName);
        }
    }
    #endregion

    #region ---读取注册表---
    /// <summary>
    /// 读取注册表项的类
    /// </summary>
    public class RegisterOperat
    {
        #region ---读取电脑UUID---
        /// <summary>
        /// 读取电脑UUID
        /// </summary>
        public static string ReadSysInfo()
        {
            // The key is opened writable although only a read follows. A missing SerialNo value
            // yields an empty string.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework", true);
            object value = key.GetValue(@"SerialNo");
            if (value != null)
                return value.ToString();
            return string.Empty;
        }

        #endregion

        #region ---写UUID到注册表---

        /// <summary>
        /// 写UUID到注册表
        /// </summary>
        public static bool WriteSysInfo(string info)
        {
            // Only SetValue is inside the try, so a failed write returns false while a failure
            // while opening the key is not caught here.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            try
            {
                key.SetValue(@"SerialNo", info, RegistryValueKind.String);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
    #endregion
}
