using System;


namespace update.Crm.Core.Contracts
{    
    /// <summary>
    /// Each scope is its own bit, so scopes combine with |. All is 0x0F, and None (0) matches no
    /// scope.
    /// </summary>
    [Flags]
    public enum ConfigurationScopeMask
    {
        None    = 0x00,  // no scope
        Global  = 0x01,  // global scope, settings apply to all stations and users of the installation
        Station = 0x02,  // station-specific scope, settings apply to all users of a specific station
        Group   = 0x04,  // group-specific scope, settings apply to all users of a specific group
        User    = 0x08,  // user-specific scope, settings apply to a specific (current) user only

        All = Global | Station | Group | User,  // let's you specify all settings regardless of their scope
    }
}
