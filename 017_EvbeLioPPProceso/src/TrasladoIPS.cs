/*
 * Carries the data for an IPS transfer: affiliate type, document, residence city, address and work
 * city. Three static factories build it, one by copying arguments and two by mapping a Novedad_M
 * or a Novedad_MFM in the same way.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EVROLIN.NTF.MD;

namespace EvbeLio.PP.Proceso
{
    public class TrasladoIPS
    {

        public string AffiliateType { get; set; }
        public string AffiliateDocumentType { get; set; }
        public string AffiliateDocumentNumber { get; set; }
        public string CityOfResidence { get; set; }
        public string ResidenceAdress { get; set; }
        public string WorkCity { get; set; }

        /// <summary>
        /// Copies each argument as given, so this is the only path where WorkCity can differ from
        /// CityOfResidence.
        /// </summary>
        public static TrasladoIPS AgregarTrasladoIPS(string AffiliateType, string AffiliateDocumentType, string AffiliateDocumentNumber, string CityOfResidence, string ResidenceAdress,
            string WorkCity)
        {
            TrasladoIPS trasladoIPS = new TrasladoIPS()
            {
                AffiliateType = AffiliateType,
                AffiliateDocumentNumber = AffiliateDocumentNumber,
                AffiliateDocumentType = AffiliateDocumentType,
                CityOfResidence = CityOfResidence,
                ResidenceAdress = ResidenceAdress,
                WorkCity = WorkCity,
            };

            return trasladoIPS;
        }
        /// <summary>
        /// CityOfResidence gets one leading zero when the residence code has fewer than five
        /// digits, so 5001 becomes "05001". WorkCity takes the same padded value, so both fields
        /// read "05001" for four-digit codes.
        /// </summary>
        public static TrasladoIPS AgregarTrasladoIPS( Novedad_M novedad, decimal codTipoAfiliado,
                                                                AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            // codTipoAfiliado goes through decimal.ToString, which keeps the value's scale and
            // uses the current culture's decimal separator, so 2m gives "2" but 2.0m gives "2.0".
            TrasladoIPS trasladoIPS = new TrasladoIPS()
            {
                AffiliateType = codTipoAfiliado.ToString(),
                AffiliateDocumentNumber = novedad.NUMERODOCUMENTO.ToString()
            };
            // The document type is homologated with the HOSTIPDOC table, the same key the other
            // builders use.
            trasladoIPS.AffiliateDocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString());          
            // Only one zero is added, so a three-digit code such as 123 becomes "0123", not
            // "00123".
            trasladoIPS.CityOfResidence = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString();
            // The address is copied without any change.
            trasladoIPS.ResidenceAdress = novedad.DIRECCION;
            // WorkCity must be set after CityOfResidence, because it reads the value just
            // computed.
            trasladoIPS.WorkCity = trasladoIPS.CityOfResidence;
            return trasladoIPS;
        }

        /// <summary>
        /// Maps a Novedad_MFM with the same steps and padding as the Novedad_M overload, reading
        /// the same field names from the other model.
        /// </summary>
        public static TrasladoIPS AgregarTrasladoIPS(FendaNo.Modelo.FM.Novedad_MFM novedad, decimal codTipoAfiliado,
                                                        AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            TrasladoIPS trasladoIPS = new TrasladoIPS()
            {
                AffiliateType = codTipoAfiliado.ToString(),
                AffiliateDocumentNumber = novedad.NUMERODOCUMENTO.ToString()
            };
            trasladoIPS.AffiliateDocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString());
            trasladoIPS.CityOfResidence = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString();
            trasladoIPS.ResidenceAdress = novedad.DIRECCION;
            trasladoIPS.WorkCity = trasladoIPS.CityOfResidence;
            return trasladoIPS;
        }
    }
}
