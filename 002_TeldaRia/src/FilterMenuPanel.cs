/*
 * A full-screen panel that lets the user choose which task categories to show. The constructor
 * sizes the layout for the screen, loads the skin images, then builds a scrolling check list with
 * an "all categories" item first and one item per category in MainForm.CategoriesList. Ticking
 * items keeps the "all" item in step with the rest. A tap on the OK button copies the ticked
 * category names into MainForm.CategoriesFilter, repopulates the task list and switches to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

//IMAGING.DLL
namespace TeldaRia
{
    public class FilterMenuPanel : Panel
    {
        //Visualización en pantallas VGA
        private int c_MAX_VELOCITY;
        /// <summary>
        /// Scroll speed limit and step for the list, set by SetVGAMode for low or high resolution.
        /// </summary>
        private int c_STEP_VELOCITY;

        /// <summary>
        /// Layout values for 240-pixel-wide screens; SetVGAMode doubles them when the screen is
        /// wider.
        /// </summary>
        private int c_POS_ROLL_X = 5;
        private int c_POS_ROLL_Y = 60;
        private int c_DIM_ROLL_X = 230;
        private int c_DIM_ROLL_Y = 210;
        private int c_ITEM_HEIGHT = 35;
        /// <summary>
        /// Static, so every instance of this panel shares one list, and building a new panel
        /// replaces it.
        /// </summary>
        private static KRadioControl k_RadioList;

        //Variables de control
        public int m_Index;

        //Definicion de imagenes
        IImage m_OptionsBarImg;
        IImage m_ImgRadio_ON;
        IImage m_ImgRadio_OFF;

        public FilterMenuPanel()
        {
            this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            this.Location = new Point(0, 0);
            this.Name = "FilterMenuForm";

            // Order matters: the layout values must be final and the radio images loaded before
            // CreateRadioButtonList uses them.
            SetVGAMode();
            LoadImageFile();
            CreateRadioButtonList();
        }

       private void SetVGAMode()
        {
            // The list sits just above the button row, using the unscaled height of 210. With
            // m_ButtonPosY at 300 this gives 300 - 210 - 2 = 88, which becomes 176 on a wide
            // screen.
            c_POS_ROLL_Y = MainForm.m_ButtonPosY - c_DIM_ROLL_Y - 2;

            // Wider than 240 pixels counts as VGA. Every position and size is doubled, so a width
            // of 230 becomes 460 and an item height of 35 becomes 70.
            if (Screen.PrimaryScreen.Bounds.Width > 240)
            {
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
                c_MAX_VELOCITY = 25;
                c_STEP_VELOCITY = 5;
            }
        }

        private void LoadImageFile()
        {
            //IMAGING.DLL    
            IImagingFactory imageFactory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));

            // Location is the executable's path, so skins are looked up in a Skins folder beside
            // it, under the skin name from MainForm.
            string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The skin folder must hold menu.bar.png, radio.on.png and radio.off.png.
            string skinPath = appPath + "\\Skins\\" + MainForm.m_PathSkin;

            try
            {
                imageFactory.CreateImageFromFile(skinPath + "\\menu.bar.png", out m_OptionsBarImg);
                imageFactory.CreateImageFromFile(skinPath + "\\radio.on.png", out m_ImgRadio_ON);
                imageFactory.CreateImageFromFile(skinPath + "\\radio.off.png", out m_ImgRadio_OFF);
            }
            catch
            {
                // Any failure to load a skin image shows the error message and closes the
                // application.
                MessageBox.Show(MainForm.m_MsgErrLoadImg, MainForm.m_AppName);
                Application.Exit();
            }
        }

        private void CreateRadioButtonList()
        {
            // Layout is suspended while the list is set up and filled, then resumed without
            // forcing a layout pass.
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
            k_RadioList.ScrollBarColor = System.Drawing.Color.SlateGray;
            k_RadioList.TextNormalColor = System.Drawing.Color.SlateGray;
            k_RadioList.TextSelectedColor = System.Drawing.Color.SlateGray;
            k_RadioList.ItemBackColor = true;

            // Check-list mode lets several items be ticked together, so this is not a
            // single-choice list.
            k_RadioList.CheckList = true;

            // Each pick on an item calls SetRadioField with the item's index, so the "all" item
            // stays consistent.
            k_RadioList.OnPickField += new PickerEventHandler(SetRadioField);

            this.Controls.Add(k_RadioList);

            LoadCategoryList();

            this.ResumeLayout(false);
        }

        public void LoadCategoryList()
        {
            k_RadioList.BeginUpdate();

            // Item 0 is always the "all categories" entry. The rest of the class relies on this
            // when it skips index 0 or treats it specially.
            k_RadioList.AddItem(MainForm.m_FilterAllCategories, null, m_ImgRadio_ON, m_ImgRadio_OFF);

            // Categories keep their order from MainForm.CategoriesList, so item i + 1 matches
            // category i.
            for (int i = 0; i < MainForm.CategoriesList.Count; i++)
            {
                k_RadioList.AddItem(MainForm.CategoriesList[i], null,  m_ImgRadio_ON, m_ImgRadio_OFF);
            }

            k_RadioList.EndUpdate();
        }    

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //No se pinta fondo transparente porque con el Acelerador Gráfico activado da un error en Pocket PC 2002 con Resolución VGA
        }

        /// <summary>
        /// The skin bar is drawn through a device context taken from the Graphics object, and that
        /// context is released before the method returns.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            IntPtr hdc = e.Graphics.GetHdc();

            // The bar starts 5 scaled pixels above the list's top edge.
            Rectangle rectTop = new Rectangle(5 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y - (5 * MainForm.c_SCALE_TOVGA), 235 * MainForm.c_SCALE_TOVGA, c_POS_ROLL_Y);
            m_OptionsBarImg.Draw(hdc, ref rectTop, IntPtr.Zero);

            e.Graphics.ReleaseHdc(hdc);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The tap point becomes a 1x1 rectangle so a rectangle intersection test can check
            // whether it falls on the OK button.
            Rectangle rectMouse = new Rectangle(e.X, e.Y, 1, 1);

            // The OK button is a 36x36 square at x = 102 in the button row, with every value
            // multiplied by the VGA scale factor.
            Rectangle rect_Ok = new Rectangle(102 * MainForm.c_SCALE_TOVGA, MainForm.m_ButtonPosY * MainForm.c_SCALE_TOVGA, 36 * MainForm.c_SCALE_TOVGA, 36 * MainForm.c_SCALE_TOVGA);

            if (rect_Ok.IntersectsWith(rectMouse))
            {
                //Generación de Vibración del Menú
                if (MainForm.m_bVibrationON)
                {
                    LED vibracion = new LED();
                    vibracion.Vibrate(40);
                }

                CreateSelectedCategories();
            }
        }

        public void CreateSelectedCategories()
        {
            // The filter is rebuilt from scratch each time, so categories unticked since the last
            // run are dropped.
            MainForm.CategoriesFilter.Clear();

            // The loop starts at 1 to skip the "all" item, so only real category names go into the
            // filter.
            for (int i = 1; i < k_RadioList.m_items.Count; i++)
            {
                if (k_RadioList.m_items[i].Checked)
                    MainForm.CategoriesFilter.Add(k_RadioList.m_items[i].Text);
            }

            // The filter must be complete before the task list is repopulated, because the new
            // list is built from it.
            MainForm.formTaskList.StartPopulateListProcess(true);
            MainForm.ShowPanel(PanelName.TaskList);
        }

        public void SetRadioField(Object index)
        {
            int i;
            // Picking the "all" item copies its checked state to every category item, ticking or
            // clearing them all.
            if ((int)index == 0) //Item Habilitado All
            {
                for (i = 1; i < k_RadioList.m_items.Count; i++)
                {
                    k_RadioList.m_items[i].Checked = k_RadioList.m_items[0].Checked;
                }
            }
            else
            {
                int count = 0;

                for (i = 1; i < k_RadioList.m_items.Count; i++)
                {
                    if (k_RadioList.m_items[i].Checked)
                        count++;
                }

                // Otherwise the "all" item is ticked only when every category is ticked. With 3
                // categories and all 3 ticked it becomes checked; clearing one gives a count of 2,
                // which is below 3, so it is cleared.
                if (count < MainForm.CategoriesList.Count)
                    k_RadioList.m_items[0].Checked = false;

                else
                    k_RadioList.m_items[0].Checked = true;
            }
        }

        public void UpdateOption()
        {
            int categoriesCount = MainForm.CategoriesList.Count;  //Recuento total categorias actuales
            // The "all" item is left out of the count so it can be compared with the number of
            // categories.
            int radioButtonCount = k_RadioList.m_items.Count - 1; //Recuento total opciones actuales (Menos la Opcion Todas)

            // Only categories added since the list was built are appended. With 5 categories and 4
            // items the count is 3, so the difference is 2 and CategoriesList[3] and [4] are
            // added. A difference of zero or less adds nothing.
            int diffCount = categoriesCount - radioButtonCount; 

            for (int i = 0; i < diffCount; i++)
            {
                 k_RadioList.AddItem(MainForm.CategoriesList[radioButtonCount + i], null, m_ImgRadio_ON, m_ImgRadio_OFF);
            }
        }
    }
}
