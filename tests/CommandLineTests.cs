/*
 * Runs the built EasySet.exe under Mono as a child process and checks its exit codes, its printed
 * text and the files its read commands write. Each test gets a new temporary folder that serves as
 * HOME, as the working folder and as the home of the controller memory file, so every test starts
 * against a freshly made default controller. Expected values come from that default memory.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace USB_COM_Phase_2.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// A new GUID-named folder per instance, and xUnit builds one instance per test, so no test
        /// sees another's controller file.
        /// </summary>
        readonly string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The program under test is looked for next to the test assembly.
        /// </summary>
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasySet.exe");

        public CommandLineTests()
        {
            Directory.CreateDirectory(home);
        }

        // Runs EasySet.exe under Mono as a user does from a shell, with its own HOME and controller.
        int Run(out string output, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = home,
            };
            // HOME and the working folder both point at the test folder, so bare file names such
            // as "b.conf" land there.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Overrides the controller's default memory file, which is missing at first and so is
            // created with the default values.
            start.EnvironmentVariables["EASYSET_CONTROLLER_FILE"] = Path.Combine(home, "controller.txt");
            // Fixes local time at UTC+5:30, the 330 minutes the version test adds.
            start.EnvironmentVariables["TZ"] = "Asia/Kolkata";
            using (var process = Process.Start(start))
            {
                // Output is read asynchronously before waiting, so a full pipe cannot block the
                // child; the child gets two minutes to end.
                var read = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    Assert.Fail("EasySet.exe did not end");
                }
                output = read.Result;
                return process.ExitCode;
            }
        }

        // The exit code as a Linux shell shows it.
        static int Shell(int code)
        {
            // Example: 1000 & 0xFF = 232 and -6 & 0xFF = 250.
            return code & 0xFF;
        }

        [Fact]
        public void HelpPrintsTheUsage()
        {
            string output;
            Assert.Equal(Shell(1000), Run(out output, "-h"));
            Assert.Contains("\"-rf:<full_path_of_the_file_to_save_the_read_data_into>\"", output);
            Assert.Contains("\"autoextmem4\"", output);
        }

        [Fact]
        public void VersionPrintsTheBuildTimeInLocalTime()
        {
            string output;
            Assert.Equal(Shell(1000), Run(out output, "-v"));
            string date = Regex.Match(output, @"Compilation date: (.+)").Groups[1].Value.Trim();
            DateTime built = DateTime.Parse(date, CultureInfo.InvariantCulture);
            // The printed build time must lie within 5 minutes of the executable's last write time
            // shifted to local time.
            DateTime expected = File.GetLastWriteTimeUtc(Exe).AddMinutes(330);
            Assert.True(Math.Abs((built - expected).TotalMinutes) < 5, date + " is not " + expected);
        }

        [Fact]
        public void ReadWritesTheAreaIntoTheFile()
        {
            string output, file = Path.Combine(home, "a.conf");
            Assert.Equal(0, Run(out output, "-rf:" + file, "runtime"));
            // Default runtime UI item 1, parameter 0 = 10 + 40·0 + 10·1 + 0 = 20.
            Assert.Contains("01U0 = 20", File.ReadAllText(file));
            // a bare file name is a file in the current folder
            Assert.Equal(0, Run(out output, "-rf:b.conf", "extmem2"));
            // extmem2 is area 4: 10 + 40·3 + 10 + 0 = 140.
            Assert.Contains("01U0 = 140", File.ReadAllText(Path.Combine(home, "b.conf")));
        }

        [Fact]
        public void WriteEndsAndItsEditsAreReadBack()
        {
            string output, file = Path.Combine(home, "a.conf"), back = Path.Combine(home, "back.conf");
            Assert.Equal(0, Run(out output, "-rf:" + file, "runtime"));
            // Runtime UP item 1 holds 21, 22, … (10 + 10 + parameter).
            File.WriteAllText(file, File.ReadAllText(file).Replace("UP02 = 22", "UP02 = 77"));
            Assert.Equal(0, Run(out output, "-wf:" + file, "runtime"));
            File.WriteAllText(file, File.ReadAllText(file).Replace("UP01 = 21", "UP01 = 88"));
            Assert.Equal(0, Run(out output, "-wf:" + file, "autoextmem1"));
            Assert.Equal(0, Run(out output, "-rf:" + back, "runtime"));
            Assert.Contains("UP02 = 77", File.ReadAllText(back));
            // Writing to autoextmem1 leaves runtime UP01 at 21, while ext1 gets 88.
            Assert.Contains("UP01 = 21", File.ReadAllText(back));
            Assert.Equal(0, Run(out output, "-rf:" + back, "extmem1"));
            Assert.Contains("UP01 = 88", File.ReadAllText(back));
            // a file that ends in a section header with no line end
            string text = File.ReadAllText(file);
            // "[TS]" is four characters, so the file ends right after the header.
            File.WriteAllText(file, text.Substring(0, text.IndexOf("[TS]") + 4));
            Assert.Equal(0, Run(out output, "-wf:" + file, "runtime"));
        }

        [Theory]
        [InlineData(-6, "-rf:/no/such/folder/a.conf", "runtime")]
        [InlineData(-7, "-rf:{home}/a.conf", "nowhere")]
        [InlineData(-8, "-wf:{home}/a.bin", "runtime")]
        [InlineData(-3, "-rf", "runtime")]
        [InlineData(-2, "-rf:{home}/a.conf", "runtime", "default")]
        public void BadArgumentsEndWithTheirCode(int code, params string[] args)
        {
            // The content given to the "-wf:…a.bin" case that should end with -8.
            File.WriteAllText(Path.Combine(home, "a.bin"), "[UP]\r\nUP00 = 1\r\n");
            string output;
            Assert.Equal(Shell(code), Run(out output, Array.ConvertAll(args, a => a.Replace("{home}", home))));
        }
    }
}
