/*
 * Converts a picture file into a multi-size icon, using a Windows Forms window and a native helper
 * library. The picture at orgFileName is prepared three ways: Compress stretches it to the preview
 * box when it is too large, Fitt scales it with its proportions kept on a background pad, and
 * CutBadFormat with CutEdges crops a centred square and stretches it. The radio buttons pick which
 * of these bitmaps is shown and saved. MakeFakeIcons redraws the six size previews from the
 * current bitmap and marks the chosen transparent colour. Saving writes one BMP per ticked size
 * next to the executable, hands that folder to the native CreateIcons call and then deletes the
 * BMPs.
 */
namespace DefaultNamespace
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Reflection;
	using System.IO;
	using System.Windows;
	using System.Runtime.InteropServices;

	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Builds the icon file fileName from the numbered BMPs in workingDir. R, G and B give the
		/// transparent colour, or are all -1 for none. The save handler treats 0 as success and any
		/// other return as an error code.
		/// </summary>
		[DllImport( "BMPtoICON.dll" )]
		private static extern int CreateIcons(string fileName, string workingDir, int R, int G, int B);

		/// <summary>
		/// Returns an int that only timeIsout examines.
		/// </summary>
		[DllImport( "BMPtoICON.dll" )]
		private static extern int isRegistrated();

		/// <summary>
		/// A relative path, so until a file is opened it is resolved against the process's current
		/// directory.
		/// </summary>
		private string orgFileName = "picture.bmp"; 
		/// <summary>
		/// Compress may keep this very object as comBm instead of a copy, so the two fields can
		/// share one bitmap.
		/// </summary>
		private Bitmap orgBm  = null;
		/// <summary>
		/// Result of Compress; it is shown and saved in Compress mode.
		/// </summary>
		private Bitmap comBm  = null;
		/// <summary>
		/// Holds the square centre crop from CutBadFormat, which CutEdges then replaces with its
		/// box-sized scaling; used in Cut Edges mode.
		/// </summary>
		private Bitmap cutBm  = null;
		/// <summary>
		/// Result of Fitt, or the same object as comBm when the picture is square; used in Adjust
		/// mode.
		/// </summary>
		private Bitmap fitBm  = null;
		private string iconFileName = "";
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.PictureBox pictureBoxBitmap;
		private System.Windows.Forms.RadioButton radioButtonFitt;
		private System.Windows.Forms.RadioButton radioButtonCompress;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.RadioButton radioButtonCut;
		private System.Windows.Forms.CheckBox checkBox16;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox checkBox32;
		private System.Windows.Forms.CheckBox checkBox48;
		private System.Windows.Forms.CheckBox checkBox64;
		private System.Windows.Forms.PictureBox pictureBoxIcon64;
		private System.Windows.Forms.PictureBox pictureBoxIcon48;
		private System.Windows.Forms.PictureBox pictureBoxIcon32;
		private System.Windows.Forms.PictureBox pictureBoxIcon16;
		private LinkLabel linkLabelHomePage;
		private Button buttonSave;
		private Splash splash  = null;
		private MainMenu mainMenu1;
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		private MenuItem menuItem3;
		private MenuItem menuItem4;
		private MenuItem menuItem5;
		private MenuItem menuItem7;
		private MenuItem menuItem8;
		private ToolTip toolTip;
		private MenuItem menuItem6;
		private CheckBox checkBoxTransparent;
		private Label labelTransparent;
		private CheckBox checkBox24;
		private PictureBox pictureBoxIcon24;
		private CheckBox checkBox8;
		private PictureBox pictureBoxIcon8;
		/// <summary>
		/// Picked by clicking a preview and used only while checkBoxTransparent is ticked, except
		/// that Adjust mode overrides it when saving.
		/// </summary>
		private Color transparentColor = Color.White;
		private SaveFileDialog saveFileDialog;
		/// <summary>
		/// Ticks once, 200 ms after start, and then stops itself in timeIsout.
		/// </summary>
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Shown modally, so the picture loading below waits until the splash closes.
			splash = new Splash(1500);

			splash.ShowDialog();
			// Renders the modes against the default file. Compress runs last, so its result is
			// left in the preview, matching the Compress button the designer code checks.
			// CutBadFormat then prepares cutBm, so a later switch to Cut Edges has a square to
			// scale.
			Fitt();
			Compress();
			CutBadFormat();

			
			// All six sizes start ticked, so a save with no changes writes every size.
			checkBox64.Checked = true;
			checkBox48.Checked = true;
			checkBox32.Checked = true;
			checkBox24.Checked = true;
			checkBox16.Checked = true;
			checkBox8.Checked  = true;
			// Started last; it can only tick once Application.Run pumps messages, which is after
			// the form is up.
			timer.Start();
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new MainForm());
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxIcon16 = new System.Windows.Forms.PictureBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.pictureBoxIcon64 = new System.Windows.Forms.PictureBox();
			this.labelTransparent = new System.Windows.Forms.Label();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.checkBox48 = new System.Windows.Forms.CheckBox();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.buttonClose = new System.Windows.Forms.Button();
			this.checkBox16 = new System.Windows.Forms.CheckBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.pictureBoxIcon48 = new System.Windows.Forms.PictureBox();
			this.radioButtonFitt = new System.Windows.Forms.RadioButton();
			this.radioButtonCompress = new System.Windows.Forms.RadioButton();
			this.pictureBoxBitmap = new System.Windows.Forms.PictureBox();
			this.pictureBoxIcon32 = new System.Windows.Forms.PictureBox();
			this.radioButtonCut = new System.Windows.Forms.RadioButton();
			this.checkBox24 = new System.Windows.Forms.CheckBox();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.checkBoxTransparent = new System.Windows.Forms.CheckBox();
			this.linkLabelHomePage = new System.Windows.Forms.LinkLabel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.pictureBoxIcon8 = new System.Windows.Forms.PictureBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.checkBox64 = new System.Windows.Forms.CheckBox();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.checkBox32 = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.pictureBoxIcon24 = new System.Windows.Forms.PictureBox();
			this.checkBox8 = new System.Windows.Forms.CheckBox();
			this.groupBox.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBoxIcon16
			// 
			this.pictureBoxIcon16.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon16.Image")));
			this.pictureBoxIcon16.Location = new System.Drawing.Point(72, 59);
			this.pictureBoxIcon16.Name = "pictureBoxIcon16";
			this.pictureBoxIcon16.Size = new System.Drawing.Size(16, 15);
			this.pictureBoxIcon16.TabIndex = 10;
			this.pictureBoxIcon16.TabStop = false;
			this.pictureBoxIcon16.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// buttonOpen
			// 
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpen.Location = new System.Drawing.Point(176, 357);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(80, 19);
			this.buttonOpen.TabIndex = 6;
			this.buttonOpen.Text = "Open Picture";
			this.toolTip.SetToolTip(this.buttonOpen, "Open a picture that you want to make a icon of");
			this.buttonOpen.Click += new System.EventHandler(this.ButtonOpenClick);
			// 
			// pictureBoxIcon64
			// 
			this.pictureBoxIcon64.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon64.Image")));
			this.pictureBoxIcon64.Location = new System.Drawing.Point(72, 208);
			this.pictureBoxIcon64.Name = "pictureBoxIcon64";
			this.pictureBoxIcon64.Size = new System.Drawing.Size(64, 59);
			this.pictureBoxIcon64.TabIndex = 18;
			this.pictureBoxIcon64.TabStop = false;
			this.pictureBoxIcon64.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// labelTransparent
			// 
			this.labelTransparent.Location = new System.Drawing.Point(360, 305);
			this.labelTransparent.Name = "labelTransparent";
			this.labelTransparent.Size = new System.Drawing.Size(144, 37);
			this.labelTransparent.TabIndex = 12;
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "&License";
			this.menuItem8.Click += new System.EventHandler(this.doLicense);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "&Exit";
			this.menuItem4.Click += new System.EventHandler(this.ButtonCloseClick);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem6,
            this.menuItem7,
            this.menuItem8});
			this.menuItem5.Text = "Help";
			// 
			// checkBox48
			// 
			this.checkBox48.Location = new System.Drawing.Point(8, 156);
			this.checkBox48.Name = "checkBox48";
			this.checkBox48.Size = new System.Drawing.Size(64, 20);
			this.checkBox48.TabIndex = 11;
			this.checkBox48.Text = "48 X 48";
			this.toolTip.SetToolTip(this.checkBox48, "Include a 48x48 size image in the icon");
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "&Update";
			this.menuItem7.Click += new System.EventHandler(this.doUpdate);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2,
            this.menuItem3,
            this.menuItem4});
			this.menuItem1.Text = "File";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "&Open";
			this.menuItem2.Click += new System.EventHandler(this.ButtonOpenClick);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "&Save";
			this.menuItem3.Click += new System.EventHandler(this.ButtonSaveClick);
			// 
			// buttonClose
			// 
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(432, 357);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(80, 19);
			this.buttonClose.TabIndex = 8;
			this.buttonClose.Text = "Close";
			this.toolTip.SetToolTip(this.buttonClose, "Exit");
			this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
			// 
			// checkBox16
			// 
			this.checkBox16.Location = new System.Drawing.Point(8, 52);
			this.checkBox16.Name = "checkBox16";
			this.checkBox16.Size = new System.Drawing.Size(64, 21);
			this.checkBox16.TabIndex = 7;
			this.checkBox16.Text = "16 X 16";
			this.toolTip.SetToolTip(this.checkBox16, "Include a 16x16 size image in the icon");
			// 
			// timer
			// 
			this.timer.Interval = 200;
			this.timer.Tick += new System.EventHandler(this.timeIsout);
			// 
			// pictureBoxIcon48
			// 
			this.pictureBoxIcon48.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon48.Image")));
			this.pictureBoxIcon48.Location = new System.Drawing.Point(72, 156);
			this.pictureBoxIcon48.Name = "pictureBoxIcon48";
			this.pictureBoxIcon48.Size = new System.Drawing.Size(48, 45);
			this.pictureBoxIcon48.TabIndex = 12;
			this.pictureBoxIcon48.TabStop = false;
			this.pictureBoxIcon48.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// radioButtonFitt
			// 
			this.radioButtonFitt.Location = new System.Drawing.Point(256, 328);
			this.radioButtonFitt.Name = "radioButtonFitt";
			this.radioButtonFitt.Size = new System.Drawing.Size(56, 16);
			this.radioButtonFitt.TabIndex = 4;
			this.radioButtonFitt.Text = "Adjust";
			this.radioButtonFitt.CheckedChanged += new System.EventHandler(this.RadioButtonFittCheckedChanged);
			// 
			// radioButtonCompress
			// 
			this.radioButtonCompress.Checked = true;
			this.radioButtonCompress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonCompress.Location = new System.Drawing.Point(16, 328);
			this.radioButtonCompress.Name = "radioButtonCompress";
			this.radioButtonCompress.Size = new System.Drawing.Size(104, 20);
			this.radioButtonCompress.TabIndex = 2;
			this.radioButtonCompress.TabStop = true;
			this.radioButtonCompress.Text = "Compress";
			this.toolTip.SetToolTip(this.radioButtonCompress, "Compress image to fit in the icon");
			this.radioButtonCompress.CheckedChanged += new System.EventHandler(this.RadioButtonCompressCheckedChanged);
			// 
			// pictureBoxBitmap
			// 
			this.pictureBoxBitmap.Location = new System.Drawing.Point(24, 20);
			this.pictureBoxBitmap.Name = "pictureBoxBitmap";
			this.pictureBoxBitmap.Size = new System.Drawing.Size(315, 293);
			this.pictureBoxBitmap.TabIndex = 1;
			this.pictureBoxBitmap.TabStop = false;
			this.pictureBoxBitmap.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// pictureBoxIcon32
			// 
			this.pictureBoxIcon32.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon32.Image")));
			this.pictureBoxIcon32.Location = new System.Drawing.Point(72, 119);
			this.pictureBoxIcon32.Name = "pictureBoxIcon32";
			this.pictureBoxIcon32.Size = new System.Drawing.Size(32, 30);
			this.pictureBoxIcon32.TabIndex = 6;
			this.pictureBoxIcon32.TabStop = false;
			this.pictureBoxIcon32.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// radioButtonCut
			// 
			this.radioButtonCut.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonCut.Location = new System.Drawing.Point(136, 328);
			this.radioButtonCut.Name = "radioButtonCut";
			this.radioButtonCut.Size = new System.Drawing.Size(104, 20);
			this.radioButtonCut.TabIndex = 3;
			this.radioButtonCut.Text = "Cut Edges";
			this.toolTip.SetToolTip(this.radioButtonCut, "Cut edges of image to fit the icon");
			this.radioButtonCut.CheckedChanged += new System.EventHandler(this.RadioButtonCutCheckedChanged);
			// 
			// checkBox24
			// 
			this.checkBox24.Location = new System.Drawing.Point(8, 82);
			this.checkBox24.Name = "checkBox24";
			this.checkBox24.Size = new System.Drawing.Size(64, 20);
			this.checkBox24.TabIndex = 13;
			this.checkBox24.Text = "24 X 24";
			this.toolTip.SetToolTip(this.checkBox24, "Include a 24x24 size image in the icon");
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.radioButtonCut);
			this.groupBox.Controls.Add(this.radioButtonCompress);
			this.groupBox.Controls.Add(this.radioButtonFitt);
			this.groupBox.Location = new System.Drawing.Point(8, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(344, 349);
			this.groupBox.TabIndex = 4;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "Picture Settings";
			// 
			// checkBoxTransparent
			// 
			this.checkBoxTransparent.Location = new System.Drawing.Point(360, 275);
			this.checkBoxTransparent.Name = "checkBoxTransparent";
			this.checkBoxTransparent.Size = new System.Drawing.Size(136, 30);
			this.checkBoxTransparent.TabIndex = 11;
			this.checkBoxTransparent.Text = "Transparent Color";
			this.toolTip.SetToolTip(this.checkBoxTransparent, "Click on a color to be transparent  in the large picture to the left");
			this.checkBoxTransparent.CheckedChanged += new System.EventHandler(this.TransparentChanged);
			// 
			// linkLabelHomePage
			// 
			this.linkLabelHomePage.Location = new System.Drawing.Point(8, 357);
			this.linkLabelHomePage.Name = "linkLabelHomePage";
			this.linkLabelHomePage.Size = new System.Drawing.Size(88, 13);
			this.linkLabelHomePage.TabIndex = 10;
			this.linkLabelHomePage.TabStop = true;
			this.linkLabelHomePage.Text = "Home Page";
			this.linkLabelHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelHomePageLinkClicked);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem5});
			// 
			// pictureBoxIcon8
			// 
			this.pictureBoxIcon8.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon8.Image")));
			this.pictureBoxIcon8.Location = new System.Drawing.Point(72, 30);
			this.pictureBoxIcon8.Name = "pictureBoxIcon8";
			this.pictureBoxIcon8.Size = new System.Drawing.Size(8, 7);
			this.pictureBoxIcon8.TabIndex = 16;
			this.pictureBoxIcon8.TabStop = false;
			this.pictureBoxIcon8.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// buttonSave
			// 
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSave.Location = new System.Drawing.Point(272, 357);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(80, 19);
			this.buttonSave.TabIndex = 7;
			this.buttonSave.Text = "Save Icon";
			this.toolTip.SetToolTip(this.buttonSave, "Save the icon");
			this.buttonSave.Click += new System.EventHandler(this.ButtonSaveClick);
			// 
			// checkBox64
			// 
			this.checkBox64.Location = new System.Drawing.Point(8, 208);
			this.checkBox64.Name = "checkBox64";
			this.checkBox64.Size = new System.Drawing.Size(64, 20);
			this.checkBox64.TabIndex = 17;
			this.checkBox64.Text = "64 X 64";
			this.toolTip.SetToolTip(this.checkBox64, "Include a 64x64 size image in the icon");
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 0;
			this.menuItem6.Text = "&About";
			this.menuItem6.Click += new System.EventHandler(this.showAbout);
			// 
			// checkBox32
			// 
			this.checkBox32.Location = new System.Drawing.Point(8, 111);
			this.checkBox32.Name = "checkBox32";
			this.checkBox32.Size = new System.Drawing.Size(64, 21);
			this.checkBox32.TabIndex = 8;
			this.checkBox32.Text = "32 X 32";
			this.toolTip.SetToolTip(this.checkBox32, "Include a 32x32 size image in the icon");
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.pictureBoxIcon64);
			this.groupBox2.Controls.Add(this.checkBox64);
			this.groupBox2.Controls.Add(this.pictureBoxIcon8);
			this.groupBox2.Controls.Add(this.checkBox8);
			this.groupBox2.Controls.Add(this.pictureBoxIcon24);
			this.groupBox2.Controls.Add(this.checkBox24);
			this.groupBox2.Controls.Add(this.pictureBoxIcon48);
			this.groupBox2.Controls.Add(this.checkBox48);
			this.groupBox2.Controls.Add(this.pictureBoxIcon16);
			this.groupBox2.Controls.Add(this.checkBox32);
			this.groupBox2.Controls.Add(this.checkBox16);
			this.groupBox2.Controls.Add(this.pictureBoxIcon32);
			this.groupBox2.Location = new System.Drawing.Point(360, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(152, 275);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Icon sizes to include";
			// 
			// pictureBoxIcon24
			// 
			this.pictureBoxIcon24.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon24.Image")));
			this.pictureBoxIcon24.Location = new System.Drawing.Point(72, 89);
			this.pictureBoxIcon24.Name = "pictureBoxIcon24";
			this.pictureBoxIcon24.Size = new System.Drawing.Size(24, 22);
			this.pictureBoxIcon24.TabIndex = 14;
			this.pictureBoxIcon24.TabStop = false;
			this.pictureBoxIcon24.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxMouseDown);
			// 
			// checkBox8
			// 
			this.checkBox8.Location = new System.Drawing.Point(8, 22);
			this.checkBox8.Name = "checkBox8";
			this.checkBox8.Size = new System.Drawing.Size(64, 22);
			this.checkBox8.TabIndex = 15;
			this.checkBox8.Text = "8 X 8";
			this.toolTip.SetToolTip(this.checkBox8, "Include a 8x8 size image in the icon");
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 404);
			this.Controls.Add(this.linkLabelHomePage);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonOpen);
			this.Controls.Add(this.pictureBoxBitmap);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.checkBoxTransparent);
			this.Controls.Add(this.labelTransparent);
			this.Controls.Add(this.groupBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Digital Image To Icon Converter 3.0";
			this.groupBox.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Builds the previews from a 72x72 working copy, so the marking pass visits 72*72 = 5,184
		/// pixels whatever the source size, and bit itself is left unchanged. Pixels equal to
		/// transparentColor are painted yellow in that copy, and each preview is a fresh scaling of
		/// it.
		/// </summary>
		private void MakeFakeIcons(Bitmap bit)
		{
			Bitmap bit2 = new Bitmap(bit, 72, 72);
			if (checkBoxTransparent.Checked)
			{
				for (int y = 0; y < bit2.Height; y++)
				{
					for (int x = 0; x < bit2.Width; x++)
					{
						if (bit2.GetPixel(x, y).Equals(transparentColor))
						{
							bit2.SetPixel(x, y, Color.Yellow);
						}
					}
				}
			}
			pictureBoxIcon64.Image = new Bitmap(bit2, 64, 64);
			pictureBoxIcon48.Image = new Bitmap(bit2, 48, 48);
			pictureBoxIcon32.Image = new Bitmap(bit2, 32, 32);
			pictureBoxIcon24.Image = new Bitmap(bit2, 24, 24);
			pictureBoxIcon16.Image = new Bitmap(bit2, 16, 16);
			pictureBoxIcon8.Image = new Bitmap(bit2, 8, 8);
		}

		/// <summary>
		/// Reloads orgFileName on every call, stores the result in comBm, shows it and refreshes
		/// the previews.
		/// </summary>
		private void Compress()
		{
			orgBm = new Bitmap(orgFileName);
			// Scales to the box when the image is larger than the box in width or in height.
			// Any other image is shown as it is.
			if (orgBm.Width > pictureBoxBitmap.Width || orgBm.Height > pictureBoxBitmap.Height)
			{
				// Example: a 630x400 picture becomes exactly 315x293 in the 315x293 box,
				// stretched. The source is disposed because comBm is a separate copy.
				comBm = new Bitmap(orgBm, pictureBoxBitmap.Width, pictureBoxBitmap.Height);
				orgBm.Dispose();
			}
			else
			{
				// Here comBm is orgBm itself, so disposing either one disposes both.
				comBm = orgBm;
			}
			pictureBoxBitmap.Image = comBm;
			MakeFakeIcons(comBm);
		}

		/// <summary>
		/// Needs cutBm from CutBadFormat. It stretches that square to the box size and stores the
		/// result in cutBm. The preview gets the new bitmap before the old square is disposed, so
		/// the box never holds a released image.
		/// </summary>
		private void CutEdges()
		{
			Bitmap squareBm = cutBm;
			cutBm = new Bitmap(squareBm, pictureBoxBitmap.Width, pictureBoxBitmap.Height);
			pictureBoxBitmap.Image = cutBm;
			squareBm.Dispose();
			MakeFakeIcons(cutBm);
		}

		/// <summary>
		/// Scales the picture to fit the preview box with its proportions kept, pads it with the
		/// box's back colour and stores it in fitBm.
		/// </summary>
		private void Fitt()
		{
			orgBm = new Bitmap(orgFileName);
			fitBm = new Bitmap(pictureBoxBitmap.Width, pictureBoxBitmap.Height);		
			// A square picture is handed to Compress, so fitBm then shares comBm's bitmap.
			if (orgBm.Width == orgBm.Height)
			{
				orgBm.Dispose();
				Compress();
				fitBm = comBm;
				return;
			}
			if (orgBm.Width > orgBm.Height)
			{
				// Scales by the width so the long side fills the box, or by the height where the
				// image would then be taller than the box. Example: a 630x200 image in a 315x293
				// box gives a rate of 0.5 and a result of 315x100, drawn at y = (293-100)/2 = 96.
				float CompressRate = Math.Min((float)pictureBoxBitmap.Width/orgBm.Width, (float)pictureBoxBitmap.Height/orgBm.Height);
				int w = (int)(orgBm.Width * CompressRate);
				int h = (int)(orgBm.Height * CompressRate);
				Bitmap bm1 = new Bitmap(orgBm,w,h);
				Graphics g = Graphics.FromImage(fitBm);
				SolidBrush brush = new SolidBrush(pictureBoxBitmap.BackColor);
				RectangleF rect = new RectangleF(0,0,pictureBoxBitmap.Width,pictureBoxBitmap.Height);
				g.FillRectangle(brush, rect);
				g.DrawImage(bm1,(pictureBoxBitmap.Width-w)/2,(pictureBoxBitmap.Height-h)/2);
				g.Dispose();		
				bm1.Dispose();
			}
			else
			{
				// Tall pictures scale by height. Example: 200x586 in the 315x293 box gives a rate
				// of 0.5 and a size of 100x293, drawn at x = (315-100)/2 = 107, y = 0.
				float CompressRate = (float)pictureBoxBitmap.Height/orgBm.Height;
				int w = (int)(orgBm.Width * CompressRate);
				int h = (int)(orgBm.Height * CompressRate);
				Bitmap bm1 = new Bitmap(orgBm,w,h);
				Graphics g = Graphics.FromImage(fitBm);
				SolidBrush brush = new SolidBrush(pictureBoxBitmap.BackColor);
				RectangleF rect = new RectangleF(0,0,pictureBoxBitmap.Width,pictureBoxBitmap.Height);
				g.FillRectangle(brush, rect);
				g.DrawImage(bm1,(pictureBoxBitmap.Width-w)/2,0);
				g.Dispose();	
				bm1.Dispose();
			}
			// From here on only fitBm is used for the preview and the sizes.
			orgBm.Dispose();
			pictureBoxBitmap.Image = fitBm;
			MakeFakeIcons(fitBm);
		}

		/// <summary>
		/// CheckedChanged is raised both for the button that becomes checked and for the one that
		/// is cleared, so each switch also reruns the mode left behind.
		/// </summary>
		private void RadioButtonCompressCheckedChanged(object sender, System.EventArgs e)
		{
			Compress();

		}

		private void RadioButtonCutCheckedChanged(object sender, System.EventArgs e)
		{
			CutEdges();
		}

		private void RadioButtonFittCheckedChanged(object sender, System.EventArgs e)
		{
			Fitt();
		}

		/// <summary>
		/// Releases the bitmaps before closing; the Exit menu item uses this handler too.
		/// </summary>
		private void ButtonCloseClick(object sender, System.EventArgs e)
		{
			orgBm.Dispose();
			comBm.Dispose();
			cutBm.Dispose();
			this.Close();
		}

		/// <summary>
		/// Shared by the Open button and the File Open menu item. On cancel, orgFileName keeps the
		/// previous file, which is then reloaded.
		/// </summary>
		private void ButtonOpenClick(object sender, System.EventArgs e)
		{
			openFileDialog.Filter = "Jpeg files (*.jpg)|*.jpg|Gif files (*.gif)|*.gif|Bitmap files (*.bmp)|*.bmp|Png files (*.png)|*.png|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1 ;
			DialogResult result = openFileDialog.ShowDialog () ;
			if (result == DialogResult.OK)
			{
				orgFileName = openFileDialog.FileName;
			}
			// Cropped before rendering, so Cut Edges mode scales a square of the new file
			// whichever mode is active.
			CutBadFormat();
			if (radioButtonCompress.Checked)
			{
				Compress();
			}
			else if (radioButtonFitt.Checked)
			{
				Fitt();
			}
			else
			{
				CutEdges();
			}
		}

		private void ButtonSaveClick(object sender, System.EventArgs e)
		{
			// Nothing is written unless at least one size is ticked.
			if(!checkBox8.Checked && !checkBox16.Checked && !checkBox24.Checked && !checkBox32.Checked && !checkBox48.Checked && !checkBox64.Checked)
			{
				MessageBox.Show("You must pick at least one icon size!",
					"Pick icon size",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information,
					MessageBoxDefaultButton.Button1 );
				return;
			}
			saveFileDialog.Filter = "Icon files (*.ico)|*.ico|All files (*.*)|*.*";
			saveFileDialog.FilterIndex = 1;
			DialogResult result = saveFileDialog.ShowDialog () ;
			if (result == DialogResult.OK)
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				// The BMPs go to the executable's folder, not the current directory. The trailing
				// backslash lets file names be appended directly.
				string workingDir = assembly.GetModules()[0].FullyQualifiedName;
				workingDir = Path.GetDirectoryName(workingDir);
				if (workingDir.EndsWith("\\") == false) workingDir = workingDir+"\\";
				iconFileName = saveFileDialog.FileName;
				// The same bitmap the preview shows for the active mode is the source for every
				// size.
				Bitmap bit = comBm;
				if (radioButtonCut.Checked) bit = cutBm;
				else if (radioButtonFitt.Checked) bit = fitBm;

				// Each chosen size is written as an 8-bit indexed BMP next to the executable. The
				// number in the file name follows the size order: 1 for 8x8, then 2 for 16, 3 for
				// 24, 4 for 32, 5 for 48 and 6 for 64. The helper reads these files from workingDir.
				if (checkBox8.Checked)
				{
					Bitmap bmp = new Bitmap(bit,8,8);
					// Cloned into 8 bits per pixel, indexed, before saving; each size repeats this
					// pattern with its own size and file number.
					Bitmap bmp1 = bmp.Clone(new RectangleF(0,0,8,8), System.Drawing.Imaging.PixelFormat.Format8bppIndexed );
					bmp1.Save(workingDir+"1.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
					bmp1.Dispose();
					bmp.Dispose();
				}
				if (checkBox16.Checked)
				{
					Bitmap bmp = new Bitmap(bit,16,16);
					Bitmap bmp1 = bmp.Clone(new RectangleF(0,0,16,16), System.Drawing.Imaging.PixelFormat.Format8bppIndexed );
					bmp1.Save(workingDir+"2.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
					bmp1.Dispose();
					bmp.Dispose();
				}
				
				if (checkBox24.Checked)
				{
					Bitmap bmp = new Bitmap(bit,24,24);
					Bitmap bmp1 = bmp.Clone(new RectangleF(0,0,24,24), System.Drawing.Imaging.PixelFormat.Format8bppIndexed );
					bmp1.Save(workingDir+"3.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
					bmp1.Dispose();
					bmp.Dispose();
				}
				if (checkBox32.Checked)
				{
					Bitmap bmp = new Bitmap(bit,32,32);
					Bitmap bmp1 = bmp.Clone(new RectangleF(0,0,32,32), System.Drawing.Imaging.PixelFormat.Format8bppIndexed );
					bmp1.Save(workingDir+"4.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
					bmp1.Dispose();
					bmp.Dispose();
				}
				if (checkBox48.Checked)
				{
					Bitmap bmp = new Bitmap(bit,48,48);
					Bitmap bmp1 = bmp.Clone(new RectangleF(0,0,48,48), System.Drawing.Imaging.PixelFormat.Format8bppIndexed );
					bmp1.Save(workingDir+"5.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
					bmp1.Dispose();
					bmp.Dispose();
				}
				if (checkBox64.Checked)
				{
					Bitmap bmp = new Bitmap(bit,64,64);
					Bitmap bmp1 = bmp.Clone(new RectangleF(0,0,64,64), System.Drawing.Imaging.PixelFormat.Format8bppIndexed );
					bmp1.Save(workingDir+"6.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
					bmp1.Dispose();
					bmp.Dispose();
				}
				// Stays -2 if the native call itself throws, and that is the code the catch below
				// reports.
				int returnValue = -2;
				try
				{
					// In Adjust mode the padding is painted with the preview box's back colour.
					// Making that colour transparent keeps the bars out of the finished icon, and
					// for this icon it overrides any colour the user picked.
					Color iconTransparentColor = transparentColor;
					if (radioButtonFitt.Checked)
					{
						iconTransparentColor = pictureBoxBitmap.BackColor;
					}
					if (checkBoxTransparent.Checked || radioButtonFitt.Checked)
					{
						// Passes the colour's channels, each 0 to 255.
						returnValue = CreateIcons(iconFileName, workingDir, iconTransparentColor.R, iconTransparentColor.G, iconTransparentColor.B);
					}
					else
					{
						// All three at -1 means no transparent colour.
						returnValue = CreateIcons(iconFileName, workingDir, -1, -1, -1);
					}

					// Runs before the result is checked, so 1.bmp to 6.bmp are removed after both
					// success and error. Delete failures are swallowed so that they cannot hide
					// the result message.
					for (int i = 1; i < 7; i++)
					{
						try
						{
							System.IO.File.Delete(workingDir+i.ToString()+".bmp");
						}
						catch (Exception)
						{
						}
					}
					// Any code but 0 from the helper means that no icon was written.
					if (returnValue != 0)
					{
						MessageBox.Show("Error code = " + returnValue + " Icon could not be created.",
							"Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error ,
							MessageBoxDefaultButton.Button1 );
						return;
					}
					MessageBox.Show("The icon is saved.",
						"File Saved",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information,
						MessageBoxDefaultButton.Button1 );
				}
				catch (Exception ex)
				{
					// Reached for example when the native library or its entry point cannot be
					// loaded; the full exception text is appended.
					MessageBox.Show("Error code = " + returnValue + " Icon could not be created. Could not find resource." + ex.ToString(),
						"Error",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error ,
						MessageBoxDefaultButton.Button1 );
				}
			}
		}
		/// <summary>
		/// Crops the largest centred square from orgFileName into cutBm, keeping the source pixel
		/// format. Example: 400x300 gives length 300 and x = (400-300)/2 = 50, so rect is (50, 0,
		/// 300, 300); an odd difference rounds the offset down.
		/// </summary>
		private void CutBadFormat()
		{
			Bitmap tempbm = new Bitmap(orgFileName);
			int height = tempbm.Height;
			int width = tempbm.Width;
			int length;
			Rectangle rect; 
			if (width > height)
			{
				length = height;
				int x = (width - height)/2;
				rect = new Rectangle(x, 0, length, length);
			}
			else if (height > width)
			{
				length = width;
				int y = (height - width)/2 ;
				rect = new Rectangle(0, y, length, length);
			}
			else
			{
				length = height;
				rect = new Rectangle(0, 0, length, length);
			}
			// Clone copies the region into a new bitmap, so tempbm can be disposed.
			cutBm = tempbm.Clone(rect,tempbm.PixelFormat) ;
			tempbm.Dispose();
		}

		/// <summary>
		/// Opens the home page with the shell's default handler; any failure shows a short message
		/// instead.
		/// </summary>
		private void ButtonClick(object sender, System.EventArgs e)
		{
			try
			{
				Process.Start("http://www.imagetools.example/iconconverter");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		 }

		/// <summary>
		/// Same as ButtonClick, for the Home Page link.
		/// </summary>
		private void LinkLabelHomePageLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start("http://www.imagetools.example/iconconverter");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}
		private void showAbout(object sender, System.EventArgs e)
		{
			AboutBox aboutBox = new AboutBox();
			aboutBox.ShowDialog();
		}
		/// <summary>
		/// The Update menu item opens the same page.
		/// </summary>
		private void doUpdate(object sender, System.EventArgs e)
		{
			try
			{
				Process.Start("http://www.imagetools.example/iconconverter");
			}
			catch
			{
				MessageBox.Show("Cannot show website try later.");
			}
		}
		/// <summary>
		/// Shows license.txt from the executable's folder, read as ASCII. If reading fails for any
		/// reason, the built-in text that points to the website is shown instead. Answering No
		/// closes the main form.
		/// </summary>
		private void doLicense(object sender, System.EventArgs e)
		{
			string licenseText;
			licenseText = "Pleace visit http://www.imagetools.example/iconconverter for license information.";
			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				string workingDir = assembly.GetModules()[0].FullyQualifiedName;
				workingDir = Path.GetDirectoryName(workingDir);
				if (workingDir.EndsWith("\\") == false)
					workingDir = workingDir + "\\";
				FileStream fs = System.IO.File.OpenRead(workingDir+"license.txt");
				int Length = (int)fs.Length;
				byte[] objData = new byte[Length];
				fs.Read(objData, 0, Length);
				 licenseText =  System.Text.Encoding.ASCII.GetString(objData);
            }
			catch(Exception)
			{
			}
			LicenseForm licenseForm = new LicenseForm(licenseText);
			DialogResult ret = licenseForm.ShowDialog();
			if (ret == DialogResult.No)
			{
				this.Close();
			}
		}
		/// <summary>
		/// Shows the picked colour as a swatch with its RGB values, or clears it, then redraws the
		/// previews so the yellow marking appears or goes away.
		/// </summary>
		private void TransparentChanged(object sender, System.EventArgs e)
		{
			if (checkBoxTransparent.Checked)
			{
				labelTransparent.BackColor = transparentColor;
				labelTransparent.Text = "Transparent color is: RGB(" + transparentColor.R + "," + transparentColor.G + "," + transparentColor.B +")";
			}
			else 
			{
				labelTransparent.BackColor = Color.Transparent;
				labelTransparent.Text = "";
			}
			if (radioButtonCompress.Checked)
			{
				MakeFakeIcons(comBm);
			}
			else
			{
				// Cut Edges is the fallback when neither of the other modes is checked.
				MakeFakeIcons(radioButtonFitt.Checked ? fitBm : cutBm);
			}

		}
		/// <summary>
		/// Takes the transparent colour from the pixel under the click in the large preview or in
		/// any size preview; does nothing unless transparency is on.
		/// </summary>
		private void PictureBoxMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!checkBoxTransparent.Checked) return;
			Bitmap bit;
			if (pictureBoxBitmap.Equals(sender))
			{
				bit = new Bitmap(pictureBoxBitmap.Image);
			}
			else if (pictureBoxIcon8.Equals(sender))
			{
				bit = new Bitmap(pictureBoxIcon8.Image);
			}
			else if (pictureBoxIcon16.Equals(sender))
			{
				bit = new Bitmap(pictureBoxIcon16.Image);
			}
			else if (pictureBoxIcon24.Equals(sender))
			{
				bit = new Bitmap(pictureBoxIcon24.Image);
			}
			else if (pictureBoxIcon32.Equals(sender))
			{
				bit = new Bitmap(pictureBoxIcon32.Image);
			}
			else if (pictureBoxIcon48.Equals(sender))
			{
				bit = new Bitmap(pictureBoxIcon48.Image);
			}
			else if (pictureBoxIcon64.Equals(sender))
			{
				bit = new Bitmap(pictureBoxIcon64.Image);
			}
			else
			{
				return;
			}		
			// e.X and e.Y are the control coordinates of the click, used as pixel coordinates in a
			// copy of the image that was clicked. A click beside a smaller image picks nothing.
			if (e.X >= bit.Width || e.Y >= bit.Height) return;
			transparentColor = bit.GetPixel(e.X, e.Y);
			// Called with null arguments only to refresh the swatch and label for the new colour.
			this.TransparentChanged(null, null);
			if (radioButtonCompress.Checked)
			{
				MakeFakeIcons(comBm);
			}
			else
			{
				MakeFakeIcons(radioButtonFitt.Checked ? fitBm : cutBm);
			}
		}

		/// <summary>
		/// One-shot: the timer is stopped before the native check, so this runs once.
		/// </summary>
		private void timeIsout(object sender, System.EventArgs e)
		{
			timer.Stop();
			timer.Enabled = false;
			// Any result other than -1 shows the license dialog.
			if (MainForm.isRegistrated() != -1)
			{
				this.doLicense(null, null);
			}
		}
	}
}
