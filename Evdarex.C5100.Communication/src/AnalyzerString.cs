/*
 * Names the strings stored on the analyzer; GetAnalyzerString and SetAnalyzerString select one by
 * two-digit index.
 */
namespace Evdarex.C5100.Communication
{
    public enum AnalyzerString
    {
        SerialNo,
        UserString,
        CompanyName,
        StoreID,
        Address1,
        Address2,
        Phone,
        Fax,
        WebSite,
        CustomMessage,
        Tagline
    }


}
