using Newtonsoft.Json.Linq;

namespace DustinHorne.Json.Examples
{
    /// <summary>
    /// The object types we'll be using.
    /// </summary>
    public enum JNObjectType
    {
        /// <summary>
        /// Tags which concrete type a JSON object holds.
        /// </summary>
        BaseClass,
        SubClass
    }
}
