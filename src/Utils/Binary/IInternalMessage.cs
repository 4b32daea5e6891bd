/*
 * Lets a message expose its target Identity and its Uri, both settable.
 */
using System;
namespace Utils.Binary
{
    internal interface IInternalMessage
    {
        Identity TargetIdentity { get; set; }
        string Uri { get; set; }
    }
}
