using Remote.Protocol.Structure;

namespace Remote.Protocol.Interfaces;

/// <summary>
/// Builds request packets
/// </summary>
public interface IPacketBuilder
{
    /// <summary>
    /// Sequence number of the last packet built
    /// </summary>
    uint Sequence { get; }

    byte[] Build(ParameterStruct[] parameters);
}
