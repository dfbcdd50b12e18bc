/*
 * Shows a full-screen panel where the user picks one category from a scrolling radio list, types a
 * new category to append, and saves or cancels back to the main panel. The constructor runs in a
 * fixed order: SetVGAMode fills the layout fields that InitializeComponent and
 * CreateRadioButtonList read, and images and the background are loaded before the list receives
 * them. Picks in the list arrive through SetRadioField into m_Index, which Save copies into
 * MainForm along with the chosen name. The three image buttons are not child controls: OnPaint
 * draws them and OnMouseDown/OnMouseUp hit-test them by hand.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace TeldaRia
{
    public class CategoriesPanel : Panel
    {

        /// <summary>
        /// Soft input panel, shown while the new-category box has focus on this panel and hidden
        /// when the box loses focus.
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel sip = new Microsoft.WindowsCE.Forms.InputPanel();


        /// <summary>
        /// Radio list layout in 240-wide pixel units; SetVGAMode overwrites the Y values per skin
        /// and doubles all of them on wider screens.
        /// </summary>
        private int c_POS_ROLL_X = 12;
        private int c_POS_ROLL_Y = 60;
        private int c_DIM_ROLL_X = 217;
        private int c_DIM_ROLL_Y = 210;
        /// <summary>
        /// Scroll speed settings handed to the list, set only in SetVGAMode: 25 and 5 on screens up
        /// to 240 wide, 50 and 10 above that.
        /// </summary>
        private int c_MAX_VELOCITY;
        private int c_STEP_VELOCITY;

        private int c_ITEM_HEIGHT = 35;
        private int c_POS_INPUTBOX1_X;
        private int c_POS_INPUTBOX1_Y;
        /// <summary>
        /// Y of the add button, chosen per skin in SetVGAMode; unlike the other layout fields it is
        /// not doubled there, and the button is given MainForm.c_SCALE_TOVGA instead.
        /// </summary>
        private int c_POS_ADD_BUTTON_Y;
        private TextBox tb_NewCategory;
        /// <summary>
        /// Static, so every CategoriesPanel shares one list: each constructor replaces it, and
        /// LoadCategoryList and the other members act on the latest one.
        /// </summary>
        static private KRadioControl k_RadioList;
        /// <summary>
        /// Index of the currently picked category, set by SetRadioField on each pick and by
        /// UpdateOption from MainForm.m_CategoriesIndex.
        /// </summary>
        public int m_Index = 0;

        /// <summary>
        /// Off-screen bitmap the size of the panel; OnPaint composes the whole frame here and
        /// copies it to the screen in one draw.
        /// </summary>
        private Bitmap m_backBufferBitmap = null;
        private Graphics m_backBuffer = null;
        private Bitmap m_backgroundImg;
        private IImage m_ImgRadioIcon;
        private IImage m_ImgRadio_ON;
        private IImage m_ImgRadio_OFF;
        private IImage m_ImgSaveButtonUp;
        private IImage m_ImgSaveButtonDown;
        private IImage m_ImgCancelButtonUp;
        private IImage m_ImgCancelButtonDown;
        private IImage m_ImgAddButtonUp;
        private IImage m_ImgAddButtonDown;

        private MyTransparentButton ab_SaveButton;
        private MyTransparentButton ab_CancelButton;
        private MyTransparentButton ab_AddButton;
        /// <summary>
        /// Buttons that OnPaint renders and the mouse handlers hit-test, in insertion order: save,
        /// cancel, add.
        /// </summary>
        private List<MyTransparentButton> ButtonContainer = new List<MyTransparentButton>();


        public CategoriesPanel()
        {

            this.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new Point(0, 0);
            this.Name = "CategoriesForm";

            // Order matters: SetVGAMode sets the positions read by InitializeComponent and
            // CreateRadioButtonList, CreateBackBuffer needs the Size set above and loads the
            // background passed to the list, and LoadImageFile must fill the icons before
            // CreateRadioButtonList adds items with them.
            SetVGAMode();
            InitializeComponent();
            CreateBackBuffer();
            LoadImageFile();
            CreateRadioButtonList();

            ab_SaveButton = new MyTransparentButton();
            ab_SaveButton.Size(10, MainForm.m_ButtonPosY, 36, 36);
            ab_SaveButton.ImageUp = m_ImgSaveButtonUp;
            ab_SaveButton.ImageDown = m_ImgSaveButtonDown;
            ab_SaveButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_SaveButton.SetType = MyTransparentButton.ButtonType.Save;
            // OnMouseUp calls MouseReleased on a button that was pressed and released inside its
            // bounds, which is the path toward this handler.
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

            ab_AddButton = new MyTransparentButton();
            ab_AddButton.Size(193, c_POS_ADD_BUTTON_Y, 36, 36);
            ab_AddButton.ImageUp = m_ImgAddButtonUp;
            ab_AddButton.ImageDown = m_ImgAddButtonDown;
            ab_AddButton.ScaleToVGA = MainForm.c_SCALE_TOVGA;
            ab_AddButton.SetType = MyTransparentButton.ButtonType.Cancel;
            ab_AddButton.ButtonReleased += new EventHandler(ab_AddButton_Click);
            ButtonContainer.Add(ab_AddButton);
        }

        private void SetVGAMode()
        {
            // The skin folder name picks the layout: paths ending in WQVGA or WVGA get a lower,
            // taller list and a lower input box and add button than any other skin.
            if (MainForm.m_PathSkin.EndsWith("WQVGA") || MainForm.m_PathSkin.EndsWith("WVGA"))
            {
                c_POS_ROLL_Y = 110;
                c_DIM_ROLL_Y = 218;
                c_POS_INPUTBOX1_X = 20;
                c_POS_INPUTBOX1_Y = 78;
                c_POS_ADD_BUTTON_Y = 70;
            }
            else
            {
                c_POS_ROLL_Y = 103;
                c_DIM_ROLL_Y = 166;
                c_POS_INPUTBOX1_X = 20;
                c_POS_INPUTBOX1_Y = 72;
                c_POS_ADD_BUTTON_Y = 64;
            }

            // Screens wider than 240 pixels take the doubled layout. For example, a WVGA skin on a
            // 480-wide screen gives a list at (24, 220), 434 by 436 with items 70 high, and an
            // input box at (40, 156).
            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
                c_MAX_VELOCITY = 50;
                c_STEP_VELOCITY = 10;
                c_POS_ROLL_X *= 2;
                c_POS_ROLL_Y *= 2;
                c_DIM_ROLL_X *= 2;
                c_DIM_ROLL_Y *= 2;
                c_ITEM_HEIGHT *= 2;
                c_POS_INPUTBOX1_X *= 2;
                c_POS_INPUTBOX1_Y *= 2;
            }
            else
            {
                c_MAX_VELOCITY = 25;
                c_STEP_VELOCITY = 5;
            }
        }

        /// <summary>
        /// Builds the new-category text box at the position set by SetVGAMode, starting with
        /// MainForm.m_NewCategory as grayed placeholder text that the focus handlers swap in and
        /// out.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.tb_NewCategory = new System.Windows.Forms.TextBox();
            this.tb_NewCategory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tb_NewCategory.Font = new System.Drawing.Font("Tahoma", 10, FontStyle.Regular);
            this.tb_NewCategory.BackColor = MyTool.ArrayValueToColor(MainForm.resMainInputTextBackground);
            this.tb_NewCategory.ForeColor = MyTool.ArrayValueToColor(MainForm.resMainInputTextGrayed);
            this.tb_NewCategory.Location = new System.Drawing.Point(c_POS_INPUTBOX1_X, c_POS_INPUTBOX1_Y);
            this.tb_NewCategory.MaxLength = 128;
            this.tb_NewCategory.Text = MainForm.m_NewCategory;
            this.tb_NewCategory.Size = new Size(160 * MainForm.c_SCALE_TOVGA, 40 * MainForm.c_SCALE_TOVGA);
            this.tb_NewCategory.TabStop = false;
            this.tb_NewCategory.GotFocus += new System.EventHandler(this.tb_NewCategory_GotFocus);
            this.tb_NewCategory.LostFocus += new System.EventHandler(this.tb_NewCategory_LostFocus);
            this.Controls.Add(this.tb_NewCategory);
            this.ResumeLayout(false);
        }

        private void CreateBackBuffer()
        {
            // The same background bitmap is drawn by OnPaint and handed to the radio list in
            // CreateRadioButtonList.
            m_backgroundImg = MyTool.LoadBitmap(MainForm.m_PathSkin, "bg.categories.jpg");
            m_backBufferBitmap = new Bitmap(Size.Width, Size.Height);
            m_backBuffer = Graphics.FromImage(m_backBufferBitmap);
        }

        private void LoadImageFile()
        {
            // Creates the COM object registered under this CLSID, uses it as an IImagingFactory,
            // and loads each skin PNG from the Skins folder beside the executable as an IImage.
            IImagingFactory imgFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            string fileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Skins\" + MainForm.m_PathSkin;
            try
            {
                imgFactory.CreateImageFromFile(fileName + @"\icon.categories.png", out m_ImgRadioIcon);
                imgFactory.CreateImageFromFile(fileName + @"\radio.selected.png", out m_ImgRadio_ON);
                imgFactory.CreateImageFromFile(fileName + @"\radio.off.png", out m_ImgRadio_OFF);
                imgFactory.CreateImageFromFile(fileName + @"\save.button.png", out m_ImgSaveButtonUp);
                imgFactory.CreateImageFromFile(fileName + @"\save.button.over.png", out m_ImgSaveButtonDown);
                imgFactory.CreateImageFromFile(fileName + @"\cancel.button.png", out m_ImgCancelButtonUp);
                imgFactory.CreateImageFromFile(fileName + @"\cancel.button.over.png", out m_ImgCancelButtonDown);
                imgFactory.CreateImageFromFile(fileName + @"\add.button.png", out m_ImgAddButtonUp);
                imgFactory.CreateImageFromFile(fileName + @"\add.button.over.png", out m_ImgAddButtonDown);
            }
            catch
            {
                // A failure in any of the loads shows MainForm.m_MsgErrLoadImg and asks the
                // application to exit.
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                System.Windows.Forms.Application.Exit();
            }
        }

        private void CreateRadioButtonList()
        {
            this.SuspendLayout();
            // The list uses the same units as the layout fields, its items span its full width,
            // and it draws over the panel's background image.
            k_RadioList = new KRadioControl();
            k_RadioList.Location = new Point(c_POS_ROLL_X, c_POS_ROLL_Y);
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
            // Each pick in the list calls SetRadioField with the picked index.
            k_RadioList.OnPickField += new PickerEventHandler(SetRadioField);
            this.Controls.Add(k_RadioList);

            // Items are added only after the list is configured and placed in Controls, inside
            // this layout suspension.
            LoadCategoryList();

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Appends every entry of MainForm.CategoriesList in order, so item i matches
        /// CategoriesList[i]. It does not clear the list first, so a rebuild must call Clear before
        /// it, as ab_AddButton_Click does.
        /// </summary>
        public void LoadCategoryList()
        {
            k_RadioList.BeginUpdate();
            for (int i = 0; i < MainForm.CategoriesList.Count; i++)
                k_RadioList.AddItem(MainForm.CategoriesList[i], m_ImgRadioIcon, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.EndUpdate();
        }

        /// <summary>
        /// Adds one item to the list only and leaves MainForm.CategoriesList unchanged, so the
        /// caller must also add there to keep the two lists' indices matched.
        /// </summary>
        public void AddCategoryToList(string value)
        {
            k_RadioList.BeginUpdate();
            k_RadioList.AddItem(value, m_ImgRadioIcon, m_ImgRadio_ON, m_ImgRadio_OFF);
            k_RadioList.EndUpdate();
        }

        /// <summary>
        /// Left empty so the panel is not erased before OnPaint covers it from the back buffer;
        /// erasing first would flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do Nothing
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is stretched to the panel size; if it is missing, the buffer keeps
            // the previous frame under the title and buttons.
            if (m_backgroundImg != null)
            {
                m_backBuffer.DrawImage(
                  m_backgroundImg,
                    new Rectangle(0, 0, Size.Width, Size.Height),
                    new Rectangle(0, 0, m_backgroundImg.Width, m_backgroundImg.Height),
                    GraphicsUnit.Pixel);
            }

            MyTool.ShowPanelTitle(m_backBuffer, MainForm.m_CategoriesTitle, MainForm.c_SCALE_TOVGA);

            foreach (MyTransparentButton bi in ButtonContainer)
                bi.Render(m_backBuffer);

            e.Graphics.DrawImage(m_backBufferBitmap, 0, 0);

        }

        /// <summary>
        /// Marks every button under the tap point as pressed, vibrating first when
        /// MainForm.m_bVibrationON is set, and repaints.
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
        /// A button fires only when the finger goes up inside it after going down inside it; every
        /// button not under the release point is unpressed, so sliding off a button cancels it.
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
        /// Leaving the box always restores the gray placeholder, discarding any typed text, and
        /// hides the input panel. ab_AddButton_Click moves focus to the list as its last step,
        /// which triggers this.
        /// </summary>
        private void tb_NewCategory_LostFocus(object sender, EventArgs e)
        {
            tb_NewCategory.ForeColor = Color.Gray;
            tb_NewCategory.Text = MainForm.m_NewCategory;

            sip.Enabled = false;
        }

        /// <summary>
        /// Clears the placeholder and switches to black text, so typing starts from an empty box.
        /// </summary>
        private void tb_NewCategory_GotFocus(object sender, EventArgs e)
        {
            if (tb_NewCategory.Text == MainForm.m_NewCategory)
            {
                tb_NewCategory.ForeColor = Color.Black;
                tb_NewCategory.Text = "";
            }
            // The input panel is shown only when MainForm.m_PanelNumber says this panel is the
            // current one.
            if (MainForm.m_PanelNumber == (int)PanelName.Categories)
                sip.Enabled = true;
            else
                sip.Enabled = false;
        }

        /// <summary>
        /// sender carries the picked index as a boxed int; any other type makes the cast throw.
        /// </summary>
        public void SetRadioField(Object sender)
        {
            m_Index = (int)sender;
        }

        /// <summary>
        /// Syncs the selection from MainForm.m_CategoriesIndex only when it is a valid index. With
        /// 3 categories, values 0 to 2 are applied, while -1 or 3 leave m_Index and the list as
        /// they were.
        /// </summary>
        public void UpdateOption()
        {
            if (MainForm.m_CategoriesIndex >= 0 && MainForm.m_CategoriesIndex < MainForm.CategoriesList.Count)
            {
                m_Index = MainForm.m_CategoriesIndex;
                k_RadioList.SetIndex(m_Index);
            }

        }

        /// <summary>
        /// Commits the pick: it reads the index from the panel held in MainForm.formCategories,
        /// looks up the name in MainForm.CategoriesList, stores it as Param1 of the main panel's
        /// categories item, and shows the main panel.
        /// </summary>
        private void ab_SaveButton_Click(object sender, EventArgs e)
        {
            MainForm.m_CategoriesIndex = MainForm.formCategories.m_Index;
            MainForm.m_CategoriesParam = MainForm.CategoriesList[MainForm.m_CategoriesIndex];
            MainPanel.itemSetCategories.Param1 = MainForm.m_CategoriesParam;
            MainForm.ShowPanel(PanelName.Main);
        }

        private void ab_AddButton_Click(object sender, EventArgs e)
        {
            // Placeholder text or an empty box means nothing was typed, so nothing is added.
            if (tb_NewCategory.Text == MainForm.m_NewCategory || tb_NewCategory.Text == "")
                return;
            // Saved before the rebuild and set back after it. The new name goes to the end, so
            // existing indices keep pointing at the same categories.
            int iIndex = m_Index;
            // The name is added to both CategoriesList and CategoriesFilter; no check is made for
            // an existing name.
            MainForm.CategoriesList.Add(tb_NewCategory.Text);
            MainForm.CategoriesFilter.Add(tb_NewCategory.Text);
          
            // The list is rebuilt from MainForm.CategoriesList instead of being appended to, and
            // the updated categories are then written out by MyTool.SaveNewCategories.
            k_RadioList.Clear();
            LoadCategoryList();
            k_RadioList.SetIndex(iIndex);
            MyTool.SaveNewCategories();
            // Moving focus to the list fires tb_NewCategory_LostFocus, which puts the placeholder
            // back and hides the input panel.
            k_RadioList.Focus();
        }

        /// <summary>
        /// Returns to the main panel and leaves MainForm.m_CategoriesIndex unchanged, so
        /// UpdateOption can later restore the list to it.
        /// </summary>
        private void ab_CancelButton_Click(object sender, EventArgs e)
        {
            MainForm.ShowPanel(PanelName.Main);
        }
    }
}
