// SimpleJSON scripts have no namespace globally for some reason so need to have them like this...
namespace CalbeDex.SimpleJSON
{
    public enum JSONTextMode
    {
        /// <summary>
        /// Compact is 0, so it is the default value of the enum.
        /// </summary>
        Compact,
        Indent
    }
}
