/*
 * Reads a product code from an INI-style file beside the executable and, if it parses as a GUID,
 * starts a hidden, quiet Windows Installer uninstall of that product. Main finds the file and
 * GetIniSetting pulls the key's value from it, while any exception is shown in a message box.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Uninstall_Setup
{
    class Uninstall_Setup
    {
        static void Main(string[] args)
        {
            try
            {
                string productCodeText = string.Empty;
                if (File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"ProductCode.dat"))
                {
                    productCodeText = GetIniSetting(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"ProductCode.dat", "Section ProductCode", "ProductCode");
                }
                else
                {
                    MessageBox.Show("No Code File...", "Example Corp.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                Guid productCode;
                // An empty or malformed code ends the program without any message.
                if (productCodeText != "" && Guid.TryParse(productCodeText, out productCode))
                {
                  
                    Process process = new Process();
                    process.StartInfo.FileName = "Msiexec.exe";
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    // Format "B" wraps the GUID in braces; /q suppresses the installer's
                    // interface, and the process is not awaited.
                    process.StartInfo.Arguments = @"/x " + productCode.ToString("B") + " /q";
                    process.Start();
                }

            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


        }

        private static string GetIniSetting(string Path, string Section, string Key)
        {
            string ReturnValueStr = string.Empty;

            string[] SplitStrArr = new string[2];
            string strline = string.Empty;
            using (StreamReader sr = new StreamReader(Path))
            {
                while (!sr.EndOfStream)
                {
                    strline = sr.ReadLine();
                    if (strline.IndexOf("[" + Section + "]") >= 0)
                    {
                        // This loop runs to end of file, so matching lines in later sections also
                        // count and the last match wins.
                        while (!sr.EndOfStream)
                        {
                            strline = sr.ReadLine();
                            if (strline.IndexOf(Key) == 0)
                            {
                                SplitStrArr = strline.Split('=');
                                // Only the text between the first and second '=' is kept; a
                                // matching line without '=' throws, which Main reports.
                                ReturnValueStr = SplitStrArr[1].Trim();
                            }

                        }
                    }
                }
            }

            return ReturnValueStr;
        }
    }
}
