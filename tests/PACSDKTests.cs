/*
 * Runs registry, memory, SD card, interrupt and last-error calls through PAC_Reg, Memory,
 * Interrupt and ErrHandling, and asserts both the returned values and the error code each failing
 * call leaves behind. Tests that check an error code clear it first, so a failure from an earlier
 * test cannot pass for a new one. Interrupt signals are raised through the extra
 * RaiseSlotInterrupt export, and delivery is counted in a callback.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

// The device libraries keep one state per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PACNET.Tests
{
    /// <summary>
    /// The jobs of PACSDK.dll through PAC_Reg, Memory, Interrupt and ErrHandling.
    /// </summary>
    public class PACSDKTests
    {
        /// <summary>
        /// The I/O module's signal, played by the stand-in of PACSDK.dll.
        /// </summary>
        [DllImport("PACSDK.dll", EntryPoint = "stub_RaiseSlotInterrupt")]
        private static extern bool RaiseSlotInterrupt(byte slot);

        [Fact]
        public void Registry_KeepsKeysAndValuesAndFillsStringsInPlace()
        {
            const string key = @"HKEY_LOCAL_MACHINE\Software\PACNETTests";
            Assert.True(PAC_Reg.RegCreateKey(key + @"\Sub"));
            Assert.True(PAC_Reg.RegSetString(key + @"\Text", "hello world", 5));
            Assert.True(PAC_Reg.RegSetDWORD(key + @"\Number", 7));
            // The Missing key was never created, so a value cannot be set under it.
            Assert.False(PAC_Reg.RegSetDWORD(key + @"\Missing\Number", 7));

            var text = new StringBuilder(32);
            Assert.True(PAC_Reg.RegGetString(key + @"\Text", text, 32));
            Assert.Equal("hello", text.ToString());
            // Text still holds "hello" after this call, but reading the DWORD value Number as a
            // string must fail.
            Assert.False(PAC_Reg.RegGetString(key + @"\Number", text, 32));
            Assert.Equal(7u, PAC_Reg.RegGetDWORD(key + @"\Number"));

            // Sub is the key's only subkey, while Text and Number are its two values.
            Assert.Equal(1u, PAC_Reg.RegCountKey(key));
            Assert.Equal(2u, PAC_Reg.RegCountValue(key));
            var name = new StringBuilder(32);
            // Index 1 names Number, the value written after Text.
            Assert.True(PAC_Reg.RegGetValueByIndex(key, 1, name));
            Assert.Equal("Number", name.ToString());
            Assert.True(PAC_Reg.RegGetKeyByIndex(key, 0, name));
            Assert.Equal("Sub", name.ToString());
            // Index 1 is past the last subkey, so the lookup fails.
            Assert.False(PAC_Reg.RegGetKeyByIndex(key, 1, name));
            Assert.Equal((uint)PAC_Reg.PKT_KEY, PAC_Reg.RegGetKeyInfo(key + @"\Sub"));
            Assert.Equal((uint)PAC_Reg.PKT_STRING, PAC_Reg.RegGetKeyInfo(key + @"\Text"));

            Assert.True(PAC_Reg.RegDeleteValue(key + @"\Text"));
            // A deleted value reports PKT_NONE instead of its former type.
            Assert.Equal((uint)PAC_Reg.PKT_NONE, PAC_Reg.RegGetKeyInfo(key + @"\Text"));
            // Deleting the parent also removes Sub, and the deleted key can no longer be saved.
            Assert.True(PAC_Reg.RegDeleteKey(key));
            Assert.False(PAC_Reg.RegKeyExist(key + @"\Sub"));
            Assert.False(PAC_Reg.RegSave(key));
        }

        [Fact]
        public void Memory_CopiesWithinEachSizeAndKeepsEepromProtected()
        {
            byte[] data = { 9, 8, 7 }, read = new byte[3];
            Assert.True(Memory.WriteMemory(100, data, 3, Memory.PAC_MEM_SRAM));
            Assert.True(Memory.ReadMemory(100, read, 3, Memory.PAC_MEM_SRAM));
            Assert.Equal(data, read);

            ErrHandling.ClearLastError();
            // The SRAM address 100 was accepted, but NVRAM address 30 is refused, so the address
            // range depends on the memory type.
            Assert.False(Memory.ReadMemory(30, read, 3, Memory.PAC_MEM_NVRAM));
            Assert.Equal((uint)ErrCode.PAC_ERR_NVRAM_INVALID_ADDRESS, ErrHandling.GetLastError());
            // Type 3 names no memory type, so the size is 0 and the error is set.
            Assert.Equal(0u, Memory.GetMemorySize(3));
            Assert.Equal((uint)ErrCode.PAC_ERR_MEMORY_INVALID_TYPE, ErrHandling.GetLastError());

            // While EEPROM writes are disabled, the write fails and the bytes at address 0 read
            // back as zeros. Re-enabling writes lets the same round trip succeed.
            Memory.EnableEEPROM(false);
            Assert.False(Memory.WriteMemory(0, data, 3, Memory.PAC_MEM_EEPROM));
            Assert.Equal((uint)ErrCode.PAC_ERR_EEP_WRITE_PROTECT, ErrHandling.GetLastError());
            Memory.ReadMemory(0, read, 3, Memory.PAC_MEM_EEPROM);
            Assert.Equal(new byte[3], read);
            Memory.EnableEEPROM(true);
            Memory.WriteMemory(0, data, 3, Memory.PAC_MEM_EEPROM);
            Memory.ReadMemory(0, read, 3, Memory.PAC_MEM_EEPROM);
            Assert.Equal(data, read);
        }

        [Fact]
        public void SDCard_IsMountedUnderTheGivenName()
        {
            // SDExists reports a card only while a folder named sdcard exists in the working
            // directory.
            Directory.CreateDirectory("sdcard");
            try
            {
                Assert.True(Memory.SDExists());
                Assert.False(Memory.SDOnside());
                Assert.True(Memory.SDMount("sd-test"));
                Assert.True(Memory.SDOnside());
                // A file written under the mount name is read back from the sdcard folder.
                File.WriteAllText(Path.Combine("sd-test", "a.txt"), "on the card");
                Assert.Equal("on the card", File.ReadAllText(Path.Combine("sdcard", "a.txt")));
                Assert.True(Memory.SDUnmount());
                Assert.False(Memory.SDOnside());
                // A second unmount fails because nothing is mounted.
                Assert.False(Memory.SDUnmount());
            }
            finally
            {
                // The folder is deleted even if an assertion fails, and afterwards mounting fails.
                Directory.Delete("sdcard", true);
            }
            Assert.False(Memory.SDMount("sd-test"));
        }

        [Fact]
        public void Interrupt_DeliversOneSignalUntilDone()
        {
            const byte slot = 2;
            int calls = 0;
            PAC_CALLBACK_FUNC callback = () => ++calls;
            // A slot reports ID 0 until InterruptInitialize has run for it.
            Assert.Equal(0u, Interrupt.GetSlotInterruptID(slot));
            Assert.True(Interrupt.InterruptInitialize(slot));
            Assert.NotEqual(0u, Interrupt.GetSlotInterruptID(slot));
            Assert.NotEqual(IntPtr.Zero, Interrupt.GetSlotInterruptEvent(slot));
            // Trigger type 3 is refused, while INTR_Falling_TRIG is accepted.
            Assert.False(Interrupt.SetTriggerType(slot, 3));
            Assert.True(Interrupt.SetTriggerType(slot, Interrupt.INTR_Falling_TRIG));

            Assert.True(Interrupt.RegisterSlotInterrupt(slot, callback));
            ErrHandling.ClearLastError();
            Assert.False(Interrupt.RegisterSlotInterrupt(slot, callback));
            Assert.Equal((uint)ErrCode.PAC_ERR_SLOT_REGISTERED, ErrHandling.GetLastError());
            // The signal is not delivered while the slot interrupt is disabled.
            Assert.False(RaiseSlotInterrupt(slot));
            Interrupt.EnableSlotInterrupt(slot, true);
            Assert.True(RaiseSlotInterrupt(slot));
            // A second signal before InterruptDone is not delivered, so only two of the four
            // raises reach the callback.
            Assert.False(RaiseSlotInterrupt(slot));
            Interrupt.InterruptDone(slot);
            Assert.True(RaiseSlotInterrupt(slot));
            Assert.Equal(2, calls);

            Assert.True(Interrupt.UnregisterSlotInterrupt(slot));
            Assert.False(Interrupt.UnregisterSlotInterrupt(slot));
            Assert.Equal((uint)ErrCode.PAC_ERR_SLOT_NOT_REGISTERED, ErrHandling.GetLastError());
            // Slot 9 is refused as an invalid slot number.
            Assert.False(Interrupt.InterruptInitialize(9));
            Assert.Equal((uint)ErrCode.PAC_ERR_INVALID_SLOT_NUMBER, ErrHandling.GetLastError());
            // Keeps the delegate reachable until after it is unregistered, so the collector cannot
            // reclaim it while the library still holds it.
            GC.KeepAlive(callback);
        }

        [Fact]
        public void LastError_IsKeptForTheThreadAndHasAMessage()
        {
            // The error is set on this thread, so clearing it on another thread leaves it in
            // place.
            ErrHandling.SetLastError((uint)ErrCode.PAC_ERR_INVALID_MAC);
            var other = new Thread(() => ErrHandling.ClearLastError());
            other.Start();
            other.Join();
            Assert.Equal((uint)ErrCode.PAC_ERR_INVALID_MAC, ErrHandling.GetLastError());

            var message = new StringBuilder(128);
            ErrHandling.GetErrorMessage(ErrHandling.GetLastError(), message);
            Assert.Equal("The MAC address is invalid", message.ToString());
            var unknown = new StringBuilder(128);
            // A code with no message yields "Unknown error".
            ErrHandling.GetErrorMessage(0x15009, unknown);
            Assert.Equal("Unknown error", unknown.ToString());

            ErrHandling.ClearLastError();
            Assert.Equal((uint)ErrCode.PAC_ERR_SUCCESS, ErrHandling.GetLastError());
        }
    }
}
