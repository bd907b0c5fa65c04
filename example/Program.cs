using System;
using System.Drawing;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using AC_MiddleTierPublic.Sweep;
using BelveBex;

namespace Example
{
    /// <summary>
    /// The host's part: a form with the display, two channels side by side; channel 1 has two
    /// trace windows with three traces, a title, a sweep time and its status strip.
    /// </summary>
    internal class MainForm : Form
    {
        private readonly VnaDisplayControl display = new VnaDisplayControl();

        public MainForm()
        {
            Text = "BelveBex example";
            ClientSize = new Size(1000, 700);
            display.Dock = DockStyle.Fill;
            Controls.Add(display);
            Load += (s, e) => SetUp();
        }

        private void SetUp()
        {
            display.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.TWO;
            foreach (IChannel channel in display.ChannelCollection)
                channel.LogSweep = new LogFrequencySweep();

            IChannel channel1 = display.ChannelCollection[MTEnum.ChannelEnum.Ch1];
            channel1.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.one_by_two;
            channel1.LargestTraceNumber = MTEnum.TraceEnum.Trace3;
            channel1.ChannelTitle = "Filter response";
            channel1.SwpTime = "41.2 ms";
            channel1.IsChannelTitleOn = true;
            channel1.ChannelInfo = new ChannelInfoType
            {
                ApplicationType = "NA",
                StartCenter = "Start 300 kHz",
                StopSpan = "Stop 3 GHz",
                IfBw = "IFBW 10 kHz",
                AdditionalProcessing = "Avg 16",
                CalOnOff = "Cor",
            };
            channel1.TraceCollection[MTEnum.TraceEnum.Trace1].TraceInfoString = new TraceInfo
            {
                Sparam = "S11",
                Reflection = "Refl",
                GraphType = "LogM",
                RefLevel = "0.00 dB",
                ScaleDivision = "10.00 dB/",
                RefPosition = "Pos 5",
            };
            display.ChannelCollection.SetActiveChannel(MTEnum.ChannelEnum.Ch1);
        }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
