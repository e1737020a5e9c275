/*
 * Shows a fixed-size dialog titled "About Snipper" that holds one picture from the form's
 * resources, with minimize and maximize disabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Snipper
{
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;

		public frmAbout()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{            
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{	
			#region Windows Form Designer generated code
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmAbout));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Size = new System.Drawing.Size(240, 280);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ClientSize = new System.Drawing.Size(240, 279);
			this.Controls.Add(this.pictureBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "About Snipper";
			#endregion
		}
	}
}
