/*
 * Builds ConsultaDatosAfiliado objects that hold a document type and a document number. The type
 * is either taken as given or translated from a numeric document type code through an
 * AliasNumeroDetPrc lookup.
 */
namespace EvbeLio.PP.Proceso
{
    public class ConsultaDatosAfiliado 
    {
        public string DocumentTypeId { get; set; }
        public string DocumentNumber { get; set; }

        public static ConsultaDatosAfiliado AgregarConsultaDatosAfiliado(string DocumentTypeId, string DocumentNumber) 
        {
            var oConsultaDatosAfiliado = new ConsultaDatosAfiliado()
            {
                DocumentNumber = DocumentNumber,
                DocumentTypeId = DocumentTypeId,
            };

            return oConsultaDatosAfiliado;
        }

        /// <summary>
        /// The numeric type code is turned into its string form and mapped under the HOSTIPDOC
        /// group. DocumentTypeId therefore holds the translated value, not the raw code.
        /// </summary>
        public static ConsultaDatosAfiliado AgregarConsultaDatosAfiliado(
            string numeroDocumento
            , decimal codTipoDocumento
            , AliasNumeroDetPrc aliasNumeroDetPrc) 
        {
            var oConsultaDatosAfiliado = new ConsultaDatosAfiliado()
            {
                DocumentTypeId = aliasNumeroDetPrc.Homologar("HOSTIPDOC", codTipoDocumento.ToString()),
                DocumentNumber = numeroDocumento,
            };

            return oConsultaDatosAfiliado;
        }

    }
}
