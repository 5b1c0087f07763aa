/*
 * Runs the TelveLia client library against the local servers of the shared StandIns fixture:
 * customer lookup and its cache, registration by phone, news, ID card reading and upload, SMS,
 * error mail, the weight reader and the main form's remote desktop settings. Most tests call a
 * library method, then check its return value or what a server wrote into the fixture folder
 * through StandIns.Read. Several tests set static sysPubValue fields or an environment variable,
 * which keep their values for later tests in the same process.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TelveLia;
using TelveLia.Model;
using TelveLia.Toolkits;
using Xunit;

namespace Tests
{
    [Collection("stand-ins")]
    public class TelveLiaTests
    {
        readonly StandIns standIns;
        /// <summary>
        /// xUnit passes in the collection's single shared fixture.
        /// </summary>
        public TelveLiaTests(StandIns standIns) { this.standIns = standIns; }

        [Fact]
        public void AppInfoComesFromTheServerAndAGoodReplyIsKept()
        {
            // The cache file in the working directory is removed so ReadCache starts out null and
            // the later check sees only what these two lookups wrote.
            File.Delete("AppInfo.dat");
            Assert.Null(ModelCache.ReadCache());

            // The expected values below match the record seeded in customers.txt.
            var known = GetAppInfo.AppInfo_Inner("C01");
            var unknown = GetAppInfo.AppInfo_Inner("NOBODY");

            Assert.Null(known.ErrMessage);
            Assert.Equal("测试物流有限公司", known.CompanyName);
            Assert.Equal("10.1.1.1", known.AppServerIP);
            Assert.Equal(3390, known.AppServerPort);
            Assert.Equal("user01", known.UserID);
            Assert.Equal("客户编号不正确或客户信息配置不正确", unknown.ErrMessage);
            // The cache still holds C01 after the failed NOBODY lookup, so the test requires that
            // a failed reply does not replace the cached one.
            Assert.Equal("C01", ModelCache.ReadCache().CustID);
        }

        [Fact]
        public void RegisterFindsTheCustomerByPhone()
        {
            Assert.Equal("C01", Register.Reg("13800000001").CustID);
        }

        [Fact]
        public void NewsComesFromTheServer()
        {
            // The whole text is compared, so a reply cut off after its first chunk fails.
            Assert.Equal(StandIns.News, YPNews.GetNews(0, "C01", "user01"));
        }

        [Fact]
        public void CardIsReadFormattedAndUploaded()
        {
            string cardFile = Path.Combine(standIns.Dir, "card2.txt");
            // Dates arrive as yyyyMMdd and are expected as yyyy-MM-dd, for example 19800315
            // becomes 1980-03-15, while a non-date such as the validEnd value must come through
            // unchanged.
            File.WriteAllText(cardFile, "name=王五\nsex=女\nnation=汉\nbirthday=19800315\naddress=上海市\ncardId=310101198003150020\npolice=公安局\nvalidStart=20100101\nvalidEnd=长期\n");
            // The variable points the card reader at this file and is cleared in finally, so later
            // reads find no card even if an assertion fails.
            Environment.SetEnvironmentVariable("IDCARD_FILE", cardFile);
            // These statics form the expected table name: "##" + C01 + user01 + "_RdpCarMaping".
            sysPubValue.CustRegisterNo = "C01";
            sysPubValue.ServerName = "user01";
            try
            {
                var person = new CardHelper().GetPersonMsg();

                Assert.Equal("1980-03-15", person.birthday);
                Assert.Equal("2010-01-01", person.validStart);
                Assert.Equal("长期", person.validEnd);
                string upload = standIns.Read("card_uploads.jsonl");
                Assert.Contains("\"tbName\": \"##C01user01_RdpCarMaping\"", upload);
                Assert.Contains("\"name\": \"王五\"", upload);
                Assert.Contains("\"birthday\": \"1980-03-15\"", upload);
                Assert.DoesNotContain("\"photoSize\": 0", upload);
            }
            finally
            {
                Environment.SetEnvironmentVariable("IDCARD_FILE", null);
            }
            // With the variable cleared, a fresh helper must return empty date fields and set its
            // result message.
            var helper = new CardHelper();
            var none = helper.GetPersonMsg();
            Assert.Equal("", none.birthday);
            Assert.Equal("", none.validStart);
            Assert.Equal("", none.validEnd);
            Assert.Equal("未放卡或卡片放置不正确", helper.ResultMessage);
        }

        [Fact]
        public void DongleStandInRefuses()
        {
            Assert.False(DogHelper.CheckDog);
            Assert.Equal("", DogHelper.GetCustID());
        }

        [Fact]
        public void SmsSendsTheRegistrationCode()
        {
            // "00" is the expected success code; the gateway logs each message as one JSON line
            // with phone and text.
            Assert.Equal("00", new SendMS().SendS("13800000001", ""));
            Assert.Contains("{\"phone\": \"13800000001\", \"text\": \"" + sysPubValue.regCode + "\"}", standIns.Read("sms_messages.jsonl"));
        }

        [Fact]
        public void SmsGatewayDownIsAFailedSend()
        {
            string configFile = Path.Combine(standIns.Dir, "gateway-down.config");
            // The running configuration is copied with the gateway address moved from port 8033 to
            // 8039, where nothing listens.
            File.WriteAllText(configFile, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("127.0.0.1:8033", "127.0.0.1:8039"));
            // A separate AppDomain is used because it can load from the same base directory while
            // reading the altered configuration file.
            var domain = AppDomain.CreateDomain("gateway-down", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                // DoCallBack runs the static method inside that domain, and its result comes back
                // through SetData and GetData.
                domain.DoCallBack(SendTheRegistrationCode);
                Assert.NotEqual("00", (string)domain.GetData("code"));
            }
            finally
            {
                // Unloading in finally removes the domain even when the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        static void SendTheRegistrationCode() => AppDomain.CurrentDomain.SetData("code", new SendMS().SendS("13800000001", ""));

        [Fact]
        public void ErrorReportIsMailed()
        {
            EmailHelper.Send(SendEmailInfo.GetModel("Object reference not set to an instance of an object."));
            string smtp = "";
            // Polls the log up to 50 times, 100 ms apart (about five seconds), until the message
            // text appears.
            for (int i = 0; i < 50 && !smtp.Contains("Object reference not set"); i++)
            {
                Thread.Sleep(100);
                smtp = standIns.Read("8025.log");
            }
            Assert.Contains("support@localhost", smtp);
            Assert.Contains("Object reference not set to an instance of an object.", smtp);
        }

        [Fact]
        public void ScaleReportsOldAndNewWeight()
        {
            // The blocking collection hands readings from the event handler to the test, and each
            // TryTake waits up to 5000 ms.
            var weights = new System.Collections.Concurrent.BlockingCollection<ReaderWeightArgs>();
            var scale = new WeightHelper();
            scale.WeightChange += weights.Add;
            scale.BeginReader();

            Assert.True(weights.TryTake(out var first, 5000));
            Assert.True(weights.TryTake(out var second, 5000));
            Assert.Equal(0f, first.OldWeight);
            // Chained readings: each event's OldWeight must equal the previous event's NewWeight,
            // starting from 0.
            Assert.Equal(first.NewWeight, second.OldWeight);
            Assert.NotEqual(second.OldWeight, second.NewWeight);
        }

        [Fact]
        public void MainFormOpensTheSessionFromTheLoginSettings()
        {
            // frmMain is expected to take its title and connection settings from these statics.
            sysPubValue.CompanyName = "测试物流有限公司";
            sysPubValue.ServerIP = "10.1.1.1";
            sysPubValue.ServerPort = 3390;
            sysPubValue.ServerDomain = "CORP";
            sysPubValue.ServerName = "user01";
            sysPubValue.ServerPass = "pw01";
            sysPubValue.ExePath = "D:\\App\\App.exe";
            sysPubValue.PrintModel = MessageModel.PrintModel.drive;
            using (var form = new frmMain())
            {
                form.Show();
                // Pending window messages are processed so the form's load work runs before the
                // checks.
                System.Windows.Forms.Application.DoEvents();

                Assert.Equal("测试物流有限公司", form.Text);
                var rdp = form.Controls.OfType<AxMSTSCLib.AxMsRdpClient>().Single();
                // Comparing arrays puts every setting into one assertion; with the drive print
                // model, printer redirection is expected to be on.
                Assert.Equal(new object[] { "10.1.1.1", 3390, "CORP", "user01", "pw01", "D:\\App\\App.exe", true },
                    new object[] { rdp.Server, rdp.Port, rdp.Domain, rdp.UserName, rdp.Password, rdp.StartProgram, rdp.RedirectPrinters });
                // Single also requires the form to hold exactly one Panel.
                Assert.True(form.Controls.OfType<System.Windows.Forms.Panel>().Single().Enabled);
                form.Close();
            }
        }
    }
}
