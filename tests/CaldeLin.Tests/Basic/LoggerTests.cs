/*
 * Tests RELogger's Init, Start and Stop cycle, writing to a fresh temporary directory named by a
 * new GUID so that runs do not share files. Only messages logged between Start and Stop, at or
 * above the configured level, may reach the file. Files roll over once MaxFileSize is passed.
 */
using System.IO;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    public class LoggerTests
    {
        [Fact]
        public void LoggerWritesItsLevelsToTheLogFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "caldelin-tests", "log-" + System.Guid.NewGuid().ToString("N"));
            RELoggerConfig config = new RELoggerConfig(dir);
            config.FileNamePrefix = "run";
            config.Level = PDFLogLevel.WARNING;
            config.MaxProjectIDLen = 4;

            // This Info comes before Init, the next Error comes after Init but before Start, and
            // the last Error comes after Stop. None of them is expected in the file, and neither
            // is the Info below WARNING level, which leaves two lines.
            RELogger.Info("before start");
            Assert.Equal(0, RELogger.Init(config));
            RELogger.Error("not started");
            Assert.Equal(0, RELogger.Start());
            RELogger.Error("ABCDEFG", "broken pipe");
            RELogger.Warning("low disk");
            RELogger.Info("too chatty");
            Assert.Equal(0, RELogger.Stop());
            RELogger.Error("after stop");

            string[] lines = File.ReadAllLines(Path.Combine(dir, "run.log"));
            Assert.Equal(2, lines.Length);
            // MaxProjectIDLen of 4 cuts the project ID "ABCDEFG" to "[ABCD]".
            Assert.EndsWith("ERROR [ABCD] broken pipe", lines[0]);
            Assert.EndsWith("WARNING low disk", lines[1]);
        }

        [Fact]
        public void FullLogFilesRollOver()
        {
            string dir = Path.Combine(Path.GetTempPath(), "caldelin-tests", "log-" + System.Guid.NewGuid().ToString("N"));
            RELoggerConfig config = new RELoggerConfig(dir);
            // With a 100-byte limit, five short messages must leave three files in the directory.
            // With no FileNamePrefix set, the current file is ~Log.log and ends with the last
            // message.
            config.MaxFileSize = 100;
            RELogger.Init(config);
            RELogger.Start();
            for (int i = 0; i < 5; i++)
                RELogger.Info("message number " + i);
            RELogger.Stop();

            Assert.Equal(3, Directory.GetFiles(dir).Length);
            Assert.EndsWith("message number 4", File.ReadAllText(Path.Combine(dir, "~Log.log")).Trim());
            // Only the sum of the two return codes is checked: it must be -1.
            Assert.Equal(-1, RELogger.Init(null) + RELogger.Start());
        }
    }
}
