using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Contracts {
    /// <summary>
    /// Codes are stored by number, so never renumber: ger is 0 and invalid is -1, which makes
    /// default(LanguageCode) ger, not invalid. The SuppressMessage attributes only silence code
    /// analysis and change no value.
    /// </summary>
    public enum LanguageCode {
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "invalid"),
         SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] invalid = -1,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] ger = 0,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] eng = 1,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] fre = 2,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] spa = 3,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] por = 4,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] nld = 5,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] dan = 6,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] ita = 7,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] cze = 8,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] hun = 9,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] slk = 10,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] pol = 11,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] gre = 12,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] ukr = 13,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] sln = 14,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] rus = 15,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] swe = 16,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] fin = 17,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] nor = 18,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] tur = 19,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] cro = 20,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] ser = 21,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] ron = 22,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] jpn = 23,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] chn = 24,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] kor = 25,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] bul = 26,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] tha = 27,
        // ReSharper disable once InconsistentNaming
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "alb"),
         SuppressMessage("update.FxCop.NamingRules", "NC1010:ConstantsNaming")] alb = 28,
        // The names that update.Lib's LanguageTools uses; the last three have no code above.
        Croatian = cro,
        /// <summary>
        /// Each alias equals a code above, e.g. Czech is 8 like cze, so a switch cannot list both
        /// names, and for such a value ToString may return either.
        /// </summary>
        Czech = cze,
        Polish = pol,
        Romanian = ron,
        Slovakian = slk,
        Slovenian = sln,
        GreekDatabase = gre,
        Bulgarian = bul,
        Russian = rus,
        Turkish = tur,
        ChineseTrad = chn,
        Japanese = jpn,
        Korean = kor,
        Thai = tha,
        /// <summary>
        /// Lithuanian, Latvian and Byelorussian take 29 to 31, right after alb at 28; a new code
        /// must start at 32 or it would share their value.
        /// </summary>
        Lithuanian = 29,
        Latvian = 30,
        Byelorussian = 31
    }
}
