namespace Utils.Binary
{
    /// <summary>
    /// The object a message is addressed to (IInternalMessage.TargetIdentity). It carries nothing of its own.
    /// </summary>
    internal class Identity
    {
    }
}
