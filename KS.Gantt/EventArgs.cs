/*
 * Event argument types the chart raises. Each one carries the item or the Graphics the event
 * concerns, and the constructors are internal, so only the library creates them. The two cancel
 * types let a handler stop a selection or a deletion by setting Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace KS.Gantt
{
    /// <summary>
    /// The Graphics of a paint.
    /// </summary>
    public class GanttDrawEventArgs : EventArgs
    {
        internal GanttDrawEventArgs(Graphics gfx)
        {
            Gfx = gfx;
        }

        public Graphics Gfx { get; }
    }

    public class GanttItemEventArgs : EventArgs
    {
        internal GanttItemEventArgs(GanttItem item)
        {
            Item = item;
        }

        public GanttItem Item { get; }
    }

    /// <summary>
    /// The text to draw on an item's bar.
    /// </summary>
    public class GanttItemTextEventArgs : GanttItemEventArgs
    {
        internal GanttItemTextEventArgs(GanttItem item, string text) : base(item)
        {
            Text = text;
        }

        /// <summary>
        /// The chart reads this back after raising CustomItemTextDisplay, so a handler changes the
        /// drawn text by assigning it.
        /// </summary>
        public string Text { get; set; }
    }

    public class GanttItemMouseEventArgs : GanttItemEventArgs
    {
        internal GanttItemMouseEventArgs(GanttItem item) : base(item) { }
    }

    public class GanttCancelEventArgs : CancelEventArgs
    {
        internal GanttCancelEventArgs() { }
    }

    public class GanttItemCancelEventArgs : CancelEventArgs
    {
        internal GanttItemCancelEventArgs(GanttItem item)
        {
            Item = item;
        }

        public GanttItem Item { get; }
    }
}
