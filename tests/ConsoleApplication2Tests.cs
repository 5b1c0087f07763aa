using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    [Collection("stand-ins")]
    public class ConsoleApplication2Tests
    {
        readonly StandIns standIns;
        public ConsoleApplication2Tests(StandIns standIns) { this.standIns = standIns; }

        static readonly string Exe = Path.Combine(StandIns.Root, "ConsoleApplication2", "bin", StandIns.Config, "net48", "ConsoleApplication2.exe");

        Process Run(string workDir, string cardFile, string exe = null)
        {
            // C1 and bob appear both in the table name WaitForRow queries and as the first two
            // columns of the expected row.
            var start = new ProcessStartInfo("mono", "'" + (exe ?? Exe) + "' C1 bob")
            { WorkingDirectory = workDir, UseShellExecute = false };
            start.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.Combine(StandIns.Root, "stubs");
            // With no card file the variable is removed, not left unset, so a value inherited from
            // the test runner can't supply a card.
            if (cardFile == null)
                start.EnvironmentVariables.Remove("IDCARD_FILE");
            else
                start.EnvironmentVariables["IDCARD_FILE"] = cardFile;
            return Process.Start(start);
        }

        static void PlaceCard(string cardFile, string name, string birthday)
        {
            File.WriteAllText(cardFile + ".new", "name=" + name + "\nsex=男\nnation=汉\nbirthday=" + birthday
                + "\naddress=北京市\ncardId=11010119900102001X\npolice=公安局\nvalidStart=20150101\nvalidEnd=长期\n", Encoding.UTF8);
            File.Copy(cardFile + ".new", cardFile, true);
        }

        string WaitForRow(string expectedName)
        {
            // Polls up to 200 times, 100 ms apart, so for about 20 seconds; the check is a
            // substring match on the query's text.
            for (int i = 0; i < 200; i++)
            {
                string rows = standIns.Query("select * from [##rdp_idcard_C1_bob]");
                if (rows.Contains(expectedName)) return rows;
                Thread.Sleep(100);
            }
            throw new Exception("no row for " + expectedName);
        }

        [Fact]
        public void EachCardReplacesTheOneRow()
        {
            string workDir = Path.Combine(standIns.Dir, "reader");
            Directory.CreateDirectory(workDir);
            string cardFile = Path.Combine(workDir, "card.txt");
            PlaceCard(cardFile, "张三", "19900102");
            var program = Run(workDir, cardFile);
            try
            {
                WaitForRow("张三");
                PlaceCard(cardFile, "李四", "19851231");
                string rows = WaitForRow("李四");
                // After the second card the table must hold exactly one tab-separated row, the new
                // card's. A leftover 张三 row would fail this equality.
                Assert.Equal("C1\tbob\t李四\t男\t汉\t19851231\t11010119900102001X\t北京市\t公安局\t20150101\t长期\n", rows);
            }
            finally
            {
                // Kill sits in finally so a failed wait can't leave the program running. log.txt
                // is read only after the process has exited.
                program.Kill();
                program.WaitForExit();
            }
            Assert.Contains("操作成功!", File.ReadAllText(Path.Combine(workDir, "log.txt")));
        }

        [Fact]
        public void NoReaderEndsTheProgram()
        {
            string workDir = Path.Combine(standIns.Dir, "noreader");
            Directory.CreateDirectory(workDir);
            var program = Run(workDir, null);
            // With no card file the program must end by itself within 30 seconds and log that no
            // port was found.
            Assert.True(program.WaitForExit(30000));
            Assert.Contains("没有扫描到端口!", File.ReadAllText(Path.Combine(workDir, "log.txt")));
        }

        [Fact]
        public void DatabaseDownIsLoggedAndPollingGoesOn()
        {
            string workDir = Path.Combine(standIns.Dir, "nodb");
            Directory.CreateDirectory(workDir);
            string exe = Path.Combine(workDir, "ConsoleApplication2.exe");
            File.Copy(Exe, exe);
            // A private copy of the exe gets its own config, whose connection string points at
            // 8039 instead of 8030 with a 2 second connect timeout.
            File.WriteAllText(exe + ".config", File.ReadAllText(Exe + ".config").Replace("127.0.0.1,8030", "127.0.0.1,8039;Connect Timeout=2"));
            string cardFile = Path.Combine(workDir, "card.txt");
            PlaceCard(cardFile, "张三", "19900102");
            var program = Run(workDir, cardFile, exe);
            string log = "";
            // Stops early once the failure is logged or the program has exited, and otherwise
            // gives up after about 20 seconds.
            for (int i = 0; i < 200 && !log.Contains("连接数据库失败!") && !program.HasExited; i++)
            {
                Thread.Sleep(100);
                log = File.Exists(Path.Combine(workDir, "log.txt")) ? File.ReadAllText(Path.Combine(workDir, "log.txt")) : "";
            }
            // The extra half second requires the program to still be running some time after it
            // logged the failure, not just at that moment.
            Thread.Sleep(500);
            bool running = !program.HasExited;
            if (running)
            {
                program.Kill();
                program.WaitForExit();
            }
            Assert.Contains("连接数据库失败!", log);
            Assert.True(running);
        }
    }
}
