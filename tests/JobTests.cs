/*
 * These tests drive MainForm through its own controls and dialogs. Start writes a first-use time
 * into a temporary HOME, queues an answer for the licence dialog with Ui, shows the form and pumps
 * messages until that answer has run. Open and Save queue answers for the file dialogs before
 * clicking, because a modal dialog blocks the click and Ui answers it from its timer. Pictures are
 * drawn in coloured stripes so that a pixel's colour shows which part of the source was kept, and
 * saved icons are read back byte by byte.
 */
namespace DefaultNamespace.Tests
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using NUnit.Framework;

	/// <summary>
	/// Each test starts the real MainForm as Main does, under Xvfb, and works it as a user would.
	/// </summary>
	[TestFixture]
	public class JobTests
	{
		string home;
		string workingDir;
		MainForm form;
		string licenceText;

		[TestFixtureSetUp]
		public void SetUpFolders()
		{
			string folder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
			Directory.SetCurrentDirectory(folder);
			// Used to check that saving leaves no numbered .bmp files behind in the program's
			// folder.
			workingDir = folder + "\\";
			// The helper's replacement keeps the date of first use in the home folder.
			home = Path.Combine(Path.GetTempPath(), "icon-tests-" + Guid.NewGuid());
			// A fresh folder per fixture run keeps a first-use file from an earlier run from
			// changing the days left.
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("HOME", home);
		}

		[TearDown]
		public void CloseProgram()
		{
			if (form != null && !form.IsDisposed) form.Dispose();
			// Drops the answers a test left queued, so they can't answer a dialog of the next
			// test, and empties Seen.
			Ui.Clear();
		}

		void Start(int daysUsed, string button)
		{
			// Seconds since the Unix epoch, moved back by whole days; with daysUsed 3 the time is
			// 259200 seconds earlier, and the licence text then says 12 days left of 15.
			long firstUse = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - daysUsed * 86400L;
			File.WriteAllText(Path.Combine(home, ".BMPtoICON-first-use"), firstUse.ToString());
			bool answered = false;
			// Queued before the form is created, so the timer finds it as soon as the modal
			// licence dialog appears.
			Ui.Answer("License", delegate(Form licence)
			{
				// The text is read before the button is pressed, while the dialog is still open.
				licenceText = Ui.Find<RichTextBox>(licence, null).Text;
				Ui.Press(button)(licence);
				answered = true;
			});
			form = new MainForm();
			form.Show();
			// PumpUntil runs the message loop so the timer can tick, and fails the test after 20
			// seconds.
			Ui.PumpUntil(delegate { return answered; });
			// Emptied so that later checks on Seen count only the dialogs opened by the test body.
			Ui.Seen.Clear();
		}

		void Open(string fileName)
		{
			// Queued before the click, because the click returns only after the modal Open dialog
			// has closed.
			Ui.Answer("Open", Ui.Type(fileName, "Open"));
			Ui.Get<Button>(form, "buttonOpen").PerformClick();
		}

		byte[] Save()
		{
			string fileName = Path.Combine(home, Guid.NewGuid() + ".ico");
			Ui.Answer("Save As", Ui.Type(fileName, "Save"));
			// Ui takes an answer only when the head of its queue matches the open dialog's title,
			// so "Save As" must be queued before "File Saved".
			Ui.Answer("File Saved", Ui.Press("OK"));
			Ui.Get<Button>(form, "buttonSave").PerformClick();
			return File.ReadAllBytes(fileName);
		}

		void ClickOn(string pictureBox, int x, int y)
		{
			// OnMouseDown is protected, so it is called by reflection; x and y are in the picture
			// box's own client coordinates.
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(
				Ui.Get<PictureBox>(form, pictureBox), new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		/// <summary>A PNG in three upright stripes: 3/10 of the width, 4/10 and 3/10.</summary>
		string Picture(int width, int height, Color left, Color middle, Color right)
		{
			string fileName = Path.Combine(home, Guid.NewGuid() + ".png");
			using (Bitmap bitmap = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				// For a width of 500 the stripes are 0 to 150, 150 to 350 and 350 to 500, in left,
				// middle and right colours.
				g.Clear(middle);
				g.FillRectangle(new SolidBrush(left), 0, 0, width * 3 / 10, height);
				g.FillRectangle(new SolidBrush(right), width * 7 / 10, 0, width, height);
				bitmap.Save(fileName, ImageFormat.Png);
			}
			return fileName;
		}

		PictureBox Box
		{
			get { return Ui.Get<PictureBox>(form, "pictureBoxBitmap"); }
		}

		static void AssertPixel(Color expected, Image image, int x, int y)
		{
			Assert.AreEqual(expected.ToArgb(), ((Bitmap)image).GetPixel(x, y).ToArgb(), "pixel " + x + "," + y);
		}

		static int[] IconSizes(byte[] ico)
		{
			// An ICO header holds the image count as a 16-bit value at offset 4; 16-byte entries
			// follow from offset 6, each starting with its width byte.
			int[] sizes = new int[BitConverter.ToUInt16(ico, 4)];
			for (int i = 0; i < sizes.Length; i++) sizes[i] = ico[6 + 16 * i];
			return sizes;
		}

		/// <summary>A pixel of the icon's image at index, Transparent where its AND mask is set.</summary>
		static void AssertIconPixel(Color expected, byte[] ico, int index, int x, int y)
		{
			// Entry byte 12 holds the offset of that image's bitmap data in the file.
			int at = BitConverter.ToInt32(ico, 6 + 16 * index + 12);
			// The bitmap header's height counts the colour rows and the AND-mask rows together, so
			// it is halved.
			int width = BitConverter.ToInt32(ico, at + 4), height = BitConverter.ToInt32(ico, at + 8) / 2;
			Assert.AreEqual(32, BitConverter.ToInt16(ico, at + 14));
			// Rows are stored bottom-up after the 40-byte header, 4 bytes per pixel; for 64 by 64
			// at (32,32) the pixel is at at + 40 + 8064.
			int pixel = at + 40 + ((height - 1 - y) * width + x) * 4;
			// Mask rows are padded to 32 bits; a width of 64 gives (95/32)*4 = 8 bytes per row,
			// and x/8 picks the byte.
			int mask = at + 40 + width * height * 4 + (height - 1 - y) * ((width + 31) / 32 * 4) + x / 8;
			// The mask's highest bit is the leftmost pixel; colour bytes are stored blue, green,
			// red.
			Color actual = (ico[mask] & (0x80 >> (x % 8))) != 0 ? Color.Transparent : Color.FromArgb(ico[pixel + 2], ico[pixel + 1], ico[pixel]);
			Assert.AreEqual(expected.ToArgb(), actual.ToArgb(), "icon pixel " + x + "," + y);
		}

		[Test]
		public void StartShowsThePictureInCompressModeThenTheLicenceDialog()
		{
			Start(0, "Continue");
			Assert.IsTrue(Ui.Get<RadioButton>(form, "radioButtonCompress").Checked);
			Assert.AreEqual(new Size(200, 150), Box.Image.Size);
			foreach (int size in new int[] { 64, 48, 32, 24, 16, 8 })
			{
				Assert.AreEqual(new Size(size, size), Ui.Get<PictureBox>(form, "pictureBoxIcon" + size).Image.Size);
				Assert.IsTrue(Ui.Get<CheckBox>(form, "checkBox" + size).Checked);
			}
			// With daysUsed 0, all 15 days of the evaluation remain.
			StringAssert.StartsWith("There is 15 days left of the evaluation period.", licenceText);
			Assert.IsTrue(form.Visible);
		}

		[Test]
		public void WidePictureInEachMode()
		{
			Start(0, "Continue");
			Open(Picture(500, 200, Color.Red, Color.Lime, Color.Blue));
			int w = Box.Width, h = Box.Height;
			Assert.AreEqual(Box.Size, Box.Image.Size);
			// In compress mode the whole picture is scaled to the box, so the red and blue outer
			// stripes reach its edges.
			AssertPixel(Color.Red, Box.Image, 5, h / 2);
			AssertPixel(Color.Blue, Box.Image, w - 5, h / 2);
			Ui.Get<RadioButton>(form, "radioButtonCut").PerformClick();
			Assert.AreEqual(Box.Size, Box.Image.Size);
			// Cut mode keeps a centre part, so only the lime stripe shows at both edges.
			AssertPixel(Color.Lime, Box.Image, 5, h / 2);
			AssertPixel(Color.Lime, Box.Image, w - 5, h / 2);
			Ui.Get<RadioButton>(form, "radioButtonFitt").PerformClick();
			// Fitt mode keeps the whole picture and pads above and below it with the box's back
			// colour.
			AssertPixel(Box.BackColor, Box.Image, w / 2, 5);
			AssertPixel(Box.BackColor, Box.Image, w / 2, h - 5);
			AssertPixel(Color.Red, Box.Image, 5, h / 2);
			byte[] ico = Save();
			// Index 5 is the sixth entry; with all sizes ticked and entries in ascending order, as
			// the save test expects, that is the 64-pixel image. The padding row comes out
			// transparent.
			AssertIconPixel(Color.Transparent, ico, 5, 32, 1);
			AssertIconPixel(Color.Lime, ico, 5, 32, 32);
		}

		[Test]
		public void TallPictureOpenedInAdjustModeIsPaddedWithTheBackColour()
		{
			Start(0, "Continue");
			Ui.Get<RadioButton>(form, "radioButtonFitt").PerformClick();
			Open(Picture(100, 300, Color.Red, Color.Red, Color.Red));
			// A tall picture is padded at its sides instead.
			AssertPixel(Box.BackColor, Box.Image, 2, Box.Height / 2);
			AssertPixel(Box.BackColor, Box.Image, Box.Width - 3, Box.Height / 2);
			AssertPixel(Color.Red, Box.Image, Box.Width / 2, 2);
			byte[] ico = Save();
			AssertIconPixel(Color.Transparent, ico, 5, 1, 32);
			AssertIconPixel(Color.Red, ico, 5, 32, 32);
		}

		[Test]
		public void SquarePictureInAdjustModeIsShownAsItIs()
		{
			Start(0, "Continue");
			Open(Picture(64, 64, Color.Blue, Color.Blue, Color.Blue));
			Ui.Get<RadioButton>(form, "radioButtonFitt").PerformClick();
			Application.DoEvents();
			Assert.AreEqual(new Size(64, 64), Box.Image.Size);
			AssertIconPixel(Color.Blue, Save(), 5, 32, 32);
		}

		[Test]
		public void PickedTransparentColourIsShownAndMarkedInThePreviews()
		{
			Start(0, "Continue");
			Ui.Get<CheckBox>(form, "checkBoxTransparent").Checked = true;
			// The start picture is smaller than the box: a click beside it picks nothing.
			ClickOn("pictureBoxBitmap", Box.Width - 5, Box.Height - 5);
			// The label keeps its starting white colour.
			Assert.AreEqual("Transparent color is: RGB(255,255,255)", Ui.Get<Label>(form, "labelTransparent").Text);
			Open(Picture(500, 200, Color.Red, Color.Lime, Color.Blue));
			Ui.Get<RadioButton>(form, "radioButtonFitt").PerformClick();
			ClickOn("pictureBoxBitmap", Box.Width / 2, Box.Height / 2);
			Assert.AreEqual("Transparent color is: RGB(0,255,0)", Ui.Get<Label>(form, "labelTransparent").Text);
			Image preview = Ui.Get<PictureBox>(form, "pictureBoxIcon64").Image;
			// The picked colour is drawn yellow in the preview, while the padding keeps the back
			// colour.
			AssertPixel(Color.Yellow, preview, 32, 32);
			AssertPixel(Box.BackColor, preview, 32, 1);
		}

		[Test]
		public void SaveWritesTheTickedSizesWithTheTransparentColourMasked()
		{
			Start(0, "Continue");
			Open(Picture(500, 200, Color.Red, Color.Lime, Color.Blue));
			// Leaves 16, 32 and 64 ticked, so index 2 below is the 64-pixel image.
			foreach (int size in new int[] { 8, 24, 48 }) Ui.Get<CheckBox>(form, "checkBox" + size).Checked = false;
			Ui.Get<CheckBox>(form, "checkBoxTransparent").Checked = true;
			ClickOn("pictureBoxBitmap", Box.Width / 2, Box.Height / 2);
			byte[] ico = Save();
			CollectionAssert.AreEqual(new int[] { 16, 32, 64 }, IconSizes(ico));
			// The lime centre was picked at the click, so it is masked; the red stripe stays
			// visible.
			AssertIconPixel(Color.Transparent, ico, 2, 32, 32);
			AssertIconPixel(Color.Red, ico, 2, 2, 32);
			for (int i = 1; i < 7; i++) Assert.IsFalse(File.Exists(workingDir + i + ".bmp"));
			// A folder that isn't there can't take the icon: the helper's error code is shown.
			Ui.Answer("Save As", Ui.Type(Path.Combine(home, "missing", "icon.ico"), "Save"));
			Ui.Answer("Error", Ui.Press("OK"));
			Ui.Get<Button>(form, "buttonSave").PerformClick();
			// The helper's message is the last dialog answered.
			StringAssert.StartsWith("Error: Error code = 2 ", Ui.Seen[Ui.Seen.Count - 1]);
		}

		[Test]
		public void SaveWithNoSizeTickedAsksForOne()
		{
			Start(0, "Continue");
			foreach (int size in new int[] { 8, 16, 24, 32, 48, 64 }) Ui.Get<CheckBox>(form, "checkBox" + size).Checked = false;
			Ui.Answer("Pick icon size", Ui.Press("OK"));
			Ui.Get<Button>(form, "buttonSave").PerformClick();
			// No Save As dialog was opened: the only dialog seen is the warning.
			CollectionAssert.AreEqual(new string[] { "Pick icon size: You must pick at least one icon size!" }, Ui.Seen);
		}

		[Test]
		public void AboutBoxOpensAndCloses()
		{
			Start(0, "Continue");
			string text = null;
			Ui.Answer("About", delegate(Form about)
			{
				text = Ui.Find<LinkLabel>(about, null).Text;
				Ui.Press("Close")(about);
			});
			// The first item of the second top-level menu opens the About box.
			form.Menu.MenuItems[1].MenuItems[0].PerformClick();
			StringAssert.StartsWith("Digital Image To Icon Converter 3.0", text);
		}

		[Test]
		public void WebPagesThatCannotOpenShowAMessage()
		{
			Start(0, "Continue");
			// Answers are used in queue order: this message, then the licence dialog reopened from
			// the menu, then its two messages.
			Ui.Answer("", Ui.Press("OK"));
			form.Menu.MenuItems[1].MenuItems[1].PerformClick();
			Ui.Answer("License", delegate(Form licence)
			{
				Ui.Press("Home Page")(licence);
				Ui.Press("Buy License")(licence);
				Ui.Press("Continue")(licence);
			});
			Ui.Answer("", Ui.Press("OK"));
			Ui.Answer("", Ui.Press("OK"));
			form.Menu.MenuItems[1].MenuItems[2].PerformClick();
			string message = ": Cannot show website try later.";
			CollectionAssert.AreEqual(new string[] { message, "License: ", message, message }, Ui.Seen);
			Assert.IsTrue(form.Visible);
		}

		[Test]
		public void LicenceDialogRefusesRegistration()
		{
			// Three days used leaves 12; Register is pressed once with empty boxes and once with
			// text, giving the two refusals queued below.
			Start(3, "Continue");
			string text = null;
			Ui.Answer("License", delegate(Form licence)
			{
				text = Ui.Find<RichTextBox>(licence, null).Text;
				Ui.Press("Register")(licence);
				Ui.Get<TextBox>(licence, "userNumberTextBox").Text = "user";
				Ui.Get<TextBox>(licence, "serialNumberTextBox").Text = "serial";
				Ui.Press("Register")(licence);
				Ui.Press("Continue")(licence);
			});
			Ui.Answer("Unapproved user/serial number (1)", Ui.Press("OK"));
			Ui.Answer("Unapproved user/serial number (3)", Ui.Press("OK"));
			form.Menu.MenuItems[1].MenuItems[2].PerformClick();
			StringAssert.StartsWith("There is 12 days left", text);
			// The two refusals plus the reopened licence dialog.
			Assert.AreEqual(3, Ui.Seen.Count, string.Join(", ", Ui.Seen.ToArray()));
		}

		[Test]
		public void EndedTrialShowsTheExpiryAndExitClosesTheProgram()
		{
			// Queued before Start, so an untitled message that comes up while Start is pumping is
			// already answered.
			Ui.Answer("", Ui.Press("OK"));
			Start(16, "Exit");
			StringAssert.StartsWith("More than 15 days has gone", licenceText);
			// Exit at the licence dialog ends the program, so the form is disposed.
			Assert.IsTrue(form.IsDisposed);
		}

		[Test]
		public void CloseButtonClosesTheProgram()
		{
			Start(0, "Continue");
			Ui.Get<Button>(form, "buttonClose").PerformClick();
			Assert.IsTrue(form.IsDisposed);
		}
	}
}
