/*
 * Names the integer-valued states an order can hold.
 */
namespace App
{
    public enum OrderStatus
    {
        /// <summary>
        /// Zero, so any unset OrderStatus defaults to None.
        /// </summary>
        None = 0,
        Open = 1,
        Preparing = 2,
        Ready = 3,
        Done = 4,
    }
}
