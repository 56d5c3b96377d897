/*
 * Builds one _KW record for each imported catalog value listed in a catalog list file, taking
 * texts and tenant numbers from the base-language (SpracheNr 0) rows of the _KA table.
 * CreateCatalogService drives the work: it reads each catalog's parent numbers from the file
 * through GetCatalogsInfo, then calls GetCatalogTextInBaseLang and GetParentTenantNr for each
 * lookup it needs. Each of those calls opens its own SQL Server or Oracle connection, as isMss
 * selects. A lookup that fails is appended to the caller's StringBuilder and yields an empty text
 * or a zero tenant rather than stopping the run. GetNextId separately gives the next free ID of
 * the _KW table.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace TranslationTool
{
    /// <summary>
    /// One row destined for the _KW table, filled by CreateCatalogService and turned into an insert
    /// by Database.SetQuery and Database.ExecuteOracleParams. When read from the list file, only
    /// the three catalog numbers are set.
    /// </summary>
    public class CatalogMaintenance
    {
        public int CatalogNr { get; set; }
        /// <summary>
        /// Zero means no first parent. Together with CatalogParent2Nr it selects which branch
        /// CreateCatalogService and Database.SetQuery take.
        /// </summary>
        public int CatalogParent1Nr { get; set; }
        public int CatalogParent2Nr { get; set; }
        public string CatalogType { get; set; }
        public string KwText { get; set; }
        /// <summary>
        /// Left null for type "N" and for catalogs without parents, so neither a KwUtext column nor
        /// a KwUtext parameter is produced.
        /// </summary>
        public string KwUText { get; set; }
        public string KwNText { get; set; }
        public string KwNUText { get; set; }
        public int New { get; set; }
        public int StationNr { get; set; }
        public int LanguageNr { get; set; }
        public int MandNr { get; set; }
        public int UgMandNr { get; set; }
        /// <summary>
        /// Starts equal to MandNr. When both parents are set, MandNr always receives the second
        /// parent's tenant, but this property receives it only for type "N".
        /// </summary>
        public int NeuMandNr { get; set; }
        public int NeuUgMandNr { get; set; }

        /// <summary>
        /// Reads the largest ID in the _KW table and returns one more, so MAX(ID) = 41 gives 42. On
        /// an empty table MAX returns NULL, whose string form is empty, so id stays 0 and the
        /// result is 1.
        /// </summary>
        public static long GetNextId(string connectionString, string tablePrefix, bool isMss)
        {
            long id = 0;
            string sqlText = $"select MAX(ID) from {tablePrefix}_KW";

            if (isMss) // use MSSQL
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sqlText;

                    var result = command.ExecuteScalar();

                    if (!string.IsNullOrEmpty(result.ToString()))
                    {
                        // The unboxing cast needs the provider to return a long, as it does for a
                        // bigint column; any other numeric type throws here.
                        id = (long)result;
                    }

                    connection.Close();
                }
            }
            else // use ORACLE
            {
                using (var connection = new OracleConnection(connectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sqlText;

                    var result = command.ExecuteScalar();
                    if (!string.IsNullOrEmpty(result.ToString()))
                    {
                        // Convert accepts whichever numeric type the Oracle provider returns.
                        id = Convert.ToInt64(result);
                    }

                    connection.Close();
                }
            }

            return id + 1;
        }

        /// <summary>
        /// Returns one entry per data line, with only CatalogNr and the two parent numbers set. A
        /// missing file yields an empty list, which makes CreateCatalogService drop every value.
        /// </summary>
        static List<CatalogMaintenance> GetCatalogsInfo()
        {
            List<CatalogMaintenance> catalogs = new List<CatalogMaintenance>();

            // GetFullPath keeps a trailing separator, GetDirectoryName strips it, and GetParent
            // steps one level up. For a base directory of ...\app\bin\ this gives ...\app, so the
            // file read is ...\app\db\mm_catno.txt.
            var parentDirectory = Directory.GetParent(Path.GetDirectoryName(Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory))).ToString();
            var dbPath = Path.Combine(parentDirectory, @"db\mm_catno.txt");

            if (File.Exists(dbPath))
            {
                string[] lines = File.ReadAllLines(dbPath);

                // it starts from 2, because the first two lines are dgf (data:format) lines
                for (int pos = 2; pos < lines.Count(); pos++)
                {
                    // Columns are tab-separated: column 0 holds the catalog number, columns 2 and
                    // 3 the parents, and column 1 is not read. A line with fewer than four columns
                    // or a non-numeric value throws, and nothing here catches it.
                    var line = lines[pos].Split('\t').ToList();
                    var cNr = Convert.ToInt32(line[0].Trim());
                    var cParent1Nr = Convert.ToInt32(line[2].Trim());
                    var cParent2Nr = Convert.ToInt32(line[3].Trim());
                    catalogs.Add(new CatalogMaintenance() { CatalogNr = cNr, CatalogParent1Nr = cParent1Nr, CatalogParent2Nr = cParent2Nr });
                }
            }
            return catalogs;
        }

        /// <summary>
        /// Returns the Text of the first _KA row in language 0 matching KatNr, Unterkat1 and Code.
        /// It returns an empty string when no row matches or the query fails, and logs the failure
        /// to logInfo. The connection is opened outside the try, so a connection error reaches the
        /// caller.
        /// </summary>
        static string GetCatalogTextInBaseLang(string connectionString, string tablePrefix, bool isMss, int catalogNr, int uCat1, int code, StringBuilder logInfo)
        {
            string text = string.Empty;

            string sqlText = string.Format("select Text from {0}_KA where KatNr = {1} and Unterkat1 = {2} and SpracheNr = 0 and Code = {3}", tablePrefix, catalogNr, uCat1, code);
            if (isMss) // use MSSQL
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sqlText;

                    try
                    {
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            text = reader["Text"].ToString();
                        }
                        reader.Close();
                    }
                    catch (Exception e)
                    {
                        logInfo.AppendLine(e.Message);
                        logInfo.AppendLine(e.StackTrace);
                    }
                }
            }
            else // use ORACLE
            {
                using (var connection = new OracleConnection(connectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sqlText;

                    try
                    {
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            text = reader["Text"].ToString();
                        }
                        reader.Close();
                    }
                    catch (Exception e)
                    {
                        logInfo.AppendLine(e.Message);
                        logInfo.AppendLine(e.StackTrace);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Same lookup as GetCatalogTextInBaseLang, but reads MandNr. The result is 0 when nothing
        /// matches or the read fails.
        /// </summary>
        static int GetParentTenantNr(string connectionString, string tablePrefix, bool isMss, int catalogNr, int uCat1, int code, StringBuilder logInfo)
        {
            int tenantNr = 0;
            string sqlText = string.Format("select MandNr from {0}_KA where KatNr = {1} and Unterkat1 = {2} and SpracheNr = 0 and Code = {3}", tablePrefix, catalogNr, uCat1, code);
            if (isMss) // use MSSQL
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sqlText;

                    try
                    {
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            // The unboxing cast needs an int column. Any other type, or NULL,
                            // throws and is caught below, leaving 0.
                            tenantNr = (int)reader["MandNr"];
                        }
                        reader.Close();
                    }
                    catch (Exception e)
                    {
                        logInfo.AppendLine(e.Message);
                        logInfo.AppendLine(e.StackTrace);
                    }
                }
            }
            else // use ORACLE
            {
                using (var connection = new OracleConnection(connectionString))
                {
                    var command = connection.CreateCommand();
                    command.Connection.Open();
                    command.CommandText = sqlText;

                    try
                    {
                        var reader = command.ExecuteReader();
                        if (reader.Read())
                        {
                            tenantNr = Convert.ToInt32(reader["MANDNR"]);
                        }
                        reader.Close();
                    }
                    catch (Exception e)
                    {
                        logInfo.AppendLine(e.Message);
                        logInfo.AppendLine(e.StackTrace);
                    }
                }
            }
            return tenantNr;
        }

        /// <summary>
        /// Each value is matched by CatNo to the first entry from the list file, and values without
        /// an entry are left out of the result. The parent numbers then decide how the texts and
        /// tenant numbers are filled, and each extra text or tenant costs one more database query.
        /// </summary>
        public static List<CatalogMaintenance> CreateCatalogService(List<CatalogTable> catalogs, string connectionString, string tablePrefix, bool isMss, StringBuilder logInfo)
        {
            var catalogsInfo = GetCatalogsInfo();
            List<CatalogMaintenance> catalogsMaintenance = new List<CatalogMaintenance>();

            foreach (var catalog in catalogs)
            {
                var catalogInfo = catalogsInfo.Where(c => c.CatalogNr == catalog.CatNo).FirstOrDefault();
                if (catalogInfo != null)
                {
                    // KwText starts as the value's own base-language text, looked up with
                    // ParentCode as Unterkat1 and Code as Code. MandNr and NeuMandNr start as the
                    // value's tenant; both may be replaced below.
                    CatalogMaintenance catalogMaintenance = new CatalogMaintenance()
                    {
                        CatalogNr = catalog.CatNo,
                        CatalogParent1Nr = catalogInfo.CatalogParent1Nr,
                        CatalogParent2Nr = catalogInfo.CatalogParent2Nr,
                        CatalogType = catalog.Type,
                        LanguageNr = catalog.LanguageNr,
                        KwText = GetCatalogTextInBaseLang(connectionString, tablePrefix, isMss, catalog.CatNo, catalog.ParentCode, catalog.Code, logInfo),
                        MandNr = catalog.TenantNr,
                        NeuMandNr = catalog.TenantNr
                    };

                    // K/W 0/0/nnn.0
                    if (catalogMaintenance.CatalogParent1Nr == 0 && catalogMaintenance.CatalogParent2Nr == 0)
                    {
                        // With no parents, only the value's own text is kept, as KwNText; the
                        // parent texts are null and both parent tenant numbers are 0.
                        catalogMaintenance.KwUText = null;
                        catalogMaintenance.KwNText = catalog.Text;
                        catalogMaintenance.KwNUText = null;
                        catalogMaintenance.UgMandNr = 0;
                        catalogMaintenance.NeuUgMandNr = 0;
                    }
                    // K/W 11/0/nnn.0
                    if (catalogMaintenance.CatalogParent1Nr != 0 && catalogMaintenance.CatalogParent2Nr == 0)
                    {
                        // The first parent's text comes from its top-level row: KatNr is the
                        // parent catalog, Unterkat1 is 0, and the value's ParentCode serves as
                        // Code.
                        var parent1Text = GetCatalogTextInBaseLang(connectionString, tablePrefix, isMss, catalogMaintenance.CatalogParent1Nr, 0, catalog.ParentCode, logInfo);
                        // For type "N", KwUText stays null, matching Database.SetQuery, which
                        // omits KwUtext for that type. KwNUText gets the parent text in every
                        // case.
                        catalogMaintenance.KwUText = catalog.Type == "N" ? null : parent1Text;
                        catalogMaintenance.KwNText = catalog.Text;
                        catalogMaintenance.KwNUText = parent1Text;
                        int uTenantNr = GetParentTenantNr(connectionString, tablePrefix, isMss, catalogMaintenance.CatalogParent1Nr, 0, catalog.ParentCode, logInfo);
                        catalogMaintenance.UgMandNr = uTenantNr;
                        catalogMaintenance.NeuUgMandNr = uTenantNr;
                    }
                    // K/W 71/72/x
                    if (catalogMaintenance.CatalogParent1Nr != 0 && catalogMaintenance.CatalogParent2Nr != 0)
                    {
                        var parent1Text = GetCatalogTextInBaseLang(connectionString, tablePrefix, isMss, catalogMaintenance.CatalogParent1Nr, 0, catalog.ParentCode, logInfo);
                        // The second parent is looked up at the value's own level (Unterkat1 =
                        // ParentCode, Code = Code), the first parent at the level of its
                        // ParentCode.
                        var parent2Text = GetCatalogTextInBaseLang(connectionString, tablePrefix, isMss, catalogMaintenance.CatalogParent2Nr, catalog.ParentCode, catalog.Code, logInfo);

                        // KwText is replaced by the second parent's text, so the text looked up in
                        // the initializer is not kept.
                        catalogMaintenance.KwText = parent2Text;
                        catalogMaintenance.KwUText = catalog.Type == "N" ? null : parent1Text;
                        catalogMaintenance.KwNText = catalog.Text;
                        catalogMaintenance.KwNUText = parent1Text;

                        int uTenantNr = GetParentTenantNr(connectionString, tablePrefix, isMss, catalogMaintenance.CatalogParent1Nr, 0, catalog.ParentCode, logInfo);
                        catalogMaintenance.UgMandNr = uTenantNr;
                        catalogMaintenance.NeuUgMandNr = uTenantNr;

                        // MandNr takes the second parent's tenant for every type. NeuMandNr
                        // follows it only for type "N" and otherwise keeps the value's own
                        // TenantNr.
                        int tenantNr = GetParentTenantNr(connectionString, tablePrefix, isMss, catalogMaintenance.CatalogParent2Nr, catalog.ParentCode, catalog.Code, logInfo);
                        catalogMaintenance.MandNr = tenantNr;
                        // Update fields only for new values
                        if (catalog.Type == "N")
                        {
                            catalogMaintenance.NeuMandNr = tenantNr;
                        }
                    }
                    // A value whose first parent is 0 but whose second parent is not matches none
                    // of the blocks above. It is added with KwUText, KwNText and KwNUText null and
                    // with UgMandNr and NeuUgMandNr at 0.
                    catalogsMaintenance.Add(catalogMaintenance);
                }
            }
            return catalogsMaintenance;
        }
    }
}
