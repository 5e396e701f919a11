/*
 * Helpers reach members by reflection and call a control's own protected event methods, so tests
 * need no real mouse or screen capture. Test parallelization is turned off because every test
 * shares the WinForms message loop and the list of open forms. Drag, Mouse and Render all go
 * through Call, and WhenOpen uses a timer to reach forms that a modal loop shows.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace KS.Gantt.Tests
{
    /// <summary>
    /// Drives forms and controls as a user would, through their own event methods.
    /// </summary>
    internal static class UI
    {
        /// <summary>
        /// NonPublic is included so protected handlers and private fields can be reached.
        /// </summary>
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, All).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                // Searching each type's declared methods from the most derived upward finds an
                // override before its base. Methods are matched only by name and parameter count.
                MethodInfo method = type.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                if (method != null)
                    return method.Invoke(owner, args);
            }
            throw new MissingMethodException(name);
        }

        public static void Mouse(Control control, string what, Point p, int clicks = 1, int delta = 0)
        {
            // The button is always Left, and the handler name is formed from OnMouse plus what,
            // for example OnMouseDown.
            Call(control, "OnMouse" + what, new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, delta));
        }

        /// <summary>
        /// Presses at from, moves to to in two steps and lets go.
        /// </summary>
        public static void Drag(Control control, Point from, Point to)
        {
            Mouse(control, "Down", from);
            Mouse(control, "Move", new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            Mouse(control, "Move", to);
            Mouse(control, "Up", to);
        }

        public static Point Center(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public static Bitmap Render(Control control)
        {
            // The bitmap matches the control's size, and OnPaint draws into it over the client
            // rectangle.
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                Call(control, "OnPaint", new PaintEventArgs(g, control.ClientRectangle));
            return bitmap;
        }

        public static T Shown<T>(T form) where T : Form
        {
            form.Show();
            // DoEvents handles the messages waiting after Show, so the form has loaded before it
            // is returned.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs act on the first open form of type T (whose type is named typeName, where given)
        /// once a modal loop shows it.
        /// </summary>
        public static void WhenOpen<T>(Action<T> act, string typeName = null) where T : Form
        {
            // Ticks are handled only while messages are pumped, for example by a modal loop. The
            // timer is disposed before act so it can't fire again while act runs; if no form
            // appears, it keeps ticking.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => typeName == null || f.GetType().Name == typeName);
                if (form == null)
                    return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }
    }
}
