/*
 * Sets duty, frequency and mode on one PWM channel and reads them back. It then checks which
 * output bytes each start call turns on, and that inputs stay zero.
 */
using System;
using Xunit;

namespace PACNET.Tests
{
    /// <summary>
    /// The PWM module's job through the PWM class.
    /// </summary>
    public class PWMTests
    {
        [Fact]
        public void PWM_KeepsChannelSettingsAndStartsOutputs()
        {
            IntPtr port = IntPtr.Zero;
            const int slot = 3;
            float duty = 0;
            uint freq = 0;
            int mode = 0;
            Assert.True(PWM.SetPWMDuty(port, slot, 2, 40.5f));
            Assert.True(PWM.SetPWMFrequency(port, slot, 2, 5000));
            Assert.True(PWM.SetPWMMode(port, slot, 2, 3));
            // Channel 5 and a duty above 100 are both refused, and channel 2 keeps its earlier
            // settings.
            Assert.False(PWM.SetPWMDuty(port, slot, 5, 10));
            Assert.False(PWM.SetPWMDuty(port, slot, 2, 100.5f));
            Assert.True(PWM.GetPWMDuty(port, slot, 2, ref duty));
            Assert.True(PWM.GetPWMFrequency(port, slot, 2, ref freq));
            Assert.True(PWM.GetPWMMode(port, slot, 2, ref mode));
            Assert.Equal((40.5f, 5000u, 3), (duty, freq, mode));

            byte[] outputs = new byte[4], inputs = new byte[4];
            Assert.True(PWM.SetPWMSynChannel(port, slot, 3, 1));
            // After the synchronized start, only the third output byte is on.
            Assert.True(PWM.SyncPWMStart(port, slot, 1));
            Assert.True(PWM.GetPWMDIOStatus(port, slot, outputs, inputs));
            Assert.Equal(new byte[] { 0, 0, 1, 0 }, outputs);
            // SetPWMStart then turns on all four outputs.
            Assert.True(PWM.SetPWMStart(port, slot, 1));
            Assert.True(PWM.GetPWMDIOStatus(port, slot, outputs, inputs));
            Assert.Equal(new byte[] { 1, 1, 1, 1 }, outputs);
            Assert.Equal(new byte[4], inputs);
        }
    }
}
