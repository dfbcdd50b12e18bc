using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace TaltaRix
{
    /// <summary>
    /// Reads the settings and texts that TaltaRix shares with TeldaRia, as TeldaRia's MyTool does,
    /// into TaltaRix.MainForm's fields.
    /// </summary>
    public static class MyTool
    {
        static string Folder
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        public static void LoadSetupFile()
        {
            LoadFile(Folder + "\\ConfigFile.txt");
        }

        public static void LoadResStrings()
        {
            LoadFile(Folder + "\\Languages\\" + MainForm.FileLanguage);
        }

        /// <summary>
        /// Loads Skins\&lt;skin&gt;\&lt;name&gt; beside the executable, or returns null when it is missing.
        /// </summary>
        public static Bitmap LoadBitmap(string skin, string name)
        {
            string pathBitmap = Folder + "\\Skins\\" + skin + "\\" + name;
            // A 32-bit copy, since libgdiplus draws no 24-bit image (a JPEG) straight onto an X window.
            if (File.Exists(pathBitmap))
                return new Bitmap(new Bitmap(pathBitmap.Replace('\\', Path.DirectorySeparatorChar)));
            return null;
        }

        static void LoadFile(string fileName)
        {
            if (!File.Exists(fileName))
                return;
            foreach (string record in File.ReadAllLines(fileName))
                ParseKey(record);
        }

        /// <summary>
        /// "key = "value"" lines; empty lines and lines starting with '#' or a space are skipped,
        /// and unknown keys are ignored.
        /// </summary>
        static void ParseKey(string record)
        {
            int i = record.IndexOf('=');
            if (record.Length == 0 || record[0] == '#' || record[0] == ' ' || i < 0)
                return;
            string keyName = record.Substring(0, i).Replace(" ", "");
            string keyValue = record.Substring(i + 1).Replace("\"", "").Trim();

            switch (keyName)
            {
                case "FileLanguage": MainForm.FileLanguage = keyValue; break;
                case "PathSkin": MainForm.PathSkin = keyValue; break;
                case "Vibration": MainForm.m_bVibrationON = (keyValue != "0"); break;
                case "resSubject": MainForm.m_Subject = keyValue; break;
                case "resLocation": MainForm.m_Location = keyValue; break;
                case "resStartTime": MainForm.m_StartTime = keyValue; break;
                case "resEndTime": MainForm.m_EndTime = keyValue; break;
                case "resCloseButton": MainForm.m_CloseButton = keyValue; break;
                case "resAcceptButton": MainForm.m_AcceptButton = keyValue; break;
                case "resDeclineButton": MainForm.m_DeclineButton = keyValue; break;
                case "resTentativeButton": MainForm.m_TentativeButton = keyValue; break;
                case "resMsgInvitingYou": MainForm.m_MsgInvitingYou = keyValue; break;
                case "resMsgNotifySent": MainForm.m_MsgNotifySent = keyValue; break;
                case "resMsgProposalAccepted": MainForm.m_MsgProposalAccepted = keyValue; break;
                case "resMsgProposalDeclined": MainForm.m_MsgProposalDeclined = keyValue; break;
                case "resMsgProposalTentative": MainForm.m_MsgProposalTentative = keyValue; break;
                case "resMsgSmsTooLong": MainForm.m_MsgSmsTooLong = keyValue; break;
                case "resMsgNoSmsReceived": MainForm.m_MsgNoSmsReceived = keyValue; break;
            }
        }
    }
}
