/*
 * Shows a full-screen page where the user picks one of five repeat values from
 * MainForm.m_RepeatValue in a scrolling radio list, with Save and Cancel buttons drawn by the
 * panel itself. The constructor first sizes the layout values for the screen, loads the background
 * and images, then builds the list and buttons, because each later step uses what the earlier ones
 * set. OnPaint composes the background, title and buttons into an off-screen bitmap and copies it
 * to the screen, while OnMouseDown and OnMouseUp hit-test the buttons. Picking a row stores its
 * index in m_Index, and UpdateOption loads the current choice from MainForm. Save writes the
 * choice back and Cancel leaves it unchanged; both return to the main panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace TeldaRia
{
    /// <summary>
    /// This Class repesents the Repeat
    /// </summary>
    public class RepeatPanel : Panel
    {
        /// <summary>
        /// Layout of the radio list in unscaled pixels; SetVGAMode adjusts the Y offset for the
        /// skin and doubles all five values on screens wider than 240.
        /// </summary>
        private int c_POS_ROLL_X = 12;
        private int c_POS_ROLL_Y = 60;
        private int c_DIM_ROLL_X = 217;
        private int c_DIM_ROLL_Y = 175;
        private int c_ITEM_HEIGHT = 35;
        private int c_MAX_VELOCITY;
        private int c_STEP_VELOCITY;

        /// <summary>
        /// Static, so it is shared by every RepeatPanel instance; each construction replaces it,
        /// and UpdateOption works on the most recent list.
        /// </summary>
        private static KRadioControl k_RadioList;
        /// <summary>
        /// Index of the row last picked, written by SetRadioField and UpdateOption and read by Save
        /// through MainForm.formRepeat.
        /// </summary>
        public int m_Index;

        /// <summary>
        /// Off-screen surface and its bitmap, sized to the panel; each paint is composed here and
        /// copied to the screen in one step.
        /// </summary>
        private Graphics m_backBuffer;
        private Bitmap m_backgroundImg;
        private Bitmap m_backBufferBitmap;

        private IImage m_ImgRadioIcon;
        private IImage m_ImgRadio_ON;
        private IImage m_ImgRadio_OFF;
        private IImage m_ImgSaveButtonUp;
        private IImage m_ImgSaveButtonDown;
        private IImage m_ImgCancelButtonUp;
        private IImage m_ImgCancelButtonDown;

        private MyTransparentButton ab_SaveButton;
        private MyTransparentButton ab_CancelButton;
        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();

        /// <summary>
        /// Constructor
        /// </summary>
        public RepeatPanel()
        {
            // Size must be set before CreateBackBuffer, which sizes the back-buffer bitmap from
            // it.
            Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            Location = new Point(0, 0);
            Name = "RepeatForm";
            
            SetVGAMode();
            CreateBackBuffer();
            LoadImageFile();

            // The list and buttons use the layout values and images set by the three calls above.
            CreateRadioButtonList();

            ab_SaveButton = new MyTransparentButton();
            // Buttons are placed in unscaled units and then scaled by ScaleToVGA; at scale 1, Save
            // spans x 10 to 46 and Cancel spans 193 to 229.
            ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
            ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
            ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
            // Only ButtonReleased is wired, so Save and Cancel act when the pointer is lifted over
            // a pressed button.
            ab_SaveButton.ButtonReleased += new EventHandler(ab_SaveButton_Click);
            ButtonContainer.Add(ab_SaveButton);

            ab_CancelButton = new MyTransparentButton();
            ab_CancelButton.Size(193, MainForm.m_ButtonPosY, 36, 36);
            ab_CancelButton.ImageUp = m_ImgCancelButtonUp;
            ab_CancelButton.ImageDown = m_ImgCancelButtonDown;
            ab_CancelButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_CancelButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_CancelButton.ButtonReleased += new EventHandler(ab_CancelButton_Click);
            ButtonContainer.Add(ab_CancelButton);
        }

        private void SetVGAMode()
        {
            // Y is 70 for a skin path ending in WQVGA or WVGA, otherwise 60. At width 480 with a
            // WVGA skin, the list ends up at (24, 140), 434 by 350, with rows 70 high and scroll
            // values 50/10 instead of 25/5.
            if (MainForm.m_PathSkin.EndsWith("WQVGA") || MainForm.m_PathSkin.EndsWith("WVGA"))
                c_POS_ROLL_Y = 70;
            else
                c_POS_ROLL_Y = 60;

            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
                c_MAX_VELOCITY = 50;
                c_STEP_VELOCITY = 10;

                c_POS_ROLL_X *= 2;
                c_POS_ROLL_Y *= 2;
                c_DIM_ROLL_X *= 2;
                c_DIM_ROLL_Y *= 2;
                c_ITEM_HEIGHT *= 2;
            }
            else
            {
                c_MAX_VELOCITY = 25;
                c_STEP_VELOCITY = 5;
            }
        }

        private void CreateBackBuffer()
        {
            // The same background image is drawn by OnPaint and also handed to the list as its
            // background.
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.repeat.jpg");

            m_backBufferBitmap = new Bitmap(Size.Width, Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        private void LoadImageFile()
        {
            // Creates the imaging COM factory from its class id and casts it to IImagingFactory,
            // which loads the PNGs as IImage objects.
            Type ImageFactoryType = Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E"));
            IImagingFactory factory = (IImagingFactory)Activator.CreateInstance(ImageFactoryType);

            // Images come from the Skins folder next to the executable, in the subfolder named by
            // MainForm.m_PathSkin.
            string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Skins\\" + MainForm.m_PathSkin;

            try
            {
                factory.CreateImageFromFile(path + "\\icon.repeat.png", out m_ImgRadioIcon);
                factory.CreateImageFromFile(path + "\\radio.selected.png", out m_ImgRadio_ON);
                factory.CreateImageFromFile(path + "\\radio.off.png", out m_ImgRadio_OFF);
                factory.CreateImageFromFile(path + "\\save.button.png", out m_ImgSaveButtonUp);
                factory.CreateImageFromFile(path + "\\save.button.over.png", out m_ImgSaveButtonDown);
                factory.CreateImageFromFile(path + "\\cancel.button.png", out m_ImgCancelButtonUp);
                factory.CreateImageFromFile(path + "\\cancel.button.over.png", out m_ImgCancelButtonDown);
            }
            catch
            {
                // Any failure while loading shows an error message and exits the application.
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }
        }

        private void CreateRadioButtonList()
        {
            // Layout is suspended while the list is configured and added, then resumed without
            // forcing a layout pass.
            this.SuspendLayout();

            k_RadioList = new KRadioControl();
            k_RadioList.Location = new System.Drawing.Point(c_POS_ROLL_X, c_POS_ROLL_Y);
            k_RadioList.Width = c_DIM_ROLL_X;
            k_RadioList.Height = c_DIM_ROLL_Y;
            k_RadioList.ItemWidth = c_DIM_ROLL_X;
            k_RadioList.ItemHeight = c_ITEM_HEIGHT;
            k_RadioList.MaxVelocity = c_MAX_VELOCITY;
            k_RadioList.StepVelocity = c_STEP_VELOCITY;
            k_RadioList.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            k_RadioList.ScrollBarColor = MyTool.ArrayValueToColor(MainForm.resCategoriesScrollbar);
            k_RadioList.TextNormalColor = MyTool.ArrayValueToColor(MainForm.resCategoriesTextNormal);
            k_RadioList.TextSelectedColor = MyTool.ArrayValueToColor(MainForm.resCategoriesTextSelected);
            k_RadioList.SetBackgroundImage = m_backgroundImg;
            // Picking a row calls SetRadioField with the row index.
            k_RadioList.OnPickField += new PickerEventHandler(SetRadioField);
            Controls.Add(k_RadioList);

            k_RadioList.BeginUpdate();

            // Exactly five rows are added, so MainForm.m_RepeatValue needs at least five entries;
            // all rows share the same icon and on/off radio images.
            for (int i = 0; i < 5; i++)
                k_RadioList.AddItem(MainForm.m_RepeatValue[i], m_ImgRadioIcon, m_ImgRadio_ON, m_ImgRadio_OFF);

            k_RadioList.EndUpdate();

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Left empty so the background is not erased; OnPaint covers the whole panel from the back
        /// buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is stretched over the whole panel; if it is null, the previous frame
            // stays in the buffer beneath the title and buttons.
            if (m_backgroundImg != null)
                m_backBuffer.DrawImage(m_backgroundImg, new Rectangle(0,0,Size.Width, Size.Height),
                                            new Rectangle(0,0,m_backgroundImg.Width, m_backgroundImg.Height), GraphicsUnit.Pixel);

            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_RepeatTitle, MainForm.c_SCALE_TOVGA);

            foreach (MyTransparentButton button in ButtonContainer)
                button.Render(m_backBuffer);

            e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The pointer becomes a 1x1 rectangle so IntersectsWith can test it against each
            // button's Bounds.
            Rectangle pt = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton button in ButtonContainer)
            {
                if (button.Bounds.IntersectsWith(pt))
                {
                    // Each hit button vibrates for 40 when vibration is on, is marked pressed so
                    // it renders its down image, and triggers a repaint.
                    if (MainForm.m_bVibrationON)
                    {
                        LED led = new LED();
                        led.Vibrate(40);
                    }
                    button.Pressed = true;

                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle pt = new Rectangle(e.X, e.Y, 1, 1);

            foreach (MyTransparentButton button in ButtonContainer)
            {
                // Releasing over a pressed button fires its ButtonReleased handler before the
                // pressed state is cleared; releasing elsewhere only clears it, so dragging off a
                // button cancels the press.
                if (button.Bounds.IntersectsWith(pt))
                {
                    if (button.Pressed)
                    {
                        button.MouseReleased();
                        button.Pressed = false;
                        this.Invalidate();
                    }
                }
                else
                {
                    button.Pressed = false;
                    this.Invalidate();
                }
            }
        }

        public void SetRadioField(object sender)
        {
            // The list passes the picked row index boxed in sender.
            m_Index = (int)sender;
        }

        public void UpdateOption()
        {
            // Copies the saved choice into m_Index and selects that row, so the list shows
            // MainForm's current value.
            m_Index = MainForm.m_RepeatIndex;
            k_RadioList.SetIndex(m_Index);
        }

        private void ab_SaveButton_Click(object sender, EventArgs e)
        {
            // Save takes the index from MainForm.formRepeat, stores it and its text in MainForm,
            // and shows that text as Param1 of the main panel's repeat item before switching back.
            MainForm.m_RepeatIndex = MainForm.formRepeat.m_Index;
            MainForm.m_RepeatParam = MainForm.m_RepeatValue[MainForm.m_RepeatIndex];
            MainPanel.itemSetRepeat.Param1 = MainForm.m_RepeatParam;
            MainForm.ShowPanel(PanelName.Main);
        }

        private void ab_CancelButton_Click(object sender, EventArgs e)
        {
            // Cancel writes nothing back; m_Index keeps the unsaved pick until UpdateOption resets
            // it.
            MainForm.ShowPanel(PanelName.Main);
        }
    }
}
