using FendaNo.BD;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.PP.TO;
using System.Collections.Generic;

namespace FendaNo.Proceso.PP.TO
{
    /// <summary>
    /// Documents of a certification (PE CertificacionBaseController), on the FendaNo base: the logic of EvbeLio.PP.Proceso's
    /// CertificacionDocumentosPrc over CertificacionDocumentoBD_TO.
    /// </summary>
    public class CertificacionDocumentosPrc : BasePrc
    {
        private readonly CertificacionDocumentoBD_TO _certificacionDocumentoBD;

        public CertificacionDocumentosPrc(Motor motor) : base(motor)
        {
            _certificacionDocumentoBD = new CertificacionDocumentoBD_TO(motor);
        }

        public List<CertificacionDocumento_TO> CargarDocumentos(decimal codCertificacion)
        {
            return _certificacionDocumentoBD.CargarDocumentos(codCertificacion);
        }

        public void Insertar(decimal codCertificacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var entidad = new CertificacionDocumentos_MPP_TO
            {
                CODCERTIFICACION = codCertificacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _certificacionDocumentoBD.Insertar(entidad);
        }

        /// <summary>
        /// "acta.final.PDF" of certification 15, type 3 gives "CERT-15-TD3.PDF" (the extension is the text after the last dot).
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codCertificacion, decimal codTipoDocumento)
        {
            string[] nombreSeparadoPunto = nombreActual.Split('.');
            string extension = nombreSeparadoPunto[nombreSeparadoPunto.Length - 1];
            return $"CERT-{codCertificacion}-TD{codTipoDocumento}.{extension}";
        }
    }
}
