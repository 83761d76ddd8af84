/*
 * Acts as the process layer for documents attached to a benefit record, passing most calls
 * straight to a PrestacionDocumentoBD_TO instance. It serves three parallel record families: the
 * general documents keyed by CODPRESTACIONECONOMICA/CODTIPODOCUMENTO, the pension documents keyed
 * by CODPRESTACION/CODTIPODOCUMENTOPRE, and the OT documents. Each family has its own methods to
 * list, read, insert and remove, and the first two also keep observations. The helpers that build
 * file names and the delete methods that return the stored path produce the values that callers
 * use to handle the physical files.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    public class PrestacionDocumentoPrc : BasePrc
    {
        /// <summary>
        /// Data gateway used by almost every method here; it is created once in the constructor and
        /// shared by all calls on this instance.
        /// </summary>
        private readonly PrestacionDocumentoBD_TO _procesoDocumentoBD;
        /// <summary>
        /// Gateway used only by ValidarEstadoEfecto to read the PREESTEFE alias table.
        /// </summary>
        private PrestacionEconomicaBD_TO _prestacionEconomicaBD;

        public PrestacionDocumentoPrc(Motor motor) : base(motor)
        {
            _procesoDocumentoBD = new PrestacionDocumentoBD_TO(motor);
            this._prestacionEconomicaBD = new PrestacionEconomicaBD_TO(Motor);
        }

        /// <summary>
        /// Reads the "other documents" of a benefit from the database of the entity the employee
        /// last belonged to, not from the default connection. The benefit is loaded to get
        /// CODEMPLEADO, wrapped in a one-element list for ObtenerUltimaEntidad, and the returned
        /// entity code chooses the connection string used for the query. The result carries the
        /// benefit code preset on PrestacionOtroDocumento_MPE, plus the fetched list.
        /// </summary>
        public FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO SeleccionarOtroDocumentoViewModel(decimal codPrestacionEconomica, string ruta = "Entidad")
        {
            var datos = new FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO();
            datos.PrestacionOtroDocumento_MPE = new Modelo.Particular.PE.PrestacionOtroDocumento_MPE { CODPRESTACIONECONOMICA = codPrestacionEconomica };

            ProcesoPrestacionPrc _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            PrestacionEconomicaPrc _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            PrestacionEconomica_MPE prestacioneconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            // ObtenerUltimaEntidad takes a list of employees, so the single employee of this
            // benefit is passed as a list of one.
            List<decimal> codEmpleados = new List<decimal>();
            codEmpleados.Add(prestacioneconomica.CODEMPLEADO);
            decimal codEntidad = _procesoPrestacionPrc.ObtenerUltimaEntidad(codEmpleados);
            String cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            List<Modelo.Particular.PE.PrestacionOtroDocumento_MPE> lista = _procesoDocumentoBD.SeleccionarOtroDocumentoLista(codPrestacionEconomica, ruta, cadenaConexion);
            datos.PrestacionOtroDocumentoLista = lista;
            return datos;
        }


        #region Bandeja Documentos

        /// <summary>
        /// The caller supplies the connection string, so this check runs against whatever database
        /// the caller resolved rather than one chosen here.
        /// </summary>
        public bool ValidarDocumentosPrestacion(decimal codPrestacionEconomica, string cadenaConexion)
        {
            var resultado = _procesoDocumentoBD.ValidarDocumentosPrestacion(codPrestacionEconomica, cadenaConexion);
            return resultado;
        }

        public List<PrestacionDocumento_TO> CargarDocumentos(decimal codPrestacionEconomica)
        {
            var datos = _procesoDocumentoBD.CargarDocumentos(codPrestacionEconomica);
            return datos;
        }

        #endregion

        #region Acciones

        /// <summary>
        /// Decides whether an action may run given the benefit's current state. The alias entry
        /// PREESTEFE plus codEntrada holds, in CODSALIDA, a comma-separated list of allowed state
        /// codes. The state code is turned into text and must equal one entry exactly. Example:
        /// CODSALIDA "2,5" and state 5 give ["2","5"], so the result is true. With "2, 5" the entry
        /// " 5" keeps its space and does not match.
        /// </summary>
        public bool ValidarEstadoEfecto(decimal codPrestacionEconomica, string codEntrada)
        {
            var prestacionEconomica = Seleccionar(codPrestacionEconomica);
            var alias = _prestacionEconomicaBD.SeleccionarAlias("PREESTEFE", codEntrada);
            // A missing alias is treated as a configuration error and stops the action with an
            // exception instead of returning false.
            if (alias == null)
                throw new ApplicationException("Debe parametrizar el alias PREESTEFE-" + codEntrada + " para identificar si puede ejecuar la acción con el estado actual de la prestación");
            var estadosValidos = alias.CODSALIDA.Split(',');
            return estadosValidos.Any(x => x == prestacionEconomica.CODESTADOPRESTACION.ToString());
        }

        #endregion

        #region CRUD

        public PrestacionDocumento_MPE_TO Seleccionar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            var datos = _procesoDocumentoBD.Seleccionar(codPrestacionEconomica, codTipoDocumento);
            return datos;
        }

        public PrestacionEconomica_MPE_TO Seleccionar(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = new PrestacionEconomica_MPE_TO();
            return prestacionEconomica;
        }

        public List<PrestacionDocumentoObs_MPE_TO> SeleccionarObservaciones(decimal codProcesoPrestacion, decimal codTipoDocumento)
        {
            var datos = _procesoDocumentoBD.SeleccionarObservaciones(codProcesoPrestacion, codTipoDocumento);
            return datos;
        }


        /// <summary>
        /// Stores only the metadata row; nuevoNombre is expected to come from
        /// ObtenerNuevoNombreArchivo and nombreActual keeps the uploaded name in NOMBREORIGINAL.
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var modelo = new PrestacionDocumento_MPE_TO
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.Insertar(modelo);
        }

        /// <summary>
        /// Inserts the model exactly as received; the overloads below build the model from a
        /// transfer object instead.
        /// </summary>
        public void InsertarObservaciones(PrestacionDocumentoObs_MPE_TO modelo)
        {
            _procesoDocumentoBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Reads the row before deleting it, so the stored RUTA is still available to return once
        /// the row is gone. If the lookup yields null, reading RUTA throws before anything is
        /// deleted.
        /// </summary>
        public string Eliminar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            var procesoDocumento = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            string ruta = procesoDocumento.RUTA;
            _procesoDocumentoBD.Eliminar(codPrestacionEconomica, codTipoDocumento);
            return ruta;
        }
        #endregion
        /// <summary>
        /// Builds the stored file name from the two keys and keeps only the text after the last dot
        /// as the extension. Example: "acta.final.pdf" with benefit 12 and type 3 gives
        /// "PRE-PE12-TD3.pdf". A name with no dot uses the whole name as the extension, so
        /// "informe" gives "PRE-PE12-TD3.informe".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            var extenstionArchivo = nombreActual.Split('.');
            var extension = extenstionArchivo[extenstionArchivo.Length - 1];
            var nombreNuevo = $"PRE-PE{codPrestacionEconomica}-TD{codTipoDocumento}.{extension}";
            return nombreNuevo;
        }
        /// <summary>
        /// Combines one document row with its observation history into a single transfer object.
        /// Each observation is copied field by field, and an empty history yields an empty list.
        /// </summary>
        public PrestacionDocumentoObservaciones_TO CargarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            var documento = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            var documentoObservaciones = SeleccionarObservaciones(codPrestacionEconomica, codTipoDocumento);

            var datos = new PrestacionDocumentoObservaciones_TO
            {
                PrestacionDocumento = new PrestacionDocumento_TO
                {
                    CodPrestacionEconomica = documento.CODPRESTACIONECONOMICA,
                    CodTipoDocumento = documento.CODTIPODOCUMENTO,
                    Ruta = documento.RUTA
                },
                Observaciones = documentoObservaciones.Select(x => new PrestacionDocumentoObservacion_TO
                {
                    CodPrestacionEconomica = x.CODPRESTACIONECONOMICA,
                    CodTipoDocumento = x.CODTIPODOCUMENTO,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO
                }).ToList()
            };

            return datos;
        }

        /// <summary>
        /// Copies only the two keys and the text; FECHA and USUARIO are left unset on the model
        /// passed to the gateway.
        /// </summary>
        public void InsertarObservaciones(DocumentoObservacion_TO documentoObservacion)
        {
            var documentoObservacionModel = new PrestacionDocumentoObs_MPE_TO
            {
                CODPRESTACIONECONOMICA = documentoObservacion.CodPrestacionEconomica,
                CODTIPODOCUMENTO = documentoObservacion.CodTipoDocumento,
                OBSERVACIONES = documentoObservacion.Observaciones
            };
            _procesoDocumentoBD.InsertarObservaciones(documentoObservacionModel);
        }

        /// <summary>
        /// Pension-family lookup; the result uses CODPRESTACION and CODTIPODOCUMENTOPRE rather than
        /// the general-document key names.
        /// </summary>
        public PrestacionDocPension_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _procesoDocumentoBD.BuscarDocumento(codPrestacion,codTipoDocumento);
        }

        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            _procesoDocumentoBD.EliminarDocumento(codPrestacion, codTipoDocumento);
        }

        public PrestacionDocPension_MPE SeleccionarPrestacionDocPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            var datos = _procesoDocumentoBD.SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);
            return datos;
        }

        /// <summary>
        /// Pension counterpart of Insertar. The benefit code goes into CODPRESTACION and the type
        /// into CODTIPODOCUMENTOPRE before the row is handed to InsertarPrestacionDocPension.
        /// </summary>
        public void InsertarPrestacionDocumentoPre(decimal codPrestacionEconomica, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var modelo = new PrestacionDocPension_MPE
            {
                CODPRESTACION = codPrestacionEconomica,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.InsertarPrestacionDocPension(modelo);
        }

        /// <summary>
        /// Pension counterpart of the observation overload above; it writes through
        /// InsertarObservacionesPre and likewise sets only the keys and text.
        /// </summary>
        public void InsertarObservaciones(DocumentoObservacionPre_TO documentoObservacion)
        {
            var documentoObservacionModel = new PrestacionDocObs_MPE
            {
                CODPRESTACION = documentoObservacion.CodPrestacion,
                CODTIPODOCUMENTOPRE = documentoObservacion.CodTipoDocumento,
                OBSERVACIONES = documentoObservacion.Observaciones
            };
            _procesoDocumentoBD.InsertarObservacionesPre(documentoObservacionModel);
        }

        public List<PrestacionDocObs_MPE> SeleccionarObservacionesPre(decimal codProcesoPrestacion, decimal codTipoDocumento)
        {
            var datos = _procesoDocumentoBD.SeleccionarObservacionesPre(codProcesoPrestacion, codTipoDocumento);
            return datos;
        }
        /// <summary>
        /// Pension counterpart of CargarDocumento: one pension document row plus its observations,
        /// mapped into the Pre transfer types.
        /// </summary>
        public PrestacionDocumentoObservacionesPre_TO CargarDocumentoPre(decimal codPrestacion, decimal codTipoDocumento)
        {
            var documento = SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);
            var documentoObservaciones = SeleccionarObservacionesPre(codPrestacion, codTipoDocumento);

            var datos = new PrestacionDocumentoObservacionesPre_TO
            {
                PrestacionDocumento = new PrestacionDocumentoPension_TO
                {
                    CodPrestacion = documento.CODPRESTACION,
                    CodTipoDocumento = documento.CODTIPODOCUMENTOPRE,
                    Ruta = documento.RUTA
                },
                Observaciones = documentoObservaciones.Select(x => new PrestacionDocObservacion_TO
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodTipoDocumento = x.CODTIPODOCUMENTOPRE,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO
                }).ToList()
            };

            return datos;
        }
        /// <summary>
        /// Uses the same split-on-dot rule and the same "PRE-PE…-TD…" pattern as
        /// ObtenerNuevoNombreArchivo, so equal codes produce equal names in both families.
        /// </summary>
        public string ObtenerNuevoNombreArchivoPre(string nombreActual, decimal codPrestacion, decimal codTipoDocumento)
        {
            var extenstionArchivo = nombreActual.Split('.');
            var extension = extenstionArchivo[extenstionArchivo.Length - 1];
            var nombreNuevo = $"PRE-PE{codPrestacion}-TD{codTipoDocumento}.{extension}";
            return nombreNuevo;
        }
        /// <summary>
        /// Null filters are passed through unchanged to the gateway, which decides how a missing
        /// pension type or phase narrows the list.
        /// </summary>
        public List<PrestacionDocumentoPension_TO> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null, decimal? fase = null)
        {
            var datos = _procesoDocumentoBD.CargarDocumentosPension(codPrestacion, codTipoPension, fase);
            return datos;
        }

        public bool ValidarDocumentosPrestacionPension(decimal codPrestacion , decimal? codTipoPension = null)
        {
            var resultado = _procesoDocumentoBD.ValidarDocumentosPrestacionPension(codPrestacion, codTipoPension);
            return resultado;
        }
        #region OT
        /// <summary>
        /// Each optional filter is forwarded as given, whether null or not, to CargarDocumentosOT.
        /// </summary>
        public List<PrestacionDocumentoOT_TO> CargarDocumentosOT(decimal codPrestacion, decimal? codTipoPrestacionPadre = null, decimal? codTipoPrestacion = null, decimal? codTipoTramite = null)
        {
            var datos = _procesoDocumentoBD.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            return datos;
        }

        public PrestacionDocOT_MPE_TO SeleccionarPrestacionDocOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            var datos = _procesoDocumentoBD.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
            return datos;
        }
        /// <summary>
        /// OT counterpart of Insertar; the document type is stored in CODTIPODOCUMENTOPRE.
        /// </summary>
        public void InsertarPrestacionDocumentoOT(decimal codPrestacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var modelo = new PrestacionDocOT_MPE_TO
            {
                CODPRESTACION = codPrestacion,
                CODTIPODOCUMENTOPRE = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.InsertarPrestacionDocOT(modelo);
        }

        /// <summary>
        /// Same read-then-delete order as Eliminar: the OT row is read first so its RUTA can be
        /// returned after EliminarPrestacionDocOT removes it.
        /// </summary>
        public string EliminarPrestacionDocumentoOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            var procesoDocumento = SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
            string ruta = procesoDocumento.RUTA;
            _procesoDocumentoBD.EliminarPrestacionDocOT(codPrestacion, codTipoDocumento);
            return ruta;
        }
        #endregion

    }
}
