/*
 * Order of the day, month and year parts; None is 0.
 */
namespace update.Crm.Core.Contracts
{    
    public enum DateFormatType
    {
        None = 0,
        DMY = 1,
        MDY = 2,
        YMD = 3,
        YDM = 4,
    }
}
