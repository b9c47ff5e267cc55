/*
 * Borderless, centered splash form that closes itself after the given number of milliseconds.
 */
namespace DefaultNamespace
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class Splash : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer timer;

		public Splash(int millis)
		{
			InitializeComponent();
			timer.Interval = millis;
			timer.Start();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Splash));
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.timer.Enabled = true;
			this.timer.Tick += new System.EventHandler(this.timeIsout);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.BackgroundImage = ((System.Drawing.Image)
				(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(456, 296);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Splash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;


		}

		private void timeIsout(object sender, System.EventArgs e)
		{
			// Stopping the timer first makes it one-shot, so Close runs only once.
			timer.Stop();
			timer.Enabled = false;
			Close();
		}
	}
}
