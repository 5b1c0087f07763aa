/*
 * Wraps an ID card reader reached through Card2 and uploads each successful read. The constructor
 * opens the reader and the finalizer closes it; each call updates ResultMessage with the reader's
 * error text. GetPersonMsg releases the previous photo and reads a record, writing the photo to
 * ImagePath. On success it reformats the dates, loads the photo into Image, and sends the record
 * and photo bytes to the SOAP service.
 */
using System;
using System.Text;
using TelveLia.CardService;

namespace TelveLia.Toolkits
{
    class CardHelper
    {
        /// <summary>
        /// Capacity, in characters, of each error-text buffer; the same value is passed to
        /// GetErrorTextW as its length.
        /// </summary>
        const int maxErrorTextLen = 32;
        /// <summary>
        /// Opening here means ResultMessage already holds the open's error text when construction
        /// returns; callers must call OpenCardReader themselves to see its return code.
        /// </summary>
        public CardHelper()
        {
            OpenCardReader();
        }
        #region 公共变量


        public System.Drawing.Image Image
        {
            get { return image; }
            set { image = value; }
        }
        private System.Drawing.Image image;

        public string ResultMessage
        {
            get { return resultMessage; }
            set { resultMessage = value; }
        }
        private string resultMessage;

        public string ImagePath
        {
            get
            {
                if (string.IsNullOrEmpty(imagePath))
                {
                    // An empty string set through the setter also falls back to this temp-folder
                    // path.
                    imagePath = System.IO.Path.GetTempPath()+"image.bmp";
                }
                return imagePath;
            }
            set { imagePath = value; }
        }
        private string imagePath;
        #endregion

        /// <summary>
        /// Runs on the finalizer thread when the instance is collected, so the reader stays open
        /// for as long as the instance is reachable.
        /// </summary>
        ~CardHelper()
        {
            CloseCardReader();
        }

        /// <summary>
        /// 打开对应端口的读卡器
        /// </summary>
        /// <returns>成功返回0，失败返回错误代码（见【说明】）</returns>
        public int OpenCardReader()
        {

            int retValue;


            System.Text.StringBuilder errorText = new System.Text.StringBuilder(maxErrorTextLen);

            // Callers should test the returned code, where 0 means success, because ResultMessage
            // is refreshed after every reader call whatever the outcome.
            retValue = Card2.OpenCardReader(0, 2, 115200);

            Card2.GetErrorTextW(errorText, maxErrorTextLen);

            ResultMessage = errorText.ToString();
            return retValue;
        }
        /// <summary>
        /// 获取当前识别的身份证信息（旧模块:GetUCardIDInfo和GetPersonPhoto）
        /// </summary>
        /// <returns>身份证信息</returns>
        public Card2.PERSONINFOW GetPersonMsg()
        {
            Card2.PERSONINFOW personInfo = new Card2.PERSONINFOW();
            int retValue;
            System.Text.StringBuilder errorText = new System.Text.StringBuilder(maxErrorTextLen);


            // A Bitmap loaded from a file keeps that file locked until it is disposed, so the
            // previous photo is released before the reader writes a new one to ImagePath.
            if (image != null)
            {
                image.Dispose();
                image = null;
            }

            retValue = Card2.GetPersonMsgW(ref personInfo, ImagePath);

            Card2.GetErrorTextW(errorText, maxErrorTextLen);

            ResultMessage = errorText.ToString();

            // Only on code 0 are the dates reformatted, the photo loaded and the record uploaded;
            // an exception from the upload reaches the caller after Image has been set.
            if (0 == retValue)
            {
                personInfo.birthday = ConvertDate(personInfo.birthday, 1);
                personInfo.validStart = ConvertDate(personInfo.validStart, 2);
                personInfo.validEnd = ConvertDate(personInfo.validEnd, 2);
                image = new System.Drawing.Bitmap(ImagePath);

                UpData(personInfo, image);
            }
            else
            {
                // On failure the date fields are blanked and Image stays null, since it was
                // disposed above.
                personInfo.birthday = "";
                personInfo.validStart = "";
                personInfo.validEnd = "";
            }

            return personInfo;
        }

        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="person"></param>
        /// <param name="image"></param>
        private void UpData(Card2.PERSONINFOW person, System.Drawing.Image image)
        {
           
            // Example: CustRegisterNo "R1" and ServerName "srv" give "##R1srv_RdpCarMaping".
            string tbName =   "##" + sysPubValue.CustRegisterNo + sysPubValue.ServerName + "_RdpCarMaping";
            using (Service1SoapClient clientProxy = new Service1SoapClient())
            using (System.IO.FileStream imgFile = new System.IO.FileStream(ImagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                int dataLength = (int)imgFile.Length;
                byte[] datab = new byte[dataLength];
                imgFile.Read(datab, 0, datab.Length);
                // The reader's struct and the service's data contract are separate types, so all
                // twelve fields are copied by hand, and the dates sent are the converted ones.
                PERSONINFOW newPerson = new PERSONINFOW();
                newPerson.address = person.address;
                newPerson.appendMsg = person.appendMsg;
                newPerson.birthday = person.birthday;
                newPerson.cardId = person.cardId;
                newPerson.name = person.name;
                newPerson.nation = person.nation;
                newPerson.nationCode = person.nationCode;
                newPerson.police = person.police;
                newPerson.sex = person.sex;
                newPerson.sexCode = person.sexCode;
                newPerson.validEnd = person.validEnd;
                newPerson.validStart = person.validStart;
                clientProxy.UpCardInfo(tbName, newPerson, datab);
            }
         
        }
        
        /// <summary>
        /// 关闭对应端口的读卡器
        /// </summary>
        public void CloseCardReader()
        {
            System.Text.StringBuilder errorText = new System.Text.StringBuilder(maxErrorTextLen);

            Card2.CloseCardReader();

            Card2.GetErrorTextW(errorText, maxErrorTextLen);

            ResultMessage = errorText.ToString();

        }

        /// <summary>
        /// 将8位字符所表示的日期转化位标准系统的日期字符串，如20100101转化为2010-01-01
        /// </summary>
        /// <param name="str">原8位字符串</param>
        /// <param name="mode">模式|1：生日，2：有效期</param>
        /// <returns></returns>
        private string ConvertDate(string str, int mode)
        {
            // "20100101" becomes "2010-01-01"; characters past the eighth are ignored, fewer than
            // eight give "", and a null str throws at Length. Mode 2 also passes "长期" through
            // unchanged, and any other mode returns "".
            string year, month, day;

            if (1 == mode)
            {
                if (str.Length < 8)
                    return "";
                year = str.Substring(0, 4);
                month = str.Substring(4, 2);
                day = str.Substring(6, 2);
                return string.Format("{0}-{1}-{2}", year, month, day);

            }
            else
            {
                if (2 == mode)
                {
                    if (str.Equals("长期"))
                        return "长期";
                    if (str.Length < 8)
                        return "";
                    year = str.Substring(0, 4);
                    month = str.Substring(4, 2);
                    day = str.Substring(6, 2);
                    return string.Format("{0}-{1}-{2}", year, month, day);
                }
            }
            return "";
        }
    }
}
