/*
 * Checks whether a named COM add-in is connected in a Word or PowerPoint instance and, when asked,
 * cycles it through an external helper process. The two application overloads check their input,
 * fetch the application's COMAddIns collection and forward it to the collection overload with a
 * flag that chooses the Word or PowerPoint environment variable. That overload finds the helper
 * executable and reads the variable. It then uses the add-in's state and the variable's value to
 * decide whether to launch the helper and reconnect. Every overload returns 0 on success, 1 for a
 * null or empty argument and 5 for any exception, with the text in errMsg.
 */
using System;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using SolroRa.Utils;

namespace ForOfficeDoc
{
    public class AddinUtil
    {
        /// <summary>
        /// Passed as the helper's second argument. Besides "unload" and "ok", this is the only
        /// non-empty environment value that still lets a disconnected add-in be started.
        /// </summary>
        private const string ChangerToken = "wK2ZKfqmV8k=";

        /// <summary>
        /// Word entry point; after the argument check, enabled is reset to false, so it stays false
        /// when no add-in matches or the call throws.
        /// </summary>
        public static int IsAddinEnabled(Microsoft.Office.Interop.Word.Application app, string addInName, ref bool enabled, ref string errMsg, bool start = false)
        {
            if (app == null || string.IsNullOrEmpty(addInName))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }

            int ret = 0;
            enabled = false;
            COMAddIns addins = null;
            try
            {
                addins = app.COMAddIns;
                ret = IsAddinEnabled(addins, addInName, ref enabled, ref errMsg, start, true);
            }
            catch (Exception ex)
            {
                ret = 5;
                errMsg = ex.Message;
                
            }
            return ret;
        }

        /// <summary>
        /// PowerPoint entry point, identical to the Word one except that isWord is false, so the
        /// dsppt variable is consulted.
        /// </summary>
        public static int IsAddinEnabled(Microsoft.Office.Interop.PowerPoint.Application app, string addInName, ref bool enabled, ref string errMsg, bool start = false)
        {
            if (app == null || string.IsNullOrEmpty(addInName))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }

            int ret = 0;
            enabled = false;
            COMAddIns addins = null;
            try
            {
                addins = app.COMAddIns;
                ret = IsAddinEnabled(addins, addInName, ref enabled, ref errMsg, start, false);
            }
            catch (Exception ex)
            {
                ret = 5;
                errMsg = ex.Message;

            }
            return ret;
        }
        /// <summary>
        /// enabled is written only when a matching add-in is found. With start false the call only
        /// checks and logs; with start true it may launch the helper and change Connect.
        /// </summary>
        public static int IsAddinEnabled(COMAddIns addins, string addInName, ref bool enabled, ref string errMsg, bool start = false, bool isWord = true)
        {
            if (addins == null || string.IsNullOrEmpty(addInName))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }

            int ret = 0;
            string envName = string.Empty;
            string envValue = string.Empty;
            string changerPath = string.Empty;
            string changerArgs = string.Empty;
            RegistryKey key = null;
            string installPath = string.Empty;

            try
            {
                // The plain path is tried first, then the Wow6432Node copy. If neither exists,
                // installPath stays empty and the current directory is used instead.
                key = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, "SOFTWARE\\RenbeTo\\AddIn");
                if (key == null)
                {
                    key = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, "SOFTWARE\\Wow6432Node\\RenbeTo\\AddIn");
                }
                if (key != null)
                {
                    installPath = key.GetValue("path").ToString();
                    key.Close();
                }

                if (isWord)
                {
                    envName = "dsword";
                }
                else
                {
                    envName = "dsppt";
                }
                // A missing variable yields null, which IsNullOrEmpty treats as empty and which
                // matches none of the string comparisons below.
                envValue = Environment.GetEnvironmentVariable(envName);

                if (!string.IsNullOrEmpty(installPath))
                {
                    changerPath = installPath;
                }
                else
                {
                    changerPath = System.IO.Directory.GetCurrentDirectory();
                }
                // Example: an install path of C:\Tools becomes C:\Tools\ViriaChanger.exe; a path
                // that already ends in a backslash gets no second one.
                if (!changerPath.EndsWith("\\"))
                {
                    changerPath += "\\";
                }
                changerPath += "ViriaChanger.exe";
                changerArgs = string.Format("{0} {1} {2}", envName, ChangerToken, "user");

                // COM collections are 1-based, so the loop runs from 1 to Count inclusive. Only
                // the first add-in whose description contains the name, compared
                // case-insensitively, is handled, because every branch inside the match ends in a
                // break.
                for (int i = 1; i <= addins.Count; i++)
                {
                    COMAddIn addIn = addins.Item(i);
                    InfoLog.WriteLog(addIn.Description);
                    if (addIn.Description.ToLower().Contains(addInName.ToLower()))
                    {
                        enabled = addIn.Connect;
                        // For a disconnected add-in with start set, the helper runs and Connect is
                        // set exactly once when the value is "unload", "ok", empty or the token.
                        // Any other value leaves the add-in untouched.
                        if (!addIn.Connect)
                        {
                            if (string.Compare(envValue, "unload", true) == 0)
                            {
                                InfoLog.WriteLog("未启用");
                                if (start)
                                {
                                    StartChanger(addIn, changerPath, changerArgs, ref errMsg);
                                    addIn.Connect = true;
                                }
                            }
                            if (string.Compare(envValue, "ok", true) == 0)
                            {
                                InfoLog.WriteLog("未启用");
                                if (start)
                                {
                                    StartChanger(addIn, changerPath, changerArgs, ref errMsg);
                                    addIn.Connect = true;
                                }
                            }
                            // Non-empty values other than the token stop here. "unload" and "ok"
                            // were already handled above, so they are not started a second time.
                            if (!string.IsNullOrEmpty(envValue) && string.Compare(envValue, ChangerToken, true) != 0)
                            {
                                break;
                            }
                            InfoLog.WriteLog("未启用");
                            if (start)
                            {
                                StartChanger(addIn, changerPath, changerArgs, ref errMsg);
                                addIn.Connect = true;
                            }
                            break;
                        }

                        // For a connected add-in with an empty value or "unload", start cycles it:
                        // disconnect, run the helper, then reconnect.
                        if (string.IsNullOrEmpty(envValue))
                        {
                            InfoLog.WriteLog("未启用");
                            if (start)
                            {
                                addIn.Connect = false;
                                StartChanger(addIn, changerPath, changerArgs, ref errMsg);
                                addIn.Connect = true;
                            }
                        }
                        if (string.Compare(envValue, "unload", true) == 0)
                        {
                            InfoLog.WriteLog("未启用");
                            if (start)
                            {
                                addIn.Connect = false;
                                StartChanger(addIn, changerPath, changerArgs, ref errMsg);
                                addIn.Connect = true;
                            }
                        }
                        // For "ok", the add-in is cycled only when Program.IsStartApplication is
                        // also set. No unconditional reconnect follows, so Connect ends true only
                        // if StartChanger launched the helper.
                        if (string.Compare(envValue, "ok", true) == 0)
                        {
                            InfoLog.WriteLog("启用");
                            if (start && Program.IsStartApplication)
                            {
                                addIn.Connect = false;
                                StartChanger(addIn, changerPath, changerArgs, ref errMsg);
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                ret = 5;
                InfoLog.WriteLog(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Sets Connect to true only when the process starts. On failure, the message is logged
        /// even when debug logging is off.
        /// </summary>
        private static void StartChanger(COMAddIn addIn, string changerPath, string changerArgs, ref string errMsg)
        {
            if (ProcessUtil.StartProcess(changerPath, changerArgs, ref errMsg))
            {
                addIn.Connect = true;
            }
            else
            {
                InfoLog.WriteLog(errMsg, true);
            }
        }

    }
}
