/*
 * Holds static helpers for a Windows Mobile task application, plus a CRC-32 class and an
 * owner-drawn picture button. The loaders read key=value lines from ConfigFile.txt, the chosen
 * language file and the skin's Settings.txt; every line goes through ParseKey, which writes
 * strings, flags, paths and colour arrays into static fields of MainForm. Order matters:
 * FileLanguage and PathSkin are themselves keys, so they must be parsed before LoadResStrings or
 * LoadSkinColors build their paths from them. CheckKey hashes the device owner name with MD5,
 * takes a CRC32 of the hex text and compares it with License.txt. Distanza and TrovaGiorno give
 * weekdays by counting days from 1/1/1901.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;
using System.Runtime.InteropServices;

namespace TeldaRia
{
    //============================= TOOLS =========================

    public static class MyTool
    {

        /// <summary>
        /// Byte-sized virtual-key codes, which is the type SendKey takes.
        /// </summary>
        public const byte VK_NONAME = 0xFC;
        public const byte VK_ESC = 0x1B;
        public const byte VK_F4 = 0x73;
        public const byte VK_APP6 = 0xc6;
        public const byte VK_F22 = 0x85; //133 
        public const byte VK_F16 = 0x7F; //127
        public const byte VK_OFF = 0xDF;
        

        //---keybd_event API---
        [DllImport("coredll", SetLastError = true)]
        private extern static void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// Platform imports from coredll, the Windows CE system library; GetDesktopWindow below
        /// feeds its handle to SetForegroundWindow.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("coredll.dll")]
        public static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Brings the desktop window forward, setting the lowest bit of its handle before passing
        /// it to SetForegroundWindow.
        /// </summary>
        public static void ShowTodayScreen()
        {
            //--ottengo la finestra desktop
            IntPtr hWnd = GetDesktopWindow();
            //--la porto in primo piano
            SetForegroundWindow((IntPtr)((long)hWnd | 1L));
        }

       

        /// <summary>
        /// Creates the window handle at once, so that a loading thread can Invoke on the control
        /// before it is shown. Mono leaves such a window outside a parent that has no window yet,
        /// so the control is added to its parent again once the parent has one.
        /// </summary>
        public static void CreateHandleForInvoke(Control control)
        {
            // Reading Handle forces the native window to be created now; the value itself is not
            // used.
            IntPtr handle = control.Handle;
            control.ParentChanged += delegate
            {
                Control parent = control.Parent;
                // Only a parent that still lacks a window needs the remove-and-add step; a parent
                // that already has one keeps the control as it is.
                if (parent != null && !parent.IsHandleCreated)
                    parent.HandleCreated += delegate { parent.Controls.Remove(control); parent.Controls.Add(control); };
            };
        }

        /// <summary>
        /// Sends a full key press: flag 0 for key down, then flag 2, the Win32 key-up flag, so the
        /// key is not left held.
        /// </summary>
        public static void SendKey(byte key)
        {
            // key down event
            keybd_event(key, 0, 0, 0);
            // key up event
            keybd_event(key, 0, 2, 0);
        }

        /// <summary>
        /// Writes the user-added categories, one per line, to UserCategories.txt next to the
        /// executable, replacing any earlier file.
        /// </summary>
        public static void SaveNewCategories()
        {
            try
            {
                string fileNameConfig = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                fileNameConfig += "\\UserCategories.txt";

                FileStream sFile = new FileStream(fileNameConfig, FileMode.Create);
                TextWriter textWriter = new StreamWriter(sFile, System.Text.Encoding.UTF8);

                // Starts at index 6 so the six built-in categories, which ParseKey appends from
                // resCategory1 to resCategory6, are not saved again; this holds only if all six
                // keys were loaded before any user categories.
                for (int u = 6; u < MainForm.CategoriesList.Count; u++)
                {
                    textWriter.WriteLine(MainForm.CategoriesList[u]);
                }
                
                // Closing the writer also closes the underlying FileStream; any exception in the
                // block is swallowed, so the method reports no failure.
                textWriter.Close();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Appends each line of UserCategories.txt to CategoriesList; a missing file or any read
        /// error leaves the list unchanged.
        /// </summary>
        public static void LoadNewCategories()
        {

            try
            {
                string fileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                fileName += "\\UserCategories.txt";
                if (File.Exists(fileName))
                {
                    FileStream fileStream = new FileStream(fileName, FileMode.Open);
                    TextReader textReader = new StreamReader(fileStream);
                    // Reads until Peek reports end of stream (-1), so an empty file adds nothing;
                    // lines are not checked for duplicates, so a second call adds them all again.
                    while (textReader.Peek() >= 0)
                    {
                        MainForm.CategoriesList.Add(textReader.ReadLine());
                    }

                    textReader.Close();
                }

            }
            catch
            { }

        }

        
        /// <summary>
        /// Returns the region of the picture, in the picture's own pixels, that has the aspect
        /// ratio maxHeight/maxWidth and is as large as possible. Example: a 200x100 picture with a
        /// 100x100 target has ratio 0.5 &lt; 1, so the result is (50, 0, 100, 100), a centred
        /// square crop.
        /// </summary>
        public static Rectangle AdjustPictureSize(Image picture, int maxWidth, int maxHeight)
        {
            int height, width;
            int X = 0, Y = 0;
            // Ratios are height divided by width, so a larger ratio means a taller shape.
            float ratio = (float)picture.Height / picture.Width;
            float targetRatio = (float)maxHeight / maxWidth;

            if (ratio < targetRatio)
            {
                // Picture is wider than the target: keep full height and cut width to height /
                // targetRatio.
                width = Convert.ToInt32(picture.Height / targetRatio);
                height = picture.Height;
                // Centres the crop horizontally by splitting the removed width evenly on both
                // sides.
                X = (picture.Width - width) / 2;
            }
            else if (ratio > targetRatio)
            {
                // Picture is taller than the target: keep full width, cut height to width *
                // targetRatio; Y stays 0, so the crop keeps the top part. Example: a 100x200
                // picture with a 100x100 target gives (0, 0, 100, 100).
                width = picture.Width;
                height = Convert.ToInt32(picture.Width * targetRatio);
            }
            else
            {
                width = picture.Width;
                height = picture.Height;
            }

            // When the ratios match, the whole picture is returned unchanged.
            Rectangle result = new Rectangle(X, Y, width, height);
            return result;
        }

        /// <summary>
        /// Doubles position and size, converting a layout made for the smaller screen to one with
        /// twice the resolution.
        /// </summary>
        public static void ScaleControl(Control c)
        {
            c.Top = c.Top * 2;
            c.Left = c.Left * 2;
            c.Width = c.Width * 2;
            c.Height = c.Height * 2;
        }


        /// <summary>
        /// Draws a panel title as white text over a black copy shifted one unit down and right,
        /// giving a shadow. ToVGA multiplies every coordinate, so 2 turns the 140-unit text box
        /// into 280 pixels.
        /// </summary>
        public static void ShowPanelTitle(Graphics gx, String title, int ToVGA)
        {
            Font boldFont = new Font("Tahoma", 11, FontStyle.Bold);
            SizeF titleSize = gx.MeasureString(title, boldFont);

            // A title wider than the 140-unit box is split into two lines instead of being drawn
            // on one.
            if ((int)titleSize.Width > 140 * ToVGA)
            {
                //parti le parole
                String str1 = null;
                String str2 = null;
                int i;

                // str1 collects characters up to the first space only; "New Task Title" gives
                // "New" and "Task Title".
                for (i = 0; i < title.Length; i++)
                {
                    if (title[i] == ' ')
                        break;
                    str1 += title[i];
                }
                // Skips the space itself so the second line does not start with it.
                i++;
                for (; i < title.Length; i++)
                {
                    str2 += title[i];
                }

                StringFormat centerFormat = new StringFormat();
                centerFormat.Alignment = StringAlignment.Center;
                centerFormat.LineAlignment = StringAlignment.Near;
                // First line sits at top 4 and the second at top 20, each 20 units high, so the
                // two lines stack inside the area the single-line case uses.
                Rectangle drawRect = new Rectangle(63 * ToVGA, 4 * ToVGA, 140 * ToVGA, 20 * ToVGA);

                SolidBrush textBrush = new SolidBrush(Color.Black);

                gx.DrawString(str1, boldFont, textBrush, drawRect, centerFormat);
                drawRect = new Rectangle(63 * ToVGA, 20 * ToVGA, 140 * ToVGA, 20 * ToVGA);
                gx.DrawString(str2, boldFont, textBrush, drawRect, centerFormat);
                // White text goes one unit up and left of the black text drawn above, so the black
                // copy shows as a shadow.
                drawRect = new Rectangle(62 * ToVGA, 3 * ToVGA, 140 * ToVGA, 20 * ToVGA);
                textBrush.Dispose();
                textBrush = new SolidBrush(Color.White);
                gx.DrawString(str1, boldFont, textBrush, drawRect, centerFormat);
                drawRect = new Rectangle(62 * ToVGA, 19 * ToVGA, 140 * ToVGA, 20 * ToVGA);
                gx.DrawString(str2, boldFont, textBrush, drawRect, centerFormat);
                textBrush.Dispose();
                centerFormat.Dispose();
            }
            else
            {
                StringFormat centerFormat = new StringFormat();
                centerFormat.Alignment = StringAlignment.Center;
                centerFormat.LineAlignment = StringAlignment.Center;
                Rectangle drawRect = new Rectangle(63 * ToVGA, 4 * ToVGA, 140 * ToVGA, 35 * ToVGA);

                SolidBrush textBrush = new SolidBrush(Color.Black);


                gx.DrawString(title, boldFont, textBrush, drawRect, centerFormat);
                // Same one-unit shift as the two-line case, scaled by ToVGA.
                drawRect.Offset(-1 * ToVGA, -1 * ToVGA);
                textBrush.Dispose();
                textBrush = new SolidBrush(Color.White);
                gx.DrawString(title, boldFont, textBrush, drawRect, centerFormat);
                textBrush.Dispose();
                centerFormat.Dispose();
            }
            boldFont.Dispose();
        }


        /// <summary>
        /// Loads a skin bitmap from Skins\skin\name under the executable's folder; returns null
        /// when the file is absent, so callers must check for null.
        /// </summary>
        public static Bitmap LoadBitmap(string skin, string name)
        {
            String pathBitmap;
            pathBitmap = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            pathBitmap += "\\Skins\\" + skin + "\\" + name;

            if (File.Exists(pathBitmap))
            {
                // Backslashes are swapped for the platform's separator only for the Bitmap
                // constructor; the existence check above uses the backslash path.
                return new Bitmap(pathBitmap.Replace('\\', Path.DirectorySeparatorChar));

            }
            return null;
        }



        /// <summary>
        /// Parses ConfigFile.txt line by line through ParseKey. Unlike the category loaders, read
        /// or parse exceptions here reach the caller.
        /// </summary>
        public static void LoadSetupFile()
        {
            string fileNameConfig = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            fileNameConfig += "\\ConfigFile.txt";

            if (File.Exists(fileNameConfig))
            {
                FileStream fileStream = new FileStream(fileNameConfig, FileMode.Open);
                TextReader textReader = new StreamReader(fileStream);
                // Peek returns -1 at end of stream; the null check on ReadLine is a second guard
                // against the same end.
                while (textReader.Peek() >= 0)
                {
                    String record = textReader.ReadLine();
                    if (record!=null)
                        ParseKey(record);
                }

                textReader.Close();
            }
        }

        /// <summary>
        /// Reads the language file through the same ParseKey path, so its keys may set any field
        /// ParseKey knows, not only strings.
        /// </summary>
        public static void LoadResStrings()
        {
            //i parametri che contengono lo stringhe di sistem vengono caricati dal file 
            string fileNameConfig = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Needs m_FileLanguage set beforehand, for example by a FileLanguage line in
            // ConfigFile.txt; otherwise the path names only the Languages folder and nothing is
            // loaded.
            fileNameConfig += "\\Languages\\"+MainForm.m_FileLanguage;

            if (File.Exists(fileNameConfig))
            {
                FileStream fileStream = new FileStream(fileNameConfig, FileMode.Open);
                TextReader textReader = new StreamReader(fileStream);
                while (textReader.Peek() >= 0)
                {
                    String record = textReader.ReadLine();
                    if (record != null)
                        ParseKey(record);
                }

                textReader.Close();
            }
        }

        /// <summary>
        /// Reads the current skin's Settings.txt through ParseKey; its colour lines fill the byte
        /// arrays that ArrayValueToColor turns into colours.
        /// </summary>
        public static void LoadSkinColors()
        {
            //i colori di sistem vengono caricati dal file Settings della skin corrente
            string fileNameConfig = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // m_PathSkin must already hold the skin name with its resolution subfolder, which the
            // PathSkin case of ParseKey appends.
            fileNameConfig += "\\Skins\\" + MainForm.m_PathSkin + "\\Settings.txt";

            if (File.Exists(fileNameConfig))
            {
                FileStream fileStream = new FileStream(fileNameConfig, FileMode.Open);
                TextReader textReader = new StreamReader(fileStream);
                while (textReader.Peek() >= 0)
                {
                    String record = textReader.ReadLine();
                    if (record != null)
                        ParseKey(record);
                }

                textReader.Close();
            }
        }

        /// <summary>
        /// Parses comma-separated numbers into an existing byte array in place; "255, 128, 0" gives
        /// {255, 128, 0}. The array must already have a slot for each number.
        /// </summary>
        public static void StringToArrayColor(string value, ref byte[] colorArray)
        {
            String str1 = null;
            int i;
            int j = 0;
            // Spaces are dropped anywhere, and each comma ends one number.
            for (i = 0; i < value.Length; i++)
            {
                if (value[i] == ',')
                {
                    colorArray[j] = Convert.ToByte(str1);
                    j++;
                    str1 = null;
                }
                else
                {
                    // Characters other than spaces and commas are kept and left to Convert.ToByte,
                    // which throws on non-digits or values above 255.
                    if (value[i] != ' ')
                        str1 += value[i];
                }
            }
            // Stores the last number, which has no comma after it; Convert.ToByte on a null string
            // gives 0, so a trailing comma stores 0 there.
            colorArray[j] = Convert.ToByte(str1);
        }

        
        /// <summary>
        /// Builds an opaque colour from the first three bytes as red, green and blue; any further
        /// bytes are ignored.
        /// </summary>
        public static Color ArrayValueToColor(byte[] colorArray)
        {
            Color mycolor = Color.FromArgb(colorArray[0], colorArray[1], colorArray[2]);
            return mycolor;
        }


        //=======================================================================


        static void ParseKey(String record)
        {
            int i;
            // Empty lines, lines starting with '#' and lines starting with a space are ignored, so
            // indented lines are skipped rather than trimmed.
            if (record.Length <= 0 || record[0] == '#' || record[0] == ' ')
                return;

            record.Trim();

            // analisi stringa
            String keyName = null;
            String keyValue = null;
            // The key is everything before the first '=', with spaces removed. A line with no '='
            // holds no value and is skipped.
            for (i = 0; i < record.Length; i++)
            {
                if (record[i] == '=') break;
                if (record[i] != ' ')
                    keyName +=record[i];
            }
            // i reaches the length only when no '=' was found.
            if (i == record.Length)
                return;

            // Everything after the first '=' is the value; further '=' characters remain part of
            // it.
            keyValue = LoadKeyValue(record.Substring(i+1));

            // inizializzazione parametri
            switch (keyName)
            {

                // Keys not listed in this switch fall through with no effect, so unknown lines are
                // ignored.
                case "resOkButton":  MainForm.m_OkButton = keyValue;                break;
                case "resCancelButton": MainForm.m_CancelButton = keyValue; break;
                case "resCloseButton": MainForm.m_CloseButton = keyValue;                break;

                case "resSendOkButton": MainForm.m_SendOkButton = keyValue; break;

                case "resTaskList": MainForm.m_TaskListTitle = keyValue; break;
                case "resMainTitle": MainForm.m_MainTitle = keyValue; break;
                case "resSubject": MainForm.m_Subject = keyValue; break;
                case "resLocation": MainForm.m_Location = keyValue; break;
                case "resDate": MainForm.m_StartDate = keyValue; break;
                case "resTime": MainForm.m_EndDate = keyValue; break;
                case "resOptions": MainForm.m_Options = keyValue; break;
                case "resRepeat": MainForm.m_Repeat = keyValue; break;
                case "resCategories": MainForm.m_Categories = keyValue; break;
                case "resAlarm": MainForm.m_Alarm = keyValue; break;
                case "resNote": MainForm.m_Note = keyValue; break;
                case "resNewCategory": MainForm.m_NewCategory = keyValue; break;

                case "resDateTimeTitle": MainForm.m_DateTimeTitle = keyValue; break;
                case "resNoStartEndDate": MainForm.m_NoStartEndDate = keyValue; break;
                case "resAlarmTime": MainForm.m_AlarmTime = keyValue; break;
                case "resAlarmSetON": MainForm.m_AlarmTextSetON = keyValue; break;
                case "resNoAlarm": MainForm.m_AlarmTextNoAlarm = keyValue; break;

                case "resOptionsTitle": MainForm.m_OptionsTitle = keyValue; break;
                case "resPriority": MainForm.m_Priority = keyValue; break;
                case "resPriorityHigh": MainForm.m_PriorityHigh = keyValue; break;
                case "resPriorityNormal": MainForm.m_PriorityNormal = keyValue; break;
                case "resPriorityLow": MainForm.m_PriorityLow = keyValue; break;
                case "resStatus": MainForm.m_Status = keyValue; break;
                case "resStatusNotCompleted": MainForm.m_StatusNotCompleted = keyValue; break;
                case "resStatusCompleted": MainForm.m_StatusCompleted = keyValue; break;
                case "resSensitivity": MainForm.m_Sensitivity = keyValue; break;
                case "resSensitivityNormal": MainForm.m_SensitivityNormal = keyValue; break;
                case "resSensitivityPersonal": MainForm.m_SensitivityPersonal = keyValue; break;
                case "resSensitivityPrivate": MainForm.m_SensitivityPrivate = keyValue; break;
                case "resSensitivityConfidential": MainForm.m_SensitivityConfidential = keyValue; break;

                case "resSortByStatus": MainForm.m_SortByStatus = keyValue; break;
                case "resSortByDue": MainForm.m_SortByDue = keyValue; break;
                case "resSortByStart": MainForm.m_SortByStart = keyValue; break;
                case "resSortBySubject": MainForm.m_SortBySubject = keyValue; break;
                case "resSortByPriority": MainForm.m_SortByPriority = keyValue; break;
                case "resSortByCategory": MainForm.m_SortByCategory = keyValue; break;
                case "resFilterAllCategories": MainForm.m_FilterAllCategories = keyValue; break;

                case "resRepeatTitle": MainForm.m_RepeatTitle = keyValue; break;
                // The repeat choices take fixed slots 0 to 4, so a key read again simply
                // overwrites its slot.
                case "resNoRepeat": MainForm.m_RepeatValue[0] = keyValue; break;
                case "resDaily": MainForm.m_RepeatValue[1] = keyValue; break;
                case "resWeekly": MainForm.m_RepeatValue[2] = keyValue; break;
                case "resMonthly": MainForm.m_RepeatValue[3] = keyValue; break;
                case "resYearly": MainForm.m_RepeatValue[4] = keyValue; break;
                
                case "resCategoriesTitle": MainForm.m_CategoriesTitle = keyValue; break;
                // The six category keys append rather than set a slot, so the list order follows
                // the file order, and reading the file twice adds them twice.
                case "resCategory1": MainForm.CategoriesList.Add(keyValue); break;
                case "resCategory2": MainForm.CategoriesList.Add(keyValue); break;
                case "resCategory3": MainForm.CategoriesList.Add(keyValue); break;
                case "resCategory4": MainForm.CategoriesList.Add(keyValue); break;
                case "resCategory5": MainForm.CategoriesList.Add(keyValue); break;
                case "resCategory6": MainForm.CategoriesList.Add(keyValue); break;

                case "resAlarmTitle": MainForm.m_AlarmTitle = keyValue; break;
                case "resNoteTile": MainForm.m_NoteTitle = keyValue; break;
                case "resContactTitle":  MainForm.m_ContactTitle = keyValue; break;

                // Slot 0 is Tuesday because TrovaGiorno counts from 1/1/1901, which was a Tuesday;
                // a remainder of 0 therefore means Tuesday and 6 means Monday.
                case "resTuesday": MainForm.m_DaysValue[0] = keyValue; break;
                case "resWednesday":  MainForm.m_DaysValue[1] = keyValue; break;
                case "resThursday":  MainForm.m_DaysValue[2] = keyValue; break;
                case "resFriday":  MainForm.m_DaysValue[3] = keyValue; break;
                case "resSaturday":  MainForm.m_DaysValue[4] = keyValue; break;
                case "resSunday":  MainForm.m_DaysValue[5] = keyValue; break;
                case "resMonday":  MainForm.m_DaysValue[6] = keyValue; break;

                // Months are stored from 0 for January to 11 for December.
                case "resJanuary":  MainForm.m_MonthsValue[0] = keyValue; break;
                case "resFebruary":  MainForm.m_MonthsValue[1] = keyValue; break;
                case "resMarch":  MainForm.m_MonthsValue[2] = keyValue; break;
                case "resApril":  MainForm.m_MonthsValue[3] = keyValue; break;
                case "resMay":  MainForm.m_MonthsValue[4] = keyValue; break;
                case "resJune":  MainForm.m_MonthsValue[5] = keyValue; break;
                case "resJuly":  MainForm.m_MonthsValue[6] = keyValue; break;
                case "resAugust":  MainForm.m_MonthsValue[7] = keyValue; break;
                case "resSeptember":  MainForm.m_MonthsValue[8] = keyValue; break;
                case "resOctober":  MainForm.m_MonthsValue[9] = keyValue; break;
                case "resNovember":  MainForm.m_MonthsValue[10] = keyValue; break;
                case "resDecember":  MainForm.m_MonthsValue[11] = keyValue; break;

                case "resTextSendSms":  MainForm.m_TextSendSms = keyValue; break;
                case "resTextOptions":  MainForm.m_TextOptions = keyValue; break;
                case "resTextExit":  MainForm.m_TextExit = keyValue; break;
                case "resTextHide": MainForm.m_TextHide = keyValue;                break;
                case "resTextAbout": MainForm.m_TextAbout = keyValue; break;
                case "resTextCloseMenu": MainForm.m_TextCloseMenu = keyValue; break;
                case "resTextEditTask": MainForm.m_TextEditTask = keyValue; break;
                case "resTextDeleteTask": MainForm.m_TextDeleteTask = keyValue; break;

                case "resMsgNoContact": MainForm.m_MsgNoContact = keyValue; break;
                case "resMsgNoTask":  MainForm.m_MsgNoTask = keyValue; break;
                case "resMsgDeleteTask":  MainForm.m_MsgDeleteTask = keyValue; break;
                case "resMsgSelectTask":  MainForm.m_MsgSelectTask = keyValue; break;
                case "resMsgExitProgram":  MainForm.m_MsgExitProgram = keyValue; break;
                case "resMsgErrSubject": MainForm.m_MsgErrSubject = keyValue; break;
                case "resMsgErrDate":  MainForm.m_MsgErrDate = keyValue; break;
                case "resMsgDateSaved":  MainForm.m_MsgDateSaved = keyValue; break;
                case "resMsgDateAlreadySaved": MainForm.m_MsgDateAlreadySaved = keyValue; break;
                case "resMsgClose":  MainForm.m_MsgClose = keyValue; break;
                case "resMsgErrLoadImg": MainForm.m_MsgErrLoadImg = keyValue;               break;
                case "resMsgErrLicense": MainForm.m_MsgErrLicense = keyValue;               break;
                case "resMsgSmsSent": MainForm.m_MsgSmsSent = keyValue;               break;
                case "resMsgSmsTooLarge": MainForm.m_MsgSmsTooLarge = keyValue; break;
                case "FileLanguage":  
                    MainForm.m_FileLanguage = keyValue; break;

                //------------------

                
                case "Vibration": 
                    // Only the exact text "0" turns vibration off; any other value, empty
                    // included, turns it on.
                    if (keyValue=="0")
                        MainForm.m_bVibrationON = false;
                    else
                        MainForm.m_bVibrationON = true;
                    break;
                case "PathSkin":
                    // Adds a resolution subfolder chosen by screen height: 320 QVGA, 400 WQVGA,
                    // 640 VGA, 800 WVGA; any other height keeps the bare skin name. m_ScreenHeight
                    // must be set before this line is parsed.
                    if (MainForm.m_ScreenHeight == 320) 
                        keyValue += "\\QVGA";
                    else if (MainForm.m_ScreenHeight == 400) 
                        keyValue += "\\WQVGA";
                    else if (MainForm.m_ScreenHeight == 640) 
                        keyValue += "\\VGA";
                    else if (MainForm.m_ScreenHeight == 800) 
                        keyValue += "\\WVGA";
                    MainForm.m_PathSkin = keyValue; 
                    break;

                //------------------------------
                case "resMainTextButtons":
                    // Each colour key fills the existing MainForm array in place via
                    // StringToArrayColor.
                    StringToArrayColor(keyValue, ref MainForm.resMainTextButtons);
                    break;
                case "resMainTextDetails":
                    StringToArrayColor(keyValue, ref MainForm.resMainTextDetails);
                    break;
                case "resMainScrollBar":
                    StringToArrayColor(keyValue, ref MainForm.resMainScrollBar);
                    break;
                case "resMainInputTextNormal":
                    StringToArrayColor(keyValue, ref MainForm.resMainInputTextNormal);
                    break;
                case "resMainInputTextGrayed":
                    StringToArrayColor(keyValue, ref MainForm.resMainInputTextGrayed);
                    break;
                case "resMainInputTextBackground":
                    StringToArrayColor(keyValue, ref MainForm.resMainInputTextBackground);
                    break;
                case "resDateTextDescriptions":
                    StringToArrayColor(keyValue, ref MainForm.resDateTextDescriptions);
                    break;
                case "resDateTextDetails":
                    StringToArrayColor(keyValue, ref MainForm.resDateTextDetails);
                    break;
                case "resDateTextPicker":
                    StringToArrayColor(keyValue, ref MainForm.resDateTextPicker);
                    break;

                case "resRepeatTextNormal":
                    StringToArrayColor(keyValue, ref MainForm.resRepeatTextNormal);
                    break;
                case "resRepeatTextSelected":
                    StringToArrayColor(keyValue, ref MainForm.resRepeatTextSelected);
                    break;
                case "resRepeatScrollbar":
                    StringToArrayColor(keyValue, ref MainForm.resRepeatScrollbar);
                    break;
                case "resCategoriesTextNormal":
                    StringToArrayColor(keyValue, ref MainForm.resCategoriesTextNormal);
                    break;
                case "resCategoriesTextSelected":
                    StringToArrayColor(keyValue, ref MainForm.resCategoriesTextSelected);
                    break;
                case "resCategoriesScrollbar":
                    StringToArrayColor(keyValue, ref MainForm.resCategoriesScrollbar);
                    break;
                case "resAlarmTextNormal":
                    StringToArrayColor(keyValue, ref MainForm.resAlarmTextNormal);
                    break;
                case "resAlarmTextSelected":
                    StringToArrayColor(keyValue, ref MainForm.resAlarmTextSelected);
                    break;
                case "resAlarmScrollbar":
                    StringToArrayColor(keyValue, ref MainForm.resAlarmScrollbar);
                    break;
                case "resNoteInputText":
                    StringToArrayColor(keyValue, ref MainForm.resNoteInputText);
                    break;
                case "resNoteInputTextBackground":
                    StringToArrayColor(keyValue, ref MainForm.resNoteInputTextBackground);
                    break;
                case "resOptionMenuTextNormal":
                    StringToArrayColor(keyValue, ref MainForm.resOptionMenuTextNormal);
                    break;
                case "resOptionMenuTextSelected":
                    StringToArrayColor(keyValue, ref MainForm.resOptionMenuTextSelected);
                    break;
                case "resContactName":
                    StringToArrayColor(keyValue, ref MainForm.resContactName);
                    break;
                case "resContactNameSelected":
                    StringToArrayColor(keyValue, ref MainForm.resContactNameSelected);
                    break;
                case "resContactNumber":
                    StringToArrayColor(keyValue, ref MainForm.resContactNumber);
                    break;
                case "resContactScrollbar":
                    StringToArrayColor(keyValue, ref MainForm.resContactScrollbar);
                    break;
                case "resContactScrollbarText":
                    StringToArrayColor(keyValue, ref MainForm.resContactScrollbarText);
                    break;
                case "resContactSelected":
                    StringToArrayColor(keyValue, ref MainForm.resContactSelected);
                    break;
                case "resTaskListSubject":
                    StringToArrayColor(keyValue, ref MainForm.resTaskListSubject);
                    break;
                case "resTaskListSubjectSelected":
                    StringToArrayColor(keyValue, ref MainForm.resTaskListSubjectSelected);
                    break;
                case "resTaskListDetails":
                    StringToArrayColor(keyValue, ref MainForm.resTaskListDetails);
                    break;
                case "resTaskListOverDue":
                    StringToArrayColor(keyValue, ref MainForm.resTaskListOverDue);
                    break;
                case "resTaskListScrollbar":
                    StringToArrayColor(keyValue, ref MainForm.resTaskListScrollbar);
                    break;
                case "resTaskListSelected":
                    StringToArrayColor(keyValue, ref MainForm.resTaskListSelected);
                    break;
            }
        }

        /// <summary>
        /// Removes every double quote, wherever it is, then trims; "\"OK \"" gives "OK". An empty
        /// or quote-only value gives "" instead of null.
        /// </summary>
        static String LoadKeyValue(String subRecord)
        {
            String keyValue=null;
            for (int i=0; i<subRecord.Length; i++)
            {
                if (subRecord[i] != '"')
                    keyValue+=subRecord[i];
            }
            if (keyValue == null)
                return "";
            return keyValue.Trim();
        }

        /// <summary>
        /// Returns the MD5 of data followed by sKey as 32 uppercase hex characters.
        /// </summary>
        public static String EncryptString(String data, String sKey)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            // Encoding.Default makes the bytes, and so the hash, depend on the device's code page
            // for non-ASCII names.
            byte[] bHash = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(data + sKey));
            // BitConverter.ToString yields pairs like "A1-B2"; removing the dashes leaves plain
            // hex.
            return BitConverter.ToString(bHash).Replace("-", "");
        }

        /// <summary>
        /// Validates the license: MD5 of the owner name plus a key assembled by ReverseKey, then a
        /// CRC32 of that hex text, written as a decimal number, must equal the first line of
        /// License.txt.
        /// </summary>
        public static bool CheckKey()
        {
            //--genero la chiave
            string s1 = "KEY_PART_1";
            string s2 = "KEY_PART_2";
            string s3 = "KEY_PART_3";
            string s4 = "KEY_PART_4";

            // The assembled key is the four parts in reverse order with all characters reversed.
            String reverse = ReverseKey(s1, s2, s3, s4);
            
            //--predo il risultato
            string result = EncryptString(SystemState.OwnerName, reverse);
            //--calcolo il checksum del risultato
            byte[] buffer;
            CRC32 crc = new CRC32();
            // The hex text is ASCII only, so ASCII encoding keeps every character.
            buffer = System.Text.Encoding.ASCII.GetBytes(result);
            // The checksum is compared as decimal text, so License.txt must store it the same way,
            // without leading zeros.
            result = Convert.ToString(crc.ComputeChecksum(buffer));

            //--lo confronto con quella salvata
            if (result == LoadKey())
                return true;

            // Also reached when License.txt is missing, since LoadKey then returns null and cannot
            // match.
            return false;
        }

        /// <summary>
        /// Concatenates the parts as s4 s3 s2 s1 and reverses the result; "ab","cd","ef","gh" gives
        /// "ghefcdab", then "badcfehg".
        /// </summary>
        public static String ReverseKey(String s1, String s2, String s3, String s4)
        {
            String key = s4 + s3 + s2 + s1;
            String revKey = "";
            for (int i = key.Length - 1; i >= 0; i--)
            { revKey += key[i]; }

            return revKey;

        }

        /// <summary>
        /// Returns the first line of License.txt, or null when the file is missing or empty.
        /// </summary>
        public static String LoadKey()
        {
            String fileNameConfig;
            fileNameConfig = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            fileNameConfig = fileNameConfig + "\\License.txt";

            if (File.Exists(fileNameConfig))
            {
               
                FileStream fProcessRun = new FileStream(fileNameConfig, FileMode.Open);
                TextReader textReader = new StreamReader(fProcessRun);
                String s=textReader.ReadLine();
                textReader.Close();
                return s;
            }
            return null;

        }









        //calcola il giorno per la data
        public static int TrovaGiorno(int g, int m, int a)
        {
            long giorni;

            // Days since 1/1/1901, taken modulo 7 below; 0 means the same weekday as that date.
            giorni = Distanza(g, m, a);
            // Example: 1/3/1904 gives 1155 days, and 1155 % 7 = 0.
            giorni = giorni % 7;
            return Convert.ToInt16(giorni);
        }

        //Verifica se un anno è bisestile
        public static bool Bisestile(int a)
        {
            // Every year divisible by 4 counts as leap here, and Distanza relies on this rule for
            // both year and February lengths.
            if (a % 4 == 0) return true;

            return false;
        }

        //Calcola la distanza in giorni dal 1/1/1901 ad una determinata data 
        public static long Distanza(int g, int m, int a)
        {
            // Expects a year of 1901 or later and a month from 1 to 12; both loops count up until
            // they reach these values.
            int i = 1901;
            int j = 1;
            long d = 0;

            // Adds whole years from 1901 up to, but not including, year a.
            for (; i != a; i++)
            {

                if (Bisestile(i)) d += 366;
                else d += 365;
            }

            // Adds the full months before month m of year a, using 29 days for February when
            // Bisestile(a) holds.
            for (; j != m; j++)
            {
                switch (j)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                    case 8:
                    case 10:
                    case 12:
                        d += 31; break;
                    case 2: if (Bisestile(a)) d += 29; else d += 28; break;
                    case 4:
                    case 6:
                    case 9:
                    case 11: d += 30; break;
                }
            }

            // Day 1 adds nothing, so 1/1/1901 gives 0. Example: 1/3/1904 gives 3*365 + 31 + 29 + 0
            // = 1155.
            d += g - 1;

            return d;
        }






    }

    //================================================================
    
    public class CRC32
    {
        /// <summary>
        /// 256-entry lookup table built once in the constructor; ComputeChecksum indexes it by one
        /// byte.
        /// </summary>
        private uint[] table;

        /// <summary>
        /// Standard reflected CRC-32: start from all ones, process one byte per step through the
        /// table, complement at the end; an empty array gives 0.
        /// </summary>
        public uint ComputeChecksum(byte[] bytes)
        {
            uint crc = 0xffffffff;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // The low byte of the running CRC XOR the next input byte picks the table entry.
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (uint)((crc >> 8) ^ table[index]);
            }
            // Final complement, part of the standard CRC-32 definition.
            return ~crc;
        }

        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            // Byte order follows BitConverter, which uses the machine's endianness.
            return BitConverter.GetBytes(ComputeChecksum(bytes));
        }

        public CRC32()
        {
            // Reversed form of the IEEE CRC-32 polynomial, matching the right-shifting loop below.
            uint poly = 0xedb88320;
            table = new uint[256];
            uint temp = 0;
            for (uint i = 0; i < table.Length; ++i)
            {
                temp = i;
                // Eight shifts per entry, one per bit of the index byte, applying the polynomial
                // whenever a 1 bit is shifted out.
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (uint)((temp >> 1) ^ poly);
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
        }
    }



    //--------------------------------------------

    public class MyPictureButton : PictureBox
    {
        /// <summary>
        /// Text drawn over the image; null means no text is drawn.
        /// </summary>
        public string m_Text;
        /// <summary>
        /// When set, the text is drawn in white, otherwise black; OnPaint reads it, so a repaint is
        /// needed after a change.
        /// </summary>
        public bool b_Pressed;
        /// <summary>
        /// Selects the large centred font instead of the small left-indented one.
        /// </summary>
        public bool CenterText;
        /// <summary>
        /// Scale factor for the fixed 20-pixel left indent of non-centred text.
        /// </summary>
        public int m_ScaleTOVGA = 1;
        


       
        /// <summary>
        /// Fonts and brushes are created once per button and reused on every paint.
        /// </summary>
        Font m_Font;
        Font m_FontBig;
        SolidBrush m_BrushBlack;
        SolidBrush m_BrushWhite;


        public MyPictureButton()
            : base()
        {
            b_Pressed = false;
            m_Font = new Font("Tahoma", 10, FontStyle.Bold);
            m_FontBig = new Font("Tahoma", 16, FontStyle.Bold);
            m_BrushBlack = new SolidBrush(Color.Black);
            m_BrushWhite = new SolidBrush(Color.White);
            
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //--in questo modo non viene disegnato lo sfondo della picturebox
        }

        /// <summary>
        /// Stretches Image over the whole control, then draws the label; Image must be set before
        /// the first paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The source rectangle is the full image, so any image size is scaled to the control
            // size.
            e.Graphics.DrawImage(this.Image, new Rectangle(0, 0, this.Size.Width, this.Size.Height), new Rectangle(0, 0,
                                 this.Image.Width, this.Image.Height), GraphicsUnit.Pixel);
            if (m_Text != null)
            {
                //--disegna il testo
                if (CenterText)
                {
                    // Centred text uses the 16-point font and is placed by its measured size both
                    // ways.
                    SizeF fw = e.Graphics.MeasureString(m_Text, m_FontBig);
                    int Y = (int)(((this.Bounds.Height - fw.Height) / 2));
                    int X = (int)(((this.Bounds.Width - fw.Width) / 2));
                    if (b_Pressed)
                    { 
                        e.Graphics.DrawString(m_Text, m_FontBig, m_BrushWhite, X, Y);
                    }
                    else
                    { 
                        e.Graphics.DrawString(m_Text, m_FontBig, m_BrushBlack, X, Y);
                    }
                }
                else
                {
                    // Non-centred text uses the 10-point font, centred only vertically, with a
                    // 20-unit left indent.
                    SizeF fw = e.Graphics.MeasureString(m_Text, m_Font);
                    int Y = (int)((this.Bounds.Height - fw.Height) / 2);
                    if (b_Pressed)
                    {
                        // The x position scales with m_ScaleTOVGA, so a factor of 2 indents 40
                        // pixels.
                        e.Graphics.DrawString(m_Text, m_Font, m_BrushWhite, 20 *m_ScaleTOVGA, Y);
                    }
                    else
                    { 
                        e.Graphics.DrawString(m_Text, m_Font, m_BrushBlack, 20 * m_ScaleTOVGA, Y);
                    }
                }
            }
        }

        
    }






}
