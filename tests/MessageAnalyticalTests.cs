/*
 * Checks that MessageAnalytical turns a MessageModel into bytes and back with every field set here
 * intact. It also checks that Analytical throws SerializationException for BinaryFormatter bytes
 * whose graph is anything other than a MessageModel.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MessageModel;
using Xunit;

namespace Tests
{
    public class MessageAnalyticalTests
    {
        [Fact]
        public void ModelComesBackFromItsBytes()
        {
            var model = new MessageModel.MessageModel("C01")
            {
                CommandType = CmdType.GetAppInfo_Inner,
                AppServerIP = "10.0.0.5",
                AppServerPort = 3389,
                CompanyName = "示例公司",
                PrintModel = PrintModel.thinprint,
                HaveDog = 1,
                ErrMessage = "错误"
            };

            // Each assertion below checks one field set above, including non-ASCII text and both
            // enum fields.
            var back = MessageAnalytical.MessageAnalytical.Analytical(MessageAnalytical.MessageAnalytical.DeAnalytical(model));

            Assert.Equal(CmdType.GetAppInfo_Inner, back.CommandType);
            Assert.Equal("C01", back.CustID);
            Assert.Equal("10.0.0.5", back.AppServerIP);
            Assert.Equal(3389, back.AppServerPort);
            Assert.Equal("示例公司", back.CompanyName);
            Assert.Equal(PrintModel.thinprint, back.PrintModel);
            Assert.Equal(1, back.HaveDog);
            Assert.Equal("错误", back.ErrMessage);
        }

        [Serializable]
        public class Outsider { public string Name = "x"; }

        /// <summary>
        /// Each case is a graph that BinaryFormatter can write but that is not a MessageModel: a
        /// class defined here, a delegate, a framework type, and a generic list of the class
        /// defined here.
        /// </summary>
        public static object[][] Refused => new[]
        {
            new object[] { new Outsider() },
            new object[] { (Func<string>)Environment.GetLogicalDrives().ToString },
            new object[] { new DirectoryInfo("/tmp") },
            new object[] { new System.Collections.Generic.List<Outsider> { new Outsider() } }
        };

        [Theory]
        [MemberData(nameof(Refused))]
        public void BytesNamingAnotherTypeAreRefused(object graph)
        {
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                // The bytes come straight from BinaryFormatter, so each outcome rests only on how
                // Analytical reads bytes naming these types.
                new BinaryFormatter().Serialize(stream, graph);
                bytes = stream.ToArray();
            }

            // Any other exception type, or a value coming back, fails the case.
            Assert.Throws<SerializationException>(() => MessageAnalytical.MessageAnalytical.Analytical(bytes));
        }
    }
}
