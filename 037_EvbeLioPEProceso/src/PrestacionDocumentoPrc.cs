/*
 * Manages the documents attached to a benefit record (prestación) in two places: database rows,
 * and files in a SharePoint document list. The rows cover ordinary, "fallo", pension-preliminary
 * and OT documents, along with their observations and per-criterion compliance marks. Most public
 * methods map their arguments into a model and pass it to the one PrestacionDocumentoBD built on
 * the shared Motor. The delete methods read the stored RUTA before deleting, so the caller can
 * remove the file. The SharePoint methods share one lazily created ClientContext and use a row's
 * RUTA as the folder name and NOMBRE as the file name, so that row must still exist while they
 * run.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using PrestacionDocumentoOT = EvbeLio.PE.Modelo.PrestacionDocumentoOT;
using PrestacionDocumentoPension = EvbeLio.PE.Modelo.PrestacionDocumentoPension;
using PrestacionDocumentoFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoFallo_MPE_TO;
using PrestacionDocumentoObs_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoObs_MPE_TO;
using PrestacionOtroDocumentoViewModel = FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO;
using PresDocPenCriterio_MPE = EvbeLio.PE.Modelo.PresDocPenCriterio_MPE;
using PresDocOTCriterio_MPE = EvbeLio.PE.Modelo.PresDocOTCriterio_MPE;
using CriterioDocPension_MPE = EvbeLio.PE.Modelo.CriterioDocPension_MPE;
using CriterioDocOT_MPE = EvbeLio.PE.Modelo.CriterioDocOT_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Representa el proceso para PrestacionDocumentoPrc
    /// </summary>
    public class PrestacionDocumentoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Propiedades
        ///<summary>
        /// Representa la propiedad para _procesoDocumentoBD
        /// </summary>
        private PrestacionDocumentoBD _procesoDocumentoBD;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor de la clase PrestacionDocumentoPrc
        /// </summary>
        /// <param name="MotorBD">Representa el motor de la BD</param>
        public PrestacionDocumentoPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // The data access object is built on the same Motor the base class keeps, so every
            // query in this class goes through that engine. This instance owns it and releases it
            // in Dispose.
            _procesoDocumentoBD = new PrestacionDocumentoBD(Motor);
        }
        #endregion

        /// <summary>
        /// CargarContextoSP creates this on first use, and every later SharePoint call reuses it.
        /// It stays null for instances that never touch SharePoint, which is why Dispose checks it
        /// before disposing.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientContext _sharepointContext;

        #region Metodos
        /// <summary>
        /// Perform application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Param</param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose. The fields are cleared in
            // both cases, and the base class runs last.
            if (disposing)
            {
                _procesoDocumentoBD.Dispose();
                if (_sharepointContext != null) _sharepointContext.Dispose();
            }
            _procesoDocumentoBD = null;
            _sharepointContext = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Método para cargar Documentos
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <returns>Documentos</returns>
        public List<PrestacionDocumento> CargarDocumentos(decimal codPrestacionEconomica)
        {
            // Returns the data layer's list as is, with no filtering or mapping here.
            List<PrestacionDocumento> Documentos = _procesoDocumentoBD.CargarDocumentos(codPrestacionEconomica);
            return Documentos;
        }


        /// <summary>
        /// Método para cargar Documentos
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <returns>Documentos</returns>
        public List<PrestacionDocumento> CargarDocumentosFallo(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento> Documentos = _procesoDocumentoBD.CargarDocumentosFallo(codPrestacionEconomica);
            return Documentos;
        }

        /// <summary>
        /// Método para seleccionar Documentos
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Documentos</returns>
        public PrestacionDocumento_MPE Seleccionar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Eliminar, CargarDocumento and the SharePoint read and delete methods all go through
            // this lookup and read RUTA or NOMBRE from the result directly. They therefore expect
            // a row to exist for the key pair.
            PrestacionDocumento_MPE Documentos = _procesoDocumentoBD.Seleccionar(codPrestacionEconomica, codTipoDocumento);
            return Documentos;
        }

        /// <summary>
        /// Método para seleccionar Documentos de fallo
        /// </summary>
        /// <param name="codProcesoPrestacion">Parámetro para codProcesoPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Documentos</returns>
        public PrestacionDocumentoFallo_MPE SeleccionarFallo(decimal codProcesoPrestacion, decimal codTipoDocumento)
        {
            // The lookup behind EliminarFallo, CargarDocumentoFallo and the fallo SharePoint
            // methods, which read its fields without a null check.
            PrestacionDocumentoFallo_MPE Documentos = _procesoDocumentoBD.SeleccionarFallo(codProcesoPrestacion, codTipoDocumento);
            return Documentos;
        }


        /// <summary>
        /// Método para validar si la prestación cuenta con los documentos correspondientes
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <returns>Documentos</returns>
        public bool ValidarDocumentosPrestacion(decimal codPrestacionEconomica)
        {
            // The rule for whether the benefit has its required documents lives entirely in the
            // data layer. This method adds nothing to it.
            bool val = _procesoDocumentoBD.ValidarDocumentosPrestacion(codPrestacionEconomica);
            return val;
        }

        /// <summary>
        /// Método para validar si la prestación cuenta con los documentos correspondientes para documento fallo
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <returns>Documentos</returns>
        public bool ValidarDocumentosFallo(decimal codPrestacionEconomica)
        {
            bool val = _procesoDocumentoBD.ValidarDocumentosFallo(codPrestacionEconomica);
            return val;
        }

        /// <summary>
        /// Método para seleccionar las observaciones del criterio
        /// </summary>
        /// <param name="codProcesoPrestacion">Parámetro para codProcesoPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public List<PrestacionDocumentoObs_MPE> SeleccionarObservaciones(decimal codProcesoPrestacion, decimal codTipoDocumento)
        {
            List<PrestacionDocumentoObs_MPE> lstModelo = _procesoDocumentoBD.SeleccionarObservaciones(codProcesoPrestacion, codTipoDocumento);
            return lstModelo;
        }

        /// <summary>
        /// Método para insertar documentos
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="nombreActual">Parámetro para nombreActual</param>
        /// <param name="nuevoNombre">Parámetro para nuevoNombre</param>
        /// <param name="ruta">Parámetro para ruta</param>
        public void Insertar(decimal codPrestacionEconomica, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            // nuevoNombre is stored as NOMBRE, which the SharePoint methods later match exactly
            // against file names in the folder. RUTA is later parsed as the folder type, so it has
            // to hold a member name of EnumPESharepointCarpeta.
            PrestacionDocumento_MPE prestacionDocumento = new PrestacionDocumento_MPE()
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.Insertar(prestacionDocumento);
        }

        /// <summary>
        /// Método para insertar documentos
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="nombreActual">Parámetro para nombreActual</param>
        /// <param name="nuevoNombre">Parámetro para nuevoNombre</param>
        /// <param name="ruta">Parámetro para ruta</param>
        public void InsertarFallo(decimal codPrestacionEconomica, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            // Same mapping as Insertar, into the fallo model. CargarDocumentoFalloSP and
            // EliminarDocumentoFalloSP read these NOMBRE and RUTA values back.
            PrestacionDocumentoFallo_MPE prestacionDocumento = new PrestacionDocumentoFallo_MPE()
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.InsertarFallo(prestacionDocumento);
        }

        /// <summary>
        /// Método para insertar observaciones
        /// </summary>
        /// <param name="modelo">Parámetro para el modelo</param>
        public void InsertarObservaciones(PrestacionDocumentoObs_MPE modelo)
        {
            // The model goes to the data layer as received. The overload taking
            // DocumentoObservacion builds one holding only the keys and the text.
            _procesoDocumentoBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Método para eliminar documento
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Ruta</returns>
        public string Eliminar(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // The path is read before the row is deleted because it cannot be looked up
            // afterwards, and the caller gets it back to remove the stored file. If Seleccionar
            // returns null, reading RUTA throws and nothing is deleted.
            string ruta = Seleccionar(codPrestacionEconomica, codTipoDocumento).RUTA;
            _procesoDocumentoBD.Eliminar(codPrestacionEconomica, codTipoDocumento);
            return ruta;
        }

        /// <summary>
        /// Método para eliminar documento
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Ruta</returns>
        public string EliminarFallo(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Same order as Eliminar, against the fallo table: read the path, then delete the row.
            string ruta = SeleccionarFallo(codPrestacionEconomica, codTipoDocumento).RUTA;
            _procesoDocumentoBD.EliminarFallo(codPrestacionEconomica, codTipoDocumento);
            return ruta;
        }

        /// <summary>
        /// Método para obtener el nombre del archivo
        /// </summary>
        /// <param name="nombreActual">Parámetro para nombreActual</param>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Nombre</returns>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Splits on every dot and keeps only the last piece as the extension. For example,
            // "acta.final.pdf" with codes 15 and 3 gives "PRE-PE15-TD3.pdf". A name with no dot,
            // such as "scan", becomes its own extension: "PRE-PE15-TD3.scan".
            string[] nombre = nombreActual.Split(new char[] { '.' });
            string extension = nombre[nombre.Length - 1];
            // The result depends only on the two codes and the extension. Uploading the same
            // document type again with the same extension therefore gives the same name, and
            // InsertarDocumentoSP overwrites the earlier file. Decimals print with their scale, so
            // 15.0m gives "PE15.0".
            return string.Format("PRE-PE{0}-TD{1}.{2}", codPrestacionEconomica, codTipoDocumento, extension);
        }

        /// <summary>
        /// Método para cargar documento
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionDocumentoObservaciones CargarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Combines the document row with its observation list. Only the row's keys and RUTA
            // are copied, not its file names, and a null row would throw when its fields are read.
            PrestacionDocumento_MPE prestacionDocumento = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            List<PrestacionDocumentoObs_MPE> lstObservaciones = SeleccionarObservaciones(codPrestacionEconomica, codTipoDocumento);

            // Each observation is copied field by field with its date and user. An empty list from
            // the data layer gives an empty Observaciones list.
            PrestacionDocumentoObservaciones prestacionDocumentoObservaciones = new PrestacionDocumentoObservaciones
            {
                PrestacionDocumento = new PrestacionDocumento { CodPrestacionEconomica = prestacionDocumento.CODPRESTACIONECONOMICA, CodTipoDocumento = prestacionDocumento.CODTIPODOCUMENTO, Ruta = prestacionDocumento.RUTA },
                Observaciones = lstObservaciones.Select(x => new PrestacionDocumentoObservacion { CodPrestacionEconomica = x.CODPRESTACIONECONOMICA, CodTipoDocumento = x.CODTIPODOCUMENTO, Observaciones = x.OBSERVACIONES, Fecha = x.FECHA, Usuario = x.USUARIO }).ToList()
            };
            return prestacionDocumentoObservaciones;
        }

        /// <summary>
        /// Método para cargar documento fallo
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionDocumentoObservaciones CargarDocumentoFallo(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // Same assembly as CargarDocumento, but the document row comes from the fallo table.
            // The observations are read with the same call used for ordinary documents.
            PrestacionDocumentoFallo_MPE prestacionDocumento = SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);
            List<PrestacionDocumentoObs_MPE> lstObservaciones = SeleccionarObservaciones(codPrestacionEconomica, codTipoDocumento);

            PrestacionDocumentoObservaciones prestacionDocumentoObservaciones = new PrestacionDocumentoObservaciones
            {
                PrestacionDocumento = new PrestacionDocumento { CodPrestacionEconomica = prestacionDocumento.CODPRESTACIONECONOMICA, CodTipoDocumento = prestacionDocumento.CODTIPODOCUMENTO, Ruta = prestacionDocumento.RUTA },
                Observaciones = lstObservaciones.Select(x => new PrestacionDocumentoObservacion { CodPrestacionEconomica = x.CODPRESTACIONECONOMICA, CodTipoDocumento = x.CODTIPODOCUMENTO, Observaciones = x.OBSERVACIONES, Fecha = x.FECHA, Usuario = x.USUARIO }).ToList()
            };
            return prestacionDocumentoObservaciones;
        }

        /// <summary>
        /// Método para insertar observaciones
        /// </summary>
        /// <param name="documentoObservacion">Parámetro para documentoObservacion</param>
        public void InsertarObservaciones(DocumentoObservacion documentoObservacion)
        {
            // Only the keys and the text are set here; the date and user fields are left unset.
            PrestacionDocumentoObs_MPE prestacionDocumentoObs = new PrestacionDocumentoObs_MPE
            {
                CODPRESTACIONECONOMICA = documentoObservacion.CodPrestacionEconomica,
                CODTIPODOCUMENTO = documentoObservacion.CodTipoDocumento,
                OBSERVACIONES = documentoObservacion.Observaciones
            };
            _procesoDocumentoBD.InsertarObservaciones(prestacionDocumentoObs);
        }

        /// <summary>
        /// Método para actualizar si el documento es válido
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="esValido">Parámetro para esValido</param>
        public void ActualizarEsValido(decimal codPrestacionEconomica, decimal codTipoDocumento, string esValido)
        {
            _procesoDocumentoBD.ActualizarEsValido(codPrestacionEconomica, codTipoDocumento, esValido);
        }

        /// <summary>
        /// Método para actualizar si el documento es válido Fallo
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="esValido">Parámetro para esValido</param>
        public void ActualizarEsValidoFallo(decimal codPrestacionEconomica, decimal codTipoDocumento, string esValido)
        {
            _procesoDocumentoBD.ActualizarEsValidoFallo(codPrestacionEconomica, codTipoDocumento, esValido);
        }

        /// <summary>
        /// Método para seleccionar el otro documento
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="ruta">Parámetro para ruta</param>
        /// <returns>Datos</returns>
        public PrestacionOtroDocumentoViewModel SeleccionarOtroDocumentoViewModel(decimal codPrestacionEconomica, string ruta = "Entidad")
        {
            // Returns a view model holding a new "other document" entry, preset with the benefit
            // code, next to the list of existing ones. ruta is handed to the data layer unchanged
            // and defaults to "Entidad".
            PrestacionOtroDocumentoViewModel prestacionOtroDocumentoViewModel = new PrestacionOtroDocumentoViewModel();

            prestacionOtroDocumentoViewModel.PrestacionOtroDocumento_MPE = new PrestacionOtroDocumento_MPE { CODPRESTACIONECONOMICA = codPrestacionEconomica };

            var lstOtroDocumento = _procesoDocumentoBD.SeleccionarOtroDocumentoLista(codPrestacionEconomica, ruta);

            prestacionOtroDocumentoViewModel.PrestacionOtroDocumentoLista = lstOtroDocumento;

            return prestacionOtroDocumentoViewModel;
        }

        /// <summary>
        /// Método para insertar otro documento
        /// </summary>
        /// <param name="prestacionOtroDocumento">Parámetro para prestacionOtroDocumento</param>
        /// <param name="enviarCorreo">Parámetro para enviarCorreo</param>
        public void InsertarOtroDocumento(PrestacionOtroDocumento_MPE prestacionOtroDocumento, bool enviarCorreo = true)
        {
            // The row is inserted first and stays inserted whatever happens with the mail below.
            _procesoDocumentoBD.InsertarOtroDocumento(prestacionOtroDocumento);
            if (enviarCorreo)
            {
                // Both helper processes share this instance's Motor and are disposed when the
                // block ends.
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        try
                        {
                            procesoPrestacionPrc.EnviarCorreo(prestacionOtroDocumento.CODPRESTACIONECONOMICA, "PEOTRDOC", null);
                        }
                        catch (Exception ex)
                        {
                            // A mail failure is not rethrown. Its message is stored as an
                            // observation on the benefit, so the call still returns normally after
                            // the insert.
                            prestacionEconomicaPrc.InsertarPrestacionObservacion(prestacionOtroDocumento.CODPRESTACIONECONOMICA, "Mensaje en el intento de envío de correo: " + ex.Message);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Método para seleccionar el otro documento
        /// </summary>
        /// <param name="codPrestacionOtroDocumento">Parámetro para codPrestacionOtroDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionOtroDocumento_MPE SeleccionarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            return _procesoDocumentoBD.SeleccionarOtroDocumento(codPrestacionOtroDocumento);
        }

        /// <summary>
        /// Método para eliminar otro documento
        /// </summary>
        /// <param name="codPrestacionOtroDocumento">Parámetro para codPrestacionOtroDocumento</param>
        public void EliminarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            // Deletes by the other-document key only. Unlike Eliminar, it returns no path.
            _procesoDocumentoBD.EliminarOtroDocumento(codPrestacionOtroDocumento);
        }

        /// <summary>
        /// Método para obtener la lista de documentos otros
        /// </summary>
        /// <returns>Datos</returns>
        public List<TipoOtroDocumento_MPE> SeleccionarTipoOtroDocumentoLista()
        {
            return _procesoDocumentoBD.SeleccionarTipoOtroDocumentoLista();
        }
        #endregion

        #region Documentos Preliminar        
        /// <summary>
        /// Método para seleccionar el documento
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionDocPension_MPE SeleccionarPrestacionDocPension(decimal codPrestacion, decimal codTipoDocumento)
        {
            // EliminarPrestacionDocumentoPre and CargarDocumentoPre use this lookup and read its
            // fields directly.
            PrestacionDocPension_MPE modelo = _procesoDocumentoBD.SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);
            return modelo;
        }

        /// <summary>
        /// Método para insertar documentos
        /// </summary>
        /// <param name="codPrestacionEconomica">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="nombreActual">Parámetro para nombreActual</param>
        /// <param name="nuevoNombre">Parámetro para nuevoNombre</param>
        /// <param name="ruta">Parámetro para ruta</param>
        public void InsertarPrestacionDocumentoPre(decimal codPrestacionEconomica, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            // Maps the benefit code onto CODPRESTACION and the document type onto
            // CODTIPODOCUMENTOPRE of the pension-preliminary model.
            PrestacionDocPension_MPE modelo = new PrestacionDocPension_MPE()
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
        /// Método para eliminar documento
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Ruta</returns>
        public string EliminarPrestacionDocumentoPre(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Reads RUTA before deleting, as Eliminar does. A null row throws before the delete
            // runs.
            string ruta = SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento).RUTA;
            _procesoDocumentoBD.EliminarPrestacionDocPension(codPrestacion, codTipoDocumento);
            return ruta;
        }

        /// <summary>
        /// Método para insertar observaciones
        /// </summary>
        /// <param name="documentoObservacion">Parámetro para documentoObservacion</param>
        public void InsertarObservaciones(DocumentoObservacionPre documentoObservacion)
        {
            // The overload is chosen by argument type. This one and the PrestacionDocObs_MPE
            // overload write preliminary observations. The DocumentoObservacion and
            // PrestacionDocumentoObs_MPE overloads write ordinary ones.
            PrestacionDocObs_MPE modelo = new PrestacionDocObs_MPE
            {
                CODPRESTACION = documentoObservacion.CodPrestacion,
                CODTIPODOCUMENTOPRE = documentoObservacion.CodTipoDocumento,
                OBSERVACIONES = documentoObservacion.Observaciones
            };
            _procesoDocumentoBD.InsertarObservacionesPre(modelo);
        }

        /// <summary>
        /// Método para insertar observaciones
        /// </summary>
        /// <param name="modelo">Parámetro para modelo</param>
        public void InsertarObservaciones(PrestacionDocObs_MPE modelo)
        {
            _procesoDocumentoBD.InsertarObservacionesPre(modelo);
        }

        /// <summary>
        /// Método para seleccionar las observaciones del criterio
        /// </summary>
        /// <param name="codProcesoPrestacion">Parámetro para cod prestación</param>
        /// <param name="codTipoDocumento">Parámetro para cod tipo documento</param>
        /// <returns>Datos</returns>
        public List<PrestacionDocObs_MPE> SeleccionarObservacionesPre(decimal codProcesoPrestacion, decimal codTipoDocumento)
        {
            List<PrestacionDocObs_MPE> lstModelo = _procesoDocumentoBD.SeleccionarObservacionesPre(codProcesoPrestacion, codTipoDocumento);
            return lstModelo;
        }

        /// <summary>
        /// Método para cargar documento
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionDocumentoObservacionesPre CargarDocumentoPre(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Same pattern as CargarDocumento, applied to the pension-preliminary document and its
            // preliminary observations.
            PrestacionDocPension_MPE prestacionDocumento = SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);
            List<PrestacionDocObs_MPE> lstObservaciones = SeleccionarObservacionesPre(codPrestacion, codTipoDocumento);

            PrestacionDocumentoObservacionesPre prestacionDocumentoObservaciones = new PrestacionDocumentoObservacionesPre
            {
                PrestacionDocumento = new PrestacionDocumentoPension() { CodPrestacion = prestacionDocumento.CODPRESTACION, CodTipoDocumento = prestacionDocumento.CODTIPODOCUMENTOPRE, Ruta = prestacionDocumento.RUTA },
                Observaciones = lstObservaciones.Select(x => new PrestacionDocObservacion
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodTipoDocumento = x.CODTIPODOCUMENTOPRE,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO
                }).ToList()
            };
            return prestacionDocumentoObservaciones;
        }

        /// <summary>
        /// Método para cargar documento
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionDocumentoObservacionesPre CargarDocumentoPreOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The document row comes from the OT table, but the observations come from the
            // preliminary observations. The result uses the pension document type, so OT and
            // pension documents share one view shape.
            PrestacionDocOT_MPE prestacionDocumento = SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
            List<PrestacionDocObs_MPE> lstObservaciones = SeleccionarObservacionesPre(codPrestacion, codTipoDocumento);

            PrestacionDocumentoObservacionesPre prestacionDocumentoObservaciones = new PrestacionDocumentoObservacionesPre
            {
                PrestacionDocumento = new PrestacionDocumentoPension() { CodPrestacion = prestacionDocumento.CODPRESTACION, CodTipoDocumento = prestacionDocumento.CODTIPODOCUMENTOPRE, Ruta = prestacionDocumento.RUTA },
                Observaciones = lstObservaciones.Select(x => new PrestacionDocObservacion
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodTipoDocumento = x.CODTIPODOCUMENTOPRE,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO
                }).ToList()
            };
            return prestacionDocumentoObservaciones;
        }


        /// <summary>
        /// Método para obtener el nombre del archivo
        /// </summary>
        /// <param name="nombreActual">Parámetro para nombreActual</param>
        /// <param name="codPrestacion">Parámetro para codPrestacionEconomica</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Nombre</returns>
        public string ObtenerNuevoNombreArchivoPre(string nombreActual, decimal codPrestacion, decimal codTipoDocumento)
        {
            // Builds the same pattern as ObtenerNuevoNombreArchivo. For example, "dni.JPG" with
            // codes 8 and 2 gives "PRE-PE8-TD2.JPG", keeping the extension's case.
            string[] nombre = nombreActual.Split(new char[] { '.' });
            string extension = nombre[nombre.Length - 1];
            return string.Format("PRE-PE{0}-TD{1}.{2}", codPrestacion, codTipoDocumento, extension);
        }

        /// <summary>
        /// Método para cargar Documentos
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoPension">Parámetro para codTipoPension</param>
        /// <param name="fase">Parámetro para fase</param>
        /// <param name="codTipoPenConversion">Parámetro de la condición de la conversión</param>
        /// <returns>Documentos</returns>
        public List<PrestacionDocumentoPension> CargarDocumentosPension(decimal codPrestacion, decimal? codTipoPension = null, decimal? fase = null, decimal? codTipoPenConversion = null)
        {
            // Optional filters pass through as null when omitted. How a null narrows the list is
            // decided by the data layer.
            List<PrestacionDocumentoPension> Documentos = _procesoDocumentoBD.CargarDocumentosPension(codPrestacion, codTipoPension, fase, codTipoPenConversion);
            return Documentos;
        }

        /// <summary>
        /// Método para validar si la prestación cuenta con los documentos correspondientes
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoPension">Parámetro codTipoPension</param>
        /// <param name="codTipoPenConversion">Parámetro de la condición de Conversión</param>
        /// <returns>Documentos</returns>
        public bool ValidarDocumentosPrestacionPension(decimal codPrestacion, decimal? codTipoPension = null, decimal? codTipoPenConversion = null)
        {
            bool val = _procesoDocumentoBD.ValidarDocumentosPrestacionPension(codPrestacion, codTipoPension, codTipoPenConversion);
            return val;
        }

        /// <summary>
        /// Método para guardar cumplimiento de pension
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="codCriterio">Parámetro para codCriterio</param>
        /// <param name="Cumple">Parámetro para Cumple</param>
        /// <param name="EsAprobacionFinal">Parámetro para EsAprobacionFinal</param>
        public string GuardarCumplePension(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, string Cumple, bool EsAprobacionFinal)
        {
            // fase encodes the approval stage: 2 for final approval and 1 for validation.
            // Compliance marks are read, written and evaluated per stage.
            decimal fase;

            // The permission key depends on the stage and is checked before any compliance row is
            // read or written.
            if (EsAprobacionFinal)
                PrestacionPrc.ValidarPermiso(Motor, "CumplePensionSus", "U");
            else
                PrestacionPrc.ValidarPermiso(Motor, "CumplePensionVal", "U");

            PresDocPenCriterio_MPE presDocPenCriterio = new PresDocPenCriterio_MPE();

            if (EsAprobacionFinal)
                fase = 2;
            else
                fase = 1;

            // Looks up an existing mark for this document, criterion and stage. A repeated call
            // for the same key therefore updates that mark instead of adding a second row.
            presDocPenCriterio = _procesoDocumentoBD.SeleccionarCumplePension(codPrestacion, codTipoDocumento, codCriterio, fase);

            if (presDocPenCriterio != null)
            {
                // FASE is set on the loaded row so the update carries the stage it was looked up
                // under.
                presDocPenCriterio.FASE = fase;
                _procesoDocumentoBD.ActualizarCumplePension(presDocPenCriterio, Cumple);
            }
            else
            {
                presDocPenCriterio = new PresDocPenCriterio_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = Cumple,
                    FASE = fase
                };
                _procesoDocumentoBD.InsertarCumplePension(presDocPenCriterio);
            }

            // Every save re-evaluates the whole document for that stage and returns the verdict,
            // or an empty string when it cannot be decided.
            return ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase);
        }

        /// <summary>
        /// Método para verificar si el documento es valido
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="fase">Parámetro para fase</param>
        private string ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            string EsValido = string.Empty;
            // Collects the criteria that apply to this document at this stage. Their codes are
            // then used to fetch the marks recorded for them.
            List<CriterioDocPension_MPE> lstCriterios = _procesoDocumentoBD.SeleccionarCriterioDocPension(codPrestacion, codTipoDocumento, fase);
            List<decimal> lstCodCriterios = lstCriterios.Select(x => x.CODCRITERIODOCUMENTO).ToList();

            List<PresDocPenCriterio_MPE> presDocPenCriterioLst = _procesoDocumentoBD.SeleccionarDocPenCriterio(codPrestacion, codTipoDocumento, lstCodCriterios, fase);

            int totalCriterios = lstCodCriterios.Count();
            int totalCriteriosRegistro = presDocPenCriterioLst.Count();
            // The verdict is written only when the number of marks equals the number of applicable
            // criteria. With 4 criteria and 3 marks, it returns "" and leaves the document
            // untouched. With 4 marks of which 3 are "S", it gives "N". With no criteria and no
            // marks, 0 equals 0 and the document is set to "S".
            if (totalCriterios == totalCriteriosRegistro)
            {
                // Only the exact string "S" counts as met. Any other value, including lowercase
                // "s" or null, counts as not met.
                int totalCriteriosRegistroSi = presDocPenCriterioLst.Count(x => x.CUMPLE == "S");

                EsValido = totalCriteriosRegistro == totalCriteriosRegistroSi ? "S" : "N";
                // Writes the document-level validity flag derived from the per-criterion marks.
                // The stage is not passed to this update.
                _procesoDocumentoBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, EsValido);
            }

            return EsValido;
        }

        #endregion

        #region Documentos Muerte OT
        /// <summary>
        /// Método para cargar Documentos muerte OT
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoPrestacionPadre">Parámetro para codTipoPrestacionPadre</param> 
        /// <param name="codTipoPrestacion">Parámetro para codTipoPrestacion</param>
        /// <param name="codTipoTramite">Parámetro para codTipoTramite</param>
        /// <returns>Documentos</returns>
        public List<PrestacionDocumentoOT> CargarDocumentosOT(decimal codPrestacion, decimal? codTipoPrestacionPadre = null, decimal? codTipoPrestacion = null, decimal? codTipoTramite = null)
        {
            // Loads the OT document list, passing the optional filters through unchanged.
            List<PrestacionDocumentoOT> Documentos = _procesoDocumentoBD.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            return Documentos;
        }

        /// <summary>
        /// Método para seleccionar el documento
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Datos</returns>
        public PrestacionDocOT_MPE SeleccionarPrestacionDocOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // EliminarPrestacionDocumentoOT and CargarDocumentoPreOT use this lookup and read its
            // fields directly.
            PrestacionDocOT_MPE modelo = _procesoDocumentoBD.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
            return modelo;
        }

        /// <summary>
        /// Método para insertar documentos
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="nombreActual">Parámetro para nombreActual</param>
        /// <param name="nuevoNombre">Parámetro para nuevoNombre</param>
        /// <param name="ruta">Parámetro para ruta</param>
        public void InsertarPrestacionDocumentoOT(decimal codPrestacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            // Same mapping as InsertarPrestacionDocumentoPre, into the OT model.
            PrestacionDocOT_MPE modelo = new PrestacionDocOT_MPE()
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
        /// Método para eliminar documento
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <returns>Ruta</returns>
        public string EliminarPrestacionDocumentoOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The path is read before the OT row is deleted. A null row throws before the delete
            // runs.
            string ruta = SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento).RUTA;
            _procesoDocumentoBD.EliminarPrestacionDocOT(codPrestacion, codTipoDocumento);
            return ruta;
        }

        /// <summary>
        /// Método para guardar cumplimiento de pension
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="codCriterio">Parámetro para codCriterio</param>
        /// <param name="Cumple">Parámetro para Cumple</param>
        /// <param name="EsAprobacionFinal">Parámetro para EsAprobacionFinal</param>
        public string GuardarCumpleOT(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, string Cumple, bool EsAprobacionFinal)
        {
            // Same stage handling as GuardarCumplePension, with its own permission keys and the OT
            // data methods.
            decimal fase;

            if (EsAprobacionFinal)
                PrestacionPrc.ValidarPermiso(Motor, "CumpleOTSus", "U");
            else
                PrestacionPrc.ValidarPermiso(Motor, "CumpleOTVal", "U");

            PresDocOTCriterio_MPE presDocOTCriterio = new PresDocOTCriterio_MPE();

            if (EsAprobacionFinal)
                fase = 2;
            else
                fase = 1;

            // Looks up the mark for this document, criterion and stage, then updates it if found
            // or inserts it otherwise.
            presDocOTCriterio = _procesoDocumentoBD.SeleccionarCumpleOT(codPrestacion, codTipoDocumento, codCriterio, fase);


            if (presDocOTCriterio != null)
            {
                presDocOTCriterio.FASE = fase;
                _procesoDocumentoBD.ActualizarCumpleOT(presDocOTCriterio, Cumple);
            }
            else
            {
                presDocOTCriterio = new PresDocOTCriterio_MPE()
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = Cumple,
                    FASE = fase
                };
                _procesoDocumentoBD.InsertarCumpleOT(presDocOTCriterio);
            }

            // Returns the OT document's verdict for this stage, or an empty string when marks are
            // still missing.
            return ConfirmarDocumentoEsValidoOT(codPrestacion, codTipoDocumento, fase);
        }

        /// <summary>
        /// Método para verificar si el documento es valido
        /// </summary>
        /// <param name="codPrestacion">Parámetro para codPrestacion</param>
        /// <param name="codTipoDocumento">Parámetro para codTipoDocumento</param>
        /// <param name="fase">Parámetro para fase</param>
        private string ConfirmarDocumentoEsValidoOT(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            string EsValido = string.Empty;
            List<CriterioDocOT_MPE> lstCriterios = _procesoDocumentoBD.SeleccionarCriterioDocOT(codPrestacion, codTipoDocumento, fase);
            List<decimal> lstCodCriterios = lstCriterios.Select(x => x.CODCRITERIODOCUMENTO).ToList();

            List<PresDocOTCriterio_MPE> presDocOTCriterioLst = _procesoDocumentoBD.SeleccionarDocOTCriterio(codPrestacion, codTipoDocumento, lstCodCriterios, fase);

            int totalCriterios = lstCodCriterios.Count();
            int totalCriteriosRegistro = presDocOTCriterioLst.Count();

            // Same rule as ConfirmarDocumentoEsValido: the verdict is written only when the count
            // of marks matches the count of criteria, and zero criteria gives "S".
            if (totalCriterios == totalCriteriosRegistro)
            {
                int totalCriteriosRegistroSi = presDocOTCriterioLst.Count(x => x.CUMPLE == "S");

                EsValido = totalCriteriosRegistro == totalCriteriosRegistroSi ? "S" : "N";
                _procesoDocumentoBD.ActualizarDocumentoEsValidoOT(codPrestacion, codTipoDocumento, EsValido);
            }

            return EsValido;
        }
        #endregion

        #region Sharepoint
        /// <summary>
        /// Builds the client context once per instance from three appSettings entries: site URL,
        /// user and password. Later calls return immediately, so every SharePoint method in this
        /// class reuses the same context and credentials.
        /// </summary>
        private void CargarContextoSP()
        {
            if (_sharepointContext == null)
            {
                string sharepointUrlSitio = ConfigurationManager.AppSettings["SharepointUrlSitio"];
                string sharepointUsuario = ConfigurationManager.AppSettings["SharepointUsuario"];
                string sharepointClave = ConfigurationManager.AppSettings["SharepointClave"];

                // Leaves the process-wide setting alone when it is SystemDefault. Any other value
                // is replaced by TLS 1.2 for every connection in the process, not just this
                // context.
                if(System.Net.ServicePointManager.SecurityProtocol != System.Net.SecurityProtocolType.SystemDefault)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                _sharepointContext = new Microsoft.SharePoint.Client.ClientContext(sharepointUrlSitio);

                // SharePointOnlineCredentials takes the password as a SecureString, so the
                // configured value is copied into one character by character. A missing setting
                // makes ToCharArray throw on null.
                var passWord = new System.Security.SecureString();

                foreach (char c in sharepointClave.ToCharArray())
                    passWord.AppendChar(c);

                _sharepointContext.Credentials = new Microsoft.SharePoint.Client.SharePointOnlineCredentials(sharepointUsuario, passWord);
            }
        }

        /// <summary>
        /// Makes sure the folder for tipoCarpeta exists inside the benefit's folder in the
        /// "Prestaciones" list, creating either level when it is missing. Returns the inner folder
        /// with its name, files and subfolders loaded.
        /// </summary>
        private Microsoft.SharePoint.Client.Folder ValidarCarpetaSP(decimal codPrestacionEconomica, EnumPESharepointCarpeta sharepointCarpeta)
        {
            CargarContextoSP();

            Microsoft.SharePoint.Client.Folder rootFolder;

            #region Folder Primer Nivel
            Microsoft.SharePoint.Client.List titulos = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            rootFolder = titulos.RootFolder;
            // The client library only queues Load requests. Properties become readable after
            // ExecuteQuery, so each Load is followed by a round trip before the collection is
            // searched.
            _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            // Folder names are compared exactly with the decimal's ToString, so a code of 120m
            // looks for "120" while 120.0m would look for "120.0".
            if (!rootFolder.Folders.Any(x => x.Name == codPrestacionEconomica.ToString()))
            {
                // After the Add is sent, the collection is loaded again so the new folder shows up
                // in the search that follows.
                rootFolder.Folders.Add(codPrestacionEconomica.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            var prestacionFolder = rootFolder.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomica.ToString());
            #endregion

            #region Folder Segundo Nivel            
            _sharepointContext.Load(prestacionFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            // The enum's member name is the folder name, matching the RUTA values the read and
            // delete methods parse back.
            if (!prestacionFolder.Folders.Any(x => x.Name == sharepointCarpeta.ToString()))
            {
                prestacionFolder.Folders.Add(sharepointCarpeta.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(prestacionFolder, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            var carpetaFolder = prestacionFolder.Folders.FirstOrDefault(x => x.Name == sharepointCarpeta.ToString());
            #endregion

            // Files are loaded here so callers can match a file by name without another request.
            _sharepointContext.Load(carpetaFolder, k => k.Name, k => k.Files, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            return carpetaFolder;
        }

        /// <summary>
        /// Same as the enum overload but accepts any folder name. CopiarFolderSP uses it with names
        /// taken from an existing benefit folder.
        /// </summary>
        private Microsoft.SharePoint.Client.Folder ValidarCarpetaSP(decimal codPrestacionEconomica, string sharepointCarpeta)
        {
            CargarContextoSP();

            Microsoft.SharePoint.Client.Folder rootFolder;

            #region Folder Primer Nivel
            Microsoft.SharePoint.Client.List titulos = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            rootFolder = titulos.RootFolder;
            _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            if (!rootFolder.Folders.Any(x => x.Name == codPrestacionEconomica.ToString()))
            {
                rootFolder.Folders.Add(codPrestacionEconomica.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            var prestacionFolder = rootFolder.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomica.ToString());
            #endregion

            #region Folder Segundo Nivel            
            _sharepointContext.Load(prestacionFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            if (!prestacionFolder.Folders.Any(x => x.Name == sharepointCarpeta.ToString()))
            {
                prestacionFolder.Folders.Add(sharepointCarpeta.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(prestacionFolder, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            var carpetaFolder = prestacionFolder.Folders.FirstOrDefault(x => x.Name == sharepointCarpeta.ToString());
            #endregion

            _sharepointContext.Load(carpetaFolder, k => k.Name, k => k.Files, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            return carpetaFolder;
        }

        /// <summary>
        /// A lookup-only variant that never creates anything. It returns null when the benefit
        /// folder is absent, otherwise the benefit folder with its subfolders loaded.
        /// </summary>
        private Microsoft.SharePoint.Client.Folder ValidarCarpetaSP(decimal codPrestacionEconomica)
        {
            CargarContextoSP();

            Microsoft.SharePoint.Client.Folder rootFolder;

            #region Folder Primer Nivel
            Microsoft.SharePoint.Client.List titulos = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            rootFolder = titulos.RootFolder;
            _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            if (!rootFolder.Folders.Any(x => x.Name == codPrestacionEconomica.ToString()))
                return null;

            var prestacionFolder = rootFolder.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomica.ToString());
            #endregion
            
            _sharepointContext.Load(prestacionFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            return prestacionFolder;
        }

        /// <summary>
        /// Finds the file through its database row, where RUTA gives the folder and NOMBRE the file
        /// name. Returns the download stream, which the caller owns.
        /// </summary>
        public Stream CargarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            CargarContextoSP();

            PrestacionDocumento_MPE prestacionDocumento = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            // RUTA is parsed into a folder type, ignoring case. A value that is neither a member
            // name nor a number throws, and a null RUTA throws ArgumentNullException.
            EnumPESharepointCarpeta tipoCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);            

            // Even a read goes through ValidarCarpetaSP, which creates missing folders. In that
            // case the file search below finds nothing.
            var carpetaFolder = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);


            var archivoDocumento = carpetaFolder.Files.FirstOrDefault(x=> x.Name == prestacionDocumento.NOMBRE);

            // A missing file is an error here, whereas the delete methods skip it.
            if (archivoDocumento == null) throw new ApplicationException("No fue posible cargar el documento " + prestacionDocumento.NOMBRE);

            var fileUrl = archivoDocumento.ServerRelativeUrl;
            // OpenBinaryDirect downloads straight from the server-relative URL, without a separate
            // ExecuteQuery.
            var fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_sharepointContext, fileUrl);

            return fileInformation.Stream;
        }

        /// <summary>
        /// Same as CargarDocumentoSP, but the row, RUTA and NOMBRE come from the fallo table.
        /// </summary>
        public Stream CargarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            CargarContextoSP();

            PrestacionDocumentoFallo_MPE prestacionDocumento = SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);
            EnumPESharepointCarpeta tipoCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);

            var carpetaFolder = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);


            var archivoDocumento = carpetaFolder.Files.FirstOrDefault(x => x.Name == prestacionDocumento.NOMBRE);

            if (archivoDocumento == null) throw new ApplicationException("No fue posible cargar el documento " + prestacionDocumento.NOMBRE);

            var fileUrl = archivoDocumento.ServerRelativeUrl;
            var fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_sharepointContext, fileUrl);

            return fileInformation.Stream;
        }


        /// <summary>
        /// Uploads into the folder for tipoCarpeta, creating the folder path if needed. Overwrite
        /// is true, so an existing file with the same name is replaced.
        /// </summary>
        public void InsertarDocumentoSP(decimal codPrestacionEconomica, EnumPESharepointCarpeta tipoCarpeta, string archivoNombre, Stream stream)
        {
            CargarContextoSP();                       

            var carpetaFolder = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);

            // Path.Combine joins the folder's server-relative URL and the file name into the
            // target address.
            var archivoUrl = Path.Combine(carpetaFolder.ServerRelativeUrl, archivoNombre);
            Microsoft.SharePoint.Client.File.SaveBinaryDirect(_sharepointContext, archivoUrl, stream, true);
        }

        /// <summary>
        /// Needs the database row to find the file, so it has to run before Eliminar removes that
        /// row.
        /// </summary>
        public void EliminarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            CargarContextoSP();

            PrestacionDocumento_MPE prestacionDocumento = Seleccionar(codPrestacionEconomica, codTipoDocumento);
            EnumPESharepointCarpeta tipoCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);

            var carpetaFolder = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);

            var archivoDocumento = carpetaFolder.Files.FirstOrDefault(x => x.Name == prestacionDocumento.NOMBRE);

            // A file that is already gone is skipped without error.
            if (archivoDocumento != null)
            {
                archivoDocumento.DeleteObject();
                _sharepointContext.ExecuteQuery();
            }
        }

        /// <summary>
        /// Fallo counterpart of EliminarDocumentoSP. It reads the fallo row, so it has to run
        /// before EliminarFallo.
        /// </summary>
        public void EliminarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            CargarContextoSP();

            PrestacionDocumentoFallo_MPE prestacionDocumento = SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);
            EnumPESharepointCarpeta tipoCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);

            var carpetaFolder = ValidarCarpetaSP(codPrestacionEconomica, tipoCarpeta);

            var archivoDocumento = carpetaFolder.Files.FirstOrDefault(x => x.Name == prestacionDocumento.NOMBRE);

            if (archivoDocumento != null)
            {
                archivoDocumento.DeleteObject();
                _sharepointContext.ExecuteQuery();
            }
        }


        /// <summary>
        /// Copies the reference benefit's files into the folder of codPrestacionEconomica, one
        /// subfolder at a time. Nothing happens when the reference benefit has no folder.
        /// </summary>
        public void CopiarFolderSP(decimal codPrestacionEconomica, decimal codPrestacionEconomicaRef)
        {
            CargarContextoSP();
            Microsoft.SharePoint.Client.Folder rootFolder;

            #region Folder Primer Nivel
            Microsoft.SharePoint.Client.List titulos = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            rootFolder = titulos.RootFolder;
            _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            if (rootFolder.Folders.Any(x => x.Name == codPrestacionEconomicaRef.ToString()))
            {
                var prestacionFolderRef = rootFolder.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomicaRef.ToString());

                _sharepointContext.Load(prestacionFolderRef, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();

                string sharepointUrlSitio = ConfigurationManager.AppSettings["SharepointUrlSitio"];
                // Only files inside the reference benefit's first-level subfolders are copied.
                // Files lying directly in the benefit folder and any deeper subfolders are not
                // walked.
                foreach (Microsoft.SharePoint.Client.Folder carpetaFolderRef in prestacionFolderRef.Folders)
                {
                    // This call creates the matching target subfolder when it is missing. The
                    // returned folder is not used afterwards.
                    var carpetaFolder = ValidarCarpetaSP(codPrestacionEconomica, carpetaFolderRef.Name);
                    // Loads the reference subfolder again, this time with its Files, so they can
                    // be enumerated.
                    var carpetaFolderRef1 = ValidarCarpetaSP(codPrestacionEconomicaRef, carpetaFolderRef.Name);

                    foreach (Microsoft.SharePoint.Client.File archivoRef in carpetaFolderRef1.Files)
                    {
                        // Source and target addresses are built from the site URL setting, the
                        // list name, the benefit code, the subfolder and the file name. Overwrite
                        // is true, so existing target files are replaced.
                        Microsoft.SharePoint.Client.MoveCopyUtil.CopyFile(_sharepointContext, Path.Combine(sharepointUrlSitio, "Prestaciones", codPrestacionEconomicaRef.ToString(), carpetaFolderRef.Name, archivoRef.Name), Path.Combine(sharepointUrlSitio, "Prestaciones", codPrestacionEconomica.ToString(), carpetaFolderRef.Name, archivoRef.Name), true, new Microsoft.SharePoint.Client.MoveCopyOptions());
                        // Each file copy is sent in its own round trip.
                        _sharepointContext.ExecuteQuery();
                    }
                }
            }            
            #endregion            
        }

        /// <summary>
        /// Deletes the benefit's whole folder, including every subfolder and file in it, and does
        /// nothing when the folder does not exist. Database rows are not touched.
        /// </summary>
        public void EliminarFolderSP(decimal codPrestacionEconomica)
        {
            CargarContextoSP();
            Microsoft.SharePoint.Client.Folder rootFolder;

            #region Folder Primer Nivel
            Microsoft.SharePoint.Client.List titulos = _sharepointContext.Web.Lists.GetByTitle("Prestaciones");
            rootFolder = titulos.RootFolder;
            _sharepointContext.Load(rootFolder, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();

            if (rootFolder.Folders.Any(x => x.Name == codPrestacionEconomica.ToString()))
            {
                var prestacionFolderRef = rootFolder.Folders.FirstOrDefault(x => x.Name == codPrestacionEconomica.ToString());
                prestacionFolderRef.DeleteObject();
                _sharepointContext.ExecuteQuery();
            }
            #endregion            
        }
        #endregion
    }
}
