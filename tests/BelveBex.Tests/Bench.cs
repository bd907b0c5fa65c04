using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using AC_MiddleTierPublic.Sweep;
using Microsoft.DirectX.Direct3D;
using RC.D3DControls;

namespace BelveBex.Tests
{
    /// <summary>
    /// A display on a shown form as a host sets it up: every channel has its sweep, channel 1 is
    /// shown alone with one trace window. Frames are forced with VenderingEngine.RenderAll().
    /// </summary>
    internal sealed class Bench
    {
        public VnaDisplayControl Display;
        public Form Form;

        public IChannel Channel
        {
            get { return Display.ChannelCollection[MTEnum.ChannelEnum.Ch1]; }
        }

        public static void Run(Action<Bench> test, int width = 800, int height = 600)
        {
            Ui.Run(() =>
            {
                var bench = new Bench { Display = new VnaDisplayControl() };
                foreach (IChannel channel in bench.Display.ChannelCollection)
                    channel.LogSweep = new LogFrequencySweep();
                using (bench.Form = Ui.Show(bench.Display, width, height))
                {
                    bench.Display.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.ONE;
                    bench.Channel.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.one_by_one;
                    bench.Channel.LargestTraceNumber = MTEnum.TraceEnum.Trace1;
                    bench.Channel.SegSweepType = MTEnum.SegSweepType.Order;
                    Application.DoEvents();
                    test(bench);
                }
            });
        }

        public ITrace Trace(MTEnum.TraceEnum id = MTEnum.TraceEnum.Trace1)
        {
            return Channel.TraceCollection[id];
        }

        /// <summary>
        /// The device of the window that shows the trace.
        /// </summary>
        public Device Device(ITrace trace)
        {
            return ((Trace)trace).SubChannel.TraceWindow.D3dDevice;
        }

        public void Frame()
        {
            Application.DoEvents();
            D3DSimpleSurface.VenderingEngine.RenderAll();
        }

        /// <summary>
        /// Data on n points: value(i) for the primary slot, and the secondary slot if given.
        /// </summary>
        public static FinalData Data(int n, Func<int, float> primary, Func<int, float> secondary = null)
        {
            return new FinalData(Enumerable.Range(0, n).Select(primary).ToList(),
                secondary == null ? null : Enumerable.Range(0, n).Select(secondary).ToList());
        }
    }
}
