/*
 * Body of a TrasladoIPS novelty: affiliate type, document, residence city and address, and work
 * city. One builder copies six given strings unchanged. The other derives them from a beneficiary
 * novelty, translating only the document type, copying the address and padding city codes to five
 * characters.
 */
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class TrasladoIPS
    {
        public string AffiliateType {  get; set; }
        public string AffiliateDocumentType {  get; set; }
        public string AffiliateDocumentNumber { get; set; }
        public string CityOfResidence {  get; set; }    
        public string ResidenceAdress {  get; set; }
        public string WorkCity { get; set; }

        /// <summary>
        /// Assigns each argument to the property of the same name, with no translation or padding.
        /// </summary>
        public static TrasladoIPS AgregarTrasladoIPS(string AffiliateType, string AffiliateDocumentType, string AffiliateDocumentNumber, string CityOfResidence, string ResidenceAdress, string WorkCity)
        {
            TrasladoIPS modelo = new()
            {
               AffiliateType = AffiliateType,
               AffiliateDocumentNumber = AffiliateDocumentNumber,
                AffiliateDocumentType = AffiliateDocumentType,
                CityOfResidence = CityOfResidence,
                ResidenceAdress = ResidenceAdress,
                WorkCity = WorkCity,
            };

            return modelo;
        }
        /// <summary>
        /// WorkCity is built from CODCIUDADRESIDENCIA, like CityOfResidence, so both always hold
        /// the same code, padded with one zero when shorter than five characters: 8001 becomes
        /// "08001".
        /// </summary>
        public static TrasladoIPS AgregarTrasladoIPS(NovedadBeneficiarioViewModel novedadBeneficiario, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            TrasladoIPS modelo = new()
            {
                AffiliateType = novedadBeneficiario.CODTIPOAFILIACION.ToString(),
                AffiliateDocumentNumber = novedadBeneficiario.NUMERODOCUMENTO.ToString()
            };
            modelo.AffiliateDocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString());
            modelo.CityOfResidence = novedadBeneficiario.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedadBeneficiario.CODCIUDADRESIDENCIA.ToString() : "0" + novedadBeneficiario.CODCIUDADRESIDENCIA.ToString();
            modelo.ResidenceAdress = novedadBeneficiario.DIRECCIONCOMPLETA;
            modelo.WorkCity = novedadBeneficiario.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedadBeneficiario.CODCIUDADRESIDENCIA.ToString() : "0" + novedadBeneficiario.CODCIUDADRESIDENCIA.ToString();

            return modelo;
        }
    }
}
