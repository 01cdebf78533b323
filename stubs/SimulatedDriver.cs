// Stand-in for the lighting driver on the bus: its memory banks as bytes. A bank starts locked,
// and a write to a locked bank is ignored, as a driver does.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace Driver
{
    /// <summary>
    /// One driver whose memory banks are held in memory; every node talks to the same driver.
    /// </summary>
    public class SimulatedDriver : ICommunicationManager
    {
        private const int BANK_SIZE = 256;

        private readonly Dictionary<ushort, byte[]> _banks = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        /// <summary>
        /// The bytes of a memory bank, all zero until written.
        /// </summary>
        private byte[] Bank(ushort memoryBank)
        {
            if (!_banks.ContainsKey(memoryBank))
                _banks[memoryBank] = new byte[BANK_SIZE];
            return _banks[memoryBank];
        }

        public byte[] ReadMemoryBank(NetworkNode node, ushort memoryBank, byte address, byte length)
        {
            byte[] data = new byte[length];
            Array.Copy(Bank(memoryBank), address, data, 0, length);
            return data;
        }

        public void WriteMemoryBank(NetworkNode node, ushort memoryBank, byte address, byte[] data)
        {
            if (_unlockedBanks.Contains(memoryBank))
                Array.Copy(data, 0, Bank(memoryBank), address, data.Length);
        }

        public void UnlockMemoryBank(NetworkNode node, ushort memoryBank)
        {
            _unlockedBanks.Add(memoryBank);
        }

        public void LockMemoryBank(NetworkNode node, ushort memoryBank)
        {
            _unlockedBanks.Remove(memoryBank);
        }
    }
}
