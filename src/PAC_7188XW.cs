namespace PACNET
{
    /// <summary>
    /// A callback function must be a specific form to carry event msg. 
    /// And a callback function must implement this DELEGATE.  
    /// </summary>   
    public unsafe delegate int PAC_CALLBACK_FUNC();
}
