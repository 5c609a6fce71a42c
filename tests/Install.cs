/*
 * Builds a throwaway install folder from the test build output and starts an HttpListener on a
 * free loopback port. The listener answers from Served and records each requested path. The
 * updater is run there under mono, with its config folder redirected inside the install. Each test
 * builds its own instance and disposes it to stop the server and delete the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// An install folder with the built program and the Funtasia stand-ins, an update server on 127.0.0.1
// serving the files set in Served, and runs of the program there with mono, as a user starts it.
internal sealed class Install : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "mfu-" + Guid.NewGuid().ToString("N"));
    public readonly string Site;
    public readonly Dictionary<string, byte[]> Served = new Dictionary<string, byte[]>();
    // served paths whose connection closes one byte short of the length given
    public readonly List<string> Cut = new List<string>();
    public readonly List<string> Requested = new List<string>();
    private readonly HttpListener listener = new HttpListener();

    public Install(string installedVersion, string serverVersion)
    {
        string bin = AppDomain.CurrentDomain.BaseDirectory;
        Directory.CreateDirectory(Dir);
        foreach (string file in new[] { "MediaFuntasiaUpdate.exe", "Microsoft.VisualBasic.dll", "libkernel32.so", "Funtasia.exe" })
        {
            File.Copy(Path.Combine(bin, file), Path.Combine(Dir, file));
        }
        File.Copy(Path.Combine(bin, "Funtasia.exe"), Path.Combine(Dir, "MediaFuntasiaRename.exe"));

        // Binding to port 0 lets the OS pick a free port; the probe is stopped so HttpListener can
        // take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Site = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Site + "/");
        listener.Start();
        listener.BeginGetContext(Answer, null);

        WriteIni(Site, installedVersion);
        Serve("check.dat", "ok");
        Serve("Update/filever.dat", serverVersion);
    }

    public void WriteIni(string sitename, string filever)
    {
        File.WriteAllText(Path.Combine(Dir, "MediaFuntasiaInstall.ini"), "[userinfo]\r\nsitename=" + sitename + "\r\nfilever=" + filever + "\r\nfiledate=20260801\r\n");
    }

    public void Serve(string path, string text)
    {
        Served["/MediaFuntasia/" + path] = Encoding.ASCII.GetBytes(text);
    }

    private void Answer(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            // Re-armed first so the next request is accepted while this one is answered. After
            // Close, EndGetContext throws and the chain ends at the catch.
            listener.BeginGetContext(Answer, null);
        }
        catch (Exception)
        {
            return;
        }
        byte[] body;
        // Locked because callbacks for several requests can run at once.
        lock (Requested) Requested.Add(context.Request.Url.AbsolutePath);
        if (Served.TryGetValue(context.Request.Url.AbsolutePath, out body))
        {
            context.Response.ContentLength64 = body.Length;
            // For a cut path the header still announces the full length; every other path is
            // written whole.
            context.Response.OutputStream.Write(body, 0, body.Length - (Cut.Contains(context.Request.Url.AbsolutePath) ? 1 : 0));
        }
        else
        {
            // Any path not in Served gets an empty 404.
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }

    // Runs the program and returns its update log.
    public string Run(params string[] args)
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", "MediaFuntasiaUpdate.exe " + string.Join(" ", args));
        start.WorkingDirectory = Dir;
        start.UseShellExecute = false;
        // MONO_IOMAP lets mono resolve the program's backslash paths. XDG_CONFIG_HOME is where
        // mono places ApplicationData, so logs and downloads land under Dir/config. LANG fixes the
        // UI culture to Korean.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Dir, "config");
        start.EnvironmentVariables["LANG"] = "ko_KR.UTF-8";
        using (Process process = Process.Start(start))
        {
            Assert.True(process.WaitForExit(60000), "the program did not end");
        }
        string logDir = Path.Combine(Dir, "config", "MediaFuntasia", "Log", "Update");
        // Null when no log folder exists; otherwise all log files are joined, so a later run on
        // the same day also returns earlier runs' text.
        return Directory.Exists(logDir) ? string.Concat(Directory.GetFiles(logDir).Select(File.ReadAllText)) : null;
    }

    // What the program stand-ins recorded, once one of them has been started.
    public string Started()
    {
        string log = Path.Combine(Dir, "standin.log");
        // Waits up to 200 × 50 ms, ten seconds, for the file to appear, then 200 ms more so its
        // line is fully written.
        for (int i = 0; i < 200 && !File.Exists(log); i++)
        {
            Thread.Sleep(50);
        }
        Thread.Sleep(200);
        return File.ReadAllText(log);
    }

    public string Downloaded(string name)
    {
        return Path.Combine(Dir, "config", "MediaFuntasia", "Download", name);
    }

    public string InstallFile(string name)
    {
        return Path.Combine(Dir, name);
    }

    public void Dispose()
    {
        listener.Close();
        // a stand-in that the program started may still be writing there
        for (int i = 0; Directory.Exists(Dir); i++)
        {
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException) when (i < 50)
            {
                // Allows up to 50 retries on IOException; after that the filter fails and the
                // exception escapes.
                Thread.Sleep(100);
            }
        }
    }
}
