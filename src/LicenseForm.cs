/*
 * Shows the license dialog and sets its trial or registration state through two native calls. The
 * constructor fetches the remaining trial days, then configures buttons, colors and text for a
 * registered, running or expired trial. Register passes the typed user and serial numbers to the
 * native check. Evaluate closes the dialog with a result telling whether the trial has expired.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DefaultNamespace
{
	public class LicenseForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button evaluateButton;
		private System.Windows.Forms.Button registerCloseButton;
		private System.Windows.Forms.TextBox userNumberTextBox;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.RichTextBox richTextBox;
		private System.Windows.Forms.Button buyButton;
		private System.Windows.Forms.Button homePageButton;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.TextBox serialNumberTextBox;

		/// <summary>
		/// True once the trial has run out; the constructor recomputes it, and it decides the
		/// DialogResult set by the Evaluate button.
		/// </summary>
		bool   payTime = true;
		/// <summary>
		/// Filled from isRegistrated, where -1 means registered and any other value is the number
		/// of trial days left.
		/// </summary>
		int		daysLeft = -1;
		bool		registrated = false;



		/// <summary>
		/// Returns 0 on success and 1 to 3 for distinct rejections; any other value is reported as
		/// an unknown error.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("BMPtoICON.dll")]
		static extern int RegisterUser(string regName,string regiserCode);

		[System.Runtime.InteropServices.DllImport("BMPtoICON.dll")]
		static extern int isRegistrated();


		/// <summary>
		/// licenseTxt is shown in the rich text box, prefixed with a trial-status notice when the
		/// product is not registered.
		/// </summary>
		public LicenseForm(string licenseTxt)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			registrated = CheckIfRegistrated();

			if(registrated)
			{
				registerCloseButton.Text = "Close";
				evaluateButton.Hide();
				serialNumberTextBox.Enabled = false;
				userNumberTextBox.Enabled = false;
				payTime = false;

				string regName = "";
				string regCode = "";

				// Prefills the disabled fields from a LocalMachine registry subkey; if any subkey
				// or value is missing, the exception is swallowed and the fields keep whatever was
				// already set.
				try
				{
					Microsoft.Win32.RegistryKey LM = 
						Microsoft.Win32.Registry.LocalMachine;

					Microsoft.Win32.RegistryKey software = 
						LM.OpenSubKey("SOFTWARE");

					Microsoft.Win32.RegistryKey microsoft = 
						software.OpenSubKey("RalderelSoftware");

					Microsoft.Win32.RegistryKey Office = 
						microsoft.OpenSubKey("DigitalImageToIcon");

					regName = (string) Office.GetValue("username");
					regCode = (string) Office.GetValue("licensekey");
			
					userNumberTextBox.Text  = regName;
					serialNumberTextBox.Text = regCode;
				}
				catch(Exception)
				{
				}
			}else
			{
				registerCloseButton.Text = "Register";

				// Zero or fewer days counts as expired, so daysLeft 0 sets payTime while daysLeft
				// 5 does not.
				if(daysLeft <= 0)
					payTime = true;
				else
					payTime = false;

				if(payTime)
				{
				
				evaluateButton.Text = "Exit";
				richTextBox.BackColor = Color.Red;
				licenseTxt = "More than 15 days "+
					"has gone and the evaluation "+
					"period has ended. "+
					"You have to buy a license to "+
					"continue using the program or "+
					"uninstall it if you do not "+
					"want to use the program."+
					"\n\n-------------\n"+
					licenseTxt;
		

				try
				{
					// Opens the registration page at once when the trial has ended.
					System.Diagnostics.Process.Start
						("http://vendor.example/digitalimagetoicon/register.php");
				}
				catch
				{
					MessageBox.Show("Cannot show website try later.");
				}
				}else
				{
					System.Windows.Forms.DialogResult dr;

					licenseTxt = "There is "+ daysLeft+" days left of the evaluation period."+
						" If you like the program please buy a license."+
						"\n\n-------------\n"+
						licenseTxt;

					evaluateButton.Text = "Continue";

					// The update prompt appears only on even days of the month, such as the 14th
					// but not the 15th.
					if(DateTime.Today.Day % 2 == 0)
					{
					dr = MessageBox.Show("Do you whant to check for a newer version of Digita Image To Icon Converter?","Program update", 
						MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);


					if(dr == DialogResult.Yes )
						{
						try
						{
							System.Diagnostics.Process.Start
							("http://www.vendor.example/digitalimagetoicon");
						}				
						catch
						{
							MessageBox.Show("Cannot show website try later.");
						}
					}
					}
				}

			}

			richTextBox.Text = licenseTxt;

			this.DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.serialNumberTextBox = new System.Windows.Forms.TextBox();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.homePageButton = new System.Windows.Forms.Button();
			this.buyButton = new System.Windows.Forms.Button();
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.label = new System.Windows.Forms.Label();
			this.userNumberTextBox = new System.Windows.Forms.TextBox();
			this.registerCloseButton = new System.Windows.Forms.Button();
			this.evaluateButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// serialNumberTextBox
			// 
			this.serialNumberTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.serialNumberTextBox.Location = new System.Drawing.Point(96, 296);
			this.serialNumberTextBox.Name = "serialNumberTextBox";
			this.serialNumberTextBox.Size = new System.Drawing.Size(88, 20);
			this.serialNumberTextBox.TabIndex = 4;
			this.serialNumberTextBox.Text = "";
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.richTextBox);
			this.groupBox.Controls.Add(this.homePageButton);
			this.groupBox.Controls.Add(this.buyButton);
			this.groupBox.Controls.Add(this.userNumberTextBox);
			this.groupBox.Controls.Add(this.serialNumberTextBox);
			this.groupBox.Controls.Add(this.label);
			this.groupBox.Controls.Add(this.label2);
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(192, 328);
			this.groupBox.TabIndex = 9;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "License";
			// 
			// homePageButton
			// 
			this.homePageButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.homePageButton.Location = new System.Drawing.Point(8, 232);
			this.homePageButton.Name = "homePageButton";
			this.homePageButton.TabIndex = 1;
			this.homePageButton.Text = "Home Page";
			this.homePageButton.Click += new System.EventHandler(this.HomePageButtonClick);
			// 
			// buyButton
			// 
			this.buyButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buyButton.Location = new System.Drawing.Point(104, 232);
			this.buyButton.Name = "buyButton";
			this.buyButton.TabIndex = 0;
			this.buyButton.Text = "Buy License";
			this.buyButton.Click += new System.EventHandler(this.BuyButtonClick);
			// 
			// richTextBox
			// 
			this.richTextBox.Location = new System.Drawing.Point(8, 16);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.Size = new System.Drawing.Size(176, 208);
			this.richTextBox.TabIndex = 2;
			this.richTextBox.Text = "richTextBox";
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(8, 272);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(80, 16);
			this.label.TabIndex = 5;
			this.label.Text = "User number:";
			// 
			// userNumberTextBox
			// 
			this.userNumberTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userNumberTextBox.Location = new System.Drawing.Point(96, 264);
			this.userNumberTextBox.Name = "userNumberTextBox";
			this.userNumberTextBox.Size = new System.Drawing.Size(88, 20);
			this.userNumberTextBox.TabIndex = 3;
			this.userNumberTextBox.Text = "";
			// 
			// registerCloseButton
			// 
			this.registerCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.registerCloseButton.Location = new System.Drawing.Point(112, 336);
			this.registerCloseButton.Name = "registerCloseButton";
			this.registerCloseButton.TabIndex = 7;
			this.registerCloseButton.Text = "Close";
			this.registerCloseButton.Click += new System.EventHandler(this.RegisterCloseButtonClick);
			// 
			// evaluateButton
			// 
			this.evaluateButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.evaluateButton.Location = new System.Drawing.Point(8, 336);
			this.evaluateButton.Name = "evaluateButton";
			this.evaluateButton.TabIndex = 8;
			this.evaluateButton.Text = "Evaluate";
			this.evaluateButton.Click += new System.EventHandler(this.Button4Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 296);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Serial number:";
			// 
			// LicenseForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(194, 367);
			this.ControlBox = false;
			this.Controls.Add(this.evaluateButton);
			this.Controls.Add(this.registerCloseButton);
			this.Controls.Add(this.groupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "License";
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		/// <summary>
		/// True only when the native call returns -1; any other value, including 0, is stored as
		/// days left and means unregistered.
		/// </summary>
		public bool CheckIfRegistrated()
		{
			daysLeft = isRegistrated();

			if(daysLeft == -1)
				return true;
			else
				return false;
		}





		private void HomePageButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start
					("http://www.vendor.example/digitalimagetoicon");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}

		private void BuyButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start
					("http://www.vendor.example/digitalimagetoicon");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}


		private void RegisterCloseButtonClick(object sender, System.EventArgs e)
		{
			// Once registered, this button only closes the form.
			if(registrated)
			{
				this.Close();
				return;
			}
			int retVal;
			
			// Sends the raw text of both fields. The result code selects the message, and the form
			// stays open in every unregistered case, including success.
			retVal = RegisterUser(userNumberTextBox.Text,serialNumberTextBox.Text);
			
			// Codes 1, 2 and 3 show the same text and differ only in the number in the title.
			if(retVal == 1)
			{
				MessageBox.Show("Bad user number. Please write the user and serial number exactly as given to you." ,"Unapproved user/serial number (1)",
					MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				return;
			}

			if(retVal == 2)
			{
				MessageBox.Show("Bad user number. Please write the user and serial number exactly as given to you." ,"Unapproved user/serial number (2)",
					MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				return;
			}


			if(retVal == 3)
			{
				MessageBox.Show("Bad user number. Please write the user and serial number exactly as given to you." ,"Unapproved user/serial number (3)",
					MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
				return;
			}
			if(retVal == 0)
			{
				MessageBox.Show("Thank you for buying a license." ,"Congratulations",
					MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
				return;
			}

			MessageBox.Show("Unknown error." ,"Error",
				MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
		}

		private void Button4Click(object sender, System.EventArgs e)
		{
			// Sets No when the trial has expired and Yes while it is still running.
			if(payTime)
				this.DialogResult = DialogResult.No;
			else
				this.DialogResult = DialogResult.Yes;

			this.Close();
		}


		private void LinkLabelDonationLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start
				("http://www.vendor.example/digitalimagetoicon");
		}
	}
}
