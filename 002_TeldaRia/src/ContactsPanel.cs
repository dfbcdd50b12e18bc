/*
 * Shows a full-screen contact picker from which the current task is sent by SMS. The constructor
 * builds a kinetic contact list and starts a background thread. That thread reads every Outlook
 * contact with a non-empty mobile number and marshals each one into the list. While loading,
 * OnPaint draws a turning three-dot animation that a 250 ms timer keeps redrawing; once the thread
 * flags the list as filled, the next paint ends the list update and shows it. Picking a contact
 * stores the picked string in the static SendTo, and the send button builds the message from
 * MainPanel.TaskToModify, sends it and shows the result dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;


using Microsoft.WindowsMobile.PocketOutlook;

namespace TeldaRia
{
    public class ContactsPanel : Panel
    {
        /// <summary>
        /// Position and size of the list area in 240-pixel-wide units. InitializeComponent replaces
        /// them per skin (WQVGA/WVGA or others) and doubles them when the screen is wider than 240
        /// pixels. OnPaint and DrawAnimation place their text and dots from them.
        /// </summary>
        int c_POS_ROLL_X = 12;
        int c_POS_ROLL_Y = 70;
        int c_DIM_ROLL_X = 217;
        /// <summary>
        /// Set only in InitializeComponent, from MainForm.m_KineticRadioHeight, plus 14 on skins
        /// that are neither WQVGA nor WVGA.
        /// </summary>
        int c_DIM_ROLL_Y;

        /// <summary>
        /// Row height handed to the list as ItemHeight: 40, or 80 when the screen is wider than 240
        /// pixels.
        /// </summary>
        int c_ITEM_HEIGHT = 40;

        /// <summary>
        /// Scrolling limits handed to the list: 20 and 4 on a 240-wide screen, 50 and 10 when
        /// wider.
        /// </summary>
        int c_MAX_VELOCITY;
        int c_STEP_VELOCITY;

        /// <summary>
        /// Static, so every ContactsPanel shares this one field; each constructor replaces it with
        /// a new control in InitializeComponent.
        /// </summary>
        static KContactControl k_ContactList;

        /// <summary>
        /// Off-screen bitmap the size of the panel; OnPaint draws the whole frame here and copies
        /// it to the screen in one call.
        /// </summary>
        Bitmap m_backBufferBitmap;
        Graphics m_backBuffer;

        Bitmap m_backgroundImg;

        IImage m_ImgSendButtonUp;
        IImage m_ImgSendButtonDown;

        IImage m_ImgCancelButtonUp;
        IImage m_ImgCancelButtonDown;

        /// <summary>
        /// String picked in the list, written by SetContactField and checked by SendAppointment;
        /// being static, it keeps the last pick across panel instances and after cancel.
        /// </summary>
        public static string SendTo;
        Task taskShowing = new Task();

        private enum DrawingStatus
        {
            Loading,
            NullItems,
            Normal
        };

        /// <summary>
        /// Starts as Loading, the enum's first value. The loader thread writes NullItems or Normal,
        /// and OnPaint on the UI thread reads it to choose what to draw.
        /// </summary>
        DrawingStatus m_DrawingStatus;
        // Effetto animazione attesa
        System.Windows.Forms.Timer m_WaitTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Index of the first of the three animation dots, kept between 0 and 7 by DrawAnimation.
        /// </summary>
        int m_FramePosition;
        // Coseni e seni per animazione
        double[] CosValue = {1, 0.707, 0, -0.707, -1, -0.707, 0, 0.707, 1, 0.707, 0};
        /// <summary>
        /// Pairs with CosValue in 45 degree steps: indices 0 to 7 cover one turn and 8 to 10 repeat
        /// the start, so frame 7 can read indices 8 and 9 without wrapping.
        /// </summary>
        double[] SinValue = {0, 0.707, 1, 0.707, 0, -0.707, -1, -0.707, 0, 0.707, 1};
        // ---------------------------------------------

        bool m_bContactLoaded;
        /// <summary>
        /// Runs PopulateContactList; OnPaint calls Abort on it once the status is Normal.
        /// </summary>
        Thread backThread;

        MyTransparentButton ab_SendButton;
        MyTransparentButton ab_CancelButton;

        /// <summary>
        /// Drawn by OnPaint and hit-tested by OnMouseDown and OnMouseUp in insertion order: send,
        /// then cancel.
        /// </summary>
        List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();

        //------------------------------------------------------------------
        /// <summary>
        /// Costuttore
        /// </summary>
        public ContactsPanel()
        {
            // Must run first: it creates k_ContactList, used just below, and sets the panel size
            // that CreateBackBuffer reads.
            InitializeComponent();

            CreateBackBuffer();

            k_ContactList.Visible = false;
            // The list stays in update mode while the thread adds items; OnPaint calls EndUpdate
            // once the status is Normal.
            k_ContactList.BeginUpdate();

            // Loading runs off the UI thread so paints and the waiting animation continue
            // meanwhile; each add is marshalled back with Invoke.
            backThread = new Thread(new ThreadStart(PopulateContactList));
            backThread.Start();

            // Creates the COM imaging factory from its class id; it loads the PNG button images as
            // IImage objects.
            Type factoryType = System.Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E"));
            IImagingFactory pImgFactory = (IImagingFactory)Activator.CreateInstance(factoryType);

            string skinPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Skin images are read from the Skins subfolder named by MainForm.m_PathSkin, beneath
            // the folder of the running assembly.
            skinPath = skinPath + @"\Skins\" + MainForm.m_PathSkin;

            // A failure on any of the four image loads shows the load error and asks the
            // application to exit.
            try
            {
                pImgFactory.CreateImageFromFile(skinPath + @"\send.button.png", out m_ImgSendButtonUp);
                pImgFactory.CreateImageFromFile(skinPath + @"\send.button.over.png", out m_ImgSendButtonDown);

                pImgFactory.CreateImageFromFile(skinPath + @"\cancel.button.png", out m_ImgCancelButtonUp);
                pImgFactory.CreateImageFromFile(skinPath + @"\cancel.button.over.png", out m_ImgCancelButtonDown);
            }
            catch
            {
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }

            ab_SendButton = new MyTransparentButton();
            ab_SendButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_SendButton.ImageUp = m_ImgSendButtonUp;
            ab_SendButton.ImageDown = m_ImgSendButtonUp; // Non è previsto
            ab_SendButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SendButton.SetType = MyTransparentButton.ButtonType.Save;
            // The send and cancel actions hang on ButtonReleased; OnMouseUp calls MouseReleased
            // only on a button released while pressed.
            ab_SendButton.ButtonReleased += new EventHandler(ab_SendButton_Click);
            ButtonContainer.Add(ab_SendButton);

            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
            ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
            ButtonContainer.Add(ab_CancelButton);

            // Timer evento per aggiornare la finestra
            m_WaitTimer.Interval = 250;
            // The timer is enabled only by OnPaint in the Loading state; each tick just forces
            // another paint.
            m_WaitTimer.Tick += new EventHandler(m_WaitTimer_Tick);
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Inizializza il componente
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            if (MainForm.m_PathSkin.EndsWith("WQVGA") || MainForm.m_PathSkin.EndsWith("WVGA"))
            {
                c_POS_ROLL_Y = 74;
                c_POS_ROLL_X = 12;
                c_DIM_ROLL_Y = MainForm.m_KineticRadioHeight; //202;
                c_DIM_ROLL_X = 217;
            }
            else
            {
                // 230 x 320 iPaq
                c_POS_ROLL_Y = 60;
                c_POS_ROLL_X = 13;
                c_DIM_ROLL_Y = MainForm.m_KineticRadioHeight + 14; //216;
                c_DIM_ROLL_X = 214;
            }


            Rectangle rectScreen = Screen.PrimaryScreen.Bounds;

            if (rectScreen.Width > 240)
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
                c_MAX_VELOCITY = 20;
                c_STEP_VELOCITY = 4;
            }

            this.Size = new Size(rectScreen.Width, rectScreen.Height);
            this.Location = new Point(0, 0);
            this.Name = "ContactsForm";

            k_ContactList = new KContactControl();
            k_ContactList.Location = new Point(c_POS_ROLL_X, c_POS_ROLL_Y);
            k_ContactList.Width = c_DIM_ROLL_X;
            k_ContactList.Height = c_DIM_ROLL_Y;
            k_ContactList.ItemWidth = c_DIM_ROLL_X;
            k_ContactList.ItemHeight = c_ITEM_HEIGHT;
            k_ContactList.MaxVelocity = c_MAX_VELOCITY;
            k_ContactList.StepVelocity = c_STEP_VELOCITY;
            k_ContactList.ScaleToVGA = MainForm.c_SCALE_TOVGA;

            // Colori
            k_ContactList.ScrollBarColor = MyTool.ArrayValueToColor(MainForm.resContactScrollbar);
            k_ContactList.ScrollBarTextColor = MyTool.ArrayValueToColor(MainForm.resContactScrollbarText);

            k_ContactList.NameTextColor = MyTool.ArrayValueToColor(MainForm.resContactName);
            k_ContactList.NameSelectedTextColor = MyTool.ArrayValueToColor(MainForm.resContactNameSelected);
            k_ContactList.NumberTextColor = MyTool.ArrayValueToColor(MainForm.resContactNumber);

            k_ContactList.SelectedColor = MyTool.ArrayValueToColor(MainForm.resContactSelected);

            k_ContactList.OnPickContact += new PickerEventHandler(SetContactField);

            this.Controls.Add(k_ContactList);
            //------------------------------------------------

            this.ResumeLayout(false);
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Costruisce il buffer di paint
        /// </summary>
        private void CreateBackBuffer()
        {
            // The back buffer takes the panel's current size, the full screen set by
            // InitializeComponent, so this must run after it.
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.contacts.jpg");
            m_backBufferBitmap = new Bitmap(this.Size.Width, this.Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gestione sfondo
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Disegno
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Se è stato definito un background disegnalo
            if (m_backgroundImg != null)
            {
                Rectangle rectSrcBackImg = new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height);
                // The background image is stretched from its own size over the whole panel.
                Rectangle rectDstBackImg = new Rectangle(0, 0, this.Size.Width, this.Size.Height);

                m_backBuffer.DrawImage(m_backgroundImg, rectDstBackImg, rectSrcBackImg, GraphicsUnit.Pixel);
            }

            // Titolo
            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_ContactTitle, MainForm.c_SCALE_TOVGA);

            // Disegna i pulsanti
            foreach (MyTransparentButton ButtonItem in ButtonContainer)
            {
                ButtonItem.Render(m_backBuffer);
            }

            // Status text box: 20 pixels below the list top, list width, 40 high; on a WQVGA skin
            // with a 240-wide screen that is (12, 94, 217, 40).
            Rectangle rectString = new Rectangle(c_POS_ROLL_X,
                                                 c_POS_ROLL_Y + 20,
                                                 c_DIM_ROLL_X,
                                                 40);

            StringFormat UpFormat = new StringFormat();

            switch (m_DrawingStatus)
            {
                case DrawingStatus.Loading:
                    UpFormat.Alignment = StringAlignment.Center;
                    UpFormat.LineAlignment = StringAlignment.Near;

                    m_backBuffer.DrawString("Loading...",
                                             new Font("Tahoma", 10, FontStyle.Regular),
                                             new SolidBrush(Color.LightGray),
                                             rectString,
                                             UpFormat);

                    // Enabling the timer here makes it repaint every 250 ms while loading; each
                    // repaint advances the animation one frame and picks up the status once the
                    // loader thread switches it.
                    m_WaitTimer.Enabled = true;
                    DrawAnimation(m_backBuffer);
                    break;

                // Shown when no contact has a mobile number; the list itself is never made visible
                // in this state.
                case DrawingStatus.NullItems:
                    UpFormat.Alignment = StringAlignment.Center;
                    UpFormat.LineAlignment = StringAlignment.Near;

                    m_backBuffer.DrawString(MainForm.m_MsgNoContact,
                                             new Font("Tahoma", 10, FontStyle.Bold),
                                             new SolidBrush(Color.Black),
                                             rectString,
                                             UpFormat);
                    break;

                // These steps run on every paint in the Normal state, not only the first: Abort on
                // the loader thread, stop the timer, end the list update and make the list
                // visible.
                case DrawingStatus.Normal:
                    backThread.Abort();
                    m_WaitTimer.Enabled = false;
                    k_ContactList.EndUpdate();
                    k_ContactList.Visible = true;
                    break;
            }

            // One copy of the finished frame; OnPaintBackground is empty, so nothing erases the
            // screen before this.
            e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gestisce l'evento del timer e aggiorna la finestra
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_WaitTimer_Tick(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Crea l'animazione di attesa popolamento lista
        /// </summary>
        /// <param name="gx"></param>
        private void DrawAnimation(Graphics gx)
        {
            int x, y;
            // Radius and dot size scale with MainForm.c_SCALE_TOVGA; the circle centre uses an
            // integer half of the list's X position plus width, and sits 60 scaled pixels below
            // the list top.
            int radius = 15 * MainForm.c_SCALE_TOVGA;
            int diameter = 6 * MainForm.c_SCALE_TOVGA;

            // With a scale of 1 on a WQVGA skin the centre is ((12+217)/2, 74+60) = (114, 134). At
            // frame 0 the dots' top-left corners are (129, 134), (124, 144) and (114, 149).
            // Positive sine moves down the screen, so the dots travel clockwise.
            x = (int)(((c_POS_ROLL_X + c_DIM_ROLL_X) / 2) + (radius * CosValue[m_FramePosition]));
            y = (int)((c_POS_ROLL_Y + 60 * MainForm.c_SCALE_TOVGA) + (radius * SinValue[m_FramePosition]));
            // Dots go from dark to white, with the white one leading in the direction of travel.
            gx.FillEllipse(new SolidBrush(Color.DarkGray), x, y, diameter, diameter);

            x = (int)(((c_POS_ROLL_X + c_DIM_ROLL_X) / 2) + (radius * CosValue[m_FramePosition + 1]));
            y = (int)((c_POS_ROLL_Y + 60 * MainForm.c_SCALE_TOVGA) + (radius * SinValue[m_FramePosition + 1]));
            gx.FillEllipse(new SolidBrush(Color.LightGray), x, y, diameter, diameter);

            x = (int)(((c_POS_ROLL_X + c_DIM_ROLL_X) / 2) + (radius * CosValue[m_FramePosition + 2]));
            y = (int)((c_POS_ROLL_Y + 60 * MainForm.c_SCALE_TOVGA) + (radius * SinValue[m_FramePosition + 2]));
            gx.FillEllipse(new SolidBrush(Color.White), x, y, diameter, diameter);

            m_FramePosition++;
            // After frame 7 the counter returns to 0, so the indices read stay within 0 to 9.
            if (m_FramePosition == 8)
            {
                m_FramePosition = 0;
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Popola la listbox con la lista contatti
        /// </summary>
        public void PopulateContactList()
        {
            OutlookSession session = new OutlookSession();

            // Restrict keeps only contacts whose mobile number is not empty.
            ContactCollection contacts = session.Contacts.Items.Restrict("[MobileTelephoneNumber] <> \"\"");
            
            // With no match the list is never filled; the session is released and the status
            // switches to NullItems.
            if (contacts.Count == 0)
            {
                session.Dispose();
                m_bContactLoaded = true;
                m_DrawingStatus = DrawingStatus.NullItems;
                return;
            }

            for (int i = 0; i < contacts.Count; i++)
            {
                // Invoke runs kListAddItem synchronously on the thread that owns the list; the
                // contact travels in the sender slot of the EventHandler signature.
                k_ContactList.Invoke(new EventHandler(kListAddItem), new object[2] { contacts[i], EventArgs.Empty });
            }
            session.Dispose();

            m_bContactLoaded = true;
            // Set only after the last item is added, so OnPaint ends the list update on a complete
            // list.
            m_DrawingStatus = DrawingStatus.Normal;
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Aggiunge una voce alla lista kinetic, viene richiamata da un thread per
        /// dare la sensazione di animazione durante il caricamento dei dati
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void kListAddItem(object obj, EventArgs e)
        {
            Contact item = (Contact)obj;
            // FileAs supplies the display name, the mobile number the second line, and Picture the
            // thumbnail.
            k_ContactList.AddItem(item.FileAs, item.MobileTelephoneNumber, item.Picture);
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gestiste pressione sul pulsante di chiusura
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The touch point becomes a 1 by 1 rectangle so it can be tested against each button's
            // Bounds.
            Rectangle p_Pos = new Rectangle(e.X, e.Y, 1, 1);

            // Controlla se il punto è dentro un pulsante
            foreach (MyTransparentButton ButtonItem in ButtonContainer)
            {
                // Se il punto in cui ho premuto è dentro un pulsante rettangolare
                if (ButtonItem.Bounds.IntersectsWith(p_Pos))
                {
                    // Vibrazione
                    if (MainForm.m_bVibrationON)
                    {
                        LED LedVibration = new LED();
                        LedVibration.Vibrate(40);
                    }

                    // Every button containing the point is marked pressed, and the panel is
                    // repainted to show it.
                    ButtonItem.Pressed = true;
                    this.Invalidate();
                }
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gestisce il rilascio
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle p_Pos = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton ButtonItem in ButtonContainer)
            {
                // A button fires only when released inside its bounds while still pressed; any
                // button outside the release point loses its pressed state, so sliding off
                // cancels. Example: press send, release over cancel: send is cleared without
                // firing, and cancel, not pressed, does nothing.
                if (ButtonItem.Bounds.IntersectsWith(p_Pos))
                {
                    // Controlla se il pulsante cliccato è esso stesso
                    // a sua volta premuto
                    if (ButtonItem.Pressed)
                    {
                        ButtonItem.MouseReleased();
                        ButtonItem.Pressed = false;
                        this.Invalidate();
                    }
                }
                else
                {
                    ButtonItem.Pressed = false;
                    this.Invalidate();
                }
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Imposta il testo 
        /// </summary>
        /// <param name="sender"></param>
        public void SetContactField(object sender)
        {
            // The picked value arrives as sender; a non-string value would make the cast throw.
            SendTo = (string)sender;
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Files -> Save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ab_SendButton_Click(object sender, EventArgs e)
        {
            SendAppointment();
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Files-> Cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ab_CancelButton_Click(object sender, EventArgs e)
        {
            // Returns to the task list without sending; SendTo keeps the last pick.
            MainForm.ShowPanel(PanelName.TaskList);
        }

        /// <summary>
        /// Builds the proposal text for MainPanel.TaskToModify, sends it by SMS to SendTo and shows
        /// the outcome in the shared send dialog.
        /// </summary>
        public void SendAppointment()
        {
            String sBody = "";
            string txtResult;

            // Verifica che sia stato inserito il numero
            if (SendTo == null)
            {
                // Without a picked contact nothing is sent; the box shows the panel title text.
                MessageBox.Show(MainForm.m_ContactTitle, MainForm.m_AppName);
                return;
            }

            // Genera il messaggio
            SmsCreator.SmsCreateProposalMessages(MainPanel.TaskToModify, ref sBody);

            // Costruisco il messaggio SMS
            SmsMessage message = new SmsMessage(SendTo, sBody);

            // Only SmsException is caught, and its message replaces the success text in the
            // dialog; any other exception leaves this method before the dialog is shown.
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Show();
                message.Send();

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.Cursor.Hide();

                txtResult = MainForm.m_MsgSmsSent;

            }
            catch (SmsException ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.Cursor.Hide();
                txtResult = ex.Message;
            }

            // Visualizza la finestra di dialogo
            if (MainForm.formDialogSend == null)
            {
                // The send dialog is created once, stored in MainForm.formDialogSend and added to
                // this panel's parent; later sends reuse it and only change its text.
                MainForm.formDialogSend = new DialogSendPanel();
                this.Parent.Controls.Add(MainForm.formDialogSend);
            }

            MainForm.formDialogSend.TextToShow = txtResult;
            MainForm.ShowPanel(PanelName.DialogSend);
        }

        /// <summary>
        /// Copies the subject text and the start and due dates from MainForm into taskShowing. The
        /// DateTime constructor throws ArgumentOutOfRangeException if the stored day, month and
        /// year form no valid date.
        /// </summary>
        private void CreateAppointmentData()
        {
            taskShowing.Subject = MainPanel.tb_Subject.Text;

            // Month values are stored from 1 to 12, like DateTime.Month.
            taskShowing.StartDate = new DateTime(MainForm.m_StartYear, MainForm.m_StartMonth, MainForm.m_StartDay);

            taskShowing.DueDate = new DateTime(MainForm.m_EndYear, MainForm.m_EndMonth, MainForm.m_EndDay);
        }
    }
}
