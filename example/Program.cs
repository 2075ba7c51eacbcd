using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PACNET.Example
{
    /// <summary>
    /// Calls each class of PACNET once and prints what the device libraries give back.
    /// </summary>
    public static class Program
    {
        private const string Key = @"HKEY_LOCAL_MACHINE\Software\PACNET\Example";
        private const byte Slot = 1;

        /// <summary>
        /// The interrupt callback, held here so that the collector keeps it while it is registered.
        /// </summary>
        private static readonly PAC_CALLBACK_FUNC OnInterrupt = () =>
        {
            Console.WriteLine($"Interrupt: callback of slot {Slot} called");
            return 0;
        };

        /// <summary>
        /// Raising an interrupt is the I/O module's part, not the library's: on this machine the
        /// stand-in of PACSDK.dll plays the module's signal through this export of its own.
        /// </summary>
        [DllImport("PACSDK.dll", EntryPoint = "stub_RaiseSlotInterrupt")]
        private static extern bool RaiseSlotInterrupt(byte slot);

        /// <summary>
        /// Calls each class in turn and prints one line for it.
        /// </summary>
        public static void Main()
        {
            PAC_Reg.RegCreateKey(Key);
            PAC_Reg.RegSetString(Key + @"\Name", "PAC example", 11);
            PAC_Reg.RegSetDWORD(Key + @"\Count", 42);
            var name = new StringBuilder(64);
            PAC_Reg.RegGetString(Key + @"\Name", name, 64);
            Console.WriteLine($"Registry: Name = \"{name}\", Count = {PAC_Reg.RegGetDWORD(Key + @"\Count")}, "
                + $"{PAC_Reg.RegCountValue(Key)} values, saved: {PAC_Reg.RegSave(Key)}");

            byte[] written = { 1, 2, 3, 4 };
            byte[] read = new byte[4];
            Memory.EnableEEPROM(true);
            Memory.WriteMemory(16, written, 4, Memory.PAC_MEM_EEPROM);
            Memory.ReadMemory(16, read, 4, Memory.PAC_MEM_EEPROM);
            Console.WriteLine($"Memory: EEPROM of {Memory.GetMemorySize(Memory.PAC_MEM_EEPROM)} bytes, read back {BitConverter.ToString(read)}");

            if (Memory.SDExists())
            {
                bool mounted = Memory.SDMount("sd");
                Console.WriteLine($"SD card: mounted {mounted}, on side {Memory.SDOnside()}, unmounted {Memory.SDUnmount()}");
            }
            else
            {
                Console.WriteLine("SD card: none (make the folder sdcard to put one in)");
            }

            IntPtr port = IntPtr.Zero;
            float duty = 0;
            uint freq = 0;
            byte[] outputs = new byte[4], inputs = new byte[4];
            PWM.SetPWMDuty(port, 0, 1, 25.5f);
            PWM.SetPWMFrequency(port, 0, 1, 1000);
            PWM.GetPWMDuty(port, 0, 1, ref duty);
            PWM.GetPWMFrequency(port, 0, 1, ref freq);
            PWM.SetPWMStart(port, 0, 1);
            PWM.GetPWMDIOStatus(port, 0, outputs, inputs);
            Console.WriteLine($"PWM: channel 1 at {duty}% and {freq} Hz, outputs {BitConverter.ToString(outputs)}");

            Interrupt.InterruptInitialize(Slot);
            Interrupt.RegisterSlotInterrupt(Slot, OnInterrupt);
            Interrupt.EnableSlotInterrupt(Slot, true);
            Console.WriteLine($"Interrupt: slot {Slot} has ID {Interrupt.GetSlotInterruptID(Slot)}");
            RaiseSlotInterrupt(Slot);
            Interrupt.InterruptDone(Slot);
            Interrupt.UnregisterSlotInterrupt(Slot);

            ErrHandling.ClearLastError();
            Memory.EnableEEPROM(false);
            Memory.WriteMemory(16, written, 4, Memory.PAC_MEM_EEPROM);
            uint code = ErrHandling.GetLastError();
            var message = new StringBuilder(128);
            ErrHandling.GetErrorMessage(code, message);
            Console.WriteLine($"Error: a write to protected EEPROM left 0x{code:X5}: {message}");
        }
    }
}
