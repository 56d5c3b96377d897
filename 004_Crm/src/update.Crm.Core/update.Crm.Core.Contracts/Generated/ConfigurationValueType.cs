/*
 * Type of a configuration value: boolean, double or string.
 */
using System;


namespace update.Crm.Core.Contracts
{    
    public enum ConfigurationValueType
    {
        Bool    = 0,
        Double  = 1,
        String  = 2,
    }
}
