/*
 * Applies a transformation described by a request that carries input, output and parameters.
 */
namespace update.Lib.Contracts.Reporting
{
    public interface ITransformer
    {
        void Transform(ITransformationRequest request);
    }
}
