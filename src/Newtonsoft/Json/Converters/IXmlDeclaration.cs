/*
 * XML declaration node: read-only version, settable encoding and standalone strings.
 */
namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }
}
