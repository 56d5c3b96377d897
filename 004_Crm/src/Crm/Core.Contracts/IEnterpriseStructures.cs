/*
 * Runs enterprise structure operations as a single request and response call.
 */
namespace update.Crm.Core.Contracts {
  public interface IEnterpriseStructures {
    EnterpriseStructuresResponse Execute(EnterpriseStructuresRequest request);
  }
}
