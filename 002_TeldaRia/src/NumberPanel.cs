using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
#if !CF_FDK
using Microsoft.WindowsCE.Forms;
#endif
#if OutPIM
using Microsoft.WindowsMobile.PocketOutlook;
#endif

using System.Runtime.InteropServices;
using System.IO;

namespace TeldaRia
{
	public class NumberPanel : System.Windows.Forms.Panel
	{
        int c_BUTTON_WIDTH = 80;
        int c_BUTTON_HEIGHT = 50;

        MyPictureButton pb_Option1 = new MyPictureButton();
        MyPictureButton pb_Option2 = new MyPictureButton();
        MyPictureButton pb_Option3 = new MyPictureButton();
        MyPictureButton pb_Option4 = new MyPictureButton();
        MyPictureButton pb_Option5 = new MyPictureButton();
        MyPictureButton pb_Option6 = new MyPictureButton();
        MyPictureButton pb_Option7 = new MyPictureButton();
        MyPictureButton pb_Option8 = new MyPictureButton();
        MyPictureButton pb_Option9 = new MyPictureButton();
        MyPictureButton pb_Option10 = new MyPictureButton();
        MyPictureButton pb_Option11 = new MyPictureButton();
        MyPictureButton pb_Option12 = new MyPictureButton();

        TextBox tb_Number = new TextBox();
        
        int m_PressedIndex = 0;
        Bitmap m_ImgNormal;
        Bitmap m_ImgPressed;
        Bitmap m_BackImage = null;
        Bitmap backBuffer;

		public NumberPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            m_PressedIndex = 0;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();

            c_BUTTON_WIDTH *= MainForm.c_SCALE_TOVGA;
            c_BUTTON_HEIGHT *= MainForm.c_SCALE_TOVGA;

            Size = new Size(Screen.PrimaryScreen.Bounds.Width,
                Screen.PrimaryScreen.Bounds.Height);

            Location = new Point(0, 0);

            Name = "NumberForm";

            m_ImgNormal = MyTool.LoadBitmap(MainForm.m_PathSkin, "button.number.png");
            m_ImgPressed = MyTool.LoadBitmap(MainForm.m_PathSkin, "button.number.png");

            m_BackImage = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.alpha.jpg");
            backBuffer = new Bitmap(ClientSize.Width, ClientSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            IImagingFactory imgFactory = (IImagingFactory)Activator.CreateInstance(System.Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));

            string BitPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Skins\\" + MainForm.m_PathSkin;

            tb_Number.Location = new Point(10 * MainForm.c_SCALE_TOVGA, 90 * MainForm.c_SCALE_TOVGA);
            tb_Number.Width = 180 * MainForm.c_SCALE_TOVGA;
            tb_Number.Height = 30 * MainForm.c_SCALE_TOVGA;
            tb_Number.Font = new Font("Tahoma", 14, FontStyle.Bold);

            Controls.Add(tb_Number);

			pb_Option1.Location = new Point(0*MainForm.c_SCALE_TOVGA, 120*MainForm.c_SCALE_TOVGA);
            pb_Option1.Image = m_ImgNormal;
            pb_Option1.Width = c_BUTTON_WIDTH;
            pb_Option1.Height = c_BUTTON_HEIGHT;
            pb_Option1.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option1.CenterText = true;
            pb_Option1.m_Text = "1";
            
            Controls.Add(pb_Option1);
            
			pb_Option2.Location = new Point(80*MainForm.c_SCALE_TOVGA, 120*MainForm.c_SCALE_TOVGA);
            pb_Option2.Image = m_ImgNormal;
            pb_Option2.Width = c_BUTTON_WIDTH;
            pb_Option2.Height = c_BUTTON_HEIGHT;
            pb_Option2.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option2.CenterText = true;
            pb_Option2.m_Text = "2";
            
            Controls.Add(pb_Option2);

			pb_Option3.Location = new Point(160*MainForm.c_SCALE_TOVGA, 120*MainForm.c_SCALE_TOVGA);
            pb_Option3.Image = m_ImgNormal;
            pb_Option3.Width = c_BUTTON_WIDTH;
            pb_Option3.Height = c_BUTTON_HEIGHT;
            pb_Option3.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option3.CenterText = true;
            pb_Option3.m_Text = "3";

            Controls.Add(pb_Option3);
			
			pb_Option4.Location = new Point(0*MainForm.c_SCALE_TOVGA, 170*MainForm.c_SCALE_TOVGA);
            pb_Option4.Image = m_ImgNormal;
            pb_Option4.Width = c_BUTTON_WIDTH;
            pb_Option4.Height = c_BUTTON_HEIGHT;
            pb_Option4.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option4.CenterText = true;
            pb_Option4.m_Text = "4";
            
            Controls.Add(pb_Option4);

			pb_Option5.Location = new Point(80*MainForm.c_SCALE_TOVGA, 170*MainForm.c_SCALE_TOVGA);
            pb_Option5.Image = m_ImgNormal;
            pb_Option5.Width = c_BUTTON_WIDTH;
            pb_Option5.Height = c_BUTTON_HEIGHT;
            pb_Option5.m_ScaleTOVGA = MainForm.c_SCALE_TOVGA;
            pb_Option5.CenterText = true;
            pb_Option5.m_Text = "5";
            
            Controls.Add(pb_Option5);

            pb_Option1.MouseDown += new MouseEventHandler(pb_Option1_MouseDown);
            pb_Option1.MouseUp += new MouseEventHandler(pb_Option1_MouseUp);

            pb_Option2.MouseDown += new MouseEventHandler(pb_Option2_MouseDown);
            pb_Option2.MouseUp += new MouseEventHandler(pb_Option2_MouseUp);

            pb_Option3.MouseDown += new MouseEventHandler(pb_Option3_MouseDown);
            pb_Option3.MouseUp += new MouseEventHandler(pb_Option3_MouseUp);

            pb_Option4.MouseDown += new MouseEventHandler(pb_Option4_MouseDown);
            pb_Option4.MouseUp += new MouseEventHandler(pb_Option4_MouseUp);

            pb_Option5.MouseDown += new MouseEventHandler(pb_Option5_MouseDown);
            pb_Option5.MouseUp += new MouseEventHandler(pb_Option5_MouseUp);
            
			ResumeLayout(false);
		}

        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Graphics g = Graphics.FromImage(m_BackImage))
            {

                IntPtr dest = e.Graphics.GetHdc();
                IntPtr src = g.GetHdc();

                BlendFunction blendFuncion;
                blendFuncion.BlendOp = 0;//AC_SRC_OVER;
                blendFuncion.BlendFlags = 0;
                blendFuncion.SourceConstantAlpha = 180;
                blendFuncion.AlphaFormat = 0;

                PlatformAPIs.AlphaBlend(dest, 0, 0, Screen.PrimaryScreen.Bounds.Width,
                    Screen.PrimaryScreen.Bounds.Height, src, 0, 0, m_BackImage.Width, m_BackImage.Height,
                    blendFuncion);

                e.Graphics.ReleaseHdc(dest);
                g.ReleaseHdc(src);
            }

        }

        private void pb_Option1_MouseDown(object sender, EventArgs e)
        {
            m_PressedIndex = 0;
            PressedOption();
        }

        private void pb_Option1_MouseUp(object sender, EventArgs e)
         {
            m_PressedIndex = 0;
            ReleaseOption();
         }

         private void pb_Option2_MouseDown(object sender, EventArgs e)
         {
             m_PressedIndex = 1;
             PressedOption();
         }

         private void pb_Option2_MouseUp(object sender, EventArgs e)
         {
             m_PressedIndex = 1;
             ReleaseOption();
         }

         private void pb_Option3_MouseDown(object sender, EventArgs e)
         {
             m_PressedIndex = 2;
             PressedOption();
         }

         private void pb_Option3_MouseUp(object sender, EventArgs e)
         {
             m_PressedIndex = 2;
             ReleaseOption();
         }

         private void pb_Option4_MouseDown(object sender, EventArgs e)
         {
             m_PressedIndex = 3;
             PressedOption();
         }

         private void pb_Option4_MouseUp(object sender, EventArgs e)
         {
             m_PressedIndex = 3;
             ReleaseOption();
         }

         private void pb_Option5_MouseDown(object sender, EventArgs e)
         {
             m_PressedIndex = 4;
             PressedOption();
         }

         private void pb_Option5_MouseUp(object sender, EventArgs e)
         {
             m_PressedIndex = 4;
             ReleaseOption();

             MainForm.ShowPanel(PanelName.Contacts);
         }

        public void ReleaseOption()
        {
            switch (m_PressedIndex)
            {
                case 0:
                    pb_Option1.b_Pressed = false;
                    pb_Option1.Image = m_ImgNormal;
                    break;
                case 1:
                    pb_Option2.b_Pressed = false;
                    pb_Option2.Image = m_ImgNormal;
                    break;
                case 2:
                    pb_Option3.b_Pressed = false;
                    pb_Option3.Image = m_ImgNormal;
                    break;
                case 3:
                    pb_Option4.b_Pressed = false;
                    pb_Option4.Image = m_ImgNormal;
                    break;
                case 4:
                    pb_Option5.b_Pressed = false;
                    pb_Option5.Image = m_ImgNormal;
                    break;
                case 5:
                    pb_Option6.b_Pressed = false;
                    pb_Option6.Image = m_ImgNormal;
                    break;
                case 6:
                    pb_Option7.b_Pressed = false;
                    pb_Option7.Image = m_ImgNormal;
                    break;
                case 7:
                    pb_Option8.b_Pressed = false;
                    pb_Option8.Image = m_ImgNormal;
                    break;
                case 8:
                    pb_Option9.b_Pressed = false;
                    pb_Option9.Image = m_ImgNormal;
                    break;
                case 9:
                    pb_Option10.b_Pressed = false;
                    pb_Option10.Image = m_ImgNormal;
                    break;
                case 10:
                    pb_Option11.b_Pressed = false;
                    pb_Option11.Image = m_ImgNormal;
                    break;
                case 11:
                    pb_Option12.b_Pressed = false;
                    pb_Option12.Image = m_ImgNormal;
                    break;

            }
        }

        private void PressedOption()
        {
            switch (m_PressedIndex)
            {
                case 0:
                    pb_Option1.b_Pressed = true;
                    pb_Option1.Image = m_ImgPressed;
                    break;
                case 1:
                    pb_Option2.b_Pressed = true;
                    pb_Option2.Image = m_ImgPressed;
                    break;
                case 2:
                    pb_Option3.b_Pressed = true;
                    pb_Option3.Image = m_ImgPressed;
                    break;
                case 3:
                    pb_Option4.b_Pressed = true;
                    pb_Option4.Image = m_ImgPressed;
                    break;
                case 4:
                    pb_Option5.b_Pressed = true;
                    pb_Option5.Image = m_ImgPressed;
                    break;
                case 5:
                    pb_Option6.b_Pressed = true;
                    pb_Option6.Image = m_ImgPressed;
                    break;
                case 6:
                    pb_Option7.b_Pressed = true;
                    pb_Option7.Image = m_ImgPressed;
                    break;
                case 7:
                    pb_Option8.b_Pressed = true;
                    pb_Option8.Image = m_ImgPressed;
                    break;
                case 8:
                    pb_Option9.b_Pressed = true;
                    pb_Option9.Image = m_ImgPressed;
                    break;
                case 9:
                    pb_Option10.b_Pressed = true;
                    pb_Option10.Image = m_ImgPressed;
                    break;
                case 10:
                    pb_Option11.b_Pressed = true;
                    pb_Option11.Image = m_ImgPressed;
                    break;
                case 11:
                    pb_Option12.b_Pressed = true;
                    pb_Option12.Image = m_ImgPressed;
                    break;

            }
        }
    }
}
