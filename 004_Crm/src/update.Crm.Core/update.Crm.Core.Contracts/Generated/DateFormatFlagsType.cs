/*
 * Flag bits for date formatting, with TwoDigitYear as the only bit.
 */
using System;


namespace update.Crm.Core.Contracts
{    
    [Flags]
    public enum DateFormatFlagsType
    {
        None = 0,
        TwoDigitYear = 1,
    }
}
