/*
 * Reads, inserts, deletes and validates documents attached to an escalation, by its code and
 * document type. Most operations have two paths chosen by an esEntidadApi flag: they either go
 * straight to the database layer held in _procesoDocumentoBD or send the same request model over
 * HTTP through ClienteHttpEscalamiento with a matching configuration key. The database layer is
 * created in the constructor from the shared Motor and released in Dispose, so the instance must
 * not be used after disposal.
 */
using EVROLIN.HG.Proceso.ClienteHttp;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using EscalamientoDocumento_MTH = EvbeLio.HG.Modelo.EscalamientoDocumento_MTH;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVROLIN.HG.Proceso
{
    public class EscalamientoDocumentoPrc : BasePrc
    {
        /// <summary>
        /// Owned by this instance: created per instance in the constructor and disposed with it.
        /// </summary>
        private EscalamientoDocumentosBD _procesoDocumentoBD;
        public EscalamientoDocumentoPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoDocumentoBD = new EscalamientoDocumentosBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoDocumentoBD.Dispose();
            }
            // Cleared whether or not disposing is true, so any later call on this instance throws
            // NullReferenceException.
            _procesoDocumentoBD = null;
            base.Dispose(disposing);
        }

        public EscalamientoDocumento_MTH SeleccionarApi(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            EscalamientoDocConsulta_M request = new EscalamientoDocConsulta_M
            {
                CodEscalamiento = codEscalamiento,
                CodTipoDocumento = codTipoDocumento
            };

            // The same request object serves both paths, so the HTTP call receives exactly the
            // keys the database lookup would use.
            if (!esEntidadApi)
                return Seleccionar(request);
            else
                return ClienteHttpEscalamiento.ConexionApi<EscalamientoDocumento_MTH, EscalamientoDocConsulta_M>(Motor, request, EnumConfEscalamientoDorlenex.ESC_API_DOCGET);
        }

        public EscalamientoDocumento_MTH Seleccionar(EscalamientoDocConsulta_M request)
        {
            return _procesoDocumentoBD.Seleccionar(request.CodEscalamiento, request.CodTipoDocumento);
        }

        public List<EscalamientonDocumento> CargarDocumentos(decimal codEscalamiento, bool esEntidadApi = false)
        {
            // A null HTTP result becomes an empty list, so callers can iterate without a null
            // check on this path.
            if (esEntidadApi)
                return ClienteHttpEscalamiento.ConexionApi<List<EscalamientonDocumento>, decimal>(Motor, codEscalamiento, EnumConfEscalamientoDorlenex.ESC_API_DOCUMENTOS) ?? new List<EscalamientonDocumento>();
            else
                return CargarDocumentosApi(codEscalamiento);
        }

        public List<EscalamientonDocumento> CargarDocumentosApi(decimal codEscalamiento)
        {
            return _procesoDocumentoBD.CargarDocumentos(codEscalamiento);
        }

        public EscalamientonDocumento CargarDocumentoRespuesta(decimal codEscalamiento)
        {
            return _procesoDocumentoBD.CargarDocumentoRespuesta(codEscalamiento);
        }

        public void InsertarApi(decimal codEscalamiento, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta, bool esEntidadApi = false)
        {
            EscalamientoDocumento_MTH modelo = new EscalamientoDocumento_MTH
            {
                CODESCALAMIENTO = codEscalamiento,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };

            // On the HTTP path the decimal returned by the call is discarded, so callers get no
            // identifier back from either path.
            if (!esEntidadApi)
                Insertar(modelo);
            else
                ClienteHttpEscalamiento.ConexionApi<decimal, EscalamientoDocumento_MTH>(Motor, modelo, EnumConfEscalamientoDorlenex.ESC_API_DOCPOST);
        }

        public void Insertar(EscalamientoDocumento_MTH modelo)
        {
            _procesoDocumentoBD.Insertar(modelo);
        }

        /// <summary>
        /// Keeps only the text after the last dot as the extension. For example,
        /// "informe.final.pdf" with codes 15 and 3 gives "ESC-15-TD3.pdf". A name with no dot is
        /// used whole as the extension, so "archivo" gives "ESC-15-TD3.archivo". A null name
        /// throws.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codEscalamiento, decimal codTipoDocumento)
        {
            string[] nombreArchivo = nombreActual.Split('.');
            string extension = nombreArchivo[nombreArchivo.Length - 1];
            return string.Format("ESC-{0}-TD{1}.{2}", codEscalamiento, codTipoDocumento, extension);
        }

        public void EliminarApi(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            EscalamientoDocEliminar_M request = new EscalamientoDocEliminar_M
            {
                CodEscalamiento = codEscalamiento,
                CodTipoDocumento = codTipoDocumento
            };

            if (!esEntidadApi)
                Eliminar(request);
            else
                ClienteHttpEscalamiento.ConexionApi<string, EscalamientoDocEliminar_M>(Motor, request, EnumConfEscalamientoDorlenex.ESC_API_DOCDEL);
        }

        public void Eliminar(EscalamientoDocEliminar_M modelo)
        {
            _procesoDocumentoBD.Eliminar(modelo.CodEscalamiento, modelo.CodTipoDocumento);
        }

        public void ActualizarEsValido(decimal codEscalamiento, decimal codTipoDocumento, string esValido)
        {
            _procesoDocumentoBD.ActualizarEsValido(codEscalamiento, codTipoDocumento, esValido);
        }

        /// <summary>
        /// Valida que no existan documentos por cargar.
        /// </summary>
        public void TieneDocumentosPorCargar(decimal codEscalamiento)
        {
            List<EscalamientonDocumento> documentos = _procesoDocumentoBD.CargarDocumentos(codEscalamiento);
            // Only documents flagged "S" count, and Existe must equal 1 to count as loaded. An
            // empty list passes without throwing.
            bool esObligatorio = documentos.Any(x => x.EsObligatorio == "S" && x.Existe != 1);
            if (esObligatorio)
            {
                throw new ApplicationException("Por favor, debe diligenciar los documentos obligatorios antes de continuar");
            }
        }
    }
}
