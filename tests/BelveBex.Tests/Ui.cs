/*
 * Gives tests one background STA thread that runs queued actions one at a time, so WinForms
 * objects are created and used on a single thread. Run blocks its caller until the action finishes
 * and rethrows any exception on the caller's thread, while Show hosts a control in a visible form.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelveBex.Tests
{
    /// <summary>
    /// Runs test bodies on one long-lived UI thread, as a WinForms program would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Shared by every Run call and drained in order, so queued actions never overlap.
        /// </summary>
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static Ui()
        {
            // GetConsumingEnumerable blocks while the queue is empty, keeping this thread alive
            // for later calls.
            var thread = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); });
            // A background thread does not keep the test process from exiting.
            thread.IsBackground = true;
            // Windows Forms needs a single-threaded apartment, and the apartment state must be set
            // before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                // Waits until the finally block sets the event, so error is fully written before
                // it is read.
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Shows a form of the given client size holding the control, filled.
        /// </summary>
        public static Form Show(Control control, int width = 800, int height = 600)
        {
            var form = new Form { ClientSize = new System.Drawing.Size(width, height) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            // Handles pending window messages so the form is shown and laid out before it is
            // returned.
            Application.DoEvents();
            return form;
        }
    }
}
