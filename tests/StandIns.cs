/*
 * Starts five local server processes for a test collection in a fresh temporary folder, seeds that
 * folder with one customer record and a news file, and removes everything when the fixture is
 * disposed. Each server runs through /bin/sh with its output sent to a log named after its port in
 * the folder. The constructor blocks until each port accepts a TCP connection before it starts the
 * next server. Read and Query let tests inspect what the servers wrote, both relative to the
 * folder the servers run in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-ins of the servers (stubs/) on their agreed ports, each with its files in
    /// one fresh folder, and stops them when the tests end.
    /// </summary>
    public class StandIns : IDisposable
    {
        /// <summary>
        /// Static, so it is computed once, when the type is first used.
        /// </summary>
        public static readonly string Root = FindRoot();
        /// <summary>Longer than one receive buffer, so the reply arrives in several chunks.</summary>
        public static readonly string News = "今日新闻：" + new string('新', 10000);
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so every fixture instance gets its
        /// own folder.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "telvelia-tests-" + Guid.NewGuid().ToString("N"));
        readonly List<Process> processes = new List<Process>();

        public StandIns()
        {
            Directory.CreateDirectory(Dir);
            File.WriteAllText(Path.Combine(Dir, "customers.txt"),
                "C01|13800000001|测试物流有限公司|10.1.1.1|3390|CORP|user01|pw01|D:\\App\\App.exe|drive|0\n", System.Text.Encoding.UTF8);
            File.WriteAllText(Path.Combine(Dir, "news.txt"), News, System.Text.Encoding.UTF8);
            // Bare file names such as idcard.db resolve against Dir, because Start gives every
            // process Dir as its working directory.
            Start(8030, "python3", Quote(Path.Combine(Root, "stubs", "tds_server.py")) + " idcard.db");
            // Config selects the AppServer build from the same configuration as the running tests.
            Start(8031, "mono", Quote(Path.Combine(Root, "stubs", "AppServer", "bin", Config, "net48", "AppServer.exe")) + " customers.txt news.txt");
            Start(8032, "python3", Quote(Path.Combine(Root, "stubs", "card_service.py")) + " card_uploads.jsonl");
            Start(8033, "python3", Quote(Path.Combine(Root, "stubs", "sms_gateway.py")) + " sms_messages.jsonl");
            // -u turns off output buffering so the debugging server's printout of each mail
            // reaches 8025.log promptly, which ErrorReportIsMailed polls.
            Start(8025, "python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:8025");
        }

        /// <summary>
        /// The trailing slash is trimmed so Parent is the real parent: .../bin/Debug/net48/ becomes
        /// .../bin/Debug/net48, whose Parent name is Debug.
        /// </summary>
        public static string Config => new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).Parent.Name;

        public string Read(string file) => File.ReadAllText(Path.Combine(Dir, file));

        /// <summary>Runs a query on the SQL Server stand-in's database; one tab-separated line a row.</summary>
        public string Query(string sql)
        {
            // The inline script opens the database named by its first argument, runs the second as
            // SQL, and prints each row's columns joined by tabs.
            var python = Process.Start(new ProcessStartInfo("python3",
                "-c \"import sqlite3,sys; [print(*r, sep='\\t') for r in sqlite3.connect(sys.argv[1]).execute(sys.argv[2])]\" idcard.db " + Quote(sql))
            { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 });
            // Output is read to the end before WaitForExit, so a full pipe cannot leave the child
            // blocked while the test waits for it.
            string rows = python.StandardOutput.ReadToEnd();
            python.WaitForExit();
            return rows;
        }

        /// <summary>
        /// Wraps the argument in single quotes for sh and turns each embedded quote into '\''
        /// (close, escaped quote, reopen), so it's becomes 'it'\''s'.
        /// </summary>
        static string Quote(string arg) => "'" + arg.Replace("'", "'\\''") + "'";

        void Start(int port, string program, string args)
        {
            // exec replaces the shell with the server, so Kill in Dispose stops the server itself
            // and not just the shell.
            processes.Add(Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exec " + program + " " + args + " > " + port + ".log 2>&1\"")
            { WorkingDirectory = Dir, UseShellExecute = false }));
            // Up to 100 tries 100 ms apart, about ten seconds; the first successful connection is
            // closed at once by the using and ends the wait.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // The server's log is put into the exception so a failed start shows its output.
            throw new Exception("stand-in on port " + port + " did not start: " + Read(port + ".log"));
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbs from the output folder until a folder holding TelveLia.sln is found.
            while (!File.Exists(Path.Combine(dir.FullName, "TelveLia.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        public void Dispose()
        {
            foreach (var process in processes)
            {
                // Each process is killed and waited for before the folder is deleted, so no server
                // still holds its files.
                process.Kill();
                process.WaitForExit();
            }
            Directory.Delete(Dir, true);
        }
    }

    [CollectionDefinition("stand-ins")]
    public class StandInsCollection : ICollectionFixture<StandIns> { }
}
