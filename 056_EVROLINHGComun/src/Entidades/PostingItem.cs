/*
 * Accounting posting line written by XmlSerializer as a PostingItem element. Each public field
 * maps to the element name set in its attribute, so renaming a field leaves the XML unchanged. All
 * fields start null, and XmlSerializer omits a null string field from the output.
 */
using System.Xml.Serialization;

namespace EVROLIN.HG.Comun.Entidades
{
    [XmlRoot(ElementName = "PostingItem")]
    public class PostingItem
    {
        [XmlElement(ElementName = "CostCentre")]
        public string sCentroCosto = null;

        [XmlElement(ElementName = "AccountCode")]
        public string sCodigoCuenta = null;

        [XmlElement(ElementName = "GlobalBusinessIdentifier")]
        public string sIdentificadorGlobal = null;

        [XmlElement(ElementName = "MonetaryAmount")]
        public string sValorMonetario = null;

        [XmlElement(ElementName = "GlobalCurrencyCode")]
        public string sCodigoMonetario = null;

        /// <summary>
        /// RunDate is plain text, so the date format is whatever the caller assigns.
        /// </summary>
        [XmlElement(ElementName = "RunDate")]
        public string sFecha = null;

        [XmlElement(ElementName = "Description")]
        public string sDescripcion = null;

        [XmlElement(ElementName = "TransactionType")]
        public string sTipoTransaccion = null;

        /// <summary>
        /// sTipoCuenta is written under the element name PostingKey.
        /// </summary>
        [XmlElement(ElementName = "PostingKey")]
        public string sTipoCuenta = null;
    }
}
