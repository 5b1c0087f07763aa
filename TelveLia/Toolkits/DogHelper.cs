/*
 * Wraps one static SoftKeySIM instance for a hardware key. The static constructor searches for the
 * key, stores its path in KeyPath and reads the DogState setting. GetUserName and GetCustID read
 * the same 100 characters at offset 45 and split them into a trailing user name and the text
 * before it. When DogState is "true", reads and checks append log lines to text files in the
 * working directory.
 */
using System;
using System.Text.RegularExpressions;
using System.Configuration;
using System.IO;
using System.Threading;


namespace TelveLia.Toolkits
{
    class DogHelper
    {
        static SoftKeySIM dog;
        static string KeyPath;
        static string DogState;
        static DogHelper()
        {
            KeyPath = "";
            DogState = string.Empty;
            dog = new SoftKeySIM();
            // FindPort_2 fills KeyPath by ref, and every later key call passes that path.
            int s = dog.FindPort_2(0, 24548798, 241233215, ref KeyPath);
        
            // If this setting is missing, DogState is null and the ToLower checks in CheckDog and
            // ReadString throw.
            DogState = ConfigurationManager.AppSettings["DogState"];//检查加密狗
        }

        /// <summary>
        /// 读取加密狗中的用户名，返回N、D开头加YP和数字构成的字符串。不匹配返回空字符串
        /// </summary>
        /// <returns></returns>
        public static string GetUserName()
        {
            // Upper-casing first lets lowercase text match; the pattern takes any N's, any D's,
            // the fixed word, then digits, and no match yields "".
            string userName = ReadString(45, 100).Trim().Replace(" ", "").Replace(System.Environment.NewLine, "").Replace("\uF8F5", "").ToUpper();

            Regex reg = new Regex("[N]*[D]*DORVONIX\\d*");//N、D开头加YP和数字
            return reg.Match(userName).Value;
        }

        /// <summary>
        /// 读取加密狗中的客户注册码，即用户名前面的部分。
        /// </summary>
        /// <returns></returns>
        public static string GetCustID()
        {
            string custID = ReadString(45, 100).Trim().Replace(" ", "").Replace(System.Environment.NewLine, "").Replace("\uF8F5", "");

            // Removes as many trailing characters as the user name has. "ABC123DORVONIX7" gives
            // user name "DORVONIX7" (9 characters) and "ABC123". This relies on the user name
            // sitting at the end.
            return custID.Substring(0, custID.Length - GetUserName().Length);
        }

        public static bool CheckDog
        {
            get
            {
                // Searches again on every read, so KeyPath is refreshed and a removed key is
                // noticed; only return code 0 counts as present.
                int retVal = dog.FindPort_2(0, 24548798, 241233215, ref KeyPath);
                if (DogState.ToLower() == "true")
                {
                    File.AppendAllText("CheckDog.txt", DateTime.Now.ToString() + "      ret=" + retVal.ToString() + "  KeyPath=" + KeyPath + "\r\n");
                }
                if (retVal != 0)
                    return false;
                else
                    return true;
            }
        }

        public static string ReadString(int offset, int length)
        {
            string outstring = "";
            int retVal = dog.ReadString(ref outstring, offset, length, KeyPath);

            if (DogState.ToLower() == "true")
            {
                File.AppendAllText("DogHelperLOG.txt", DateTime.Now.ToString() + "      ret=" + retVal.ToString() + "     outstring=" + outstring + "  KeyPath=" + KeyPath + "\r\n");
            }
            return outstring;
        }

        /// <summary>
        /// Returns true without writing when CheckDog fails, and false only when the write itself
        /// returns nonzero.
        /// </summary>
        public static bool WriYPAppring(int startOffset, string content)
        {
            if (!CheckDog)
            {
                return true; 
            }
            int retVal = dog.WriYPAppring(content, startOffset, KeyPath);
            if (retVal != 0)
            {
                return false;
            }
            return true;
        }

        public static void CheckDogForMain()
        {
            Thread thread = new Thread(MainEnable);
            // A background thread does not keep the process alive after the foreground threads
            // end.
            thread.IsBackground = true;
            thread.Start();
        }
        private static void MainEnable()
        {
        }
    }
}
