/*
 * Drives the built updater end to end through Install. Each test sets the installed and served
 * versions and files, and runs the updater with or without the start argument. It then checks the
 * update log, the requested paths, the files left in the install folder and which program the
 * updater launched. The launched program records its name and arguments, which under the Korean
 * locale end in Kor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MediaFuntasiaUpdate;
using Xunit;

// Each job run through the built program, in an install folder of its own.
public class JobTests
{
    private const string Ended = "Funtasia.exe Kor";

    // filedate_old.ini as csSecurity.ini_Sec_Enc leaves it
    private static byte[] Encrypted(string text)
    {
        // Builds the expected bytes: a 5-byte ASCII marker, 45 zero bytes, then each text byte
        // XORed with 19.
        return Encoding.ASCII.GetBytes("lgmft").Concat(new byte[45]).Concat(Encoding.ASCII.GetBytes(text).Select(b => (byte)(b ^ 19))).ToArray();
    }

    [Fact]
    public void WithoutStart_EndsAtOnceWritingNothing()
    {
        using (Install install = new Install("1.0", "1.1"))
        {
            // With no argument the program exits before logging, contacting the server or
            // launching anything.
            Assert.Null(install.Run());
            Assert.Empty(install.Requested);
            Assert.False(File.Exists(install.InstallFile("standin.log")));
        }
    }

    [Fact]
    public void ServerDat_IsDecryptedIntoTheIni()
    {
        using (Install install = new Install("1.0", "1.0"))
        {
            Type serverInfo = typeof(csInfo).Assembly.GetType("MediaFuntasiaUpdate.csServerInfo");
            // The private g_WS_Encrypt is reached by reflection to encode the real site. The ini
            // then names port 9 instead, so the filever.dat request and the rewritten sitename
            // show that the site from server.dat was used.
            object encrypted = serverInfo.GetMethod("g_WS_Encrypt", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Activator.CreateInstance(serverInfo, true), new object[] { install.Site });
            File.WriteAllText(install.InstallFile("server.dat"), (string)encrypted);
            install.WriteIni("http://127.0.0.1:9", "1.0");

            Assert.Contains("Version check : false", install.Run("start"));
            Assert.Contains("sitename=" + install.Site + "\r\n", File.ReadAllText(install.InstallFile("MediaFuntasiaInstall.ini")));
            Assert.Contains("/MediaFuntasia/Update/filever.dat", install.Requested);
            Assert.Equal(Ended, install.Started().Trim());
        }
    }

    [Fact]
    public void NoLaterVersion_StartsFuntasiaAndCleansUp()
    {
        // Comparing 1.10 with 1.9 compares 10 with 9 as numbers, so the installed version is the
        // later one and no update runs.
        using (Install install = new Install("1.10", "1.9"))
        {
            string log = install.Run("start");

            Assert.Contains("Version check : false", log);
            Assert.Equal(Ended, install.Started().Trim());
            Assert.False(File.Exists(install.InstallFile("filever.dat")));
        }
    }

    [Fact]
    public void ServerDown_StartsFuntasiaWithoutWindow()
    {
        using (Install install = new Install("1.0", "1.1"))
        {
            // Pointing the ini at port 9 instead of the test server makes the version check fail.
            // The main program must still start, without the update window.
            install.WriteIni("http://127.0.0.1:9", "1.0");
            string log = install.Run("start");

            Assert.Contains("Version check : false", log);
            Assert.DoesNotContain("Application.Run()", log);
            Assert.Equal(Ended, install.Started().Trim());
        }
    }

    [Fact]
    public void LaterVersionWhileFuntasiaRuns_OpensNoWindow()
    {
        using (Install install = new Install("1.0", "1.1"))
        {
            // A copy of sleep named Funtasia gives a running process with that name for 60
            // seconds, so the updater logs it as running and opens no window.
            File.Copy("/bin/sleep", install.InstallFile("Funtasia"));
            using (Process funtasia = Process.Start(install.InstallFile("Funtasia"), "60"))
            {
                string log = install.Run("start");
                funtasia.Kill();

                Assert.Contains("Version check : true", log);
                Assert.Contains("MediaFuntasia : runnig", log);
                Assert.DoesNotContain("Application.Run()", log);
                Assert.Equal(Ended, install.Started().Trim());
            }
        }
    }

    [Fact]
    public void Update_FetchesAndInstallsOnlyChangedFiles()
    {
        using (Install install = new Install("1.0", "1.1"))
        {
            // readme.txt has a later date than installed and a [filesize] of 3, which matches
            // "new". data.txt's date is not later, so it is never fetched.
            string filedate = "[filedate]\r\nreadme.txt=20261201\r\ndata.txt=20260801\r\n[filesize]\r\nreadme.txt=3\r\n";
            File.WriteAllText(install.InstallFile("readme.txt"), "old");
            install.Serve("Update/update.dat", "readme.txt\r\ndata.txt\r\n");
            install.Serve("Update/filedate.ini", filedate);
            install.Serve("Update/readme.txt", "new");

            string log = install.Run("start");

            Assert.Contains("Application.Run()", log);
            Assert.Equal("new", File.ReadAllText(install.InstallFile("readme.txt")));
            Assert.DoesNotContain("/MediaFuntasia/Update/data.txt", install.Requested);
            // On success the served filedate.ini is stored encrypted as filedate_old.ini, the
            // version becomes 1.1, and the fetched list files are removed.
            Assert.Equal(Encrypted(filedate), File.ReadAllBytes(install.InstallFile("filedate_old.ini")));
            Assert.Contains("filever=1.1\r\n", File.ReadAllText(install.InstallFile("MediaFuntasiaInstall.ini")));
            Assert.DoesNotContain(new[] { "update.dat", "filedate.ini", "filever.dat" }, name => File.Exists(install.InstallFile(name)));
            Assert.Equal(Ended, install.Started().Trim());

            // Both runs log into the same file, so only text after the first run's log is checked.
            // With filever now at 1.1, no window opens.
            Assert.DoesNotContain("Application.Run()", install.Run("start").Substring(log.Length));
        }
    }

    [Fact]
    public void SelfUpdate_LeavesTheProgramForMediaFuntasiaRename()
    {
        using (Install install = new Install("1.0", "1.1"))
        {
            install.Serve("Update/update.dat", "MediaFuntasiaUpdate.exe\r\nreadme.txt\r\n");
            install.Serve("Update/filedate.ini", "[filedate]\r\nMediaFuntasiaUpdate.exe=20261201\r\nreadme.txt=20261201\r\n");
            install.Serve("Update/MediaFuntasiaUpdate.exe", "new program");
            install.Serve("Update/readme.txt", "new");

            install.Run("start");

            // The new updater stays in the download folder while the other file is installed, and
            // the rename program is launched instead of the main program.
            Assert.Equal("new program", File.ReadAllText(install.Downloaded("MediaFuntasiaUpdate.exe")));
            Assert.NotEqual("new program", File.ReadAllText(install.InstallFile("MediaFuntasiaUpdate.exe")));
            Assert.Equal("new", File.ReadAllText(install.InstallFile("readme.txt")));
            Assert.Equal("MediaFuntasiaRename.exe Kor", install.Started().Trim());
        }
    }

    [Fact]
    public void MissingFile_InstallsNothingAndKeepsTheOldDates()
    {
        using (Install install = new Install("1.0", "1.1"))
        {
            // A prior filedate_old.ini is written first so the test can check that a failed update
            // leaves it untouched.
            byte[] oldDates = Encrypted("[filedate]\r\nreadme.txt=20260901\r\nmissing.txt=20260901\r\n");
            File.WriteAllBytes(install.InstallFile("filedate_old.ini"), oldDates);
            install.Serve("Update/update.dat", "readme.txt\r\nmissing.txt\r\n");
            install.Serve("Update/filedate.ini", "[filedate]\r\nreadme.txt=20261201\r\nmissing.txt=20261201\r\n[filesize]\r\nmissing.txt=5\r\n");
            install.Serve("Update/readme.txt", "new");

            // missing.txt is not served, so its download fails. readme.txt, fetched before it, is
            // never copied in.
            Assert.Contains("Update : False", install.Run("start"));
            Assert.False(File.Exists(install.InstallFile("readme.txt")));
            Assert.Equal(oldDates, File.ReadAllBytes(install.InstallFile("filedate_old.ini")));
            Assert.Contains("filever=1.0\r\n", File.ReadAllText(install.InstallFile("MediaFuntasiaInstall.ini")));
            Assert.Equal(Ended, install.Started().Trim());

            // without a [filesize] entry: a file the server lacks, one cut short, then no update.dat
            string failed = "Update : False" + Environment.NewLine;
            install.Serve("Update/filedate.ini", "[filedate]\r\nmissing.txt=20261201\r\n");
            // Each case must still end in a failed update: first a 404 with no size entry, then a
            // body one byte short, then no update.dat at all.
            Assert.EndsWith(failed, install.Run("start"));
            install.Serve("Update/missing.txt", "whole");
            install.Cut.Add("/MediaFuntasia/Update/missing.txt");
            Assert.EndsWith(failed, install.Run("start"));
            install.Served.Remove("/MediaFuntasia/Update/update.dat");
            Assert.EndsWith(failed, install.Run("start"));
            Assert.Contains("filever=1.0\r\n", File.ReadAllText(install.InstallFile("MediaFuntasiaInstall.ini")));
            Assert.Equal(oldDates, File.ReadAllBytes(install.InstallFile("filedate_old.ini")));
        }
    }
}
