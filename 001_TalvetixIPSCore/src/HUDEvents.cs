/*
 * Bit flags for HUD events that can be combined; Start with End gives 9.
 */
using System;

namespace Talvetix.IPS.Core
{
    [Flags]
    public enum HUDEvents
    {
        None = 0,
        Start = 1,
        Busy = 2,
        Percentage = 4,
        End = 8
    }
}
