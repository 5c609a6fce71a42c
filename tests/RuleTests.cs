/*
 * Checks two rules directly: numeric part-by-part version comparison, and how csINI.get_DateIni
 * reads file dates and falls back to a registry value.
 */
using System.IO;
using MediaFuntasiaUpdate;
using Microsoft.Win32;
using Xunit;

public class RuleTests
{
    [Fact]
    public void VerString_Check_ComparesPartByPartAsNumbers()
    {
        Assert.True(csFunctions.VerString_Check("1.10", "1.9") > 0);
        Assert.True(csFunctions.VerString_Check("1.2", "1.2.1") < 0);
        Assert.Equal(0, csFunctions.VerString_Check("1.0", "1"));
    }

    [Fact]
    public void Get_DateIni_FallsBackToTheInstalledFiledateOnlyForFiledateOld()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string parameters = @"HKEY_USERS\.DEFAULT\Software\GALRALIO\SELSALIO Media FUNtasia\Parameters\Filedate";
        Directory.CreateDirectory(dir);
        // The lookups below use a different case for section and key, and the ini has spaces
        // around "=", so matching must ignore both. A date of 0 in filedate_old.ini falls back to
        // the registry value, but the same entry in filedate.ini does not.
        File.WriteAllText(Path.Combine(dir, "filedate_old.ini"), "[FileDate]\r\na.txt=0\r\nB.txt = 20261201\r\n");
        File.Copy(Path.Combine(dir, "filedate_old.ini"), Path.Combine(dir, "filedate.ini"));
        Registry.SetValue(parameters, "value", "20260801");
        try
        {
            Assert.Equal("20261201", csINI.get_DateIni("filedate", "b.txt", dir + "\\filedate_old.ini"));
            Assert.Equal("20260801", csINI.get_DateIni("filedate", "a.txt", dir + "\\filedate_old.ini"));
            Assert.Equal("", csINI.get_DateIni("filedate", "a.txt", dir + "\\filedate.ini"));
        }
        finally
        {
            // Substring(11) drops "HKEY_USERS\" because OpenSubKey takes a path relative to
            // Registry.Users.
            using (RegistryKey key = Registry.Users.OpenSubKey(parameters.Substring(11), true))
            {
                key.DeleteValue("value");
            }
            Directory.Delete(dir, true);
        }
    }
}
