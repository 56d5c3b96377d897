/*
 * Turns a string into an object through Parse or TryParse, both returning object.
 */
namespace update.Lib.Contracts.Parse {
    public interface IParser {
        object Parse(string value);

        object TryParse(string value);
    }
}
