/*
 * Builds a full-screen menu panel of seven stacked image buttons over a translucent skin
 * background and sends each tap to an app action. Each button's MouseDown stores its number in
 * m_PressedIndex, swaps in the pressed image through PressedOption and can vibrate. Its MouseUp
 * sets the same number, restores the normal image through ReleaseOption and then acts, mostly by
 * switching panels through MainForm.ShowPanel. The second button also starts an external config
 * tool and, when the tool exits, reloads settings if the config file's write time changed. Skin
 * images are loaded once in InitializeComponent and reused on every paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace TeldaRia
{
    public class OptionsPanel : Panel
    {
        //Buttons
        MyPictureButton pb_Option1 = new MyPictureButton();
        MyPictureButton pb_Option2 = new MyPictureButton();
        MyPictureButton pb_Option3 = new MyPictureButton();
        MyPictureButton pb_Option4 = new MyPictureButton();
        MyPictureButton pb_Option5 = new MyPictureButton();
        MyPictureButton pb_Option6 = new MyPictureButton();
        MyPictureButton pb_Option7 = new MyPictureButton();
        
        //Image buttons size
        private int c_BUTTON_WIDTH = 220;
        /// <summary>
        /// This and c_BUTTON_WIDTH are base sizes multiplied once by MainForm.c_SCALE_TOVGA in
        /// InitializeComponent; with a scale of 2 a button becomes 440 by 70.
        /// </summary>
        private int c_BUTTON_HEIGHT = 35;

        /// <summary>
        /// Number (1 to 7) of the button last touched, or 0 before any touch; PressedOption and
        /// ReleaseOption act only on the button with this number.
        /// </summary>
        private int m_PressedIndex;

        /// <summary>
        /// Shared by all seven buttons: each starts on m_ImgNormal and shows m_ImgPressed while
        /// held.
        /// </summary>
        private Bitmap m_ImgNormal;
        private Bitmap m_ImgPressed;
        /// <summary>
        /// Drawn at constant alpha over the whole screen on each paint.
        /// </summary>
        private Bitmap m_BackImage;

        private Bitmap backBuffer;

        /// <summary>
        /// Loaded from the skin folder and drawn as the title bar behind the heading text.
        /// </summary>
        private IImage m_OptionsBarImg;
        
        //Process for inicting the config application
        private System.Diagnostics.Process myProcess;
        /// <summary>
        /// Write time of ConfigFile.txt taken just before the config tool starts;
        /// ConfigProcess_Exited compares against it.
        /// </summary>
        private DateTime dt_LastWrite;
        
        public OptionsPanel()
        {
            InitializeComponent();
            // Zero matches no case in ReleaseOption or PressedOption, so a release before any
            // press changes nothing.
            m_PressedIndex = 0;            
        }

        /// <summary>
        /// Scales the button size, sizes the panel to the whole primary screen, loads the skin
        /// bitmaps and the options bar image, then places and wires the seven buttons. The buttons
        /// sit at x 10 and y 60, 95, and so on up to 270 in base units. They are 35 apart, which is
        /// the unscaled button height, so they stack with no gap, and the last one ends at 305
        /// times the scale. If the bar image can't be loaded, the load-error message is shown and
        /// Application.Exit is called.
        /// </summary>
        void InitializeComponent()
        {
            this.SuspendLayout();

            //Scale the control dimensions
            c_BUTTON_WIDTH *= MainForm.c_SCALE_TOVGA;
            c_BUTTON_HEIGHT *= MainForm.c_SCALE_TOVGA;

            this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new Point(0,0);
            this.Name = "OptionsForm";

            m_ImgNormal = MyTool.LoadBitmap(MainForm.m_PathSkin, "button.bar.menu.png");
            m_ImgPressed = MyTool.LoadBitmap(MainForm.m_PathSkin, "button.bar.menu.over.png");
            m_BackImage = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.alpha.jpg");
            backBuffer = new Bitmap(this.ClientSize.Width, this.ClientSize.Height, PixelFormat.Format32bppRgb);
            
            IImagingFactory imgFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));

            string strDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            //Point to the Skin's folder
            strDir += @"\Skins\" + MainForm.m_PathSkin;
            
            try
            {
                imgFactory.CreateImageFromFile(strDir + @"\options.bar.png", out m_OptionsBarImg);
            }
            catch
            {
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }

            pb_Option1.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 60 * MainForm.c_SCALE_TOVGA);
            pb_Option1.Image = m_ImgNormal;
            pb_Option1.Width = c_BUTTON_WIDTH; pb_Option1.Height = c_BUTTON_HEIGHT;
            pb_Option1.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option1.m_Text = MainForm.m_TextSendSms;
            this.Controls.Add(pb_Option1);

            pb_Option2.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 95 * MainForm.c_SCALE_TOVGA);
            pb_Option2.Image = m_ImgNormal;
            pb_Option2.Width = c_BUTTON_WIDTH; pb_Option2.Height = c_BUTTON_HEIGHT;
            pb_Option2.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option2.m_Text = MainForm.m_TextOptions;
            this.Controls.Add(pb_Option2);

            pb_Option3.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 130 * MainForm.c_SCALE_TOVGA);
            pb_Option3.Image = m_ImgNormal;
            pb_Option3.Width = c_BUTTON_WIDTH; pb_Option3.Height = c_BUTTON_HEIGHT;
            pb_Option3.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option3.m_Text = MainForm.m_TextAbout;
            this.Controls.Add(pb_Option3);

            pb_Option4.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 165 * MainForm.c_SCALE_TOVGA);
            pb_Option4.Image = m_ImgNormal;
            pb_Option4.Width = c_BUTTON_WIDTH; pb_Option4.Height = c_BUTTON_HEIGHT;
            pb_Option4.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option4.m_Text = MainForm.m_TextHide;
            this.Controls.Add(pb_Option4);

            pb_Option5.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 200 * MainForm.c_SCALE_TOVGA);
            pb_Option5.Image = m_ImgNormal;
            pb_Option5.Width = c_BUTTON_WIDTH; pb_Option5.Height = c_BUTTON_HEIGHT;
            pb_Option5.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option5.m_Text = MainForm.m_TextCloseMenu;
            this.Controls.Add(pb_Option5);

            pb_Option6.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 235 * MainForm.c_SCALE_TOVGA);
            pb_Option6.Image = m_ImgNormal;
            pb_Option6.Width = c_BUTTON_WIDTH; pb_Option6.Height = c_BUTTON_HEIGHT;
            pb_Option6.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option6.m_Text = MainForm.m_TextEditTask;
            this.Controls.Add(pb_Option6);

            pb_Option7.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 270 * MainForm.c_SCALE_TOVGA);
            pb_Option7.Image = m_ImgNormal;
            pb_Option7.Width = c_BUTTON_WIDTH; pb_Option7.Height = c_BUTTON_HEIGHT;
            pb_Option7.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option7.m_Text = MainForm.m_TextDeleteTask;
            this.Controls.Add(pb_Option7);

            //Mouse UP-DOWN events
            pb_Option1.MouseDown += new MouseEventHandler(this.pb_Option1_MouseDown);
            pb_Option1.MouseUp += new MouseEventHandler(this.pb_Option1_MouseUp);

            pb_Option2.MouseDown += new MouseEventHandler(this.pb_Option2_MouseDown);
            pb_Option2.MouseUp += new MouseEventHandler(this.pb_Option2_MouseUp);

            pb_Option3.MouseDown += new MouseEventHandler(this.pb_Option3_MouseDown);
            pb_Option3.MouseUp += new MouseEventHandler(this.pb_Option3_MouseUp);

            pb_Option4.MouseDown += new MouseEventHandler(this.pb_Option4_MouseDown);
            pb_Option4.MouseUp += new MouseEventHandler(this.pb_Option4_MouseUp);

            pb_Option5.MouseDown += new MouseEventHandler(this.pb_Option5_MouseDown);
            pb_Option5.MouseUp += new MouseEventHandler(this.pb_Option5_MouseUp);

            pb_Option6.MouseDown += new MouseEventHandler(this.pb_Option6_MouseDown);
            pb_Option6.MouseUp += new MouseEventHandler(this.pb_Option6_MouseUp);

            pb_Option7.MouseDown += new MouseEventHandler(this.pb_Option7_MouseDown);
            pb_Option7.MouseUp += new MouseEventHandler(this.pb_Option7_MouseUp);
            
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Left empty so the default background fill is skipped before OnPaint draws over the full
        /// screen.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Blends the skin background over the screen, stamps the options bar on it, then writes
        /// the title centred on the bar.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // This Graphics on m_BackImage exists only to supply a device context as the
            // AlphaBlend source; it is disposed in the finally block.
            Graphics g = Graphics.FromImage(m_BackImage);

            IntPtr hdc, hdcImage;

            try
            {
                //Show controls in order
                hdc = e.Graphics.GetHdc();
                hdcImage = g.GetHdc();

                BlendFunction blend = new BlendFunction();
                blend.BlendOp = 0;
                blend.BlendFlags = 0;
                // A constant alpha of 235 out of 255 makes the image about 92 percent opaque, so
                // the destination shows through slightly; AlphaFormat 0 ignores any per-pixel
                // alpha in the source.
                blend.SourceConstantAlpha = 235;
                blend.AlphaFormat = 0;

                // Stretches the whole bitmap to the screen size, so the skin image need not match
                // the display resolution.
                PlatformAPIs.AlphaBlend(hdc, 0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, hdcImage, 
                                        0, 0, m_BackImage.Width, m_BackImage.Height, blend);

                //Stamp the background-----------------
                Rectangle r = new Rectangle(10 * MainForm.c_SCALE_TOVGA,                         // left
                                            35 * MainForm.c_SCALE_TOVGA,                         // top
                                            230 * MainForm.c_SCALE_TOVGA,                        // right
                                            65 * MainForm.c_SCALE_TOVGA);                   // bottom

                // Rectangle takes x, y, width and height, so with a scale of 2 the bar covers x 20
                // to 480 and y 70 to 200.
                m_OptionsBarImg.Draw(hdc, ref r, IntPtr.Zero);

                // Both device contexts are released before DrawString, because a Graphics can't
                // draw while its HDC is held.
                e.Graphics.ReleaseHdc(hdc);
                g.ReleaseHdc(hdcImage);

                //Show Title
                Font fnt = new Font("Tahoma", 10, FontStyle.Bold);
                SolidBrush brush1 = new SolidBrush(Color.Black);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment  = StringAlignment.Center;

                // Same left edge and top as the bar but only 25 units tall, so the title is
                // centred in the bar's top strip.
                Rectangle rect = new Rectangle(10  * MainForm.c_SCALE_TOVGA, 
                                               35  * MainForm.c_SCALE_TOVGA,
                                               220 * MainForm.c_SCALE_TOVGA, 
                                               25  * MainForm.c_SCALE_TOVGA);

                e.Graphics.DrawString(MainForm.m_TextOptions, fnt, brush1, rect, sf);                
                fnt.Dispose();
                brush1.Dispose();
                sf.Dispose();
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }
        }

        /// <summary>
        /// Marks button 1 as pressed and, when vibration is enabled, calls Vibrate with 40; the
        /// other MouseDown handlers do the same for their own numbers.
        /// </summary>
        void pb_Option1_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 1;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option1_MouseUp(object sender, EventArgs e)
        {
            // The index is set again on release, so ReleaseOption resets this button even if
            // another button's MouseDown changed the index in between.
            m_PressedIndex = 1;
            ReleaseOption();

            // An empty subject, or one still holding the default MainForm.m_Subject text, counts
            // as missing, and the user is sent back to the Main panel.
            if (MainPanel.tb_Subject.Text == "" || MainPanel.tb_Subject.Text == MainForm.m_Subject)
            {
                MessageBox.Show(MainForm.m_MsgErrSubject, MainForm.m_AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                MainForm.ShowPanel(PanelName.Main);
                return;
            }

            //If is nul must create the objet and add an item to the container that hold it
            if(MainForm.formContacts == null)
            {
                // The contacts panel is created on first use and added to the same parent as this
                // panel; later taps reuse that instance.
                MainForm.formContacts = new ContactsPanel();
                this.Parent.Controls.Add(MainForm.formContacts);
            }

            MainForm.ShowPanel(PanelName.Contacts);
        }

        void pb_Option2_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 2;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option2_MouseUp(object sender, EventArgs e)
        {            
            m_PressedIndex = 2;
            ReleaseOption();

            // The task list is shown before the tool starts and stays shown if starting fails,
            // because the catch below swallows any exception.
            MainForm.ShowPanel(PanelName.TaskList);

            //Open the App config to modify the global matters
            try
            {
                string strDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // ConfigProcess_Exited reloads the settings when the tool has written the file since.
                dt_LastWrite = File.GetLastWriteTime(strDir + @"\ConfigFile.txt");

                //Point to the configTask app
                strDir += @"\SetTaskConfig.exe"; 

                // Started with no arguments; myProcess holds the process whose Exited event is
                // handled below.
                myProcess = System.Diagnostics.Process.Start(strDir, "");
                // The desktop framework raises Exited only when asked to.
                myProcess.EnableRaisingEvents = true;
                myProcess.Exited += new EventHandler(ConfigProcess_Exited);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when the config tool exits. If the file did not exist at launch and the tool
        /// created it, the write times also differ, so the settings reload; if the tool left the
        /// file untouched, nothing happens.
        /// </summary>
        void ConfigProcess_Exited(object sender, EventArgs e)
        {
            string strDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            strDir += @"\ConfigFile.txt"; 

            // Settings and strings reload only when the file's last write time differs from
            // dt_LastWrite. Strings load after the setup file.
            if (File.GetLastWriteTime(strDir) != dt_LastWrite)
            {
                MyTool.LoadSetupFile();
                MyTool.LoadResStrings();
            }             
        }

        void pb_Option3_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 3;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option3_MouseUp(object sender, EventArgs e)
        {
            m_PressedIndex = 3;
            ReleaseOption();
            // Shows the app name and MainForm.AppVersion in a plain message box; no panel changes.
            MessageBox.Show(MainForm.m_AppName + "\n" +
                            "Version: " + MainForm.AppVersion + "\n\n" + 
                            "\x00A9 2010 by Brightleaf Apps" + "\n" + 
                            "www.brightleaf.example"
            , MainForm.m_AppName);
        }

        void pb_Option4_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 4;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option4_MouseUp(object sender, EventArgs e)
        {
            m_PressedIndex = 4;
            ReleaseOption();
            // The Main panel is restored first, and only then is MyTool.ShowTodayScreen called.
            MainForm.ShowPanel(PanelName.Main);
            MyTool.ShowTodayScreen();
        }

        void pb_Option5_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 5;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option5_MouseUp(object sender, EventArgs e)
        {
            m_PressedIndex = 5;
            ReleaseOption();

            // Closes the menu by going to the task list; nothing else changes.
            MainForm.ShowPanel(PanelName.TaskList);
        }
        
        void pb_Option6_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 6;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option6_MouseUp(object sender, EventArgs e)
        {
            m_PressedIndex = 6;
            ReleaseOption();
            // Editing needs a task chosen in the list; when MainPanel.TaskToModify is null, the
            // user is asked to select one and sent to the task list.
            if(MainPanel.TaskToModify == null)
            {
                MessageBox.Show(MainForm.m_MsgSelectTask, MainForm.m_AppName);
                MainForm.ShowPanel(PanelName.TaskList);
                return;
            }
            
            MainForm.ShowPanel(PanelName.Main);
        }

        void pb_Option7_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 7;
            PressedOption();
            if (MainForm.m_bVibrationON)            
            {
                LED led = new LED();
                led.Vibrate(40);
            }
        }

        void pb_Option7_MouseUp(object sender, EventArgs e)
        {
            m_PressedIndex = 7;
            ReleaseOption();
            // Same selection check as option 6, so nothing is deleted without a chosen task.
            if(MainPanel.TaskToModify == null)
            {
                MessageBox.Show(MainForm.m_MsgSelectTask, MainForm.m_AppName);
                MainForm.ShowPanel(PanelName.TaskList);
                return;
            }
            // The task is deleted first, then the list is shown and repopulated, so the list
            // reflects the deletion.
            MainForm.formTaskList.DeleteTask();
            MainForm.ShowPanel(PanelName.TaskList);
            MainForm.formTaskList.StartPopulateListProcess(true);
        }

        /// <summary>
        /// Any value outside 1 to 7, such as the initial 0, matches no case and leaves every button
        /// as it is.
        /// </summary>
        public void ReleaseOption()
        {
            switch(m_PressedIndex)
            {
                case 1:
                    pb_Option1.b_Pressed = false;
                    pb_Option1.Image = m_ImgNormal;
                    break;

                case 2:
                    pb_Option2.b_Pressed = false;
                    pb_Option2.Image = m_ImgNormal;
                    break;

                case 3:
                    pb_Option3.b_Pressed = false;
                    pb_Option3.Image = m_ImgNormal;
                    break;

                case 4:
                    pb_Option4.b_Pressed = false;
                    pb_Option4.Image = m_ImgNormal;
                    break;

                case 5:
                    pb_Option5.b_Pressed = false;
                    pb_Option5.Image = m_ImgNormal;
                    break;

                case 6:
                    pb_Option6.b_Pressed = false;
                    pb_Option6.Image = m_ImgNormal;
                    break;

                case 7:
                    pb_Option7.b_Pressed = false;
                    pb_Option7.Image = m_ImgNormal;
                    break;
            }
        }

        /// <summary>
        /// Mirror of ReleaseOption: sets b_Pressed and the pressed image on the button numbered
        /// m_PressedIndex.
        /// </summary>
        private void PressedOption()
        {
            switch(m_PressedIndex)
            {
                case 1:
                    pb_Option1.b_Pressed = true;
                    pb_Option1.Image = m_ImgPressed;
                    break;

                case 2:
                    pb_Option2.b_Pressed = true;
                    pb_Option2.Image = m_ImgPressed;
                    break;

                case 3:
                    pb_Option3.b_Pressed = true;
                    pb_Option3.Image = m_ImgPressed;
                    break;

                case 4:
                    pb_Option4.b_Pressed = true;
                    pb_Option4.Image = m_ImgPressed;
                    break;

                case 5:
                    pb_Option5.b_Pressed = true;
                    pb_Option5.Image = m_ImgPressed;
                    break;

                case 6:
                    pb_Option6.b_Pressed = true;
                    pb_Option6.Image = m_ImgPressed;
                    break;

                case 7:
                    pb_Option7.b_Pressed = true;
                    pb_Option7.Image = m_ImgPressed;
                    break;
            }
        }

    }
}
