/*
 * Operation codes passed to ISmartClient.Request, grouped as standard, session, selection and
 * batch codes.
 */
namespace update.Crm.Core.Contracts
{
    public enum RequestCode
    {
        /* Standard Opcodes */
        read,
        insert,
        update,
        remove,
        rengine_open,
        rengine_read,
        rengine_close,
        count,
        get_next_id,
        start_transaction,
        end_transaction,
   
        /* Session Opcodes */
        cursor,
        /// <summary>
        /// Numbering is implicit from read = 0, so cursor is 11 and set_parameter is 12; inserting
        /// a member renumbers every later code.
        /// </summary>
        set_parameter,
        get_parameter,

        /* Selection Opcodes */
        init_selection,
        exec_selection,
        delete_selection,
        copy_selection,
        del_marked_selection,
        nul_pack,
        hircode,

        /* Batch Opcodes */
        create_table,
        drop_table,
        rebuild_kp_counter,

        dm,
        dummy,

        setRoles
    }
}
