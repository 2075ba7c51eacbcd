namespace PACNET
{
    /// <summary>
    /// Error codes of PAC Lib
    /// </summary>
    public enum ErrCode
    {
        /// <summary>
        ///  Execute itself successfully.
        /// </summary>
        PAC_ERR_SUCCESS = 0x00000,

        /// <summary>
        /// Unknown error.
        /// </summary>
        PAC_ERR_UNKNOWN = 0x00001,

        /// <summary>
        /// The assigned slot was already registered.
        /// </summary>
        PAC_ERR_SLOT_REGISTERED = 0x10001,

        /// <summary>
        /// The assigned slot wasn't registered.
        /// </summary>
        PAC_ERR_SLOT_NOT_REGISTERED = 0x10002,

        /// <summary>
        /// The number of assigned slot wasn't defined in the library.
        /// </summary>    
        PAC_ERR_UNKNOWN_MODULE = 0x10003,

        /// <summary>
        /// The MAC address is invalid.
        /// </summary>
        PAC_ERR_INVALID_MAC = 0x10004,

        /// <summary>
        /// The COM port number is invalid.
        /// </summary>
        PAC_ERR_INVALID_COMPORT_NUMBER = 0x10005,

        /// <summary>
        /// The function is not supported.
        /// </summary>
        PAC_ERR_FUNCTION_NOT_SUPPORT = 0x10006,

        /// <summary>
        /// The module no exists.
        /// </summary>
        PAC_ERR_MODULE_UNEXISTS = 0x10007,

        /// <summary>
        /// The requested slot number is invalid.
        /// </summary>
        PAC_ERR_INVALID_SLOT_NUMBER = 0x10008,

        /// <summary>
        /// The EEP memory address is invalid.
        /// </summary>
        //Error codes of memory access API
        PAC_ERR_EEP_INVALID_ADDRESS = 0x11001,

        /// <summary>
        /// The SRAM memory address is invalid.
        /// </summary>
        PAC_ERR_SRAM_INVALID_ADDRESS = 0x11002,

        /// <summary>
        /// The memory type is invalid(unknow value).
        /// </summary>
        PAC_ERR_MEMORY_INVALID_TYPE = 0x11003,

        /// <summary>
        /// The NvRAM memory address is invalid.
        /// </summary>
        PAC_ERR_NVRAM_INVALID_ADDRESS = 0x11004,

        /// <summary>
        /// Can't modifies at write-protect address.
        /// </summary>
        PAC_ERR_EEP_WRITE_PROTECT = 0x11005,

        /// <summary>
        /// EEP memory writes data failed.
        /// </summary>
        PAC_ERR_EEP_WRITE_FAIL = 0x11006,

        /// <summary>
        /// EEP memory reads data failed.
        /// </summary>
        PAC_ERR_EEP_READ_FAIL = 0x11007,

        /// <summary>
        /// The assigned WDT timeout value is invalid.
        /// </summary>
        //Error codes of APIs for accessing watch-dog functionality
        PAC_ERR_WDT_INVALID_VALUE = 0x12001,

        /// <summary>
        /// This function doesn't exist or doesn't support.
        /// </summary>
        PAC_ERR_WDT_UNEXIST = 0x12002,

        /// <summary>
        /// The base address has not been set.
        /// </summary>
        PAC_ERR_WDT_BASE_NOT_SET = 0x12003,

        /// <summary>
        /// Create interrupt event failure.
        /// </summary>
        //Error codes of APIs for intr controls
        PAC_ERR_INTR_CREATE_EVENT_FAILURE = 0x13001,

        /// <summary>
        /// The module fails to check packet.
        /// </summary>
        //Error codes of UART operation
        PAC_ERR_UART_CHECKSUM = 0x14001,

        /// <summary>
        /// Timeout error occurs after sending command.
        /// </summary>
        PAC_ERR_UART_READ_TIMEOUT = 0x14002,

        /// <summary>
        /// The response of module is invalid.
        /// </summary>
        PAC_ERR_UART_RESPONSE = 0x14003,

        /// <summary>
        /// The value is less than the input range.
        /// </summary>
        PAC_ERR_UART_UNDER_INPUT_RANGE = 0x14004,

        /// <summary>
        /// The value is more than the input range.
        /// </summary>
        PAC_ERR_UART_EXCEED_INPUT_RANGE = 0x14005,

        /// <summary>
        /// Communication port is open failed.
        /// </summary>
        PAC_ERR_UART_OPEN_FAILED = 0x14006,

        /// <summary>
        /// Get communication port status error.
        /// </summary>
        PAC_ERR_UART_GET_COMM_STATUS_ERROR = 0x14007,

        /// <summary>
        /// The value or length of a value is invalid.
        /// </summary>
        PAC_ERR_UART_INVALID_VALUE = 0x14008,

        /// <summary>
        /// The value of internal buffer is overflow.
        /// </summary>
        PAC_ERR_UART_INTERNAL_BUFFER_OVERFLOW = 0x14009,

        /// <summary>
        /// The command is not supported by a module
        /// </summary>
        //Error codes of GPIO operation
        PAC_ERR_IO_NOT_SUPPORT = 0x15001,

        /// <summary>
        /// The model ID is not correct or the module does not exist.
        /// </summary>
        PAC_ERR_IO_ID = 0x15002,

        /// <summary>
        /// The slot number is not correct
        /// </summary>
        PAC_ERR_IO_SLOT = 0x15003,

        /// <summary>
        /// The input/output channel number is not correct.
        /// </summary>
        PAC_ERR_IO_CHANNEL = 0x15004,

        /// <summary>
        /// The gain value is not correct.
        /// </summary>
        PAC_ERR_IO_GAIN = 0x15005,

        /// <summary>
        /// The data of the interrupt mode is not correct.
        /// </summary>
        PAC_ERR_IO_INT_MODE = 0x15006,

        /// <summary>
        /// The values exceed the range that I-87K module can read.
        /// </summary>
        PAC_ERR_IO_VALUE_OUT_OF_RANGE = 0x15007,

        /// <summary>
        /// A command that sets value to a read-only channel overwrites the value.
        /// </summary>
        PAC_ERR_IO_CHANNEL_OUT_OF_RANGE = 0x15008,

        /// <summary>
        /// A command that is saved in the DO channel can't overwrite the value of DO channel.
        /// </summary>
        PAC_ERR_IO_DO_CANNOT_OVERWRITE = 0x1500A,

        /// <summary>
        /// A command that is saved in the AO channel can't overwrite the value of AO channel.
        /// </summary>
        PAC_ERR_IO_AO_CANNOT_OVERWRITE = 0x1500B,

        /// <summary>
        /// The assigned timebase has been registered.
        /// </summary>
        //Error codes of multi-threaded operation
        PAC_ERR_BPTIMER_REGISTERED = 0x16001,

        /// <summary>
        /// The assigned timebase has not been registered.
        /// </summary>
        PAC_ERR_BPTIMER_NOT_REGISTERED = 0x16002,
    }
}
