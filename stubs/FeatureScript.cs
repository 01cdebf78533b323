// Stand-in for the host program's script base: the tables a script fills, its queue of reads and
// writes, and its memory bank calls, handed on to the communication manager.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace FeatureGenerics.Scripts
{
    public enum ReadWriteStatus
    {
        Read,
        Write
    }

    /// <summary>
    /// A feature's reads and writes of a driver. Actions are queued and run in order by
    /// ExecuteQueue; a read hands the bytes to its handler as a CommunicationMessage.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;
        private readonly Queue<Action> _actions = new Queue<Action>();

        protected FeatureScript(ICommunicationManager commManager, CancellationToken cancellationToken)
        {
            _commManager = commManager;
        }

        /// <summary>
        /// The values read, a table for each name.
        /// </summary>
        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public abstract List<ushort> UsedMemoryBanks();

        /// <summary>
        /// Runs the queued actions in the order they were queued.
        /// </summary>
        public void ExecuteQueue()
        {
            while (_actions.Count > 0)
                _actions.Dequeue()();
        }

        protected void QueueAction(Action action, string name, ReadWriteStatus status, NetworkNode node)
        {
            _actions.Enqueue(action);
        }

        protected void ReadMemoryBank(ushort memoryBank, byte address, byte length, Action<CommunicationMessage> handler, NetworkNode node)
        {
            handler(new CommunicationMessage { Data = _commManager.ReadMemoryBank(node, memoryBank, address, length) });
        }

        protected void WriteMemoryBank(ushort memoryBank, byte address, byte[] data, NetworkNode node)
        {
            _commManager.WriteMemoryBank(node, memoryBank, address, data);
        }

        protected void UnlockMemoryBank(ushort memoryBank, NetworkNode node)
        {
            _commManager.UnlockMemoryBank(node, memoryBank);
        }

        protected void LockMemoryBank(ushort memoryBank, NetworkNode node)
        {
            _commManager.LockMemoryBank(node, memoryBank);
        }
    }
}
