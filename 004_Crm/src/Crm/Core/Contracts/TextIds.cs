using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
  
  // IMPORTANT: All text ids that can be used in the Cockpit have to be synchronized with following files:
  //  - Reporting\Crm\client\cockpit\reporting\utility\BaseReportFormatter.cs : TextMapping 
  //  - Crm\Client\Plugins\Common\Common.cs : DateFormat|TimeFormat

  [SuppressMessage( "StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Reviewed. Suppression is OK here." )]
  public static class TextIds
  {
    // Cockpit value 0, std value & RE-field-value 33
    private const int MST_MODULE = 4950;

    // Modul ------> Cockpit value 0, std value & RE-field-value 5.000(vielleicht 5.100),
    //                                                           plus RE-Modul-value

    private const int MST_START = 5000;

    //________________________________________________________________
    // used in module "serviceman"

    private const int MST_STARTFI = 5120;  // dirty
    /// <summary>
    /// The MST_ bases are private, so code outside this class sees only the public ids below.
    /// </summary>
    private const int MST_STARTMA = 5300;  // dirty

    //New
    private const int MST_STARTPR = 5350;
    private const int MST_STARTSL = 5500;  // dirty
    private const int MST_STARTKA = 5550;  // dirty

    //New
    private const int MST_STARTAK = 5600;
    private const int MST_STARTAS = 5700;  // dirty
    private const int MST_STARTID = 5800;
    private const int MST_STARTGR = 5900;
    private const int MST_STARTPF = 5950;
    private const int MST_STARTKW = 6000;
    private const int MST_STARTC1 = 6050;

    //Sonderveranstaltungsanpassung
    private const int MST_STARTC3 = 6100;

    //Sonderveranstaltungsanpassung
    //________________________________________________________________
    //used in "hostana", Vorlagenkatalog, top of vorlagen.dat, part
    //(new from 16.11.92) of file name.
    private const int MST_STARTTAB = 7000;  //dirty, table numbers

    //________________________________________________________________
    //used in "casemail"
    private const int MST_STARTMEL = 7500;  //dirty
    //________________________________________________________________
    //used in "vcrm"
    private const int MST_STARTTEXT = 8000;  //dirty, other messages
    //________________________________________________________________

    private const int MST_V3ANSI = 2500;
    private const int MST_V3OEM = 2600;
    private const int MST_V3OEMST = 3500;
    /// <summary>
    /// MST_V36 is 3300, lower than MST_V3OEMST (3500) above it, so declaration order is not numeric
    /// order.
    /// </summary>
    private const int MST_V36 = 3300;

    ////HIT MST_MM47
    private const int MST_MM47 = 14000;

    /// <summary>
    /// MST_VE47 is 14200, while the MST_MM47_ offsets all lie between 14025 and 14150.
    /// </summary>
    private const int MST_VE47 = 14200;
    private const int MST_MM47_AK = 14025;
    private const int MST_MM47_AF = 14055;
    private const int MST_MM47_MA = 14075;
    private const int MST_MM47_AO = 14085;
    private const int MST_MM47_BR = 14100;
    private const int MST_MM47_NO = 14105;
    private const int MST_MM47_I2 = 14110;
    private const int MST_MM47_I4 = 14115;
    private const int MST_MM47_I8 = 14125;
    private const int MST_MM47_I9 = 14135;

    //used in module "diarys"
    private const int MST_MM47_WF = 14150;

    ////HIT MM70
    private const int MST_MM70 = 18000;

    /// <summary>
    /// The MM70 group offsets from MST_MM70 (18000) run from 18120 up to 19165.
    /// </summary>
    private const int MST_MM70START_MC = 18120; //dirty, error messages from MCapi
    private const int MST_MM70TIMELINE = 18140;
    private const int MST_MM70START_ZA = 18170; //Zusatzauswertungsanpassung
    private const int MST_MM70MC_SECT = 18175; //error messages from MCapi
    private const int MST_MM70MC_OPT = 18215; //error messages from MCapi

    //error messages from MCapi
    private const int MST_MM70MC_XPL = 18415; //export plus

    //error messages from MCapi
    private const int MST_MM70START_UPP = 18615;
    private const int MST_MM70START_PB = 18715;
    private const int MST_MM70START_DM = 18735;
    private const int MST_MM70START_FSBB = 18805;
    private const int MST_MM70START_FV = 18825;
    private const int MST_MM70START_GP = 18845;
    private const int MST_MM70START_US = 19045;
    private const int MST_MM70START_AD = 19050;
    private const int MST_MM70START_MA = 19080;
    private const int MST_MM70START_D3 = 19085;
    private const int MST_MM70START_CAL = 19090;
    private const int MST_MM70VH = 19120;
    private const int MST_MM70GRAFCFG = 19140;
    private const int MST_MM70TRANSF = 19160;
    private const int MST_MM70COMM = 19165;

    //HIT MM70
    private const int MST_MM702 = 19197;

    //error message from mm
    //HIT MM70
    //MST_MM70_MM ist 19520
    private const int MST_MM703 = 19297;

    ////HIT MM70
    //default - all others
    private const int MST_MM704 = 19847;

    //HIT MM70
    private const int MST_MM705 = 19967;

    //HIT MM70 VLFCTP_V3ANSI
    private const int MST_MM706 = 31000;

    //HIT MM70 VLFCTP_V3OEM
    private const int MST_MM707 = 31800;
    //HIT MM70 VLFCTP_V3OEMST
    // just a comment, where the inigrup can be found

    private const int MST_MM708 = 32550;

    //HIT MM70HC
    private const int MST_MM800 = 32685;

    // used in the Cockpit: CSVUtility.cs : CSVCreated = 20023, BerechungBetreuung = 18114
    public const int CSVCreated = 20023;
    /// <summary>
    /// These ids are literals, not derived from the private bases. The note above says the Cockpit
    /// depends on them, so keep the values.
    /// </summary>
    public const int BerechnungBetreuung = 18114;
    public const int BerechnungKampagne = 18115;
    public const int BerechnungAktivity = 18116;
    public const int TelNrFuellen = 18117;
    public const int InventurOTC = 18118;
    public const int GesZuordnenOTC = 18119;
    /// <summary>
    /// Resolves to 14025 through MST_MM47_AK. Changing that base changes this id.
    /// </summary>
    public const int SelDurchf = MST_MM47_AK;
    public const int QueryResultMessage = 19719;
    public const int AutoSelektion = 2636;

    public const int BerBewUnterbrVeranstOrt = 32100;
    public const int BerBewThemaVortrag = 32122;
    public const int Betreuungszuordnung = 32155;
    public const int ErgErfolgreich = 5610;
    public const int Fehler = 14002;
    /// <summary>
    /// MST_MM707 is 31800, so WorkflowSucces is 31800 and WorkflowError is 31801. Moving the base
    /// moves both.
    /// </summary>
    public const int WorkflowSucces = MST_MM707;
    public const int WorkflowError = MST_MM707 + 1;
    public const int Kalenderdefinition = 33141;
    /// <summary>
    /// MST_V36 is 3300, so these six ids run from 3300 to 3305 in the order day, month, year, hour,
    /// minute, second. Keep them consecutive.
    /// </summary>
    public const int DateFormatDay = MST_V36; // day Text in day.mon/month.mon format
    public const int DateFormatMonth = MST_V36 + 1; // month Text in day.mon/month.mon format
    public const int DateFormatYear = MST_V36 + 2; // year Text in day.mon/month.mon format
    public const int TimeFormatHour = MST_V36 + 3; // hour Text in hour:min format
    public const int TimeFormatMin = MST_V36 + 4; // minutes Text in hour:min format
    public const int TimeFormatSek = MST_V36 + 5; // seconds Text in hour:min format
  }
}
