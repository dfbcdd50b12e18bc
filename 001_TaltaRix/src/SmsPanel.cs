using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace TaltaRix
{
    /// <summary>
    /// A full-screen panel on the invitation background that shows a received message: a heading,
    /// the task's subject and dates, and a Close button on the button row that hides the panel.
    /// </summary>
    public class SmsPanel : Panel
    {
        protected Label lb_Heading;
        protected Label lb_Subject;
        protected Label lb_Dates;
        protected Button bt_Close;

        public SmsPanel()
        {
            this.Dock = DockStyle.Fill;
            this.BackColor = Color.DarkSlateGray;
            this.BackgroundImage = MyTool.LoadBitmap(MainForm.PathSkin, "bg.invitation.jpg");
            this.BackgroundImageLayout = ImageLayout.Stretch;

            lb_Heading = AddLabel(10, 50, new Font("Tahoma", 11, FontStyle.Bold));
            lb_Subject = AddLabel(65, 60, new Font("Tahoma", 10, FontStyle.Bold));
            lb_Dates = AddLabel(130, 60, new Font("Tahoma", 9, FontStyle.Regular));
            bt_Close = AddButton(MainForm.m_CloseButton, 83, MainForm.m_ButtonPosY, new EventHandler(bt_Close_Click));
        }

        protected Label AddLabel(int y, int height, Font font)
        {
            Label label = new Label();
            label.Location = new Point(10, y);
            label.Size = new Size(220, height);
            label.Font = font;
            label.ForeColor = Color.White;
            label.BackColor = Color.Transparent;
            this.Controls.Add(label);
            return label;
        }

        protected Button AddButton(string text, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = new Point(x, y);
            button.Size = new Size(74, 30);
            button.BackColor = Color.Gainsboro;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Shows the subject and the start and end of the task, as the sender gave them.
        /// </summary>
        protected void ShowTask(Task task)
        {
            lb_Subject.Text = MainForm.m_Subject + ": " + task.Subject;
            lb_Dates.Text = MainForm.m_StartTime + ": " + task.StartDate.ToString("ddd d MMM yyyy") + "\n"
                + MainForm.m_EndTime + ": " + task.DueDate.ToString("ddd d MMM yyyy");
            this.Visible = true;
        }

        private void bt_Close_Click(object sender, EventArgs e)
        {
            this.Visible = false;
        }
    }
}
