namespace DefaultNamespace.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using NUnit.Framework;

	/// <summary>
	/// Answers the dialogs that the program opens by itself, as a user would: it finds the open
	/// form by its title, then presses one of its buttons or types a file name. The update
	/// question that the licence dialog asks on even days is always answered No.
	/// </summary>
	public static class Ui
	{
		static readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		static readonly Queue<KeyValuePair<string, Action<Form>>> answers = new Queue<KeyValuePair<string, Action<Form>>>();
		static readonly List<Form> answered = new List<Form>();
		static readonly Dictionary<Form, DateTime> waiting = new Dictionary<Form, DateTime>();
		/// <summary>The title and text of each dialog answered, in order, but for the update question.</summary>
		public static readonly List<string> Seen = new List<string>();

		public static void Answer(string title, Action<Form> answer)
		{
			if (!timer.Enabled)
			{
				timer.Interval = 100;
				timer.Tick += new EventHandler(Tick);
				timer.Start();
			}
			answers.Enqueue(new KeyValuePair<string, Action<Form>>(title, answer));
		}

		/// <summary>Drops the answers that a test left unused.</summary>
		public static void Clear()
		{
			answers.Clear();
			Seen.Clear();
		}

		public static Action<Form> Press(string button)
		{
			return delegate(Form form) { Find<Button>(form, delegate(Button found) { return found.Text == button; }).PerformClick(); };
		}

		public static Action<Form> Type(string fileName, string button)
		{
			return delegate(Form form)
			{
				Find<ComboBox>(form, delegate(ComboBox box) { return box.DropDownStyle == ComboBoxStyle.DropDown; }).Text = fileName;
				Press(button)(form);
			};
		}

		/// <summary>The first control of type T that matches, or of that type when match is null.</summary>
		public static T Find<T>(Control parent, Predicate<T> match) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				if (control.GetType() == typeof(T) && (match == null || match((T)control))) return (T)control;
				T found = Find<T>(control, match);
				if (found != null) return found;
			}
			return null;
		}

		public static T Get<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		public static void PumpUntil(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done())
			{
				Assert.Less(DateTime.Now, end, "timed out; dialogs seen: " + string.Join(", ", Seen.ToArray()));
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		static void Tick(object sender, EventArgs e)
		{
			// A dialog that has closed is new again when it is shown once more.
			foreach (Form shown in new List<Form>(waiting.Keys))
			{
				if (!shown.Visible) { waiting.Remove(shown); answered.Remove(shown); }
			}
			foreach (Form form in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
			{
				if (!form.Visible || !form.Modal || form is Splash) continue;
				if (!waiting.ContainsKey(form)) waiting[form] = DateTime.Now;
				bool fresh = !answered.Contains(form);
				Action<Form> answer = null;
				if (fresh && form.Text == "Program update") answer = Press("No");
				else if (fresh && answers.Count > 0 && answers.Peek().Key == form.Text) answer = answers.Dequeue().Value;
				// A dialog still open ten seconds after it came up is closed, so that a failing test ends.
				if (answer == null && DateTime.Now - waiting[form] > TimeSpan.FromSeconds(10))
				{
					waiting[form] = DateTime.Now;
					answer = delegate(Form unanswered) { unanswered.Close(); };
				}
				if (answer == null) continue;
				FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (form.Text != "Program update") Seen.Add(form.Text + ": " + (message == null ? "" : message.GetValue(form)));
				answered.Add(form);
				form.BeginInvoke(answer, form);
			}
		}
	}
}
