using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
  // IMPORTANT: Sync with MST_Language list in t_vmd.h ==> Da8Stn.java
  public enum Language
  {
    invalid = -1,

    /// <summary>
    /// Members after ger are implicit, so each is one more than the previous: eng = 1 and alb = 28.
    /// Inserting or reordering a member shifts every later number.
    /// </summary>
    ger = 0,

    eng,

    fre,
    
    spa,
    
    por,
    
    nld, // The old "ndl" was in fact "nld", e.g. "nld" in Da8Stn.java MST_LANGUAGENO_NL

    dan,
    
    ita,
    
    cze,
    
    hun,
    
    slk,
    
    pol,

    gre, // in fact "el"
    
    ukr,
    
    sln,
    
    rus,
    
    swe,
    
    fin,
    
    nor,

    tur,
    
    cro,
    
    ser,
    
    ron,

    jpn,
    
    chn,
    
    kor,
    
    bul,
    
    // supporting more languages
    tha, // MST_LANGUAGENO_THA

    alb  // MST_LANGUAGENO_ALB
  }
}
