using System;
using System.Runtime.InteropServices;
using System.Text;

[module: DefaultCharSet(CharSet.Unicode)]

namespace PACNET
{
    /// <summary>
    /// Registry
    /// </summary>
    public class PAC_Reg
    {
        /// <summary>
        /// The packet type is null. Refer to PAC_RegGetKeyInfo().
        /// </summary>
        public const int PKT_NONE = 0;

        /// <summary>
        /// The packet is a registry node. Refer to PAC_RegGetKeyInfo().
        /// </summary>
        public const int PKT_KEY = 1;

        /// <summary>
        /// The packet is string data. Refer to PAC_RegGetKeyInfo().
        /// </summary>
        public const int PKT_STRING = 2;

        /// <summary>
        /// The packet is DWORD type. Refer to PAC_RegGetKeyInfo().
        /// </summary>
        public const int PKT_DWORD = 3;

      
        #region  ***** Registry *****
        /// <summary>
        /// Obtain the number of direct-subkey.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>The number of direct-subkey (Success). <br/>
        /// 0 (Failed). </returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegCountKey")]
        public static extern uint RegCountKey(string KeyName);

        /// <summary>
        /// Obtain the number of direct-value.
        ///  </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>The number of direct-value (Success).<br/>
        /// 0 (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegCountValue")]
        public static extern uint RegCountValue(string KeyName);

        /// <summary>
        /// Create a new registry node.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegCreateKey")]
        public static extern bool RegCreateKey(string KeyName);

        /// <summary>
        /// Delete an existing registry node.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegDeleteKey")]
        public static extern bool RegDeleteKey(string KeyName);


        /// <summary>
        /// Delete an existing registry value.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegDeleteValue")]
        public static extern bool RegDeleteValue(string KeyName);

        /// <summary>
        /// Get DWORD data from registry.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>The DWORD value (Success).<br/>
        /// 0 (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegGetDWORD")]
        public static extern uint RegGetDWORD(string KeyName);

        /// <summary>
        /// Get the direct-subkey name of specified registry path by index.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <param name="dwIndex">The index of direct-subkey.</param>
        /// <param name="lpName">The subkey name.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegGetKeyByIndex")]
        public static extern bool RegGetKeyByIndex(string KeyName, uint dwIndex, StringBuilder lpName);
       
        /// <summary>
        /// Get the type of data packet.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>The packet type.</returns>
        /// <description>
        ///     PKT_NONE = 0<br/>
        ///     PKT_KEY = 1<br/>
        ///     PKT_STRING = 2<br/>
        ///     PKT_DWORD = 3<br/>
        /// </description>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegGetKeyInfo")]
        public static extern uint RegGetKeyInfo(string KeyName);


        /// <summary>
        /// Get the string data.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <param name="lpData">The string of registry node.</param>
        /// <param name="dwLength">The length of lpData.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegGetString")]
        public static extern bool RegGetString(string KeyName, StringBuilder lpData, uint dwLength);

        /// <summary>
        /// Get the direct-value name of specified registry path by index.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <param name="dwIndex">The index of direct-value.</param>
        /// <param name="lpName">The direct-value name.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegGetValueByIndex")]
        public static extern bool RegGetValueByIndex(string KeyName, uint dwIndex, StringBuilder lpName);


        /// <summary>
        /// Check the exist of registry path or not.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>True (The registry path is existed).<br/>
        /// False (The registry path is not existed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegKeyExist")]
        public static extern bool RegKeyExist(string KeyName);

        /// <summary>
        /// Save the data of registry to the file.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegSave")]
        public static extern bool RegSave(string KeyName);

        /// <summary>
        /// Set the string data of registry.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <param name="assignStr">The string of registry node.</param>
        /// <param name="dwLength">The length of assignStr.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegSetString")]
        public static extern bool RegSetString(string KeyName, string assignStr, uint dwLength);

        /// <summary>
        /// Set the DWORD data of registry.
        /// </summary>
        /// <param name="KeyName">Registry path.</param>
        /// <param name="assignStr">The DWORD value.</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegSetDWORD")]
        public static extern bool RegSetDWORD(string KeyName, uint assignStr);
        #endregion
    }


    /// <summary>
    /// Wrappers for PACSDK_PWM.dll. Every call takes a port handle and a slot number that are
    /// forwarded unchanged. chIndex is documented as 1 to 4, and most calls report success only
    /// through their bool result. The Get* methods return their value through a ref parameter,
    /// which is meaningful only when the call returns true. Parameter types (short, int, uint,
    /// float) must match the native signatures exactly, because P/Invoke marshals by declared type.
    /// </summary>
    public class PWM
    {
        /// <summary>
        /// Specifies the duty cycle in the range (0 to 100%) for the PWM.
        /// </summary>
        /// <param name="chIndex">The channel number of a specified slot about PWM.Range is (1,2,3,4)</param>
        /// <param name="duty">Duty cycle of PWM. Range is (0,100)</param>
        /// <returns>Return true if the function was successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMDuty")]
        public static extern bool SetPWMDuty(IntPtr port, int slot, short chIndex, float duty);

        /// <summary>
        /// Retrieves the duty cycle of PWM.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="duty">Duty cycle of PWM.Range is (0,100)</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMDuty")]
        public static extern bool GetPWMDuty(IntPtr port, int slot, short chIndex, ref float duty);

        /// <summary>
        /// Specifies the frequency (Hz) for PWM.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="freq">Frequency of PWM.Range is (0,10000)</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMFrequency")]
        public static extern bool SetPWMFrequency(IntPtr port, int slot, short chIndex, uint freq);

        /// <summary>
        /// Retrieves the frequency(Hz) of the PWM.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is(1,2,3,4)</param>
        /// <param name="freq">Frequency of PWM.Range is (0,10000)</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMFrequency")]
        public static extern bool GetPWMFrequency(IntPtr port, int slot, short chIndex, ref uint freq);

        /// <summary>
        /// Specifies the operating modes for the specified PWM.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="mode">PWM mode: 0:Normal mode 1:DI leading edge pulse count 2:DI both edge pulse count 3:DI trailing edge pulse count </param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMMode")]
        public static extern bool SetPWMMode(IntPtr port, int slot, short chIndex, int mode);

        /// <summary>
        /// Retrieves the operating mode of the designated PWM.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="mode">PWM mode：0:Normal mode; 1:DI leading edge pulse count; 2:DI both edge pulse count; 3:DI trailing edge pulse count </param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMMode")]
        public static extern bool GetPWMMode(IntPtr port, int slot, short chIndex, ref int mode);

        /// <summary>
        /// Specify the DI channel to synchronously trigger a specific PWM channel counter.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="config">0:software trigger; 1:DI0 trigger PWM; 2:DI1 trigger PWM;3:DI2 trigger PWM;4:DI3 trigger PWM </param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMDITriggerConfig")]
        public static extern bool SetPWMDITriggerConfig(IntPtr port, int slot, short chIndex, short config);

        /// <summary>
        /// Retrieve the DI channel setting that synchronously triggers the specified PWM channel counter.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="config">0:software trigger; 1:DI0 trigger PWM; 2:DI1 trigger PWM;3:DI2 trigger PWM;4:DI3 trigger PWM </param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMDITriggerConfig")]
        public static extern bool GetPWMDITriggerConfig(IntPtr port, int slot, short chIndex, ref short config);

        /// <summary>
        /// Control all PWM analog output channels to start or stop output synchronously.
        /// </summary>
        /// <param name="enStatus">0:Stop; 1:Start </param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMStart")]
        public static extern bool SetPWMStart(IntPtr port, int slot, short enStatus);

        /// <summary>
        /// Control specified PWM analog output channels to start or stop output synchronously.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4)</param>
        /// <param name="enStatus">0:Stop; 1:Start </param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMSynChannel")]
        public static extern bool SetPWMSynChannel(IntPtr port, int slot, short chIndex, short enStatus);

        /// <summary>
        /// Retrieve the synchronization mode of the specified PWM analog output channels.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4) </param>
        /// <param name="enStatus">0:No synchronization; 1:Sync with other PWM enabled channels</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMSynChannel")]
        public static extern bool GetPWMSynChannel(IntPtr port, int slot, short chIndex, ref short enStatus);


        /// <summary>
        /// Control synchronous startup of PWM analog output channels.
        /// </summary>
        /// <param name="enStatus">0:Stop; 1:Start</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SyncPWMStart")]
        public static extern bool SyncPWMStart(IntPtr port, int slot, short enStatus);

        /// <summary>
        /// Save current DO channel states as a startup state when the module is powered on.
        /// </summary>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SavePWMConfig")]
        public static extern bool SavePWMConfig(IntPtr port, int slot);

        /// <summary>
        /// Get the current DO and DI channel status of the module.
        /// </summary>
        /// <param name="pwmBitArr">Describe the status of each output channel, 0:Close; 1:Open</param>
        /// <param name="diBitArr">Describe the status of each input channel, 0:Off; 1:On</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMDIOStatus")]
        public static extern bool GetPWMDIOStatus(IntPtr port, int slot, byte[] pwmBitArr, byte[] diBitArr);

        /// <summary>
        /// Set the PWM pulse count.
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4) </param>
        /// <param name="cnt">PWM pulsed count.Range is (0,INT_MAX-1)</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_SetPWMPulseCount")]
        public static extern bool SetPWMPulseCount(IntPtr port, int slot, short chIndex, int cnt);

        /// <summary>
        /// Read PWM pulse count
        /// </summary>
        /// <param name="chIndex">The channel number of PWM.Range is (1,2,3,4) </param>
        /// <param name="cnt">PWM pulsed count.Range is (0,INT_MAX-1)</param>
        /// <returns>Return true if the function is successfully executed.</returns>
        [DllImport("PACSDK_PWM.dll", EntryPoint = "pac_GetPWMPulseCount")]
        public static extern bool GetPWMPulseCount(IntPtr port, int slot, short chIndex, ref int cnt);
    }



    /// <summary>
    /// Slot interrupt calls into PACSDK.dll. The delegate given to RegisterSlotInterrupt is
    /// marshaled to a native function pointer. The marshaler does not keep that delegate reachable
    /// after the call returns, so the caller must hold a reference to it until
    /// UnregisterSlotInterrupt. Otherwise the collector may free it while native code can still
    /// invoke it. The INTR_* constants are the values accepted by SetTriggerType, whose documented
    /// range is 0 to 2.
    /// </summary>
    public class Interrupt
    {
        /// <summary>
        /// External interrupt source, trigger physical type - rising edge
        /// </summary>
        public const int INTR_RISING_TRIG = 0;

        /// <summary>
        /// External interrupt source, trigger physical type - zero-state trigger
        /// </summary>
        public const int INTR_LEVEL_TRIG = 1;


        /// <summary>
        /// External interrupt source, trigger physical type - trailing edge
        /// </summary>
        public const int INTR_Falling_TRIG = 2;

        /// <summary>
        /// Enable the Interrupt Function
        /// </summary>
        /// <param name="bEnable">ENABLE (or 1) to enable Interrupt function.<br/>
        /// DISABLE (or 0) to disable Interrupt function.</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_EnableSlotInterrupt")]
        public static extern void EnableSlotInterrupt(byte slot, bool bEnable);

        /// <summary>
        /// Obtain the event handle associated with an interrupt slot.
        /// </summary>
        /// <returns>An event handle associated with the interrupt slot.</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_GetSlotInterruptEvent")]
        public static extern IntPtr GetSlotInterruptEvent(byte slot);

        /// <summary>
        /// To get the interrupt event ID
        /// </summary>
        /// <param name="slot">You can get interrupt ID by expansion unit slot</param>
        /// <returns>event ID from the specific slot</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_GetSlotInterruptID")]
        public static extern uint GetSlotInterruptID(byte slot);

        /// <summary>
        /// to call this function if interrupt event happened
        /// </summary>
        /// <param name="slot">Interrupt  the slot numeber whitch BIU expanded. Range is(1 to 8).</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_InterruptDone")]
        public static extern void InterruptDone(byte slot);

        /// <summary>
        /// Interrupt initialization
        /// </summary>
        /// <param name="slot">Initialize the interrupt from the specified slot</param>
        /// <returns>true – successful/false - fail</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_InterruptInitialize")]
        public static extern bool InterruptInitialize(byte slot);

        /// <summary>
        /// To register the interrupt callback function in order to process the interrupt event message
        /// </summary>
        /// <param name="slot">The interrupt callback function registered from the specified slot</param>
        /// <param name="f">a callback function arguments base interrupt msg</param>
        /// <returns>true - Successful<br/>
        /// false - Fail</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_RegisterSlotInterrupt")]
        public static extern bool RegisterSlotInterrupt(byte slot, PAC_CALLBACK_FUNC f);

        /// <summary>
        /// Set the Event handle associated with an interrupt slot.
        /// </summary>
        /// <param name="slot">Set HANDLE on this slot for notification</param>
        /// <param name="hEvent">The event handle</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SetSlotInterruptEvent")]
        public static extern void SetSlotInterruptEvent(byte slot, IntPtr hEvent);

        /// <summary>
        /// To set the interrupt priority
        /// </summary>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SetSlotInterruptPriority")]
        public static extern bool SetSlotInterruptPriority(byte slot, int nPriority);

        /// <summary>
        /// To set the interrupt trigger method
        /// </summary>
        /// <param name="iType">the function parameter can within 0 to 2 (refer to Interrupt Type)</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SetTriggerType")]
        public static extern bool SetTriggerType(byte slot, int iType);

        /// <summary>
        /// To unregister the interrupt callback function
        /// </summary>
        /// <param name="slot">unregister this slot HANDLE callback function</param>
        /// <returns>true - Successful<br/>
        /// false -Fail</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_UnregisterSlotInterrupt")]
        public static extern bool UnregisterSlotInterrupt(byte slot);

    }


    /// <summary>
    /// Memory and SD/MicroSD card access through PACSDK.dll. The mem_type argument of
    /// GetMemorySize, ReadMemory and WriteMemory takes one of the PAC_MEM_* constants below.
    /// Addresses and lengths are in bytes within the selected memory. GetMemorySize gives the upper
    /// bound for address plus length.
    /// </summary>
    public class Memory
    {
        /// <summary>
        /// mem_type value 0, selecting SRAM. The numeric values are what the native library
        /// receives, so they must not be renumbered.
        /// </summary>
        public const int PAC_MEM_SRAM = 0;

        /// <summary>
        /// mem_type value 1, selecting EEPROM. Writes to this memory are also governed by
        /// EnableEEPROM.
        /// </summary>
        public const int PAC_MEM_EEPROM = 1;

        /// <summary>
        /// mem_type value 2, selecting NVRAM.
        /// </summary>
        public const int PAC_MEM_NVRAM = 2;

        /// <summary>
        /// Check the existence of the SD/MicroSD card.
        /// </summary>
        /// <returns>true - exist<br/>
        ///          false - inexistence 
        /// </returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SDExists")]
        public static extern bool SDExists();

        /// <summary>
        /// Register the SD/MicroSD card access path into the file system. So that you can access the file in the SD/MicroSD card.
        /// </summary>
        /// <param name="szPartitionName">the SD/MicroSD card access path<br/>
        /// ex:SDMount("/pac/sd");<br/>
        /// Use /pac/sd/xxx.xx to access the file in the SD/MicroSD card.<br/>
        /// </param>
        /// <returns>true - successfully registered<br/>
        ///          false - failed </returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SDMount")]
        public static extern bool SDMount(string szPartitionName);

        /// <summary>
        /// Check the validity of the SD/MicroSD card. 
        /// Read and write file from a SD/MicroSD existed but not yet to register using SDMount() will cause failed.
        /// </summary>
        /// <returns> true - validity<br/>
        ///           false - invalidity
        /// </returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SDOnside")]
        public static extern bool SDOnside();

        /// <summary>
        /// Unregister before removing the SD/MicroSD card. 
        /// Read and write file from a SD/MicroSD existed but not yet to register using SDMount() will cause failed.
        /// </summary>
        /// <returns>true - successfully<br/>
        ///          false - failed
        /// </returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SDUnmount")]
        public static extern bool SDUnmount();

        /// <summary>
        /// Get the memory size of specified memory type
        /// </summary>
        /// <param name="mem_type">Get the memory size of specified memory type</param>
        /// <returns>memory size in bytes</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_GetMemorySize")]
        public static extern UInt32 GetMemorySize(int mem_type);

        /// <summary>
        /// Read the data from specified memory 
        /// </summary>
        /// <param name="address">a beginning address of memory to retrieve</param>
        /// <param name="lpBuffer">a buffer to receive the data from specified memory</param>
        /// <param name="dwLength">the size in bytes to read from memory</param>
        /// <param name="mem_type">the memory to read</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_ReadMemory")]
        public static extern unsafe bool ReadMemory(UInt32 address, Byte* lpBuffer, UInt32 dwLength, int mem_type);

        /// <summary>
        /// Write data to memory
        /// </summary>
        /// <param name="address">a beginning address to write</param>
        /// <param name="lpBuffer">a buffer holding the date to write</param>
        /// <param name="dwLength">the size in bytes to write</param>
        /// <param name="mem_type">specifies memory type to be writen</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_WriteMemory")]
        public static extern unsafe bool WriteMemory(UInt32 address, Byte* lpBuffer, UInt32 dwLength, int mem_type);

        /// <summary>
        /// Read the data from specified memory 
        /// </summary>
        /// <param name="index">a beginning address of memory to retrieve</param>
        /// <param name="Buffer">a buffer to receive the data from specified memory</param>
        /// <param name="Length">the size in bytes to read from memory</param>
        /// <param name="mem_type">the memory to read</param>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        public static unsafe bool ReadMemory(uint index, Byte[] Buffer, uint Length, int mem_type)
        {
            // The fixed statement pins the array so the garbage collector cannot move it while
            // native code writes into it. The pointer is valid only inside this block, so the
            // native call must stay here. A null or empty array yields a null pointer. Length is
            // passed through unchecked, so the caller must keep it no larger than Buffer.Length.
            fixed (Byte* ptr = Buffer)
            {
                // Resolves to the extern pointer overload because ptr is Byte*, not Byte[].
                // Passing the array itself would call this method again instead.
                return ReadMemory(index, ptr, Length, mem_type);
            }
        }

        /// <summary>
        /// Managed overload of WriteMemory taking a byte array, with the same parameter meanings as
        /// the pointer version above. It needs an unsafe context only for the pinning below, so
        /// callers need no unsafe code.
        /// </summary>
        /// <returns>True (Success).<br/>
        /// False (Failed).</returns>
        public static unsafe bool WriteMemory(uint address, Byte[] lpBuffer, uint dwLength, int mem_type)
        {
            // Pins lpBuffer for the duration of the native write. A null or empty array gives a
            // null pointer. dwLength is not compared with lpBuffer.Length, so the caller must keep
            // it within the array.
            fixed (Byte* ptr = lpBuffer)
            {
                // ptr being Byte* selects the extern overload rather than this managed wrapper.
                return WriteMemory(address, ptr, dwLength, mem_type);
            }
        }

        /// <summary>
        /// Enable EEPROM writing protection.
        /// </summary>
        /// <param name="bEnable">false - Forbid writing EEPROM<br/>
        ///                       true - Writable EEPROM</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_EnableEEPROM")]
        public static extern void EnableEEPROM(bool bEnable);
    }


    /// <summary>
    /// Error state kept by PACSDK.dll for the calling thread. These imports do not set
    /// DllImportAttribute.SetLastError, so Marshal.GetLastWin32Error does not reflect these codes.
    /// Read them with GetLastError on the same thread that made the failing call, before any other
    /// PAC call that may overwrite them. ClearLastError resets the code, which lets a later
    /// GetLastError show whether a new error occurred.
    /// </summary>
    public class ErrHandling
    {
        /// <summary>
        /// Sets the last-error code for the calling thread.
        /// </summary>
        /// <param name="errno">The last-error code for the calling thread.</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_SetLastError")]
        public static extern void SetLastError(uint errno);

        /// <summary>
        /// Clear the last-error code for the calling thread.
        /// </summary>
        [DllImport("PACSDK.dll", EntryPoint = "pac_ClearLastError")]
        public static extern void ClearLastError();

        /// <summary>
        /// Gets a description of the error code specified.
        /// </summary>
        /// <param name="dwMessageID">An error code of the error definition string to be retrieved</param>
        /// <param name="lpBuffer">A buffer that receives the error message string</param>
        [DllImport("PACSDK.dll", EntryPoint = "pac_GetErrorMessage")]
        public static extern void GetErrorMessage(UInt32 dwMessageID, StringBuilder lpBuffer);


        /// <summary>
        /// Gets the last-error code for the calling thread.
        /// </summary>
        /// <returns>The return value is the calling thread's last-error code value.</returns>
        [DllImport("PACSDK.dll", EntryPoint = "pac_GetLastError")]
        public static extern UInt32 GetLastError();
    }

}
