/*
 * Runs the file update behind a small progress window. Once the window is shown, it fetches the
 * default files and reads the list in update.dat. Each listed file whose date in filedate.ini is
 * later than in filedate_old.ini is downloaded into DownPath on its own worker thread. Only when
 * every download succeeds are the files copied into the startup folder and the new version written
 * to the ini. Either way, check.AppExit ends the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MediaFuntasiaLog;

namespace MediaFuntasiaUpdate
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();

            lblVersion.Text = csInfo.InstalledVersion + " -> " + csInfo.UpdateVersion;
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            csUpdateCheck check = new csUpdateCheck();
            List<string> downFiles = new List<string>();
            string sDateIni = Application.StartupPath + "\\filedate.ini";
            string sOldDateIni = Application.StartupPath + "\\filedate_old.ini";

            Directory.CreateDirectory(csInfo.DownPath);
            bool bSuccess = check.Default_File_Down();
            csLog.writeLog(1, "Default_File_Down", bSuccess.ToString());

            // If the default files fail there is no list, so the loop is skipped and bSuccess
            // stays false.
            string[] updateFiles = bSuccess ? File.ReadAllLines(Application.StartupPath + "\\update.dat") : new string[0];

            for (int i = 0; (i < updateFiles.Length) && bSuccess; i++)
            {
                string sName = updateFiles[i];

                // Only a file whose new date is later than the installed one is fetched
                if (csFunctions.VerString_Check(csINI.get_DateIni("filedate", sName, sDateIni), csINI.get_DateIni("filedate", sName, sOldDateIni)) > 0)
                {
                    lblStatus.Text = sName;
                    // This flag is reset before each thread starts; otherwise the wait loop would
                    // end at once on the previous file's flag.
                    csNetwork.bDone = false;
                    bool bDown = false;

                    Thread downThread = new Thread(() => bDown = csNetwork.download(csInfo.ServerSite + "/" + sName, csInfo.DownPath + "\\" + sName, picProgress, null));
                    downThread.Start();

                    // The UI thread keeps pumping messages during the download, so the progress
                    // bar repaints and a Cancel click gets handled.
                    while (csNetwork.bDone == false)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    downThread.Join();

                    string sSize = csINI.get_infoSizeini("filesize", sName, sDateIni);
                    // A file passes only if the download reported success, Cancel was not pressed,
                    // and its byte count matches any [filesize] entry. E.g. an entry of 3 and a
                    // 3-byte file pass, and with no entry the size is not checked.
                    bSuccess = bDown && (csNetwork.iSelectButton != -1) && ((sSize == "") || (new FileInfo(csInfo.DownPath + "\\" + sName).Length.ToString() == sSize));
                    csLog.writeLog(1, "Download " + sName, bSuccess.ToString());

                    downFiles.Add(sName);
                }

                // The bar scales to the 246-pixel status width, e.g. after the first of two files
                // it is 123 wide.
                picTotalProgress.Width = (i + 1) * 246 / updateFiles.Length;
            }

            // The running MediaFuntasiaUpdate.exe stays in DownPath for MediaFuntasiaRename
            bool bSelfUpdate = csString.GetCountWord(downFiles.ToArray(), "MediaFuntasiaUpdate.exe") > 0;

            if (bSuccess)
            {
                foreach (string sName in downFiles)
                {
                    if (sName != "MediaFuntasiaUpdate.exe")
                    {
                        File.Copy(csInfo.DownPath + "\\" + sName, Application.StartupPath + "\\" + sName, true);
                        csLog.writeLog(1, "Install " + sName, "");
                    }
                }

                csINI.SET_INI("userinfo", "filever", csInfo.UpdateVersion);
            }

            csLog.writeLog(1, "Update", bSuccess.ToString());
            check.AppExit(bSuccess, bSelfUpdate);
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            csNetwork.iSelectButton = -1;
        }
    }
}
