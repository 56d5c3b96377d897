/*
 * Cardinality of a link between info areas, with NoLink for none.
 */
namespace update.Crm.Core.Contracts
{
    public enum InfoAreaLinkType
    {
        OneToOne = 0,
        OneToMany = 1,
        ManyToOne = 2,
        ManyToMany = 3,
        NoLink = 4,
    }
}
