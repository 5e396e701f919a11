/*
 * Builds small modal dialogs on one shared layout helper. OkCancelDialog stacks labelled fields
 * from the top in 30-pixel steps, and AddButtons places OK and Cancel under the last field and
 * sizes the form to fit, so every field must be added before AddButtons. ItemEditor copies an
 * item's values into its fields and writes them back only when Apply is called. SolveDialog runs
 * the schedule search in its constructor, shows the over-allocation before and after, and leaves
 * applying the result to its caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KS.Gantt
{
    /// <summary>
    /// A modal dialog with an OK and a Cancel button below its fields.
    /// </summary>
    internal class OkCancelDialog : Form
    {
        /// <summary>
        /// The y of the next field. Each AddField moves it down 30 pixels, so the first field sits
        /// at 12, the second at 42 and the third at 72.
        /// </summary>
        private int nextTop = 12;

        internal OkCancelDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Adds a labelled field in the next line.
        /// </summary>
        internal T AddField<T>(string label, T field) where T : Control
        {
            // The label sits 3 pixels below the field's top so that its text lines up with the
            // text inside the field.
            Controls.Add(new Label { Text = label, Location = new Point(12, nextTop + 3), AutoSize = true });
            field.Location = new Point(110, nextTop);
            field.Width = 220;
            Controls.Add(field);
            nextTop += 30;
            return field;
        }

        /// <summary>
        /// Adds the buttons under the fields and sizes the dialog.
        /// </summary>
        internal void AddButtons()
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, nextTop + 8) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, nextTop + 8) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // Leaves room for the buttons. With two fields nextTop is 72, so the buttons sit at y
            // 80 and the client area is 116 pixels high.
            ClientSize = new Size(342, nextTop + 44);
        }
    }

    /// <summary>
    /// Edits an item's text, start and end, and a task's percent done.
    /// </summary>
    internal class ItemEditor : OkCancelDialog
    {
        private readonly GanttItem item;
        internal readonly TextBox NameBox;
        internal readonly DateTimePicker Start;
        internal readonly DateTimePicker End;
        internal readonly NumericUpDown Percent;

        internal ItemEditor(GanttItem item) : base("Edit " + item.Text)
        {
            this.item = item;
            NameBox = AddField("Name", new TextBox { Text = item.Text });
            Start = AddField("Start", Picker(item.StartDate));
            End = AddField("End", Picker(item.EndDate));
            // Only tasks get the percent field, so Percent stays null for other items. The
            // fraction is clamped to 0..1 and then scaled, so 0.456 shows as 46 and 1.3 shows as
            // 100.
            if (item is TaskItem task)
                Percent = AddField("Percent done", new NumericUpDown { Maximum = 100, Value = (decimal)Math.Round(Math.Max(0, Math.Min(1, task.PercentDone)) * 100) });
            AddButtons();
        }

        private static DateTimePicker Picker(DateTime value)
        {
            return new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Value = value };
        }

        internal void Apply()
        {
            // All writes to the item happen between SuspendEvents and ResumeEvents, in this order:
            // text, then start, then end.
            item.SuspendEvents();
            item.Text = NameBox.Text;
            item.StartDate = Start.Value;
            // An end before the new start is raised to the start, so this dialog never gives an
            // item a negative span.
            item.EndDate = End.Value < Start.Value ? Start.Value : End.Value;
            if (item is TaskItem task)
                task.PercentDone = (double)Percent.Value / 100;
            item.ResumeEvents();
        }
    }

    /// <summary>
    /// Runs the genetic search over task starts and shows the best result; OK applies it.
    /// </summary>
    internal class SolveDialog : OkCancelDialog
    {
        internal readonly Schedule Schedule;

        internal SolveDialog(IList<TaskItem> tasks) : base("Solve")
        {
            // The first reading is taken after ForwardPass and the second after Solve, so the two
            // labels compare the same Schedule before and after the search.
            Schedule = new Schedule(tasks);
            Schedule.ForwardPass();
            string before = Schedule.OverAllocation().ToString("0.##") + " days, finish " + Schedule.Finish.ToString("d");
            // Environment.TickCount is passed to Solve, so each opening of the dialog can find a
            // different result.
            Schedule.Solve(Environment.TickCount);
            string after = Schedule.OverAllocation().ToString("0.##") + " days, finish " + Schedule.Finish.ToString("d");
            AddField("Over-allocation", new Label { Text = before });
            AddField("Best found", new Label { Text = after });
            AddButtons();
        }

        internal void Apply()
        {
            // Nothing changes the tasks until this call. The chart wraps the call in a layout
            // suspension.
            Schedule.Apply();
        }
    }
}
