/*
 * Marks an inventory item as an in-app purchase, adding no fields.
 */
using System;

namespace TelreRex.Data
{
    [Serializable]
    public class IapItem : Item
    {
    }
}
