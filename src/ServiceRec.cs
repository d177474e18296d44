/*
 * Plain value type grouping a sales id with queue, status and item fields.
 */
namespace WebPos {
    public struct ServiceRec {
        public uint SalesId;
        public byte QueueNo;
        public byte Status;
        public string Desc;
        /// <summary>
        /// Signed 16-bit, so Qty may be negative.
        /// </summary>
        public short Qty;
        public string Unit;
        public ushort PrepSec;
    }
}
