/*
 * Shows a full-screen options menu as a kinetic radio list of six actions over a bar image. The
 * constructor computes the list geometry, loads the bar image and fills the list. Picking an entry
 * calls SetRadioField with its index. That method opens the contacts panel for an SMS proposal,
 * starts the configuration program, shows the about box, switches to the Today screen, or edits or
 * deletes the selected task. A tap in a fixed square on the button row returns to the task list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace TeldaRia
{
    public class OptionsMenuPanel : Panel
    {
        /// <summary>
        /// Defaults in 240-pixel units; SetVGAMode replaces the Y position, then doubles all of
        /// them when the screen is wider than 240 pixels.
        /// </summary>
        int c_POS_ROLL_X = 5;
        int c_POS_ROLL_Y = 60;
        int c_DIM_ROLL_X = 230;
        int c_DIM_ROLL_Y = 210;

        /// <summary>
        /// Row height of each entry: 35, or 70 on a wider screen.
        /// </summary>
        int c_ITEM_HEIGHT = 35;

        int c_MAX_VELOCITY;
        int c_STEP_VELOCITY;

        /// <summary>
        /// Static, so all instances share this field and each construction replaces the list.
        /// </summary>
        static KRadioControl k_RadioList;
        /// <summary>
        /// Index of the last entry picked, set by SetRadioField.
        /// </summary>
        public int m_Index;

        IImage m_OptionsBarImg;

        //-----------------------------------------------------------
        /// <summary>
        /// Costrutture
        /// </summary>
        public OptionsMenuPanel()
        {
            this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new Point(0, 0);
            this.Name = "OptionsMenuForm";

            // SetVGAMode must precede CreateRadioButtonList, which places the list with the
            // numbers it computes.
            SetVGAMode();
            LoadImageFile();
            CreateRadioButtonList();
        }

        //-----------------------------------------------------------
        /// <summary>
        /// Imposta le dimensioni per monitor standard e vga
        /// </summary>
        private void SetVGAMode()
        {
            // The list ends 2 pixels above the button row. With an m_ButtonPosY of, say, 280, the
            // top is 280 - 210 - 2 = 68, doubled to 136 with a 420-high list on a wider screen.
            c_POS_ROLL_Y = MainForm.m_ButtonPosY - c_DIM_ROLL_Y - 2;

            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
                // Modalità VGA
                c_MAX_VELOCITY = 50;
                c_STEP_VELOCITY = 10;

                c_POS_ROLL_X = c_POS_ROLL_X * 2;
                c_POS_ROLL_Y = c_POS_ROLL_Y * 2;

                c_DIM_ROLL_X = c_DIM_ROLL_X * 2;
                c_DIM_ROLL_Y = c_DIM_ROLL_Y * 2;

                c_ITEM_HEIGHT = c_ITEM_HEIGHT * 2;
            }
            else
            {
                // Modalità normale
                c_MAX_VELOCITY = 25;
                c_STEP_VELOCITY = 5;
            }
        }

        //-----------------------------------------------------------
        /// <summary>
        /// Carica in memoria le immagini
        /// </summary>
        private void LoadImageFile()
        {
            Type factoryType = System.Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E"));
            IImagingFactory pImgFactory = (IImagingFactory)Activator.CreateInstance(factoryType);

            string skinPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            skinPath = skinPath + @"\Skins\" + MainForm.m_PathSkin;

            try
            {
                // A failure loading the bar image shows the load error and asks the application to
                // exit.
                pImgFactory.CreateImageFromFile(skinPath + @"\menu.bar.png", out m_OptionsBarImg);
            }
            catch
            {
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }
        }

        //-----------------------------------------------------------
        /// <summary>
        /// Costruisce un Kinetic list di tipo radio
        /// </summary>
        private void CreateRadioButtonList()
        {
            this.SuspendLayout();

            k_RadioList = new KRadioControl();
            k_RadioList.Location = new Point(c_POS_ROLL_X, c_POS_ROLL_Y);
            k_RadioList.Width = c_DIM_ROLL_X;
            k_RadioList.Height = c_DIM_ROLL_Y;
            k_RadioList.ItemWidth = c_DIM_ROLL_X;
            k_RadioList.ItemHeight = c_ITEM_HEIGHT;
            k_RadioList.MaxVelocity = c_MAX_VELOCITY;
            k_RadioList.StepVelocity = c_STEP_VELOCITY;
            k_RadioList.ScaleToVGA = MainForm.c_SCALE_TOVGA;

            // Colori
            k_RadioList.ScrollBarColor = Color.SlateGray;
            k_RadioList.TextNormalColor = Color.SlateGray;
            k_RadioList.TextSelectedColor = Color.SlateGray;

            // Sfondo per le voci
            k_RadioList.ItemBackColor = true;

            // Picking an entry reaches SetRadioField with the entry's index as sender.
            k_RadioList.OnPickField += new PickerEventHandler(SetRadioField);

            this.Controls.Add(k_RadioList);

            k_RadioList.BeginUpdate();
            // The order of these calls fixes the indices SetRadioField switches on: 0 send SMS, 1
            // options, 2 about, 3 hide, 4 edit task, 5 delete task. Reordering them needs the same
            // change there.
            k_RadioList.AddItem(MainForm.m_TextSendSms, null, null, null);
            k_RadioList.AddItem(MainForm.m_TextOptions, null, null, null);
            k_RadioList.AddItem(MainForm.m_TextAbout, null, null, null);
            k_RadioList.AddItem(MainForm.m_TextHide, null, null, null);
            k_RadioList.AddItem(MainForm.m_TextEditTask, null, null, null);
            k_RadioList.AddItem(MainForm.m_TextDeleteTask, null, null, null);
            k_RadioList.EndUpdate();

            this.ResumeLayout(false);
        }

        //-----------------------------------------------------------
        /// <summary>
        /// Gestione sfondo
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        //-----------------------------------------------------------
        /// <summary>
        /// Disegna il bordo bobinato che fa da background alla lista
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // IImage.Draw paints to a device context, so the HDC is taken from the Graphics and
            // released right after drawing.
            IntPtr hdc = e.Graphics.GetHdc();
            // The bar starts 5 scaled pixels above the list top and is as tall as the list's Y
            // position: with a scale of 1 and a list top of 68 it covers (5, 63) with size 235 by
            // 68.
            Rectangle Rect = new Rectangle(5 * MainForm.c_SCALE_TOVGA,
                       c_POS_ROLL_Y - 5 * MainForm.c_SCALE_TOVGA,
                       235 * MainForm.c_SCALE_TOVGA,
                       c_POS_ROLL_Y);
            m_OptionsBarImg.Draw(hdc, ref Rect, IntPtr.Zero);
            e.Graphics.ReleaseHdc(hdc);
        }

        //-----------------------------------------------------------
        /// <summary>
        /// Gestiste pressione sul pulsante di chiusura
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Rectangle p_Pos = new Rectangle(e.X, e.Y, 1, 1);

            // The quit area is a 36-pixel square at x 148 on the button row, every coordinate
            // multiplied by MainForm.c_SCALE_TOVGA; presses elsewhere are ignored here.
            Rectangle buttonQuit = new Rectangle(148 * MainForm.c_SCALE_TOVGA,
                                                 MainForm.m_ButtonPosY * MainForm.c_SCALE_TOVGA,
                                                 36 * MainForm.c_SCALE_TOVGA,
                                                 36 * MainForm.c_SCALE_TOVGA);

            // Se il punto in cui ho premuto è dentro un pulsante
            // Pressed diventa vero e ridisegno
            if (buttonQuit.IntersectsWith(p_Pos))
            {
                // Vibrazione
                if (MainForm.m_bVibrationON)
                {
                    LED LedVibration = new LED();
                    LedVibration.Vibrate(40);
                }

                // Simula il pulsante cancella
                MainForm.ShowPanel(PanelName.TaskList);
            }
        }

        /// <summary>
        /// Runs the action for the picked index; the sender must be a boxed int, and an index
        /// outside 0 to 5 does nothing.
        /// </summary>
        public void SetRadioField(object sender)
        {
            m_Index = (int)sender;

            switch (m_Index)
            {
                case 0:
                    // Crea il messaggio SMS da inviare
                    if (MainPanel.TaskToModify == null)
                    {
                        // Without a selected task no SMS is built, and the menu closes back to the
                        // task list.
                        MessageBox.Show(MainForm.m_MsgErrSubject, MainForm.m_AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

                        MainForm.ShowPanel(PanelName.TaskList);
                        break;
                    }
                    else
                    {
                        if (MainForm.formContacts == null)
                        {
                            // The contacts panel is created on first use, kept in
                            // MainForm.formContacts and added to this panel's parent. Its
                            // construction starts loading contacts, so later visits reuse the
                            // loaded list.
                            MainForm.formContacts = new ContactsPanel();
                            this.Parent.Controls.Add(MainForm.formContacts);
                        }

                        MainForm.ShowPanel(PanelName.Contacts);
                    }
                    break;

                case 1: // options
                    // The menu returns to the task list before the configuration program in the
                    // application folder is started; a failure to start it is ignored.
                    MainForm.ShowPanel(PanelName.TaskList);

                    try
                    {
                        // Lancia l'eseguibile per l'impostazione delle path
                        string ExeName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\SetTaskConfig.exe";
                        System.Diagnostics.Process.Start(ExeName, "");
                    }
                    catch
                    {
                        // Ignora l'errore
                    }
                    break;

                case 2: // about
                    MessageBox.Show(MainForm.m_AppName + "\nVersion: " + MainForm.AppVersion + "\n\n© 2010 by Example Apps\nwww.exampleapps.example", MainForm.m_AppName);
                    break;

                case 3: // hide
                    MainForm.ShowPanel(PanelName.TaskList);
                    // The task list is made the current panel before switching to the Today
                    // screen.
                    MyTool.ShowTodayScreen();
                    break;

                case 4:
                    // Modifica task
                    if (MainPanel.TaskToModify == null)
                    {
                        MessageBox.Show(MainForm.m_MsgSelectTask, MainForm.m_AppName);
                        MainForm.ShowPanel(PanelName.TaskList);
                        break;
                    }
                    else
                    {
                        // Loads the selected task's values into the main panel before showing it
                        // for editing.
                        MainPanel.SetSelectedTaskParameters(MainPanel.TaskToModify);
                        MainForm.ShowPanel(PanelName.Main);
                    }
                    break;


                case 5:
                    // Delete task
                    if (MainPanel.TaskToModify == null)
                    {
                        MessageBox.Show(MainForm.m_MsgSelectTask, MainForm.m_AppName);
                        MainForm.ShowPanel(PanelName.TaskList);
                        break;
                    }
                    else
                    {
                        // After deleting, the task list is shown and then repopulated through
                        // StartPopulateListProcess.
                        MainForm.formTaskList.DeleteTask();

                        MainForm.ShowPanel(PanelName.TaskList);
                        MainForm.formTaskList.StartPopulateListProcess(true);
                    }
                    break;
            }
        }

        //-----------------------------------------------------------
        public void UpdateOption()
        {

        }
    }
}
