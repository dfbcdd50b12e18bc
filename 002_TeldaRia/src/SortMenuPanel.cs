/*
 * Shows a full-screen sort menu: a scrolling radio list of six sort fields, a bar image above it
 * and an OK button region. The constructor runs SetVGAMode before CreateRadioButtonList so the
 * list is placed with the computed sizes. It runs LoadImageFile before it too, because the radio
 * images are passed to each added item. Picking a field writes the sort field and order to the
 * task list panel, switches back to that panel and restarts its population. UpdateOption moves the
 * list to the index last stored on MainForm.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TeldaRia
{
    public class SortMenuPanel : Panel
    {
        private int c_POS_ROLL_X = 5;
        private int c_POS_ROLL_Y = 60;
        private int c_DIM_ROLL_X = 230;
        private int c_DIM_ROLL_Y = 210;
        private int c_ITEM_HEIGHT = 35;

        private int c_MAX_VELOCITY;
        private int c_STEP_VELOCITY;


        public SortMenuPanel()
        {
            this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new Point(0, 0);
            this.Name = "SortMenuForm";

            SetVGAMode();
            LoadImageFile();
            CreateRadioButtonList();
        }

		private void SetVGAMode()
		{
			// Places the list just above the button row: with m_ButtonPosY 270 its top is 270 -
			// 210 - 2 = 58. On screens wider than 240 every size is doubled after this
			// subtraction, giving 116, and the velocities become 50 and 10 instead of 25 and 5.
			c_POS_ROLL_Y = MainForm.m_ButtonPosY - c_DIM_ROLL_Y - 2;
			if (Screen.PrimaryScreen.Bounds.Width > 240)
			{
				c_MAX_VELOCITY = 25*2;
				c_STEP_VELOCITY = 5*2;
				c_POS_ROLL_X = (c_POS_ROLL_X * 2);
				c_POS_ROLL_Y = (c_POS_ROLL_Y * 2);
				c_DIM_ROLL_X = (c_DIM_ROLL_X * 2);
				c_DIM_ROLL_Y = (c_DIM_ROLL_Y * 2);
				c_ITEM_HEIGHT = (c_ITEM_HEIGHT * 2);
			}
			else
			{
				c_MAX_VELOCITY = 25;
				c_STEP_VELOCITY = 5;
			}
		}

        private IImage m_OptionsBarImg;
        private IImage m_ImgRadio_ON;
        private IImage m_ImgRadio_OFF;
        /// <summary>
        /// Static, so all instances share one list, the one made by the latest constructor, and
        /// UpdateOption acts on that one.
        /// </summary>
        private static KRadioControl k_RadioList;

        private void LoadImageFile()
        {
            IImagingFactory imf = (IImagingFactory)
                Activator.CreateInstance(
                Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));

            string _PathSkin = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                "\\Skins\\" + MainForm.m_PathSkin;

            // If any of the three skin images fails to load, an error is shown and the application
            // ends, since painting and the radio items need them.
            try
            {
                imf.CreateImageFromFile(_PathSkin + "\\menu.bar.png", out m_OptionsBarImg);
                imf.CreateImageFromFile(_PathSkin + "\\radio.selected.png", out m_ImgRadio_ON);
                imf.CreateImageFromFile(_PathSkin + "\\radio.off.png", out m_ImgRadio_OFF);
            }
            catch
            {
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }
        }

        public int m_Index = 0;
        private void CreateRadioButtonList()        // list of sort options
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
            k_RadioList.ScrollBarColor = Color.SlateGray;
            k_RadioList.TextNormalColor = Color.SlateGray;
            k_RadioList.TextSelectedColor = Color.SlateGray;
            k_RadioList.ItemBackColor = true;
            k_RadioList.OnPickField += new PickerEventHandler(SetRadioField);

            this.Controls.Add(k_RadioList);

            k_RadioList.BeginUpdate();
            // Added in the order that SetRadioField's cases expect, from 0 for status to 5 for
            // category.
            k_RadioList.AddItem(MainForm.m_SortByStatus, null, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.AddItem(MainForm.m_SortByDue, null, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.AddItem(MainForm.m_SortByStart, null, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.AddItem(MainForm.m_SortBySubject, null, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.AddItem(MainForm.m_SortByPriority, null, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.AddItem(MainForm.m_SortByCategory, null, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.EndUpdate();

            this.ResumeLayout(false);
        }
         
		#region Drawing the control
		protected override void OnPaintBackground(PaintEventArgs e)			// paint nothing
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			IntPtr hdc = e.Graphics.GetHdc();
			// As with the item images, the third and fourth values are right and bottom edges. The
			// bar spans x 5 to 235 and the 5 pixels directly above the list's top, all scaled for
			// VGA.
			Rectangle rectImage = new Rectangle( 5 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y - (5 * MainForm.c_SCALE_TOVGA),
				(235 * MainForm.c_SCALE_TOVGA), c_POS_ROLL_Y );
            m_OptionsBarImg.Draw(hdc, ref rectImage, IntPtr.Zero);

			e.Graphics.ReleaseHdc(hdc);
		}
        #endregion

		/// <summary>
		/// Mouse down handling.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
            Rectangle mouse = new Rectangle(e.X, e.Y, 1, 1);
            // The OK button is a 36-pixel square at x 56 on the button row, scaled for VGA. A tap
            // there returns to the task list without touching the sort settings.
            Rectangle ItemButton = new Rectangle(56*MainForm.c_SCALE_TOVGA, MainForm.m_ButtonPosY*MainForm.c_SCALE_TOVGA, 36*MainForm.c_SCALE_TOVGA, 36*MainForm.c_SCALE_TOVGA);
            if (ItemButton.IntersectsWith(mouse))
            {
                if (MainForm.m_bVibrationON)
                {
					LED LEDControl = new LED();
					LEDControl.Vibrate(40);
                }
                // OK button
                MainForm.ShowPanel(PanelName.TaskList);
            }
		}

        public void SetRadioField(object sender)
        {
            // The sender is the picked row index. An index outside 0 to 5 matches no case, so the
            // previous sort field and order stay, but the list is still shown and repopulated.
            m_Index = (int)sender;

            switch (m_Index)
            {
                case 0:     // sort by status
                    MainForm.formTaskList.SortBy = "Complete";
                    // Status and priority set SortOrder to true; the other four fields set it to
                    // false.
                    MainForm.formTaskList.SortOrder = true;      // not complte is on the top
                    break;

                case 1:     // sort by Due Date
                    MainForm.formTaskList.SortBy = "DueDate";
                    MainForm.formTaskList.SortOrder = false;
                    break;

                case 2:     // sort by Start Date
                    MainForm.formTaskList.SortBy = "StartDate";
                    MainForm.formTaskList.SortOrder = false;
                    break;

                case 3:     // sort by subject
                    MainForm.formTaskList.SortBy = "Subject";
                    MainForm.formTaskList.SortOrder = false;
                    break;

                case 4:     // sort by priority
                    MainForm.formTaskList.SortBy = "Importance";
                    MainForm.formTaskList.SortOrder = true;
                    break;

                case 5:     // sort by category
                    MainForm.formTaskList.SortBy = "Categories";
                    MainForm.formTaskList.SortOrder = false;
                    break;
            }

            // The index is stored only after repopulation has started; UpdateOption later reads it
            // back to mark the same row.
            MainForm.ShowPanel( PanelName.TaskList );
            MainForm.formTaskList.StartPopulateListProcess( true );
            MainForm.m_SortByIndex = m_Index;
        }

        public void UpdateOption()
        {
            m_Index = MainForm.m_SortByIndex;
            k_RadioList.SetIndex(m_Index);
        }


    }
}
