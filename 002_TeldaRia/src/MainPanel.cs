/*
 * Runs the task editing screen: a full-screen panel with a subject text box, a scrolling list of
 * six setting rows and four drawn buttons for save, cancel, menu and on-screen keyboard. The
 * constructor calls SetVGAMode first, then InitializeComponent, then CreateBackBuffer, because the
 * later steps read the scaled layout values and the panel size the earlier ones set. All task
 * settings live in static fields of MainForm. SetSelectedTaskParameters copies a Pocket Outlook
 * task into them, the sub-panels opened from the list rows change them, and SaveAppointment writes
 * them back into a new or an existing task. Painting goes through an off-screen bitmap, and the
 * buttons are not child controls: OnPaint draws them and the mouse handlers hit-test them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Resources;
using Microsoft.WindowsCE.Forms;

namespace TeldaRia
{
    /// <summary>
    /// Inizializza il tutto: immagini di sfondo e pulsanti con le relative posizioni
    /// </summary>
    public class MainPanel : Panel
    {

        // le immagini dello sfondo
        private Graphics m_backBuffer;
        /// <summary>
        /// Off-screen bitmap the size of the panel. Each paint composes background, title, input
        /// box and buttons into it, then copies it to the screen in one draw.
        /// </summary>
        private Bitmap m_backBufferBitmap;
        /// <summary>
        /// Skin background loaded from bg.main.task.jpg. OnPaint stretches it over the whole panel
        /// and skips it when it is null.
        /// </summary>
        private Bitmap m_backgroundImg;

        /// <summary>
        /// One row image shared by all six menu items, single-line and multiline alike.
        /// </summary>
        private IImage m_ImgMainDouble;

        /// <summary>
        /// Background drawn behind the subject text box, at the c_POS_INPUTBOX_IMAGE1 rectangle.
        /// </summary>
        private IImage m_ImgInputBox;

        /// <summary>
        /// Each Up/Down pair gives the normal and pressed look of one drawn button. The SIP button
        /// has only an Up image.
        /// </summary>
        private IImage m_ImgSaveButtonUp;
        private IImage m_ImgSaveButtonDown;

        private IImage m_ImgMenuButtonUp;
        private IImage m_ImgMenuButtonDown;

        private IImage m_ImgCancelButtonUp;
        private IImage m_ImgCancelButtonDown;

        private IImage m_ImgSIPButtonUp;

        // posizione della textbox
        private int c_POS_TEXT_X = 12;
        private int c_POS_TEXT_Y = 60;
        private int c_OFFSET_TEXT = 32;

        private int c_POS_TEXT_X_RIGHT = 205;

        private int c_OFFSET_INTERLINE_1 = 16;
        private int c_OFFSET_INTERLINE_2 = 14;

        // posizione della textbox1
        private int c_POS_INPUTBOX1_X = 25;
        /// <summary>
        /// Subject text box position in unscaled units. SetVGAMode overwrites it per skin and
        /// multiplies it by MainForm.c_SCALE_TOVGA before InitializeComponent places the box.
        /// </summary>
        private int c_POS_INPUTBOX1_Y = 60;

        // posizione dell'immagine di sfondo della textbox 
        private int c_POS_INPUTBOX_IMAGE1_X;
        /// <summary>
        /// The X value has no initializer and is never assigned, so it stays 0 after scaling. Y,
        /// width and height are all multiplied in SetVGAMode.
        /// </summary>
        private int c_POS_INPUTBOX_IMAGE1_Y = 50;
        private int c_POS_INPUTBOX_IMAGE1_W = 232;
        private int c_POS_INPUTBOX_IMAGE1_H = 38;

        /// <summary>
        /// Vertical position of the keyboard button. It is set per skin but is passed to the button
        /// unscaled.
        /// </summary>
        private int c_POS_SIP_Y = 54;

        // posizione del Roll
        private int c_POS_ROLL_X = 8;
        /// <summary>
        /// List position and size. They are set per skin and then scaled in place, so SetVGAMode
        /// must run exactly once per instance or the values would be multiplied again.
        /// </summary>
        private int c_POS_ROLL_Y = 92;
        private int c_DIM_ROLL_X = 225;
        /// <summary>
        /// Has no default. SetVGAMode sets it to 252 for WQVGA/WVGA skins or 190 otherwise, before
        /// scaling.
        /// </summary>
        private int c_DIM_ROLL_Y;
        private int c_ITEM_HEIGHT = 42;

        /// <summary>
        /// Scrolling speed limits for the list, chosen only by screen width in SetVGAMode.
        /// </summary>
        private int c_MAX_VELOCITY;
        private int c_STEP_VELOCITY;

        /// <summary>
        /// Static so that the static SetSelectedTaskParameters can write to it. While no subject
        /// has been entered, it holds the prompt text MainForm.m_Subject.
        /// </summary>
        public static TextBox tb_Subject;

        private MyTransparentButton ab_SaveButton;
        private MyTransparentButton ab_CancelButton;
        private MyTransparentButton ab_MenuButton;
        private MyTransparentButton ab_SIPButton;

        /// <summary>
        /// The on-screen keyboard. It is switched off before any other panel is shown, so it does
        /// not stay open over them.
        /// </summary>
        private InputPanel sip = new InputPanel();

        /// <summary>
        /// The drawn buttons. List order is both drawing order in OnPaint and test order in the
        /// mouse handlers.
        /// </summary>
        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();

        /// <summary>
        /// Static, like the row items below, so that SetSelectedTaskParameters can refresh the row
        /// texts without an instance.
        /// </summary>
        public static KMainMenuControl k_MainMenuList;

        public static KMainMenuItem itemSetDateTime;
        public static KMainMenuItem itemSetOptions;
        public static KMainMenuItem itemSetRepeat;
        public static KMainMenuItem itemSetCategories;
        public static KMainMenuItem itemSetAlarm;
        public static KMainMenuItem itemSetNote;

        // serve per individuare i campi in rapporto alla selezione
        public int m_Index;

        /// <summary>
        /// Set by SetSelectedTaskParameters. While true, SaveAppointment edits TaskToModify instead
        /// of adding a new task, and then clears the flag.
        /// </summary>
        public static bool m_IsModify;

        /// <summary>
        /// The task that SaveAppointment updates when m_IsModify is true. It must be set before a
        /// save in edit mode.
        /// </summary>
        public static Microsoft.WindowsMobile.PocketOutlook.Task TaskToModify;

        /// <summary>
        /// Static flag recording that the categories panel has been added to the parent's controls.
        /// The panel object itself may exist earlier without having been added.
        /// </summary>
        private static bool m_CategoriesPanelLoaded;

        /// <summary>
        /// Subject and date texts as last saved, recorded at the end of SaveAppointment.
        /// </summary>
        private string m_OldSubject;
        private string m_OldDate;
        private string m_OldDueDate;

        /// <summary>
        /// Loads the skin images, builds the menu list with its six rows in a fixed order, and
        /// creates the four drawn buttons with their click handlers.
        /// </summary>
        public MainPanel()
        {
            // Must come first: InitializeComponent reads the scaled text box position, and the
            // list setup below reads the scaled roll values and velocities.
            SetVGAMode();
            InitializeComponent();
            CreateBackBuffer();

            // inizio gestione immagini
            IImagingFactory factory;
            // Creates the imaging COM factory from its class id. The images it returns are drawn
            // through a device context in OnPaint.
            factory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            // Skin folder is the executable's folder plus \Skins\ plus MainForm.m_PathSkin. Every
            // image below is loaded from that folder.
            string strSkinPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Skins\" + MainForm.m_PathSkin;

            // If any image is missing, the catch shows a message and asks the application to exit.
            // Nothing after the first failing file is loaded.
            try
            {
                factory.CreateImageFromFile(strSkinPath + @"\button.bar.png", out m_ImgMainDouble);
                factory.CreateImageFromFile(strSkinPath + @"\input.box.png", out m_ImgInputBox);

                factory.CreateImageFromFile(strSkinPath + @"\save.button.png", out m_ImgSaveButtonUp);
                factory.CreateImageFromFile(strSkinPath + @"\save.button.over.png", out m_ImgSaveButtonDown);

                factory.CreateImageFromFile(strSkinPath + @"\cancel.button.png", out m_ImgCancelButtonUp);
                factory.CreateImageFromFile(strSkinPath + @"\cancel.button.over.png", out m_ImgCancelButtonDown);

                factory.CreateImageFromFile(strSkinPath + @"\menu.button.png", out m_ImgMenuButtonUp);
                factory.CreateImageFromFile(strSkinPath + @"\menu.button.over.png", out m_ImgMenuButtonDown);

                factory.CreateImageFromFile(strSkinPath + @"\sip.button.png", out m_ImgSIPButtonUp);
            }
            catch
            {
                // Title of the message box is the application name from MainForm.
                MessageBox.Show("Image files not found, probably you have installed a version not adapted to our device. Please contact us at www.vendor.example", MainForm.m_AppName);
                Application.Exit();
            }

            // fine gestione immagini

            // ***********************inizio Main Menu
            k_MainMenuList = new KMainMenuControl();

            // Example: a non-wide skin with scale 2 puts the list at (16, 174), size 450 by 380,
            // with 76-pixel rows.
            k_MainMenuList.Location = new Point(c_POS_ROLL_X, c_POS_ROLL_Y);
            k_MainMenuList.Width = c_DIM_ROLL_X;
            k_MainMenuList.Height = c_DIM_ROLL_Y;
            k_MainMenuList.ItemWidth = c_DIM_ROLL_X;
            k_MainMenuList.ItemHeight = c_ITEM_HEIGHT;
            k_MainMenuList.MaxVelocity = c_MAX_VELOCITY;
            k_MainMenuList.StepVelocity = c_STEP_VELOCITY;
            k_MainMenuList.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            k_MainMenuList.ScrollBarColor = MyTool.ArrayValueToColor(MainForm.resMainScrollBar);
            // Picking a row calls SetMainMenuField with the row index as the sender.
            k_MainMenuList.OnPickField += new PickerEventHandler(this.SetMainMenuField);
            this.Controls.Add(k_MainMenuList);

            // The order of the AddItem calls fixes the row indexes that SetMainMenuField switches
            // on: 0 dates, 1 options, 2 repeat, 3 categories, 4 alarm, 5 note.
            k_MainMenuList.BeginUpdate();
            {
                // inserimento della data
                itemSetDateTime = new KMainMenuItem(k_MainMenuList);
                // The only multiline row. Text1/Param1 show the start date and Text2/Param2 the
                // due date.
                itemSetDateTime.Text1 = MainForm.m_StartDate;
                itemSetDateTime.Text2 = MainForm.m_EndDate;
                // Button text colour comes from the skin colour array, and the parameter text uses
                // the details colour.
                itemSetDateTime.m_TextColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextButtons));
                itemSetDateTime.Param1 = MainForm.m_DateParam;
                itemSetDateTime.Param2 = MainForm.m_DueDateParam;
                itemSetDateTime.m_TextParamColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextDetails));
                itemSetDateTime.Multiline = true;
                itemSetDateTime.ImgNormal = m_ImgMainDouble;
                k_MainMenuList.AddItem(itemSetDateTime);

                //inserimento dell'impostazione generali
                itemSetOptions = new KMainMenuItem(k_MainMenuList);
                // Options row has no parameter text, only its label.
                itemSetOptions.Text1 = MainForm.m_Options;
                itemSetOptions.m_TextColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextButtons));
                itemSetOptions.Multiline = false;
                itemSetOptions.ImgNormal = m_ImgMainDouble;
                k_MainMenuList.AddItem(itemSetOptions);

                // inserimento del repeat
                itemSetRepeat = new KMainMenuItem(k_MainMenuList);
                // Param1 shows the current repeat choice, taken from MainForm.m_RepeatParam.
                itemSetRepeat.Text1 = MainForm.m_Repeat;
                itemSetRepeat.m_TextColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextButtons));
                itemSetRepeat.Param1 = MainForm.m_RepeatParam;
                itemSetRepeat.m_TextParamColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextDetails));
                itemSetRepeat.Multiline = false;
                itemSetRepeat.ImgNormal = m_ImgMainDouble;
                k_MainMenuList.AddItem(itemSetRepeat);

                // inserimento dei categories
                itemSetCategories = new KMainMenuItem(k_MainMenuList);
                // Param1 shows the selected category name.
                itemSetCategories.Text1 = MainForm.m_Categories;
                itemSetCategories.m_TextColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextButtons));
                itemSetCategories.Param1 = MainForm.m_CategoriesParam;
                itemSetCategories.m_TextParamColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextDetails));
                itemSetCategories.Multiline = false;
                itemSetCategories.ImgNormal = m_ImgMainDouble;
                k_MainMenuList.AddItem(itemSetCategories);

                // inserimento dell'allarme
                itemSetAlarm = new KMainMenuItem(k_MainMenuList);
                // Param1 shows either the alarm time or the no-alarm text.
                itemSetAlarm.Text1 = MainForm.m_Alarm;
                itemSetAlarm.m_TextColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextButtons));
                itemSetAlarm.Param1 = MainForm.m_AlarmParam;
                itemSetAlarm.m_TextParamColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextDetails));
                itemSetAlarm.Multiline = false;
                itemSetAlarm.ImgNormal = m_ImgMainDouble;
                k_MainMenuList.AddItem(itemSetAlarm);

                // inserimento delle note
                itemSetNote = new KMainMenuItem(k_MainMenuList);
                // The note row starts without Param1. SetSelectedTaskParameters fills it with the
                // task body.
                itemSetNote.Text1 = MainForm.m_Note;
                itemSetNote.m_TextColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextButtons));
                itemSetNote.m_TextParamColor = new SolidBrush(MyTool.ArrayValueToColor(MainForm.resMainTextDetails));
                itemSetNote.Multiline = false;
                itemSetNote.ImgNormal = m_ImgMainDouble;
                k_MainMenuList.AddItem(itemSetNote);

            }
            // Closes the batch of rows added since BeginUpdate.
            k_MainMenuList.EndUpdate();
            // ******************** fine Main Menu

            // **********************inizio pulsanti

            // implementazione dei pulsanti
            ab_SaveButton = new MyTransparentButton();
            // in base al risultato del ButtonHeightPosition di ogni skin
            ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            // Save sits at x 10, menu at 148 and cancel at 193, all at the skin's
            // MainForm.m_ButtonPosY with a 36 by 36 size.
            ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
            ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
            ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
            // ButtonReleased is the event the button raises for a completed press. The handler
            // runs the save.
            ab_SaveButton.ButtonReleased += new EventHandler(ab_SaveButton_Click);
            // The buttons are kept in this list instead of Controls, so only this panel's OnPaint
            // draws them and only its mouse handlers press them.
            ButtonContainer.Add(ab_SaveButton);

            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
            ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
            ButtonContainer.Add(ab_CancelButton);

            ab_MenuButton = new MyTransparentButton();
            ab_MenuButton.Size(148, MainForm.m_ButtonPosY, 36, 36);
            ab_MenuButton.ImageUp = m_ImgMenuButtonUp;
            ab_MenuButton.ImageDown = m_ImgMenuButtonDown;
            ab_MenuButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_MenuButton.SetType = MyTransparentButton.ButtonType.Menu;
            ab_MenuButton.ButtonReleased += new EventHandler(ab_MenuButton_Click);
            ButtonContainer.Add(ab_MenuButton);

            ab_SIPButton = new MyTransparentButton();
            // Keyboard button sits at the right end of the input box, 29 by 28, at the
            // skin-dependent c_POS_SIP_Y.
            ab_SIPButton.Size(198, c_POS_SIP_Y, 29, 28);
            ab_SIPButton.ImageUp = m_ImgSIPButtonUp;
            ab_SIPButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SIPButton.SetType = MyTransparentButton.ButtonType.SIP;
            ab_SIPButton.ButtonReleased += new EventHandler(ab_SIPButton_Click);
            // Last in the list, so it is drawn on top of the other buttons.
            ButtonContainer.Add(ab_SIPButton);
            // **********************fine pulsanti
        }

        /// <summary>
        /// Gestisce le differenze per skin in VGA
        /// </summary>
        private void SetVGAMode()
        {
            // Skins whose folder name ends in WQVGA or WVGA get a taller list placed lower. Every
            // other skin uses the smaller values below.
            if (MainForm.m_PathSkin.EndsWith("WQVGA") || MainForm.m_PathSkin.EndsWith("WVGA"))
            {
                c_ITEM_HEIGHT = 42;
                c_POS_ROLL_Y = 102;
                c_DIM_ROLL_Y = 252;
                c_POS_INPUTBOX_IMAGE1_Y = 50;
                c_POS_INPUTBOX1_X = 25;
                c_POS_INPUTBOX1_Y = 60;
                c_POS_SIP_Y = 54;
            }
            else
            {
                c_ITEM_HEIGHT = 38;
                c_POS_ROLL_Y = 87;
                c_DIM_ROLL_Y = 190;
                c_POS_INPUTBOX_IMAGE1_Y = 45;
                c_POS_INPUTBOX1_X = 25;
                c_POS_INPUTBOX1_Y = 55;
                c_POS_SIP_Y = 49;
            }

            // posizioni dei pulsanti
            c_POS_TEXT_X *= MainForm.c_SCALE_TOVGA;
            // Every layout value is multiplied in place by MainForm.c_SCALE_TOVGA. Example:
            // c_POS_TEXT_Y 60 becomes 120 at scale 2.
            c_POS_TEXT_Y *= MainForm.c_SCALE_TOVGA;
            c_OFFSET_TEXT *= MainForm.c_SCALE_TOVGA;
            c_POS_TEXT_X_RIGHT *= MainForm.c_SCALE_TOVGA;

            c_OFFSET_INTERLINE_1 *= MainForm.c_SCALE_TOVGA;
            c_OFFSET_INTERLINE_2 *= MainForm.c_SCALE_TOVGA;

            // Example for a wide skin at scale 1: the list stays at (8, 102) with size 225 by 252.
            c_POS_ROLL_X *= MainForm.c_SCALE_TOVGA;
            c_POS_ROLL_Y *= MainForm.c_SCALE_TOVGA;
            c_DIM_ROLL_X *= MainForm.c_SCALE_TOVGA;
            c_DIM_ROLL_Y *= MainForm.c_SCALE_TOVGA;
            c_ITEM_HEIGHT *= MainForm.c_SCALE_TOVGA;

            c_POS_INPUTBOX_IMAGE1_X *= MainForm.c_SCALE_TOVGA;
            c_POS_INPUTBOX_IMAGE1_Y *= MainForm.c_SCALE_TOVGA;
            c_POS_INPUTBOX_IMAGE1_W *= MainForm.c_SCALE_TOVGA;
            c_POS_INPUTBOX_IMAGE1_H *= MainForm.c_SCALE_TOVGA;

            c_POS_INPUTBOX1_X *= MainForm.c_SCALE_TOVGA;
            c_POS_INPUTBOX1_Y *= MainForm.c_SCALE_TOVGA;

            // Screens wider than 240 pixels get double speed limits (50 and 10) instead of 25 and
            // 5.
            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
                c_MAX_VELOCITY = 50;
                c_STEP_VELOCITY = 10;
            }
            else
            {
                c_MAX_VELOCITY = 25;
                c_STEP_VELOCITY = 5;
            }
        }

        /// <summary>
        /// Sizes the panel to the whole screen and creates the subject text box. CreateBackBuffer
        /// relies on this size for the bitmap.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "MainPanel";

            tb_Subject = new TextBox();
            tb_Subject.BorderStyle = BorderStyle.None;
            tb_Subject.Font = new Font("Tahoma", 10, FontStyle.Regular);
            tb_Subject.BackColor = MyTool.ArrayValueToColor(MainForm.resMainInputTextBackground);
            tb_Subject.ForeColor = MyTool.ArrayValueToColor(MainForm.resMainInputTextGrayed);
            tb_Subject.Location = new Point(c_POS_INPUTBOX1_X, c_POS_INPUTBOX1_Y);
            tb_Subject.MaxLength = 128;
            tb_Subject.Text = MainForm.m_Subject;
            tb_Subject.Size = new Size(150 * MainForm.c_SCALE_TOVGA, 25 * MainForm.c_SCALE_TOVGA);
            tb_Subject.TabStop = false;
            tb_Subject.GotFocus += new EventHandler(tb_Subject_GotFocus);
            tb_Subject.LostFocus += new EventHandler(tb_Subject_LostFocus);
            this.Controls.Add(tb_Subject);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Restores the prompt when the box is left empty, and hides the keyboard whenever focus
        /// leaves the box.
        /// </summary>
        private void tb_Subject_LostFocus(object sender, EventArgs e)
        {
            // Only an empty box gets the prompt back. Any typed text stays as entered.
            if (tb_Subject.Text.Length == 0)
            {
                // Uses plain gray here, while InitializeComponent and SetSelectedTaskParameters
                // use the skin's grayed colour.
                tb_Subject.ForeColor = Color.Gray;
                tb_Subject.Text = MainForm.m_Subject;
            }

            // Hides the keyboard on every focus loss, whatever the text.
            sip.Enabled = false;
        }

        /// <summary>
        /// Removes the prompt so typing starts on an empty box, and opens the keyboard only when
        /// the main panel is the one shown.
        /// </summary>
        private void tb_Subject_GotFocus(object sender, EventArgs e)
        {
            // Compares against the prompt text itself. A subject typed to match the prompt exactly
            // is cleared the same way.
            if (tb_Subject.Text == MainForm.m_Subject)
            {
                tb_Subject.ForeColor = Color.Black;
                tb_Subject.Text = "";
            }

            // The on-screen keyboard opens only while the main panel is shown.
            if (MainForm.m_PanelNumber == (int)PanelName.Main)
            {
                // Opens the keyboard only while the main panel is the visible one.
                sip.Enabled = true;
            }
            else
            {
                sip.Enabled = false;
            }
        }

        /// <summary>
        /// Copies the current MainForm parameter texts into the date, repeat, categories and alarm
        /// rows after a sub-panel has changed them. The note row is not refreshed here.
        /// </summary>
        public void UpdateTextButton()
        {
            itemSetDateTime.Param1 = MainForm.m_DateParam;
            itemSetDateTime.Param2 = MainForm.m_DueDateParam;
            itemSetRepeat.Param1 = MainForm.m_RepeatParam;
            itemSetCategories.Param1 = MainForm.m_CategoriesParam;
            itemSetAlarm.Param1 = MainForm.m_AlarmParam;
        }

        /// <summary>
        /// Creo il double buffer
        /// </summary>
        private void CreateBackBuffer()
        {
            // Loads the skin background before the buffer is made. OnPaint copes with a null
            // result.
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.main.task.jpg");

            // Sized from this.Size, so InitializeComponent must already have set the panel to the
            // screen size.
            m_backBufferBitmap = new Bitmap(this.Size.Width, this.Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        /// <summary>
        /// On paint background overrided to do nothing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Disegna lo sfondo e poi il roll
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // fornisco lo sfondo
            if (m_backgroundImg != null)
            {
                // Stretches the whole source image to the panel size, whatever the image's own
                // size.
                m_backBuffer.DrawImage(m_backgroundImg, new Rectangle(0, 0, this.Size.Width, this.Size.Height), new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height), GraphicsUnit.Pixel);
            }

            // scrittura del titolo del Panel
            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_MainTitle, MainForm.c_SCALE_TOVGA);

            IntPtr imageDC;
            // The device context is taken from the back buffer so the COM image draws into the
            // bitmap, not onto the screen.
            imageDC = m_backBuffer.GetHdc();//imageDC è l'handle del device context di destinazione, in questo caso la backbuffer

            // sfondo di inputbox
            Rectangle rectInputBox = new System.Drawing.Rectangle(c_POS_INPUTBOX_IMAGE1_X, c_POS_INPUTBOX_IMAGE1_Y, c_POS_INPUTBOX_IMAGE1_X + c_POS_INPUTBOX_IMAGE1_W, c_POS_INPUTBOX_IMAGE1_Y + c_POS_INPUTBOX_IMAGE1_H);
            // The rectangle runs from (X, Y) to (X + W, Y + H). With X 0, Y 50, W 232 and H 38 at
            // scale 1, the image covers 0,50 to 232,88.
            m_ImgInputBox.Draw(imageDC, ref rectInputBox, IntPtr.Zero);

            // rilascio di risorse
            m_backBuffer.ReleaseHdc(imageDC);//lo rilascio dopo aver scritto su imageDC

            // disegno pulsanti
            foreach (MyTransparentButton b in this.ButtonContainer)
            {
                // Buttons are drawn after the device context is released, because the Graphics
                // object cannot be drawn on while its handle is held.
                b.Render(m_backBuffer);
            }

            // disegno backbuffer
            e.Graphics.DrawImage(this.m_backBufferBitmap, 0, 0);
        }

        /// <summary>
        /// Marks every drawn button under the touch point as pressed, vibrates if vibration is on,
        /// and repaints so the pressed image shows.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A 1 by 1 rectangle at the touch point serves as the hit test against each button's
            // bounds.
            Rectangle clickedPoint = new Rectangle(e.X, e.Y, 1, 1);
            foreach (MyTransparentButton b in ButtonContainer)
            {
                // Overlapping buttons would all be pressed, because the loop does not stop at the
                // first hit.
                if (b.Bounds.IntersectsWith(clickedPoint))
                {
                    // Vibrates for 40 on each pressed button, only when MainForm.m_bVibrationON is
                    // set.
                    if (MainForm.m_bVibrationON)
                    {
                        LED led = new LED();
                        led.Vibrate(40);
                    }

                    // Marks the button as pressed. The next paint shows its pressed image.
                    b.Pressed = true;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Completes a press only if the finger is lifted over the same button that was pressed.
        /// Lifting elsewhere just clears every button's pressed state.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle clickedPoint = new Rectangle(e.X, e.Y, 1, 1);
            foreach (MyTransparentButton b in ButtonContainer)
            {
                // A button pressed in OnMouseDown and released over itself calls MouseReleased,
                // then returns to its normal state.
                if (b.Bounds.IntersectsWith(clickedPoint))
                {
                    // se il tasto era pigiato
                    if (b.Pressed)
                    {
                        // il tasto pigiato torna in stato normale
                        b.MouseReleased();
                        // Clearing Pressed after MouseReleased puts the button back to its normal
                        // image on the repaint.
                        b.Pressed = false;
                        this.Invalidate();
                    }
                }
                else
                {
                    // Buttons outside the release point are reset, so dragging off a button
                    // cancels it without a click.
                    b.Pressed = false;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Modifica l'appuntamento in base alle impostazioni nella lista appuntamenti
        /// </summary>
        /// <param name="t"></param>
        public static void SetSelectedTaskParameters(Microsoft.WindowsMobile.PocketOutlook.Task t)
        {
            // Copies a Pocket Outlook task into the MainForm fields and row texts for editing, and
            // switches SaveAppointment into edit mode. It needs a MainPanel to have been built
            // first, because it writes to the static text box and rows the constructor creates.
            m_IsModify = true;
            // A subject that is empty or equal to the prompt text is shown as the grayed prompt,
            // just as for a new task.
            if (t.Subject != MainForm.m_Subject && t.Subject != "")
            {
                tb_Subject.ForeColor = Color.Black;
                tb_Subject.Text = t.Subject;
            }
            else
            {
                // No subject: the prompt text in the grayed colour, as for a new task.
                tb_Subject.ForeColor = MyTool.ArrayValueToColor(MainForm.resMainInputTextGrayed);
                tb_Subject.Text = MainForm.m_Subject;
            }

            // Data d'inizio
            if (t.StartDate.CompareTo(new DateTime(4501, 1, 1)) == 0)
            {
                // A start date of 4501-01-01 is the marker for no start date. It is read here and
                // written back by SaveAppointment. The day fields fall back to today so the date
                // panel has values to start from.
                MainForm.m_SetStartON = false;
                MainForm.m_StartDay = DateTime.Now.Day;
                MainForm.m_StartMonth = DateTime.Now.Month;
                MainForm.m_StartYear = DateTime.Now.Year;
                MainForm.m_DateParam = MainForm.m_NoStartEndDate;
            }
            else
            {
                MainForm.m_SetStartON = true;
                MainForm.m_StartDay = t.StartDate.Day;
                MainForm.m_StartMonth = t.StartDate.Month;
                MainForm.m_StartYear = t.StartDate.Year;

                int indexD;
                indexD = MyTool.TrovaGiorno(MainForm.m_StartDay, MainForm.m_StartMonth, MainForm.m_StartYear);
                // Builds "weekday day month year". TrovaGiorno gives the index into m_DaysValue,
                // and the month is reduced by one because m_MonthsValue is zero-based: month 3
                // reads m_MonthsValue[2].
                MainForm.m_DateParam = MainForm.m_DaysValue[indexD] + " " + MainForm.m_StartDay + " " + MainForm.m_MonthsValue[MainForm.m_StartMonth - 1] + " " + Convert.ToString(MainForm.m_StartYear);
            }
            // The date row is refreshed at once, so it no longer needs UpdateTextButton.
            itemSetDateTime.Param1 = MainForm.m_DateParam;

            // DataFine
            if (t.DueDate.CompareTo(new DateTime(4501, 1, 1)) == 0)
            {
                // Due date uses the same 4501-01-01 marker and today's fallback as the start date.
                MainForm.m_SetEndON = false;
                MainForm.m_EndDay = DateTime.Now.Day;
                MainForm.m_EndMonth = DateTime.Now.Month;
                MainForm.m_EndYear = DateTime.Now.Year;
                MainForm.m_DueDateParam = MainForm.m_NoStartEndDate;
            }
            else
            {
                MainForm.m_SetEndON = true;
                MainForm.m_EndDay = t.DueDate.Day;
                MainForm.m_EndMonth = t.DueDate.Month;
                MainForm.m_EndYear = t.DueDate.Year;

                int indexD;
                indexD = MyTool.TrovaGiorno(MainForm.m_EndDay, MainForm.m_EndMonth, MainForm.m_EndYear);
                // Same "weekday day month year" format as the start date, here built from the due
                // date fields.
                MainForm.m_DueDateParam = MainForm.m_DaysValue[indexD] + " " + MainForm.m_EndDay + " " + MainForm.m_MonthsValue[MainForm.m_EndMonth - 1] + " " + Convert.ToString(MainForm.m_EndYear);
            }
            itemSetDateTime.Param2 = MainForm.m_DueDateParam;

            // allarme
            MainForm.m_AlarmSetON = t.ReminderSet;
            // With a reminder, the alarm fields come from its time, and the row shows
            // "day/month/year, h:mm".
            if (MainForm.m_AlarmSetON)
            {
                MainForm.m_AlarmDay = t.ReminderTime.Day;
                MainForm.m_AlarmMonth = t.ReminderTime.Month;
                MainForm.m_AlarmYear = t.ReminderTime.Year;
                MainForm.m_AlarmHour = t.ReminderTime.Hour;
                MainForm.m_AlarmMinute = t.ReminderTime.Minute;

                string min = "";
                // Pads only the minute: hour 9 and minute 5 give "9:05", and minute 30 gives
                // "9:30". The hour is never padded.
                if (MainForm.m_AlarmMinute < 10)
                {
                    min = "0";
                }
                min += Convert.ToString(MainForm.m_AlarmMinute);
                MainForm.m_AlarmTimeParam = Convert.ToString(MainForm.m_AlarmHour) + ":" + min;

                itemSetAlarm.Param1 = MainForm.m_AlarmDay.ToString() + "/" + MainForm.m_AlarmMonth.ToString() + "/" + MainForm.m_AlarmYear.ToString() + ", " + MainForm.m_AlarmTimeParam;
            }
            else
            {
                // Without a reminder, the alarm defaults to the due date at the current time, so
                // the alarm panel opens with values ready.
                MainForm.m_AlarmDay = MainForm.m_EndDay;
                MainForm.m_AlarmMonth = MainForm.m_EndMonth;
                MainForm.m_AlarmYear = MainForm.m_EndYear;
                MainForm.m_AlarmHour = DateTime.Now.Hour;
                MainForm.m_AlarmMinute = DateTime.Now.Minute;
                itemSetAlarm.Param1 = MainForm.m_AlarmTextNoAlarm;
            }

            // Clears the saved-alarm flag on every task load, with or without a reminder.
            MainForm.b_AlarmDateIsSaved = false;

            // priority
            switch (t.Importance)
            {
                // Importance maps to 0, 1 and 2, the same values SaveAppointment maps back.
                case Microsoft.WindowsMobile.PocketOutlook.Importance.Low:
                    MainForm.m_PriorityValue = 0;
                    break;

                case Microsoft.WindowsMobile.PocketOutlook.Importance.Normal:
                    MainForm.m_PriorityValue = 1;
                    break;

                case Microsoft.WindowsMobile.PocketOutlook.Importance.High:
                    MainForm.m_PriorityValue = 2;
                    break;
            }

            // Status
            if (t.Complete != true)
            {
                // Incomplete tasks give status 0 and completed ones 1. SaveAppointment reads these
                // two values back.
                MainForm.m_StatusValue = 0;
            }
            else
            {
                MainForm.m_StatusValue = 1;
            }

            // sensitivity
            switch (t.Sensitivity)
            {
                // Sensitivity maps to 0 to 3, in the same order SaveAppointment uses.
                case Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Normal:
                    MainForm.m_SensitivityValue = 0;
                    break;

                case Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Personal:
                    MainForm.m_SensitivityValue = 1;
                    break;

                case Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Private:
                    MainForm.m_SensitivityValue = 2;
                    break;

                case Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Confidential:
                    MainForm.m_SensitivityValue = 3;
                    break;
            }

            // repeat
            switch (t.RecurrencePattern.RecurrenceType)
            {
                // Never
                case Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.NoRecurrence:
                    // Indexes 0 to 4 also index MainForm.m_RepeatValue below. A recurrence type
                    // outside these cases leaves m_RepeatIndex at its previous value.
                    MainForm.m_RepeatIndex = 0;
                    break;

                // Daily
                case Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Daily:
                    MainForm.m_RepeatIndex = 1;
                    break;

                // Every Week
                case Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Weekly:
                    MainForm.m_RepeatIndex = 2;
                    break;

                // Monthly
                case Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Monthly:
                    MainForm.m_RepeatIndex = 3;
                    break;

                // Every Year
                case Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Yearly:
                    MainForm.m_RepeatIndex = 4;
                    break;
            }

            // Reads the repeat text for the chosen index, and fills the repeat row with it.
            MainForm.m_RepeatParam = MainForm.m_RepeatValue[MainForm.m_RepeatIndex];
            itemSetRepeat.Param1 = MainForm.m_RepeatParam;

            // categoria
            bool categoryFound = false;
            // Exact string match on the whole category text. With duplicate entries the last match
            // wins, because the loop does not stop.
            for (int i = 0; i < MainForm.CategoriesList.Count; i++)
            {
                if (t.Categories == MainForm.CategoriesList[i])
                {
                    MainForm.m_CategoriesIndex = i;
                    categoryFound = true;
                }
            }

            if (!categoryFound)
            {
                // A category not yet known is added to both the categories panel and
                // MainForm.CategoriesList, selected, and saved. An empty category selects entry 0.
                if (t.Categories != "")
                {
                    if (MainForm.formCategories == null)
                    {
                        // The categories panel may be created here without being added to the
                        // parent's controls. SetCategories_Click adds it later through
                        // m_CategoriesPanelLoaded.
                        MainForm.formCategories = new CategoriesPanel();
                    }

                    // aggiungo la nuova categoria
                    MainForm.formCategories.AddCategoryToList(t.Categories);
                    MainForm.CategoriesList.Add(t.Categories);

                    // il parametro per Categories ha un valore (ultima categoria aggiunta)
                    MainForm.m_CategoriesIndex = MainForm.CategoriesList.Count - 1;

                    MyTool.SaveNewCategories();
                }
                else
                {
                    MainForm.m_CategoriesIndex = 0;
                }
            }

            // Entry 0 of the list is the one SaveAppointment writes back as an empty category.
            MainForm.m_CategoriesParam = MainForm.CategoriesList[MainForm.m_CategoriesIndex];
            itemSetCategories.Param1 = MainForm.m_CategoriesParam;

            // note
            MainForm.m_NoteParam = t.Body;
            // The task body becomes both the note text and the note row's parameter.
            itemSetNote.Param1 = MainForm.m_NoteParam;
        }

        /// <summary>
        /// Receives the picked row index boxed in sender and opens the matching sub-panel. The
        /// cases follow the order of the AddItem calls in the constructor, and any other index does
        /// nothing.
        /// </summary>
        public void SetMainMenuField(object sender)
        {
            m_Index = (int)sender;
            switch (m_Index)
            {
                case 0: // start date - end date
                    SetDate_Click();
                    break;

                case 1: // Options
                    SetOptions_Click();
                    break;

                case 2: // Repeat
                    SetRepeat_Click();
                    break;

                case 3: // Categories
                    SetCategories_Click();
                    break;

                case 4: // Alarm
                    SetAlarm_Click();
                    break;

                case 5: // Note
                    SetNote_Click();
                    break;
            }
        }

        /// <summary>
        /// Each Set..._Click creates its panel on first use, stores it in a static MainForm field,
        /// and adds it to the parent's controls once. Later clicks just show the existing panel.
        /// </summary>
        private void SetDate_Click()
        {
            if (MainForm.formSetDate == null)
            {
                MainForm.formSetDate = new SetDatePanel();
                this.Parent.Controls.Add(MainForm.formSetDate);
            }

            // Hides the keyboard before switching panels.
            sip.Enabled = false;
            MainForm.ShowPanel(PanelName.SetDate);
        }

        private void SetOptions_Click()
        {
            sip.Enabled = false;
            if (MainForm.formOptions == null)
            {
                MainForm.formOptions = new SetOptionsPanel();
                this.Parent.Controls.Add(MainForm.formOptions);
            }

            MainForm.ShowPanel(PanelName.SetOptionsTask);
        }

        private void SetRepeat_Click()
        {
            sip.Enabled = false;
            if (MainForm.formRepeat == null)
            {
                MainForm.formRepeat = new RepeatPanel();
                this.Parent.Controls.Add(MainForm.formRepeat);
            }

            MainForm.ShowPanel(PanelName.Repeat);
        }

        /// <summary>
        /// Unlike the other panels, creation and adding are tracked separately, because
        /// SetSelectedTaskParameters can create the categories panel without adding it to any
        /// parent.
        /// </summary>
        private void SetCategories_Click()
        {
            sip.Enabled = false;
            if (MainForm.formCategories == null)
            {
                MainForm.formCategories = new CategoriesPanel();
            }

            if (!m_CategoriesPanelLoaded)
            {
                this.Parent.Controls.Add(MainForm.formCategories);
                m_CategoriesPanelLoaded = true;
            }

            MainForm.ShowPanel(PanelName.Categories);
        }

        private void SetAlarm_Click()
        {
            sip.Enabled = false;
            if (MainForm.formAlarm == null)
            {
                MainForm.formAlarm = new AlarmPanel();
                this.Parent.Controls.Add(MainForm.formAlarm);
            }

            MainForm.ShowPanel(PanelName.Alarm);
        }

        private void SetNote_Click()
        {
            sip.Enabled = false;
            if (MainForm.formNote == null)
            {
                MainForm.formNote = new NotePanel();
                this.Parent.Controls.Add(MainForm.formNote);
            }

            MainForm.ShowPanel(PanelName.Note);
        }

        // pulsanti
        private void ab_SaveButton_Click(Object sender, EventArgs e)
        {
            if (tb_Subject.Text == "" || tb_Subject.Text == MainForm.m_Subject)
            {
                MessageBox.Show(MainForm.m_MsgErrSubject, MainForm.m_AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }

            SaveAppointment();

            if (MainForm.formDialogSend == null)
            {
                MainForm.formDialogSend = new DialogSendPanel();
                this.Parent.Controls.Add(MainForm.formDialogSend);
            }

            // The message is set before ShowPanel, so the dialog shows it when it appears.
            MainForm.formDialogSend.TextToShow = MainForm.m_MsgDateSaved;
            MainForm.ShowPanel(PanelName.DialogSend);

            // cancello i testi delle modifiche precedenti e resetto i parametri
            tb_Subject.Text = "";
            MainForm.SetDefaultParameters();

            // Rebuilds the task list so the saved task appears in it.
            MainForm.formTaskList.StartPopulateListProcess(true);
        }

        /// <summary>
        /// Returns to the task list without saving. The edited values stay in the MainForm fields.
        /// </summary>
        private void ab_CancelButton_Click(Object sender, EventArgs e)
        {
            MainForm.ShowPanel(PanelName.TaskList);
        }

        private void ab_MenuButton_Click(Object sender, EventArgs e)
        {
            if (MainForm.formOptionsMenu == null)
            {
                MainForm.formOptionsMenu = new OptionsMenuPanel();
                this.Parent.Controls.Add(MainForm.formOptionsMenu);
            }

            MainForm.ShowPanel(PanelName.Options);
        }

        /// <summary>
        /// Toggles the on-screen keyboard on each release of the keyboard button.
        /// </summary>
        private void ab_SIPButton_Click(Object sender, EventArgs e)
        {
            if (sip.Enabled == false)
            {
                sip.Enabled = true;
            }
            else
            {
                sip.Enabled = false;
            }
        }

        /// <summary>
        /// Salva l'attività nuova o modificata
        /// </summary>
        private void SaveAppointment()
        {
            Microsoft.WindowsMobile.PocketOutlook.OutlookSession session = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
            Microsoft.WindowsMobile.PocketOutlook.Task t;

            // In edit mode the existing task is changed, and the flag is cleared so the next save
            // creates a new task.
            if (m_IsModify) // modifica
            {
                t = TaskToModify;
                m_IsModify = false;
            }
            else  // nuovo
            {
                // A new task is added to the session's task collection, then filled and stored by
                // Update below.
                t = session.Tasks.Items.AddNew();
            }

            t.Subject = tb_Subject.Text;

            if (MainForm.m_SetStartON)
            {
                // Only the date part is set, from the stored day, month and year. When the start
                // is switched off, the 4501-01-01 marker is written instead.
                t.StartDate = new DateTime(MainForm.m_StartYear, MainForm.m_StartMonth, MainForm.m_StartDay);
            }
            else
            {
                t.StartDate = new DateTime(4501, 1, 1);
            }
            if (MainForm.m_SetEndON)
            {
                // Due date follows the same rule as the start date, with the same 4501-01-01
                // marker when it is switched off.
                t.DueDate = new DateTime(MainForm.m_EndYear, MainForm.m_EndMonth, MainForm.m_EndDay);
            }
            else
            {
                t.DueDate = new DateTime(4501, 1, 1);
            }

            t.Body = MainForm.m_NoteParam;

            // Values 0, 1 and 2 are the ones SetSelectedTaskParameters produced from Low, Normal
            // and High.
            switch (MainForm.m_PriorityValue)
            {
                case 0: // low
                    t.Importance = Microsoft.WindowsMobile.PocketOutlook.Importance.Low;
                    break;

                case 1: // normal
                    t.Importance = Microsoft.WindowsMobile.PocketOutlook.Importance.Normal;
                    break;

                case 2: // high
                    t.Importance = Microsoft.WindowsMobile.PocketOutlook.Importance.High;
                    break;
            }

            switch (MainForm.m_StatusValue)
            {
                // not started
                case 0:
                    // Status 0 writes the task as not complete, and 1 as complete.
                    t.Complete = false;
                    break;

                // completed
                case 1:
                    t.Complete = true;
                    break;
            }

            // sensitivity
            switch (MainForm.m_SensitivityValue)
            {
                // Sensitivity 0 to 3 maps back to Normal, Personal, Private and Confidential, in
                // the same order as on load.
                case 0:
                    t.Sensitivity = Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Normal;
                    break;

                case 1:
                    t.Sensitivity = Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Personal;
                    break;

                case 2:
                    t.Sensitivity = Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Private;
                    break;

                case 3:
                    t.Sensitivity = Microsoft.WindowsMobile.PocketOutlook.Sensitivity.Confidential;
                    break;
            }

            // repeat
            switch (MainForm.m_RepeatIndex)
            {
                // daily
                case 1:
                    t.RecurrencePattern.RecurrenceType = Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Daily;
                    break;

                // A weekly repeat falls on the weekday of the start date just set on the task, and
                // runs with no end date.
                case 2: // every week
                    t.RecurrencePattern.RecurrenceType = Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Weekly;
                    switch (t.StartDate.DayOfWeek)
                    {
                        case DayOfWeek.Sunday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Sunday;
                            break;

                        case DayOfWeek.Monday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Monday;
                            break;

                        case DayOfWeek.Tuesday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Tuesday;
                            break;

                        case DayOfWeek.Wednesday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Wednesday;
                            break;

                        case DayOfWeek.Thursday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Thursday;
                            break;

                        case DayOfWeek.Friday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Friday;
                            break;

                        case DayOfWeek.Saturday:
                            t.RecurrencePattern.DaysOfWeekMask = Microsoft.WindowsMobile.PocketOutlook.DaysOfWeek.Saturday;
                            break;
                    }
                    t.RecurrencePattern.NoEndDate = true;
                    break;

                case 3: // every month
                    t.RecurrencePattern.RecurrenceType = Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Monthly;
                    // A monthly repeat falls on the start day of the month. Yearly adds the start
                    // month, cast to the Month enumeration.
                    t.RecurrencePattern.DayOfMonth = MainForm.m_StartDay;
                    t.RecurrencePattern.NoEndDate = true;
                    break;

                case 4: // every year
                    t.RecurrencePattern.RecurrenceType = Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.Yearly;
                    t.RecurrencePattern.DayOfMonth = MainForm.m_StartDay;
                    t.RecurrencePattern.MonthOfYear = (Microsoft.WindowsMobile.PocketOutlook.Month)MainForm.m_StartMonth;
                    t.RecurrencePattern.NoEndDate = true;
                    break;

                case 0: // never
                    t.RecurrencePattern.RecurrenceType = Microsoft.WindowsMobile.PocketOutlook.RecurrenceType.NoRecurrence;
                    break;
            }

            // The first list entry is written as an empty category. Any other selected name is
            // written as it is.
            if (MainForm.m_CategoriesParam != MainForm.CategoriesList[0])
            {
                t.Categories = MainForm.m_CategoriesParam;
            }
            else
            {
                t.Categories = "";
            }

            if (!MainForm.m_AlarmSetON)
            {
                t.ReminderSet = false;
            }
            else
            {
                t.ReminderSet = true;
                // Reminder time is built from the stored alarm fields, with seconds set to 0.
                t.ReminderTime = new DateTime(MainForm.m_AlarmYear, MainForm.m_AlarmMonth, MainForm.m_AlarmDay, MainForm.m_AlarmHour, MainForm.m_AlarmMinute, 0);
            }

            // Stores the task and then disposes the session. Every change above is saved only by
            // this call.
            t.Update();
            session.Dispose();

            // Marks the application as saved, and records the subject and date texts just written.
            MainForm.b_AppIsSaved = true;

            m_OldSubject = tb_Subject.Text;
            m_OldDate = MainForm.m_DateParam;
            m_OldDueDate = MainForm.m_DueDateParam;
        }
    }
}
