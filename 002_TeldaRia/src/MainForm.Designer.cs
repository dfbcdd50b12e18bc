using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Releases the resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit Dispose call, not during finalization.
			if (disposing)
            {
                if (components != null)
			        	components.Dispose(); 
            }
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.ClientSize = new System.Drawing.Size(240, 320);
			// Mono places the window itself unless told to use Location, as the phone does.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "MainForm";
			this.Text = "TeldaRia";
			WindowState = FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
		}

		#endregion
    }
}
