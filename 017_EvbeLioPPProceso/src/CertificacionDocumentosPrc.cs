using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using CertificacionDocumento_MPP = FendaNo.Modelo.PE.CertificacionDocumento_MPP;
using CertificacionDocumento = FendaNo.Modelo.PP.TO.CertificacionDocumento_TO;

namespace EvbeLio.PP.Proceso
{
    public class CertificacionDocumentosPrc : BasePrc
    {
        private CertificacionDocumentoBD _procesoDocumentoBD;
        public CertificacionDocumentosPrc(Motor MotorBD) : base(MotorBD) {
            _procesoDocumentoBD = new CertificacionDocumentoBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoDocumentoBD.Dispose();
            }
            // The field is cleared on both dispose paths, so any later call on this instance
            // fails.
            _procesoDocumentoBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Funcion para selecionar un documento
        /// </summary>
        /// <param name="codCertificacion">Codigo de la certificacion del documento</param>
        /// <param name="codTipoDocumento">Codigo de la tipo de documento del documento</param>
        public CertificacionDocumento_MPP Seleccionar(decimal codCertificacion, decimal codTipoDocumento)
        {
            var documento = _procesoDocumentoBD.Seleccionar(codCertificacion, codTipoDocumento);
            return documento;
        }

        public List<CertificacionDocumento> CargarDocumentos(decimal codCertificacion)
        {
            var documentos = _procesoDocumentoBD.CargarDocumentos(codCertificacion);
            return documentos;
        }

         /// <summary>
        /// Funcion para insertar un documento nuevo a la BD
        /// </summary>
        /// <param name="codCertificacion">Codigo de la certificacion del documento</param>
        /// <param name="codTipoDocumento">Codigo de la tipo de documento del documento</param>
        /// <param name="nombreActual">Nombre original del documento subido</param>
        /// <param name="nuevoNombre">Nuevo nombre del documento</param>
        /// <param name="ruta">Ruta donde se guardara el documento</param>
        public void Insertar(decimal codCertificacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var entidad = new CertificacionDocumento_MPP
            {
                CODCERTIFICACION = codCertificacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.Insertar(entidad);
        }
        /// <summary>
        /// Funcion para obtener el nuevo nombre que tendra un archivo
        /// </summary>
        /// <param name="nombreActual">Nombre del archivo original</param>
        /// <param name="codCertificacion">Codigo de la certificacion del documento</param>
        /// <param name="codTipoDocumento">Codigo de la tipo de documento del documento</param>
        /// <returns>Devuelve el nuevo nombre con el que se guardara el documento</returns>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codCertificacion, decimal codTipoDocumento)
        {
            // The extension is the text after the last dot, case kept: "acta.final.PDF" with
            // certification 15 and type 3 becomes "CERT-15-TD3.PDF". A name without a dot is used
            // whole as the extension.
            string[] nombreSeparadoPunto = nombreActual.Split('.');
            string extension = nombreSeparadoPunto[nombreSeparadoPunto.Length - 1];
            // Decimals keep their scale when interpolated, so codCertificacion 15.0m gives
            // "CERT-15.0-TD3" while 15m gives "CERT-15-TD3".
            var nombre = $"CERT-{codCertificacion}-TD{codTipoDocumento}.{extension}";
            return nombre;
        }

        /// <summary>
        /// Funcion para eliminar documento
        /// </summary>
        /// <param name="codCertificacion">Codigo de la certificacion del documento</param>
        /// <param name="codTipoDocumento">Codigo de la tipo de documento del documento</param>
        public string Eliminar(decimal codCertificacion, decimal codTipoDocumento)
        {
            // Guardar la ruta del archivo para eliminarlo
            var ruta = Seleccionar(codCertificacion, codTipoDocumento).RUTA;

            _procesoDocumentoBD.Eliminar(codCertificacion, codTipoDocumento);

            return ruta;
        }

        public void AgregarObservacion(CertificacionDocumento_MPP certificacionDocumento, string observacion)
        {
            _procesoDocumentoBD.ActualizarObservacion(certificacionDocumento, observacion);
        }

        public void ActualizarEsValido(decimal codCertificacion, decimal codTipoDocumento, string esValido)
        {
            _procesoDocumentoBD.ActualizarEsValido(codCertificacion, codTipoDocumento, esValido); 
        }
    }
}
