/*
 * Language key compared by both its code and its number.
 */
namespace update.Lib.Contracts
{
    using System;

    /// <summary>
    /// Identifies a language by its code and number.
    /// </summary>
    [Serializable]
    public struct LanguageUid : IEquatable<LanguageUid>
    {
        private readonly LanguageCode _code;
        private readonly int _no;

        /// <summary>
        /// Number -1 keeps it apart from default(LanguageUid), whose number is 0.
        /// </summary>
        public static readonly LanguageUid Invalid = new LanguageUid(LanguageCode.invalid, -1);

        public LanguageUid(LanguageCode code, int no)
        {
            _code = code;
            _no = no;
        }

        public LanguageCode Code { get { return _code; } }

        public int No { get { return _no; } }

        public static bool operator ==(LanguageUid left, LanguageUid right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(LanguageUid left, LanguageUid right)
        {
            return !left.Equals(right);
        }

        public bool Equals(LanguageUid other)
        {
            // Both parts must match; the same code with another number is a different id.
            return _code == other._code && _no == other._no;
        }

        public override bool Equals(object obj)
        {
            return obj is LanguageUid && Equals((LanguageUid)obj);
        }

        public override int GetHashCode()
        {
            // Mixes the code's numeric value times 397 with the number: a code value of 2 with
            // number 1 gives 794 ^ 1 = 795.
            return ((int)_code * 397) ^ _no;
        }
    }
}
