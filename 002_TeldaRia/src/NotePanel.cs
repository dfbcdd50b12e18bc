/*
 * Shows a full-screen editor for a note: a multiline text box over a skinned background, with
 * save, keyboard and cancel buttons drawn on the panel. SetVGAMode picks the box geometry from
 * MainForm.m_ScreenHeight before the box is built, and the images are loaded before the buttons
 * receive them. Save copies the text into MainForm.m_NoteParam and into Param1 of the main panel's
 * note item; cancel only switches back. The buttons are painted through a back buffer in OnPaint
 * and hit-tested by OnMouseDown and OnMouseUp.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace TeldaRia
{
    public class NotePanel : Panel
    {

        /// <summary>
        /// Text box position and size in screen pixels, set by SetVGAMode; they stay 0 for any
        /// screen height it does not list.
        /// </summary>
        int m_NotePosX;
        int m_NotePosY;
        int m_NotePosWidth;
        int m_NotePosHeight;
        /// <summary>
        /// Public. Neither the save path nor the cancel path clears it, so text typed here remains
        /// in the box after the panel is left.
        /// </summary>
        public TextBox tb_Note;

        /// <summary>
        /// Soft input panel, shown when the note box gets focus or the keyboard button is released;
        /// nothing in this class hides it.
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel sip = new Microsoft.WindowsCE.Forms.InputPanel();

        private Bitmap m_backBufferBitmap = null;
        private Graphics m_backBuffer = null;
        private Bitmap m_backgroundImg;

        private IImage m_ImgSaveButtonUp;
        private IImage m_ImgSaveButtonDown;
        private IImage m_ImgSIPButtonUp;
        private IImage m_ImgSIPButtonDown;
        private IImage m_ImgCancelButtonUp;
        private IImage m_ImgCancelButtonDown;

        private MyTransparentButton ab_SaveButton;
        private MyTransparentButton ab_SIPButton;
        private MyTransparentButton ab_CancelButton;

        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();
        public NotePanel()
        {

            this.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new Point(0, 0);
            this.Name = "NoteForm";

            // SetVGAMode must run before tb_Note is built, because the box's location and size
            // come from the fields it sets. LoadImageFile must run before the buttons receive its
            // images.
            SetVGAMode();
            CreateBackBuffer();
            LoadImageFile();

            tb_Note = new TextBox();
            tb_Note.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tb_Note.Font = new System.Drawing.Font("Tahoma", 10, FontStyle.Regular);
            tb_Note.ForeColor = MyTool.ArrayValueToColor(MainForm.resNoteInputText);
            tb_Note.BackColor = MyTool.ArrayValueToColor(MainForm.resNoteInputTextBackground);
            tb_Note.Location = new System.Drawing.Point(m_NotePosX, m_NotePosY);
            // Holds up to 15000 characters over several lines.
            tb_Note.MaxLength = 15000;
            tb_Note.Multiline = true;
            tb_Note.GotFocus += new System.EventHandler(this.tb_Note_GotFocus);
            tb_Note.Size = new Size(m_NotePosWidth, m_NotePosHeight);
            this.Controls.Add(tb_Note);


			// Buttons are created in the order save, keyboard, cancel, which is also the order
			// ButtonContainer renders and hit-tests them.
			ab_SaveButton = new MyTransparentButton();
            ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
            ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
            ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
            ab_SaveButton.ButtonReleased += new EventHandler(ab_SaveButton_Click);
			ButtonContainer.Add(ab_SaveButton);

            ab_SIPButton = new MyTransparentButton();
            ab_SIPButton.Size(103, MainForm.m_ButtonPosY, 36, 36);
            ab_SIPButton.ImageUp = m_ImgSIPButtonUp;
            ab_SIPButton.ImageDown = m_ImgSIPButtonDown;
            ab_SIPButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SIPButton.SetType = MyTransparentButton.ButtonType.SIP;
            ab_SIPButton.ButtonReleased += new EventHandler(ab_SIPButton_Click);
            ButtonContainer.Add(ab_SIPButton);

            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
            ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
			ButtonContainer.Add(ab_CancelButton);

            sip.EnabledChanged += new System.EventHandler(sip_EnabledChanged);
        }

        /// <summary>
        /// Four fixed layouts keyed by screen height; the 640 and 800 layouts are the 320 and 400
        /// ones with every value doubled. For example, 320 gives (12, 75), 218 by 180, and 640
        /// gives (24, 150), 436 by 360.
        /// </summary>
        private void SetVGAMode()
        {
            // VGA Mode            
            if (MainForm.m_ScreenHeight == 320)
            {
                m_NotePosX = 12;
                m_NotePosY = 75;
                m_NotePosWidth = 218;
                m_NotePosHeight = 180;
            }
            else if (MainForm.m_ScreenHeight == 400)
            {
                m_NotePosX = 12;
                m_NotePosY = 75;
                m_NotePosWidth = 218;
                m_NotePosHeight = 260;
            }
            else if (MainForm.m_ScreenHeight == 640)
            {
                m_NotePosX = 24;
                m_NotePosY = 150;
                m_NotePosWidth = 436;
                m_NotePosHeight = 360;
            }
            else if (MainForm.m_ScreenHeight == 800)
            {
                m_NotePosX = 24;
                m_NotePosY = 150;
                m_NotePosWidth = 436;
                m_NotePosHeight = 520;
            }
        }

        /// <summary>
        /// OnPaint stretches the notes background over the panel; the back buffer matches the panel
        /// size set in the constructor.
        /// </summary>
        private void CreateBackBuffer()
        {
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.notes.jpg");
            m_backBufferBitmap = new Bitmap(Size.Width, Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        private void LoadImageFile()
        {
            // Creates the COM object registered under this CLSID as an IImagingFactory and loads
            // each button PNG from the skin folder beside the executable.
            IImagingFactory imgFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            string fileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Skins\" + MainForm.m_PathSkin;
            try
            {
                imgFactory.CreateImageFromFile(fileName + @"\save.button.png", out m_ImgSaveButtonUp);
                imgFactory.CreateImageFromFile(fileName + @"\save.button.over.png", out m_ImgSaveButtonDown);
                imgFactory.CreateImageFromFile(fileName + @"\keyboard.button.png", out m_ImgSIPButtonUp);
                imgFactory.CreateImageFromFile(fileName + @"\keyboard.button.over.png", out m_ImgSIPButtonDown);
                imgFactory.CreateImageFromFile(fileName + @"\cancel.button.png", out m_ImgCancelButtonUp);
                imgFactory.CreateImageFromFile(fileName + @"\cancel.button.over.png", out m_ImgCancelButtonDown);
            }
            catch
            {
                // A failure in any of the loads shows MainForm.m_MsgErrLoadImg and asks the
                // application to exit.
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                System.Windows.Forms.Application.Exit();
            }
        }


        /// <summary>
        /// Empty so the panel is not erased before OnPaint draws the full frame, which avoids
        /// flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Composes background, title and buttons off-screen, then copies the frame in one draw;
        /// the text box is a child control and paints itself.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_backgroundImg != null)
            {
                m_backBuffer.DrawImage(
                  m_backgroundImg,
                    new Rectangle(0, 0, Size.Width, Size.Height),
                    new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height),
                    GraphicsUnit.Pixel);
            }
            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_NoteTitle, MainForm.c_SCALE_TOVGA);

			foreach (MyTransparentButton bi in ButtonContainer)
				bi.Render(m_backBuffer);

			e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
        }

		/// <summary>
		/// Presses each button under the tap, vibrating first when MainForm.m_bVibrationON is set.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Rectangle mouseFinger = new Rectangle(e.X, e.Y, 1, 1);
			foreach (MyTransparentButton bi in ButtonContainer)
			{
				if (bi.Bounds.IntersectsWith(mouseFinger))
				{
					if (MainForm.m_bVibrationON)
					{
						LED VibrationNotification = new LED();
						VibrationNotification.Vibrate(40);
					}
					bi.Pressed = true;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Calls MouseReleased only for a button that was pressed and is still under the finger;
		/// all others are unpressed, so dragging off a button cancels it.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Rectangle mouseFinger = new Rectangle(e.X, e.Y, 1, 1);
			foreach (MyTransparentButton bi in ButtonContainer)
			{
				if (bi.Bounds.IntersectsWith(mouseFinger))
				{
					if (bi.Pressed)
					{
						bi.MouseReleased();
						bi.Pressed = false;
						this.Invalidate();
					}
				}
				else
				{
					bi.Pressed = false;
					this.Invalidate();
				}
			}
		}

        /// <summary>
        /// Shows the input panel when the note box gets focus, unless it is already shown.
        /// </summary>
        private void tb_Note_GotFocus(object sender, EventArgs e)
        {
            if (sip.Enabled != true)
                sip.Enabled = true;
        }

        /// <summary>
        /// Shows the input panel even when tb_Note already has focus, a case in which GotFocus
        /// would not fire again.
        /// </summary>
        private void ab_SIPButton_Click(object sender, EventArgs e)
        {
            sip.Enabled = true;
        }

        private void sip_EnabledChanged(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Commits the text: stores it in MainForm.m_NoteParam and as Param1 of the main panel's
		/// note item, then shows the main panel.
		/// </summary>
		private void ab_SaveButton_Click(object sender, EventArgs e)
		{
			MainForm.m_NoteParam = tb_Note.Text;
			MainPanel.itemSetNote.Param1 = MainForm.m_NoteParam;
			MainForm.ShowPanel(PanelName.Main);
		}

		/// <summary>
		/// Returns without touching MainForm.m_NoteParam, so the saved note stays as it was.
		/// </summary>
		private void ab_CancelButton_Click(object sender, EventArgs e)
		{
			MainForm.ShowPanel(PanelName.Main);
		}
    }
}
