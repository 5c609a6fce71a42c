/*
 * Runs the update session around the server files filever.dat, update.dat and filedate.ini, kept
 * in the executable's folder. CHK_VersionCompare checks the server and decides whether a newer
 * version exists. Default_File_Down fetches the update list and the new file-date INI and decrypts
 * the stored INI through csSecurity. AppExit settles the date files, removes temporary downloads,
 * re-encrypts and starts the next program; its rotation works on the filedate.ini that
 * Default_File_Down downloaded.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace MediaFuntasiaUpdate
{
    public class csUpdateCheck
    {
        /// <summary>
        /// Returns false without touching any file when the server cannot be reached.
        /// </summary>
        public bool CHK_VersionCompare()
        {
            string InstalledVersion;
            string tempUpdateVersion;
            bool returnCheck = false;

            csServerInfo cInfo = new csServerInfo();

            cInfo.Web_User_Detect();
            csNetwork.g_CHK_SiteConnect();

            if (csInfo.ConnectServer)
            {
                //Old file delete
                if (File.Exists(Application.StartupPath + "\\filever.dat"))
                {
                    File.SetAttributes(Application.StartupPath + "\\filever.dat", FileAttributes.Normal);
                    File.Delete(Application.StartupPath + "\\filever.dat");
                }

                string sURL = csInfo.ServerSite + "/filever.dat";
                // download creates the target before the transfer starts, so after a failed
                // transfer the file is usually empty and the check below gives false.
                csNetwork.download(sURL, Application.StartupPath + "\\filever.dat", null, null);

                //Update version check
                tempUpdateVersion = File.ReadAllText(Application.StartupPath + "\\filever.dat").Trim();
                csInfo.UpdateVersion = tempUpdateVersion;

                bool vcheck = false;
                csRegistry cr = new csRegistry();
                // The registry value takes priority; userinfo/filever in the install INI is read
                // only when the registry value is blank.
                InstalledVersion = cr.GET_Registry("HKEY_USERS\\.DEFAULT\\Software\\GALRALIO\\SELSALIO Media FUNtasia\\Parameters\\Version", "value", ref vcheck);
                if (InstalledVersion.Trim() == "")
                {
                    InstalledVersion = csINI.getINI("userinfo", "filever");
                }

                // Stored before the "0.0" substitution, so csInfo.InstalledVersion stays empty
                // when no version is recorded anywhere.
                csInfo.InstalledVersion = InstalledVersion;

                if (InstalledVersion == "")
                {
                    InstalledVersion = "0.0";
                }

                // A positive VerString_Check result means an update is available; with no
                // installed version, the server string is compared against "0.0".
                if ((tempUpdateVersion != "") && (csFunctions.VerString_Check(tempUpdateVersion, InstalledVersion) > 0))
                {
                    returnCheck = true;
                }
                else
                {
                    returnCheck = false;
                }
            }

            return returnCheck;
        }


        /// <summary>
        /// On success the downloaded filedate.ini becomes filedate_old.ini; the old copy is deleted
        /// first because File.Move fails when the destination exists. On failure the new copy is
        /// dropped, so the previous one stays. In every case csInfo.LCName is passed to the program
        /// started next.
        /// </summary>
        public void AppExit(bool bSuccess, bool bSelfUpdate)
        {
            if (bSuccess == true)
            {
                if (File.Exists(Application.StartupPath + "\\filedate_old.ini") == true)
                {
                    File.SetAttributes(Application.StartupPath + "\\filedate_old.ini", FileAttributes.Normal);
                    File.Delete(Application.StartupPath + "\\filedate_old.ini");
                }

                if (File.Exists(Application.StartupPath + "\\filedate.ini") == true)
                {
                    File.SetAttributes(Application.StartupPath + "\\filedate.ini", FileAttributes.Normal);
                    File.Move(Application.StartupPath + "\\filedate.ini", Application.StartupPath + "\\filedate_old.ini");
                }
            }
            else
            {
                if (File.Exists(Application.StartupPath + "\\filedate.ini") == true)
                {
                    File.SetAttributes(Application.StartupPath + "\\filedate.ini", FileAttributes.Normal);
                    File.Delete(Application.StartupPath + "\\filedate.ini");
                }
            }

            // The temporary downloads are removed on both success and failure.
            if (File.Exists(Application.StartupPath + "\\filever.dat") == true)
            {
                File.SetAttributes(Application.StartupPath + "\\filever.dat", FileAttributes.Normal);
                File.Delete(Application.StartupPath + "\\filever.dat");
            }

            if (File.Exists(Application.StartupPath + "\\update.dat") == true)
            {
                File.SetAttributes(Application.StartupPath + "\\update.dat", FileAttributes.Normal);
                File.Delete(Application.StartupPath + "\\update.dat");
            }

            if (File.Exists(Application.StartupPath + "\\TEMPFILE.$$$") == true)
            {
                File.SetAttributes(Application.StartupPath + "\\TEMPFILE.$$$", FileAttributes.Normal);
                File.Delete(Application.StartupPath + "\\TEMPFILE.$$$");
            }

            // Runs only after the date files are settled, and pairs with the ini_Sec_Dec call in
            // Default_File_Down.
            csSecurity.ini_Sec_Enc();

            csProcess cProc = new csProcess();


            if (bSuccess == true)
            {
                if (bSelfUpdate == true)
                {
                    // A self-update starts the rename helper hidden instead of the main program.
                    cProc.Run_ShellWait(Application.StartupPath + "\\MediaFuntasiaRename.exe", csInfo.LCName, false, ProcessWindowStyle.Hidden);
                }
                else
                    cProc.Run_ShellWait(Application.StartupPath + "\\Funtasia.exe", csInfo.LCName, false, ProcessWindowStyle.Normal);
            }
            else
            {
                cProc.Run_ShellWait(Application.StartupPath + "\\Funtasia.exe", csInfo.LCName, false, ProcessWindowStyle.Normal);
            }

        }

        /// <summary>
        /// Deletes stale copies so that a failed download cannot leave old content behind, then
        /// fetches both files. The second download is tried even if the first fails, and the result
        /// is true only if both succeed; any exception gives false.
        /// </summary>
        public bool Default_File_Down()
        {
            bool returnCheck = false;

            try
            {
                string sUpdateDat = Application.StartupPath + "\\update.dat";
                string sDateIni = Application.StartupPath + "\\filedate.ini";
                string sURL;

                // Old File Deletion
                if (File.Exists(sUpdateDat) == true)
                {
                    File.SetAttributes(sUpdateDat, FileAttributes.Normal);
                    File.Delete(sUpdateDat);
                }

                if (File.Exists(sDateIni))
                {
                    File.SetAttributes(sDateIni, FileAttributes.Normal);
                    File.Delete(sDateIni);
                }

                // File Download
                sURL = csInfo.ServerSite + "/update.dat";
                bool bUpdate = csNetwork.download(sURL, sUpdateDat, null, null);

                // INI File Dowload
                sURL = csInfo.ServerSite + "/filedate.ini";
                bool bDate = csNetwork.download(sURL, sDateIni, null, null);


                if (File.Exists(Application.StartupPath + "\\filedate_old.ini") == true)
                {
                    // ini_Sec_Dec runs only when an earlier session has left filedate_old.ini;
                    // AppExit encrypts again through ini_Sec_Enc.
                    csSecurity.ini_Sec_Dec();
                }

                returnCheck = bUpdate && bDate;
            }
            catch (Exception)
            {
                //Cannot download default file
            }

            return returnCheck;
        }
    }
}
