// Stand-in for the host program's network and communication layers: the driver's node on the
// bus, a message read from it, and the manager that reads and writes a node's memory banks.
namespace NetworkLayout
{
    /// <summary>
    /// The driver's node on the bus.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace CommLayer
{
    /// <summary>
    /// The bytes that a read brought back from a node.
    /// </summary>
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayerInterface
{
    using NetworkLayout;

    /// <summary>
    /// Reads, writes, unlocks and locks a memory bank of a node.
    /// </summary>
    public interface ICommunicationManager
    {
        byte[] ReadMemoryBank(NetworkNode node, ushort memoryBank, byte address, byte length);

        void WriteMemoryBank(NetworkNode node, ushort memoryBank, byte address, byte[] data);

        void UnlockMemoryBank(NetworkNode node, ushort memoryBank);

        void LockMemoryBank(NetworkNode node, ushort memoryBank);
    }
}
