namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Specifies how dates are converted to and from JSON.
    /// </summary>
    public enum JsonDateTimeSerializationMode
    {
        /// <summary>
        /// Dates are always converted to local dates when serializing and deserializing.
        /// </summary>
        Local,
        /// <summary>
        /// Dates are converted to and from as UTC when serializing and deserializing.
        /// </summary>
        Utc,
        /// <summary>
        /// Date kind is unspecified when serializing and deserializing.
        /// </summary>
        Unspecified,
        /// <summary>
        /// Dates are passed to and from <see cref="JsonReader"/> and <see cref="JsonWriter"/> unchanged when serializing and deserializing.
        /// </summary>
        RoundtripKind
    }
}
