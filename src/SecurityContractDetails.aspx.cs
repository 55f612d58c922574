/*
 * Serves contract details from a SQL Server database as delimited plain text, with the connection
 * details and search values supplied in the query string. That query string arrives in plain form,
 * as Base64 text (type 1), or encrypted (type 2). It is decoded into nvQS, copied into the fields,
 * checked against the allowed servers list and passed to one of two stored procedures.
 * ProcessDataTable flattens the chosen result columns into the response. MaskPassword only
 * prepares a copy of the parameters for logging.
 */
using System;
using FT;
using FT.GenericBL;
using FT.TradingBL;

using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text;



public partial class FrontEnd_SecurityContractDetails : System.Web.UI.Page
{
    /// <summary>
    /// Connection settings filled from the request; DBIP must be in ALLOWED_DB_SERVERS before any
    /// connection is made.
    /// </summary>
    private string DBIP = "";
    private string DBName = "";
    private string DBUID = "";
    private string DBPWD = "";
    private string InstrumentType = string.Empty;
    /// <summary>
    /// Defaults used when a key is absent. The numeric ones must stay parseable by Convert.ToInt32,
    /// or the contract query fails with a 500.
    /// </summary>
    private string MarketSegmentId = "1";
    private string nToken = "1";
    private string InstrumentName = "1";
    private string Symbol = "1";
    private string Series = "1";
    private string ExpiryDate = "0";
    private string StrikePrice = "0";
    private string OptionType = "1";
    private string ISIN = "1";
    private string Filter = "1";

    /// <summary>
    /// Only the exact, case-sensitive value "TRUE" switches to the filter-mapping query; any other
    /// value runs the contract query.
    /// </summary>
    private string IsFilterFetch = "1";
    private string colsep = "|";
    private string rowsep = "\r\n";

    private string strRes = string.Empty;
    private DataTable dtNew = new DataTable();
    /// <summary>
    /// Pipe-separated lists of result column names copied into dtNew, in output order. Filter fetch
    /// emits one column, the contract fetch two.
    /// </summary>
    private string colSeqTrue = "sFilterName";
    private string colSeq = "sFieldName|sFieldValue";

    private DataSet dsRes = new DataSet();

    NameValueCollection nvQS = new NameValueCollection();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request, so postbacks produce no output.
        if (!Page.IsPostBack)
        {
          SecurityContractDetails();
            
        }
    }

    /// <summary>
    /// Returns false and sets status 500 when any step throws. Otherwise it returns true, including
    /// when "param" is present, in which case nothing is written.
    /// </summary>
    public bool SecurityContractDetails()
    {
        if (Request.QueryString["param"] == null)
        {
            try
            {
                var type = Request.QueryString["type"];

                if (type == "1" || type == "2")
                {
                    if (Request.QueryString["enct"] != null)
                    {
                        var enct = Request.QueryString["enct"];

                        if (type == "1")
                        {
                            var decodedQuery = string.Empty;

                            byte[] decodedBytes = null;

                            // A malformed Base64 value leaves decodedBytes null, so the query
                            // decodes as empty and every field keeps its default.
                            try
                            {
                                decodedBytes = Convert.FromBase64String(enct);
                            }
                            catch { }

                            if (decodedBytes != null)
                            {
                                decodedQuery = Encoding.ASCII.GetString(decodedBytes);
                            }

                            ErrorLog.WriteLog("SecurityContractDetails.aspx", "3.SecurityContractDetailsParameter", MaskPassword(System.Web.HttpUtility.ParseQueryString(decodedQuery)));

                            nvQS = System.Web.HttpUtility.ParseQueryString(decodedQuery);
                        }
                        else if (type == "2")
                        {
                            // Type 2 decrypts the whole parameter string with the configured key
                            // before parsing it as a query string.
                            nvQS = System.Web.HttpUtility.ParseQueryString(CommonMethods.DecryptTDES(enct, ConfigManager.WAVE_API_KEY));
                            ErrorLog.WriteLog("SecurityContractDetails.aspx", "2.SecurityContractDetailsParameter", MaskPassword(nvQS));
                        }
                    }
                    else
                    {
                        // Any other type value, or a missing enct, reads the parameters straight
                        // from the URL.
                        nvQS = Request.QueryString;
                        ErrorLog.WriteLog("SecurityContractDetails.aspx", "1.Backworrd Compatible", MaskPassword(nvQS));
                    }
                }
                else
                {
                    nvQS = Request.QueryString;
                    ErrorLog.WriteLog("SecurityContractDetails.aspx", "1.Backworrd Compatible", MaskPassword(nvQS));
                }

                if (nvQS["DBIP"] != null)
                {
                    DBIP = nvQS["DBIP"].Trim();
                }

                if (nvQS["DBName"] != null)
                {
                    DBName = nvQS["DBName"].Trim();
                }

                if (nvQS["DBUID"] != null)
                {
                    DBUID = nvQS["DBUID"].Trim();
                }

                if (nvQS["DBPWD"] != null)
                {
                    DBPWD = nvQS["DBPWD"].Trim();
                }

                if (nvQS["Symbol"] != null)
                {
                    Symbol = nvQS["Symbol"].Trim();
                }

                if (nvQS["InstrumentType"] != null)
                {
                    InstrumentType = nvQS["InstrumentType"].Trim();
                }

                if (nvQS["MarketSegmentId"] != null)
                {
                    MarketSegmentId = nvQS["MarketSegmentId"].Trim();
                }

                if (nvQS["nToken"] != null)
                {
                    nToken = nvQS["nToken"].Trim();
                }

                if (nvQS["InstrumentName"] != null)
                {
                    InstrumentName = nvQS["InstrumentName"].Trim();
                }

                if (nvQS["Series"] != null)
                {
                    Series = nvQS["Series"].Trim();
                }

                if (nvQS["ExpiryDate"] != null)
                {
                    // A present but blank value becomes "0" so that the later Convert.ToInt32 call
                    // does not throw.
                    ExpiryDate = nvQS["ExpiryDate"].Trim().Length > 0 ? nvQS["ExpiryDate"].Trim() : "0";
                }

                if (nvQS["StrikePrice"] != null)
                {
                    StrikePrice = nvQS["StrikePrice"].Trim().Length > 0 ? nvQS["StrikePrice"].Trim() : "0";
                }

                if (nvQS["OptionType"] != null)
                {
                    OptionType = nvQS["OptionType"].Trim();
                }

                if (nvQS["ISIN"] != null)
                {
                    ISIN = nvQS["ISIN"].Trim();
                }

                if (nvQS["Filter"] != null)
                {
                    Filter = nvQS["Filter"].Trim();
                }

                if (nvQS["IsFilterFetch"] != null)
                {
                    IsFilterFetch = nvQS["IsFilterFetch"].Trim();
                }

                // Separators are taken untrimmed, so whitespace or multi-character separators are
                // kept as given.
                if (nvQS["colsep"] != null)
                {
                    colsep = nvQS["colsep"];
                }

                if (nvQS["rowsep"] != null)
                {
                    rowsep = nvQS["rowsep"];
                }


                if (IsFilterFetch == "TRUE")
                {
                    colSeq = colSeqTrue;
                }

                // With the defaults this gives ["sFieldName", "sFieldValue"]; with "TRUE" it gives
                // ["sFilterName"].
                string[] arrColSeq = colSeq.Trim().Split('|');

                if (arrColSeq.Length > 0)
                {
                    for (int i = 0; i < arrColSeq.Length; i++)
                    {
                        dtNew.Columns.Add(arrColSeq[i].Trim());
                    }
                }

                if (!ConfigManager.ALLOWED_DB_SERVERS.Split(',').Contains(DBIP))
                {
                    throw new ArgumentException("DBIP is not among the site's ALLOWED_DB_SERVERS: " + DBIP);
                }

                SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
                connBuilder.DataSource = DBIP;
                connBuilder.InitialCatalog = DBName;
                connBuilder.UserID = DBUID;
                connBuilder.Password = DBPWD;

                // The connection string is built from request values, so each request can target a
                // different allowed server and database.
                Database m_Database = DatabaseFactory.CreateDatabase(connBuilder.ConnectionString, true);

                if (IsFilterFetch == "TRUE")
                {

                    dsRes = m_Database.ExecuteDataSet("stp_LoadFilterFieldsMapping", MarketSegmentId);

                }
                else
                {
                     // Non-numeric text in MarketSegmentId, nToken, ExpiryDate or StrikePrice
                     // throws FormatException here, which ends in the 500 path.
                     dsRes = m_Database.ExecuteDataSet("stp_FetchContractInfo", Convert.ToInt32(MarketSegmentId), InstrumentType, InstrumentName, Convert.ToInt32(nToken), Symbol, Series, Convert.ToInt32(ExpiryDate), Convert.ToInt32(StrikePrice), OptionType, ISIN, Filter);

                }

                if (dsRes != null)
                {
                    if (dsRes.Tables[0].Rows.Count > 0)
                    {

                        // Each result row is added to dtNew before it is filled, so dtNew.Rows[i]
                        // is that new row. A column name absent from the result throws.
                        for (int i = 0; i < dsRes.Tables[0].Rows.Count; i++)
                        {
                            DataRow dr1 = dtNew.NewRow();
                            dtNew.Rows.Add(dr1);

                            for (int j = 0; j < arrColSeq.Length; j++)
                            {
                                dtNew.Rows[i][arrColSeq[j].Trim()] = dsRes.Tables[0].Rows[i][arrColSeq[j].Trim()];
                            }
                        }

                        strRes = ProcessDataTable(dtNew, colsep, rowsep);

                        Page.Response.Write(strRes);
                        return true;
                    }
                    else
                    {
                        // An empty first table writes this text and still returns true through the
                        // final return.
                        strRes = "No record found";
                        Page.Response.Write(strRes);
                    }
                }

            }
            catch (Exception e)
            {
                // Exception details go to the log only. The client just gets status 500 with no
                // body written here.
                LogWriter.WriteLog("SecurityContractDetails.aspx", "Page_Load", e.ToString(), "FE");
                Page.Response.StatusCode = 500;
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Joins each row's values in column order. Rows with two or more columns get colsep after
    /// every value, including the last. With "|" and "\r\n", rows (A,B) and (C,D) give
    /// "A|B|\r\nC|D|". A single column gets no colsep, so rows X and Y give "X\r\nY".
    /// </summary>
    public static string ProcessDataTable(DataTable dt, string colsep, string rowsep)
    {
        string sResult = string.Empty;
        try
        {
            int colCount = dt.Columns.Count;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // The row separator goes before every row except the first. Because it checks
                // whether builder is empty, a leading row whose text is empty adds no separator.
                if (builder.Length > 0)
                {
                    builder.Append(rowsep);
                }
                for (int j = 0; j < colCount; j++)
                {
                    if (colCount == 1)
                        builder.Append(dt.Rows[i][j].ToString());
                    else
                        builder.Append(dt.Rows[i][j].ToString()).Append(colsep);
                }

            }
            sResult = builder.ToString();
        }
        catch (Exception e)
        {

        }
        return sResult;
    }

    private static string MaskPassword(NameValueCollection values)
    {
        // ParseQueryString(string.Empty) creates a collection whose ToString gives URL-encoded
        // key=value pairs, which the logs receive. The request values are copied into it, so the
        // caller's collection keeps the real password.
        NameValueCollection masked = System.Web.HttpUtility.ParseQueryString(string.Empty);
        if (values != null)
        {
            masked.Add(values);
        }
        if (masked["DBPWD"] != null)
        {
            // Only the DBPWD entry is replaced. Every other parameter is logged as it was
            // received.
            masked["DBPWD"] = "****";
        }
        return masked.ToString();
    }
}
