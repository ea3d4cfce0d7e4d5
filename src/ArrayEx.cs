using System;

namespace USB_COM_Phase_2
{
    class ArrayEx
    {
        /// <summary>
        /// Grows the array in place through ref; with no items it is only resized to its own
        /// length.
        /// </summary>
        public static void Append<T>(ref T[] array, params T[] items)
        {
            // finding original array size
            int firstLen = array.Length;            
            // Resize source length to "itself + n"
            Array.Resize(ref array, firstLen + items.Length);
            // Appending source array
            for (int i = 0; i < items.Length; i++)
            {
                // Items are copied after the old elements, so existing order is kept.
                array[firstLen + i] = items[i];
            }
        }
    }
}
