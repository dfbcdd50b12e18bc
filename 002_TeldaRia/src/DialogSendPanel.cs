/*
 * Shows a full-screen message over a dimmed backdrop with a single close button. Construction
 * scales the text and message-box coordinates by the VGA factor, loads the background bitmap and
 * both images, and sets the button's release event to switch to the task list. Each paint blends
 * the background over the screen, draws the message box, centers TextToShow in its rectangle and
 * renders the button. A release over the button fires its action only if the press also began on
 * it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace TeldaRia
{
	// Class
	public class DialogSendPanel:Panel
	{
		#region Variables
		private Bitmap m_BackImage;

		private IImage m_MessageBox;
		private IImage m_ImgCloseButton;
		private MyTransparentButton ab_CloseButton;

		public string TextToShow;
		
		/// <summary>
		/// Base layout values; InitializeComponent multiplies each by MainForm.c_SCALE_TOVGA, so at
		/// a factor of 2 the text box starts at (40, 200).
		/// </summary>
		private int c_TEXT_POS_X    = 20;
		private int c_TEXT_POS_Y    = 100;
		private int c_TEXT_WIDTH    = 200;
		private int c_TEXT_HEIGHT   = 100;
		                                                  
		private int c_MSGBOX_POS_X    = 10;
		private int c_MSGBOX_POS_Y    = 50;
		private int c_MSGBOX_WIDTH    = 220;
		private int c_MSGBOX_HEIGHT   = 198;
		
		private StringFormat m_stringFormat = new StringFormat();
		#endregion
		
		// Constructor
		public DialogSendPanel()
		{
			InitializeComponent();
			m_stringFormat.Alignment = StringAlignment.Center;
			m_stringFormat.LineAlignment = StringAlignment.Near;
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// Accommodate VGA
			c_TEXT_POS_X  *= MainForm.c_SCALE_TOVGA;
			c_TEXT_POS_Y  *= MainForm.c_SCALE_TOVGA;
			c_TEXT_WIDTH  *= MainForm.c_SCALE_TOVGA;
			c_TEXT_HEIGHT *= MainForm.c_SCALE_TOVGA;
			c_MSGBOX_POS_X  *= MainForm.c_SCALE_TOVGA;
			c_MSGBOX_POS_Y  *= MainForm.c_SCALE_TOVGA;
			c_MSGBOX_WIDTH  *= MainForm.c_SCALE_TOVGA;
			c_MSGBOX_HEIGHT *= MainForm.c_SCALE_TOVGA;
			
			// Defining panel
			this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
			this.Location = new Point(0, 0);
			this.Name = "DialogSendForm";
			//-------------
			m_BackImage = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.alpha.jpg");
			//-------------
			// Accommodate 64 ARGB
			Guid CLSID_ImagingFactory = new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E");
			Type typeImgFactory = Type.GetTypeFromCLSID(CLSID_ImagingFactory);
			IImagingFactory imagingFactory = (IImagingFactory)Activator.CreateInstance(typeImgFactory);
			//-------------
			string pathImages = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +"\\Skins\\" + MainForm.m_PathSkin;
			try {
			imagingFactory.CreateImageFromFile(pathImages+"\\message.box.png", out m_MessageBox);
			imagingFactory.CreateImageFromFile(pathImages+"\\cancel.button.rounded.png", out m_ImgCloseButton);
			} catch (Exception) {
				MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
				Application.Exit();
			}
			
			//--------------
			ab_CloseButton = new MyTransparentButton();
			ab_CloseButton.Size(68, 200, 103, 31);
			ab_CloseButton.ImageUp = m_ImgCloseButton;
			ab_CloseButton.Text1 = MainForm.m_CloseButton;
			ab_CloseButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			ab_CloseButton.SetType = MyTransparentButton.ButtonType.Cancel;
			ab_CloseButton.ButtonReleased += new EventHandler(ab_CloseButton_Click);
			//--------------
			this.ResumeLayout(false);
		}
		/// <summary>
		/// OnPaint covers the whole screen itself, so no separate erase is needed.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do Nothing..!
		}
		// Paint overide
		protected override void OnPaint(PaintEventArgs e)
		{
			//****************
			// Background Image
			//****************
			Graphics g = Graphics.FromImage(m_BackImage);
			
			using (g)
			{					
				IntPtr hdc = e.Graphics.GetHdc();
				IntPtr hdcBackImage = g.GetHdc();
				// Semi-Alpha blending
				BlendFunction bf = new BlendFunction();
				bf.BlendOp = 0x00; // Blend source to target
				bf.BlendFlags = 0;
				// With AlphaFormat 0, per-pixel alpha is ignored and the whole image is drawn at a
				// constant 235 of 255 opacity.
				bf.SourceConstantAlpha = 0xEB;
				bf.AlphaFormat = 0x00; // only use if PixelFormat is 32bppARGB ot Indexed with Alpha Channel
				PlatformAPIs.AlphaBlend(hdc, 0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, hdcBackImage, 0,0, m_BackImage.Width, m_BackImage.Height, bf);
				//---------
				Rectangle rdf_MessageBox = new Rectangle(c_MSGBOX_POS_X,
				                                         c_MSGBOX_POS_Y,
				                                         c_MSGBOX_POS_X+c_MSGBOX_WIDTH,
				                                         c_MSGBOX_POS_Y+c_MSGBOX_HEIGHT);
				// IImage.Draw reads this struct as left, top, right, bottom, so the Width and
				// Height slots carry the right and bottom edges, giving (10, 50, 230, 248) at
				// scale 1.
				m_MessageBox.Draw(hdc, ref rdf_MessageBox, IntPtr.Zero);
				
				//---------
				e.Graphics.ReleaseHdc(hdc);
				g.ReleaseHdc(hdcBackImage);
			}
			// Font and brush are made for each paint and disposed after the text is drawn.
			Font font = new Font("Tahoma", 11, FontStyle.Bold);
			SolidBrush brush = new SolidBrush(Color.White);
			Rectangle rdf_TextToShow = new Rectangle(c_TEXT_POS_X, 
			                                         c_TEXT_POS_Y, 
			                                         c_TEXT_WIDTH, 
			                                         c_TEXT_HEIGHT);
			e.Graphics.DrawString(TextToShow, font, brush, rdf_TextToShow, m_stringFormat);
			font.Dispose();
			brush.Dispose();
			//==========
			ab_CloseButton.Render(e.Graphics);
			//==========
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A 1x1 rectangle at the touch point serves as the hit test against the button bounds.
			Rectangle rect = new Rectangle(e.X, e.Y, 1, 1);
			if (ab_CloseButton.Bounds.IntersectsWith(rect)) {
				if (MainForm.m_bVibrationON) {
					LED led = new LED();
					led.Vibrate(40);
				}
				ab_CloseButton.Pressed = true;
			}
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Rectangle rect = new Rectangle(e.X, e.Y, 1, 1);
			//--------
			if (ab_CloseButton.Bounds.IntersectsWith(rect)) {
				// Without an earlier press on the button, a release over it does nothing;
				// releasing elsewhere clears the pressed state.
				if (ab_CloseButton.Pressed) {
					ab_CloseButton.MouseReleased();
					ab_CloseButton.Pressed = false;
					return;
				}
			} else  ab_CloseButton.Pressed = false;
		}
		private void ab_CloseButton_Click(object sender, System.EventArgs e)
		{
			MainForm.ShowPanel(PanelName.TaskList);
		}
	}
}
