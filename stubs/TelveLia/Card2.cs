// Stand-in for Card2, the ID card reader SDK's wrapper (a device that can't be had here). Only the
// members CardHelper calls. The card on the reader is the UTF-8 file named by IDCARD_FILE, the
// same key=value lines as the termb stand-in reads; the photo is a blank BMP.
using System;
using System.IO;
using System.Text;

namespace TelveLia.Toolkits
{
    static class Card2
    {
        public struct PERSONINFOW
        {
            public string name, sex, nation, birthday, address, cardId, police, validStart, validEnd, sexCode, nationCode, appendMsg;
        }

        static string errorText = "";

        public static int OpenCardReader(int port, int type, int baud)
        {
            errorText = "成功";
            return 0;
        }

        public static int CloseCardReader()
        {
            errorText = "成功";
            return 0;
        }

        public static int GetErrorTextW(StringBuilder text, int maxLength)
        {
            text.Append(errorText.Length < maxLength ? errorText : errorText.Substring(0, maxLength - 1));
            return 0;
        }

        public static int GetPersonMsgW(ref PERSONINFOW person, string imagePath)
        {
            string file = Environment.GetEnvironmentVariable("IDCARD_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                errorText = "未放卡或卡片放置不正确";
                return -4;
            }
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string value = line.Substring(eq + 1);
                switch (line.Substring(0, eq))
                {
                    case "name": person.name = value; break;
                    case "sex": person.sex = value; break;
                    case "nation": person.nation = value; break;
                    case "birthday": person.birthday = value; break;
                    case "address": person.address = value; break;
                    case "cardId": person.cardId = value; break;
                    case "police": person.police = value; break;
                    case "validStart": person.validStart = value; break;
                    case "validEnd": person.validEnd = value; break;
                }
            }
            using (System.Drawing.Bitmap photo = new System.Drawing.Bitmap(102, 126))
            {
                photo.Save(imagePath, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            errorText = "成功";
            return 0;
        }
    }
}
