/*
 * Serializable states held in distinct bits, so Selected with Focus gives 0x11.
 */
using System;

namespace OpenNETCF.Windows.Forms
{
    [Serializable()]
    public enum DrawItemState
    {
        None = 0,
        Selected = 0x1,
        Disabled = 0x4,
        Focus = 0x0010
    }
}
