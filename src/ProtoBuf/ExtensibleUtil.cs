using System.IO;
using ProtoBuf.Meta;

namespace ProtoBuf
{
    #region Usage-based interface definitions
    /// <summary>
    /// Indicates that the implementing type has support for protocol-buffer
    /// extensions.
    /// </summary>
    public interface IExtensible
    {
        /// <summary>
        /// Retrieves the extension object for the current instance,
        /// optionally creating it if it does not already exist.
        /// </summary>
        /// <param name="createIfMissing">Should a new extension object be
        /// created if it does not already exist?</param>
        /// <returns>The extension object if it exists (or was created), or null
        /// if the extension object does not exist or is not available.</returns>
        IExtension GetExtensionObject(bool createIfMissing);
    }
    /// <summary>
    /// Provides an abstraction of an extensible data storage mechanism, such that the
    /// rest of the library doesn't need to worry about how the data is stored.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// Requests a Stream suitable for writing additional data into the
        /// storage medium.
        /// </summary>
        /// <remarks>The stream is closed externally via a call to EndAppend.</remarks>
        /// <returns>A stream suitable for storing additional data</returns>
        Stream BeginAppend();
        /// <summary>
        /// Releases a Stream previously opened via BeginAppend, committing the data
        /// as appropriate
        /// </summary>
        /// <remarks>If <c>commit</c> is not set, the appended data should be discarded.
        /// The stream instance will not be used after this call.
        /// </remarks>
        void EndAppend(Stream stream, bool commit);
        /// <summary>
        /// Requests a Stream suitable for reading data from the storage medium.
        /// </summary>
        /// <returns>A stream of the requested extension data</returns>
        Stream BeginQuery();
        /// <summary>
        /// Stops reading data from the storage medium.
        /// </summary>
        void EndQuery(Stream stream);
        /// <summary>
        /// Retrieves the length of the data in the storage medium.
        /// </summary>
        int GetLength();
    }
    #endregion
}
namespace ProtoBuf.Meta
{
    /// <summary>
    /// Event handlers used by the protobuf-net type model.
    /// </summary>
    public delegate void LockContentedEventHandler(object sender, LockContentedEventArgs args);
    public delegate void TypeFormatEventHandler(object sender, TypeFormatEventArgs args);
}
