/*
 * A full-screen options panel that lets the user pick one of three priorities, one of two statuses
 * and one of four sensitivities, then save or cancel. Everything is drawn onto an off-screen
 * bitmap that OnPaint copies to the screen in a single draw. Layout values come from ScaleToVGA,
 * which the constructor runs before placing any button. UpdateOption loads the current MainForm
 * values into the three radio groups. A tap on a radio is recorded on mouse down and committed on
 * mouse up only if it is released over the same radio. Save writes the three selected indexes back
 * to MainForm, and both Save and Cancel return to the main panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace TeldaRia
{
	public class SetOptionsPanel : Panel
	{
		#region Instance variables
		/// <summary>
		/// The off-screen bitmap and its Graphics are created once in CreateBackBuffer and reused
		/// by every OnPaint.
		/// </summary>
		private Bitmap m_backBufferBitmap = null;
		private Bitmap m_backgroundImg = null;
		private Graphics m_backBuffer = null;

		private IImage m_ImgSaveButtonUp = null, m_ImgSaveButtonDown = null;
		private IImage m_ImgCancelButtonUp = null, m_ImgCancelButtonDown = null;
		private IImage m_ImgRadioON = null, m_ImgRadioOFF = null;

		/// <summary>
		/// Layout coordinates in pixels; these start values are always overwritten by ScaleToVGA in
		/// the constructor.
		/// </summary>
		int c_POS_TEXT_X = 35;
		int c_POS_TEXT_Y = 55;
		int c_POS_TEXT_Y_PRIORITY = 4;
		int c_POS_RADIO_TEXT_X = 42; int c_POS_RADIO_TEXT_Y = 82;
		int c_POS_RADIO_TEXT_WIDTH = 100; int c_POS_RADIO_TEXT_HEIGHT = 25;
		int c_POS_RADIO_ICON_X = 15; int c_POS_RADIO_ICON_Y = 78;
		int c_POS_RADIO_TEXT_OFFSET_X = 110; int c_POS_RADIO_TEXT_OFFSET_Y = 30;
		int c_POS_RADIO_TEXT_OFFSET_GROUP2_Y = 90, c_POS_RADIO_TEXT_OFFSET_GROUP3_Y = 152;
		int c_POS_RADIO_ICON_OFFSET_X = 110, c_POS_RADIO_ICON_OFFSET_Y = 30;
		int c_POS_RADIO_ICON_OFFSET_GROUP2_Y = 90, c_POS_RADIO_ICON_OFFSET_GROUP3_Y = 152;

		Font m_FontRegular = new Font("Tahoma", 8, FontStyle.Regular);
		Font m_FontBold = new Font("Tahoma", 10, FontStyle.Bold);

		MyTransparentButton ab_RadioPriority1 = null, ab_RadioPriority2 = null, ab_RadioPriority3 = null;
		MyTransparentButton ab_RadioStatus1 = null, ab_RadioStatus2 = null;
		MyTransparentButton ab_RadioSensitivity1 = null, ab_RadioSensitivity2 = null, 
			ab_RadioSensitivity3 = null, ab_RadioSensitivity4 = null;

		MyTransparentButton ab_SaveButton = null;
		MyTransparentButton ab_CancelButton = null;

		/// <summary>
		/// Each list holds its group's radios in index order, so a list position is the option
		/// value stored in MainForm.
		/// </summary>
		public List<MyTransparentButton> RadioContainerPriority = new List<MyTransparentButton>();
		public List<MyTransparentButton> RadioContainerStatus = new List<MyTransparentButton>();
		public List<MyTransparentButton> RadioContainerSensitivity = new List<MyTransparentButton>();
		private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();

		Rectangle RadioTextRec;
		/// <summary>
		/// The selected option in each group; ab_SaveButton_Click copies these values into
		/// MainForm.
		/// </summary>
		public int RadioPriorityIndex = 0;
		public int RadioStatusIndex = 0;
		public int RadioSensitivityIndex = 0;

		/// <summary>
		/// The radio index that was under the pointer at the last mouse down in each group; a
		/// release selects only when it matches this value.
		/// </summary>
		int RadioPriorityPressed = 0;
		int RadioStatusPressed = 0;
		int RadioSensitivityPressed = 0;
		#endregion

		#region Constructors
		public SetOptionsPanel()
		{
			Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
			Location = new Point(0, 0);
			Name = "SetOptionsForm";

			// ScaleToVGA must run before the buttons are placed below, because it sets the
			// coordinates they use.
			ScaleToVGA();
			CreateBackBuffer();

			RadioTextRec = new Rectangle(c_POS_RADIO_TEXT_X, c_POS_RADIO_TEXT_Y, c_POS_RADIO_TEXT_WIDTH, c_POS_RADIO_TEXT_HEIGHT);

			// Creates the COM imaging factory from its class id; the factory loads the PNG skin
			// images as IImage.
			IImagingFactory imgFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
			String appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// Images are read from a Skins subfolder next to the executable, chosen by
			// MainForm.m_PathSkin.
			string skinPath = appPath + "\\Skins\\" + MainForm.m_PathSkin;

			// If any image fails to load, an error message is shown and the application is asked
			// to exit.
			try
			{
				imgFactory.CreateImageFromFile(skinPath + "\\radio.on.png", out m_ImgRadioON);
				imgFactory.CreateImageFromFile(skinPath + "\\radio.off.png", out m_ImgRadioOFF);

				imgFactory.CreateImageFromFile(skinPath + "\\save.button.png", out m_ImgSaveButtonUp);
				imgFactory.CreateImageFromFile(skinPath + "\\save.button.over.png", out m_ImgSaveButtonDown);
				imgFactory.CreateImageFromFile(skinPath + "\\cancel.button.png", out m_ImgCancelButtonUp);
				imgFactory.CreateImageFromFile(skinPath + "\\cancel.button.over.png", out m_ImgCancelButtonDown);
			}
			catch
			{
				MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
				Application.Exit();
			}

			SuspendLayout();

			//Radio (Priority)
			ab_RadioPriority1 = new MyTransparentButton();
			// Radios form a two-column grid: the second column is c_POS_RADIO_ICON_OFFSET_X to the
			// right and the second row c_POS_RADIO_ICON_OFFSET_Y lower. With a W skin the three
			// priority radios sit at (15,78), (125,78) and (15,108).
			ab_RadioPriority1.Size(c_POS_RADIO_ICON_X, c_POS_RADIO_ICON_Y, 22, 22);
			ab_RadioPriority1.ImageUp = m_ImgRadioOFF;
			ab_RadioPriority1.ImageDown = m_ImgRadioON;
			ab_RadioPriority1.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerPriority.Add(ab_RadioPriority1);

			ab_RadioPriority2 = new MyTransparentButton();
			ab_RadioPriority2.Size(c_POS_RADIO_ICON_X + c_POS_RADIO_ICON_OFFSET_X, c_POS_RADIO_ICON_Y, 22, 22);
			ab_RadioPriority2.ImageUp = m_ImgRadioOFF;
			ab_RadioPriority2.ImageDown = m_ImgRadioON;
			ab_RadioPriority2.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerPriority.Add(ab_RadioPriority2);

			ab_RadioPriority3 = new MyTransparentButton();
			ab_RadioPriority3.Size(c_POS_RADIO_ICON_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_Y, 22, 22);
			ab_RadioPriority3.ImageUp = m_ImgRadioOFF;
			ab_RadioPriority3.ImageDown = m_ImgRadioON;
			ab_RadioPriority3.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerPriority.Add(ab_RadioPriority3);

			//Radio (Status)
			ab_RadioStatus1 = new MyTransparentButton();
			// The status group is shifted down by the group-2 offset; with a W skin both radios
			// are at y = 78 + 90 = 168.
			ab_RadioStatus1.Size(c_POS_RADIO_ICON_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_GROUP2_Y, 22, 22);
			ab_RadioStatus1.ImageUp = m_ImgRadioOFF;
			ab_RadioStatus1.ImageDown = m_ImgRadioON;
			ab_RadioStatus1.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerStatus.Add(ab_RadioStatus1);

			ab_RadioStatus2 = new MyTransparentButton();
			ab_RadioStatus2.Size(c_POS_RADIO_ICON_X + c_POS_RADIO_ICON_OFFSET_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_GROUP2_Y, 22, 22);
			ab_RadioStatus2.ImageUp = m_ImgRadioOFF;
			ab_RadioStatus2.ImageDown = m_ImgRadioON;
			ab_RadioStatus2.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerStatus.Add(ab_RadioStatus2);

			//Radio (Sensitivity)
			ab_RadioSensitivity1 = new MyTransparentButton();
			// The sensitivity group is shifted by the group-3 offset into a two-by-two grid; with
			// a W skin its rows are at y 230 and 260.
			ab_RadioSensitivity1.Size(c_POS_RADIO_ICON_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_GROUP3_Y, 22, 22);
			ab_RadioSensitivity1.ImageUp = m_ImgRadioOFF;
			ab_RadioSensitivity1.ImageDown = m_ImgRadioON;
			ab_RadioSensitivity1.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerSensitivity.Add(ab_RadioSensitivity1);

			ab_RadioSensitivity2 = new MyTransparentButton();
			ab_RadioSensitivity2.Size(c_POS_RADIO_ICON_X + c_POS_RADIO_ICON_OFFSET_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_GROUP3_Y, 22, 22);
			ab_RadioSensitivity2.ImageUp = m_ImgRadioOFF;
			ab_RadioSensitivity2.ImageDown = m_ImgRadioON;
			ab_RadioSensitivity2.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerSensitivity.Add(ab_RadioSensitivity2);

			ab_RadioSensitivity3 = new MyTransparentButton();
			// The third and fourth sensitivity radios add both the row offset and the group
			// offset.
			ab_RadioSensitivity3.Size(c_POS_RADIO_ICON_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_Y + c_POS_RADIO_ICON_OFFSET_GROUP3_Y, 22, 22);
			ab_RadioSensitivity3.ImageUp = m_ImgRadioOFF;
			ab_RadioSensitivity3.ImageDown = m_ImgRadioON;
			ab_RadioSensitivity3.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerSensitivity.Add(ab_RadioSensitivity3);

			ab_RadioSensitivity4 = new MyTransparentButton();
			ab_RadioSensitivity4.Size(c_POS_RADIO_ICON_X + c_POS_RADIO_ICON_OFFSET_X, c_POS_RADIO_ICON_Y + c_POS_RADIO_ICON_OFFSET_Y + c_POS_RADIO_ICON_OFFSET_GROUP3_Y, 22, 22);
			ab_RadioSensitivity4.ImageUp = m_ImgRadioOFF;
			ab_RadioSensitivity4.ImageDown = m_ImgRadioON;
			ab_RadioSensitivity4.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			RadioContainerSensitivity.Add(ab_RadioSensitivity4);

			//Save Button
			ab_SaveButton = new MyTransparentButton();
			// Save sits at the left edge and Cancel at x 193, both on MainForm.m_ButtonPosY.
			ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
			ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
			ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
			ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
			// Save and Cancel react to ButtonReleased, which is tied to MouseReleased in
			// OnMouseUp; the radios subscribe to no event, and OnMouseUp selects them.
			ab_SaveButton.ButtonReleased += new EventHandler(ab_SaveButton_Click);
			ButtonContainer.Add(ab_SaveButton);

			//Cancel Button
			ab_CancelButton = new MyTransparentButton();
			ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
			ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
			ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
			ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
			ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
			ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
			ButtonContainer.Add(ab_CancelButton);

			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Picks one of two coordinate sets by skin name, then doubles only the text and label
		/// values on screens wider than 240 pixels. Icon coordinates are never doubled here; each
		/// button is given MainForm.c_SCALE_TOVGA instead.
		/// </summary>
		private void ScaleToVGA()
		{
			// "WQVGA" does not end with "WVGA", so both suffixes are tested.
			if (MainForm.m_PathSkin.EndsWith("WQVGA") || (MainForm.m_PathSkin.EndsWith("WVGA")))
			{
				c_POS_TEXT_X = 35;
				c_POS_TEXT_Y = 55;
				c_POS_TEXT_Y_PRIORITY = 0;
				c_POS_RADIO_TEXT_X = 42; c_POS_RADIO_TEXT_Y = 82;
				c_POS_RADIO_TEXT_WIDTH = 100; c_POS_RADIO_TEXT_HEIGHT = 25;
				c_POS_RADIO_ICON_X = 15; c_POS_RADIO_ICON_Y = 78;
				c_POS_RADIO_TEXT_OFFSET_X = 110; c_POS_RADIO_TEXT_OFFSET_Y = 30;
				c_POS_RADIO_TEXT_OFFSET_GROUP2_Y = 90; c_POS_RADIO_TEXT_OFFSET_GROUP3_Y = 152;
				c_POS_RADIO_ICON_OFFSET_X = 110; c_POS_RADIO_ICON_OFFSET_Y = 30;
				c_POS_RADIO_ICON_OFFSET_GROUP2_Y = 90; c_POS_RADIO_ICON_OFFSET_GROUP3_Y = 152;
			}
			else
			{
				c_POS_TEXT_X = 35;
				c_POS_TEXT_Y = 51;
				c_POS_TEXT_Y_PRIORITY = 4;
				c_POS_RADIO_TEXT_X = 42; c_POS_RADIO_TEXT_Y = 78;
				c_POS_RADIO_TEXT_WIDTH = 100; c_POS_RADIO_TEXT_HEIGHT = 25;
				c_POS_RADIO_ICON_X = 15; c_POS_RADIO_ICON_Y = 74;
				c_POS_RADIO_TEXT_OFFSET_X = 110; c_POS_RADIO_TEXT_OFFSET_Y = 26;
				c_POS_RADIO_TEXT_OFFSET_GROUP2_Y = 86; c_POS_RADIO_TEXT_OFFSET_GROUP3_Y = 148;
				c_POS_RADIO_ICON_OFFSET_X = 110; c_POS_RADIO_ICON_OFFSET_Y = 26;
				c_POS_RADIO_ICON_OFFSET_GROUP2_Y = 86; c_POS_RADIO_ICON_OFFSET_GROUP3_Y = 148;
			}

			// On a wide screen the non-W priority heading lands at y = 51*2 + 4*2 = 110. The radio
			// hit width in IntersectRadio also doubles, from 100 to 200.
			if (Screen.PrimaryScreen.Bounds.Width > 240)
			{
				c_POS_TEXT_X *= 2;
				c_POS_TEXT_Y *= 2;
				c_POS_TEXT_Y_PRIORITY *= 2;
				c_POS_RADIO_TEXT_X *= 2;
				c_POS_RADIO_TEXT_Y *= 2;
				c_POS_RADIO_TEXT_WIDTH *= 2;
				c_POS_RADIO_TEXT_HEIGHT *= 2;
				c_POS_RADIO_TEXT_OFFSET_X *= 2;
				c_POS_RADIO_TEXT_OFFSET_Y *= 2;
				c_POS_RADIO_TEXT_OFFSET_GROUP2_Y *= 2;
				c_POS_RADIO_TEXT_OFFSET_GROUP3_Y *= 2;
			}
		}

		private void CreateBackBuffer()
		{
			//Load background image
			m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.options.jpg");
			// The buffer matches the panel size, which the constructor sets to the full screen
			// before this call.
			m_backBufferBitmap = new Bitmap(Size.Width, Size.Height);
			m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
		}

		/// <summary>
		/// Left empty so the panel is not erased before painting; OnPaint copies the whole buffer
		/// over the panel.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) { }

		/// <summary>
		/// Draws in layers onto the back buffer: background, title, headings and labels, radios,
		/// then Save and Cancel, each covering the one before. The result is copied to the screen
		/// once at the end.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// If the background image is missing, the buffer keeps whatever the previous paint
			// left there.
			if (m_backgroundImg != null)
			{
				m_backBuffer.DrawImage(m_backgroundImg, new Rectangle(0, 0, Size.Width, Size.Height),
					new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height), GraphicsUnit.Pixel);
			}

			MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_OptionsTitle, MainForm.c_SCALE_TOVGA);

			// Labels use the same column and row offsets as the radio icons, starting at
			// c_POS_RADIO_TEXT_X so they sit to the right of the icons.
			SolidBrush brush = new SolidBrush(Color.Black);

			//Set Priority
			m_backBuffer.DrawString(MainForm.m_Priority, m_FontBold, brush, c_POS_TEXT_X, c_POS_TEXT_Y + c_POS_TEXT_Y_PRIORITY);

			m_backBuffer.DrawString(MainForm.m_PriorityLow, m_FontRegular, brush, c_POS_RADIO_TEXT_X, c_POS_RADIO_TEXT_Y);
			m_backBuffer.DrawString(MainForm.m_PriorityNormal, m_FontRegular, brush, c_POS_RADIO_TEXT_X + c_POS_RADIO_TEXT_OFFSET_X, c_POS_RADIO_TEXT_Y);
			m_backBuffer.DrawString(MainForm.m_PriorityHigh, m_FontRegular, brush, c_POS_RADIO_TEXT_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_Y);

			//Set Status
			m_backBuffer.DrawString(MainForm.m_Status, m_FontBold, brush, c_POS_TEXT_X, c_POS_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_GROUP2_Y);

			m_backBuffer.DrawString(MainForm.m_StatusNotCompleted, m_FontRegular, brush, c_POS_RADIO_TEXT_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_GROUP2_Y);
			m_backBuffer.DrawString(MainForm.m_StatusCompleted, m_FontRegular, brush, c_POS_RADIO_TEXT_X + c_POS_RADIO_TEXT_OFFSET_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_GROUP2_Y);

			//Set Sensitivity
			m_backBuffer.DrawString(MainForm.m_Sensitivity, m_FontBold, brush, c_POS_TEXT_X, c_POS_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_GROUP3_Y);

			m_backBuffer.DrawString(MainForm.m_SensitivityNormal, m_FontRegular, brush, c_POS_RADIO_TEXT_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_GROUP3_Y);
			m_backBuffer.DrawString(MainForm.m_SensitivityPersonal, m_FontRegular, brush, c_POS_RADIO_TEXT_X + c_POS_RADIO_TEXT_OFFSET_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_GROUP3_Y);
			m_backBuffer.DrawString(MainForm.m_SensitivityPrivate, m_FontRegular, brush, c_POS_RADIO_TEXT_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_Y + c_POS_RADIO_TEXT_OFFSET_GROUP3_Y);
			m_backBuffer.DrawString(MainForm.m_SensitivityConfidential, m_FontRegular, brush, c_POS_RADIO_TEXT_X + c_POS_RADIO_TEXT_OFFSET_X, c_POS_RADIO_TEXT_Y + c_POS_RADIO_TEXT_OFFSET_Y + c_POS_RADIO_TEXT_OFFSET_GROUP3_Y);

			//Render RadioButtons
			foreach (MyTransparentButton button in RadioContainerPriority)
				button.Render(m_backBuffer);

			foreach (MyTransparentButton button in RadioContainerStatus)
				button.Render(m_backBuffer);

			foreach (MyTransparentButton button in RadioContainerSensitivity)
				button.Render(m_backBuffer);

			//Render Buttons
			foreach (MyTransparentButton button in ButtonContainer)
				button.Render(m_backBuffer);		

			// The finished frame reaches the screen in one copy; the brush is disposed after this
			// copy.
			e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
			brush.Dispose();
		}

		/// <summary>
		/// Hit-tests the priority, status and sensitivity radios in that order. The first radio hit
		/// stores its index and returns without repainting. If no radio is hit, every Save or
		/// Cancel button under the point is marked pressed and repainted. Vibration runs on any hit
		/// when it is enabled.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// A one-pixel rectangle at the tap point, used for the plain buttons; radios use the
			// wider test in IntersectRadio.
			Rectangle MouseRec = new Rectangle(e.X, e.Y, 1, 1);

			for (int i = 0; i < RadioContainerPriority.Count; i++)
			{
				if (IntersectRadio(e, RadioContainerPriority[i].Bounds))
				{
					if (MainForm.m_bVibrationON)
					{
						LED led = new LED();
						led.Vibrate(40);
					}
					// Only the press is recorded; the visible selection changes on mouse up.
					RadioPriorityPressed = i;
					return;
				}
			}
			for (int i = 0; i < RadioContainerStatus.Count; i++)
			{
				if (IntersectRadio(e, RadioContainerStatus[i].Bounds))
				{
					if (MainForm.m_bVibrationON)
					{
						LED led = new LED();
						led.Vibrate(40);
					}
					RadioStatusPressed = i;
					return;
				}
			}
			for (int i = 0; i < RadioContainerSensitivity.Count; i++)
			{
				if (IntersectRadio(e, RadioContainerSensitivity[i].Bounds))
				{
					if (MainForm.m_bVibrationON)
					{
						LED led = new LED();
						led.Vibrate(40);
					}
					RadioSensitivityPressed = i;
					return;
				}
			}

			// This loop does not return early, so overlapping buttons would all be marked pressed.
			foreach (MyTransparentButton button in ButtonContainer)
			{
				if (button.Bounds.IntersectsWith(MouseRec))
				{
					if (MainForm.m_bVibrationON)
					{
						LED led = new LED();
						led.Vibrate(40);
					}

					button.Pressed = true;
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Uses the same hit order as OnMouseDown. A radio hit returns at once, and it selects only
		/// when it matches the index stored at mouse down, so a drag from one radio onto another
		/// selects nothing. Save or Cancel fires MouseReleased only if it was pressed and is still
		/// under the pointer.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			Rectangle MouseRec = new Rectangle(e.X, e.Y, 1, 1);

			//Check RadioButton
			for (int i = 0; i < RadioContainerPriority.Count; i++)
			{
				if (IntersectRadio(e, RadioContainerPriority[i].Bounds))
				{
					// For example, pressing priority 0 and releasing on priority 1 leaves
					// RadioPriorityPressed at 0, so nothing changes.
					if (i == RadioPriorityPressed)
					{
						SetRadioButton(i, RadioContainerPriority, ref RadioPriorityIndex);
						Invalidate();
					}
					return;
				}
			}

			//Check RadioButton
			for (int i = 0; i < RadioContainerStatus.Count; i++)
			{
				if (IntersectRadio(e, RadioContainerStatus[i].Bounds))
				{
					if (i == RadioStatusPressed)
					{
						SetRadioButton(i, RadioContainerStatus, ref RadioStatusIndex);
						Invalidate();
					}
					return;
				}
			}

			//Check RadioButton
			for (int i = 0; i < RadioContainerSensitivity.Count; i++)
			{
				if (IntersectRadio(e, RadioContainerSensitivity[i].Bounds))
				{
					if (i == RadioSensitivityPressed)
					{
						SetRadioButton(i, RadioContainerSensitivity, ref RadioSensitivityIndex);
						Invalidate();
					}
					return;
				}
			}
			
			//Check buttons
			foreach (MyTransparentButton button in ButtonContainer)
			{
				if (button.Bounds.IntersectsWith(MouseRec))
				{
					if (button.Pressed)
					{
						button.MouseReleased();
						button.Pressed = false;
						Invalidate();
					}
				}
				else
				{
					// Releasing away from a button clears its pressed state, so a press dragged
					// off a button never triggers it.
					button.Pressed = false;
					Invalidate();
				}
			}	
		}

		/// <summary>
		/// The hit area starts at the radio's top-left and is the label width and height: 100 by
		/// 25, or 200 by 50 on wide screens. It covers the icon and the label beside it; a W-skin
		/// priority radio at (15,78) answers taps from x 15 to 115 and y 78 to 103.
		/// </summary>
		private bool IntersectRadio(MouseEventArgs e, Rectangle bound)
		{
			Rectangle MouseRec = new Rectangle(e.X, e.Y, 2, 2);
			Rectangle RecText = new Rectangle(bound.Left, bound.Top, c_POS_RADIO_TEXT_WIDTH, c_POS_RADIO_TEXT_HEIGHT);

			return (RecText.IntersectsWith(MouseRec));
		}

		/// <summary>
		/// Clears every radio in the group, marks radio i, and returns i through index. An i
		/// outside the list makes the List indexer throw ArgumentOutOfRangeException after the
		/// group has already been cleared.
		/// </summary>
		public void SetRadioButton(int i, List<MyTransparentButton> container, ref int index)
		{
			foreach (MyTransparentButton button in container)
			{
				button.Pressed = false;
			}
			container[i].Pressed = true;
			index = i;
		}

		/// <summary>
		/// Same as the overload above, but changes only the visual state, leaving the caller to
		/// update the index fields.
		/// </summary>
		public void SetRadioButton(int i, List<MyTransparentButton> container)
		{
			foreach (MyTransparentButton button in container)
			{
				button.Pressed = false;
			}
			container[i].Pressed = true;
		}

		private void ab_RadioPriority_Click(object sender, EventArgs e)
		{
			
		}

		private void ab_RadioStatus_Click(object sender, EventArgs e)
		{
			
		}

		private void ab_RadioSensitivity_Click(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Loads the MainForm values into the panel. Each Pressed field is also set, so a release
		/// on the current radio still matches. Each value must be a valid index in its group: 0–2
		/// for priority, 0–1 for status, 0–3 for sensitivity.
		/// </summary>
		public void UpdateOption()
		{
			SetRadioButton(MainForm.m_PriorityValue, RadioContainerPriority);
			RadioPriorityIndex = MainForm.m_PriorityValue;
			RadioPriorityPressed = MainForm.m_PriorityValue;

			SetRadioButton(MainForm.m_StatusValue, RadioContainerStatus);
			RadioStatusIndex = MainForm.m_StatusValue;
			RadioStatusPressed = MainForm.m_StatusValue;

			SetRadioButton(MainForm.m_SensitivityValue, RadioContainerSensitivity);
			RadioSensitivityIndex = MainForm.m_SensitivityValue;
			RadioSensitivityPressed = MainForm.m_SensitivityValue;
		}

		/// <summary>
		/// Commits the three selections to MainForm only here; Cancel leaves MainForm unchanged.
		/// </summary>
		private void ab_SaveButton_Click(object sender, EventArgs e)
		{
			MainForm.m_PriorityValue = RadioPriorityIndex;
			MainForm.m_StatusValue = RadioStatusIndex;
			MainForm.m_SensitivityValue = RadioSensitivityIndex;

			MainForm.ShowPanel(PanelName.Main);
		}

		private void ab_CancelButton_Click(object sender, EventArgs e)
		{
			MainForm.ShowPanel(PanelName.Main);
		}
	}
}
