using System.Linq;

namespace FendaNo.BD.PP.TO
{
    public partial class ValidacionInformacionBD_TO
    {
        /// <summary>
        /// Verdadero cuando la certificación tiene cargados todos sus documentos obligatorios (ESOBLIGATORIO "S").
        /// </summary>
        public bool ValidarDocumentosObligatorios(decimal codCertificacion)
        {
            return !new CertificacionDocumentoBD_TO(Motor).CargarDocumentos(codCertificacion).Any(x => x.EsObligatorio == "S" && x.Existe == 0);
        }
    }
}
