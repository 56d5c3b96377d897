/*
 * Reports the current line and character positions as ints.
 */
namespace update.Lib.Contracts.Parse {
    public interface IParsePosition {
        int LinePos { get; }

        int CharPos { get; }
    }
}
