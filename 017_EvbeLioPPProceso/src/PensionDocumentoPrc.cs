/*
 * Manages pensioner supporting documents, combining permission checks, file storage through
 * PensionDocumentoNasPrc and persistence through PensionDocumentoBD instances that the methods
 * open and dispose within their own calls. An upload gets a generated file name and is stored
 * under a folder for each vinculación before the record is inserted or updated. An update first
 * copies the previous file into a "Copia" subfolder and writes a history row that points at that
 * copy. ActualizarEstado can add pensioner marks (activation, withdrawal, suspension through the
 * invalidity check), e-mails and payroll novelties for schooling periods, which are added as "P"
 * and confirmed separately.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using EVROLIN.HG.Comun;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using NovPeriodica_MCL = EvbeLio.CL.Modelo.NovPeriodica_MCL;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using TipoDocumento_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;

namespace EvbeLio.PP.Proceso
{
    public class PensionDocumentoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Document type codes used when no list is configured. CargarDocumentoLista joins them, in
        /// this order, as "5,1,3,7,4,8,9" and uses that as the default for the PEN_TIPDOCLIS
        /// setting. CargarDocumentoListaExportar uses the list directly when its filter has no
        /// type.
        /// </summary>
        private static readonly List<decimal> DocumentosPorDefecto = new List<decimal>
        { 5, 1, 3, 7, 4, 8, 9 };

        /// <summary>
        /// When false, every Permiso call in this class is skipped. The esPensionado flags derived
        /// from the coordinator permission then start and stay false, so CargarDocumentoDetalle
        /// applies no assigned-user restriction and CargarDocumentoLista reports PuedeGestionar as
        /// false.
        /// </summary>
        private readonly bool _validarPermisos;

        /// <summary>
        /// validarPermisos defaults to true. With false, all permission checks and coordinator
        /// probes below are bypassed.
        /// </summary>
        public PensionDocumentoPrc(EVROLIN.HG.BD.Motor MotorBD, bool validarPermisos = true) : base(MotorBD)
        {
            this._validarPermisos = validarPermisos;
        }

        /// <summary>
        /// Nothing of its own is released; the empty disposing branch leaves all cleanup to
        /// BasePrc.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads one document by key with no permission check. Actualizar, Eliminar and Descargar
        /// build on it, and the latter two turn a null result into an ApplicationException.
        /// </summary>
        public PensionDocumento_MPP Seleccionar(decimal codPensionDocumento)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.Seleccionar(codPensionDocumento);
            }
        }

        /// <summary>
        /// Fills the list filter. The coordinator permission is probed: if Permiso throws, the
        /// caller is treated as a pensioner and the BD query receives true; if it passes, or checks
        /// are disabled, the query receives false.
        /// </summary>
        public void CargarFiltro(PensionDocumentosFiltro_M modeloFiltro)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "S");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var esPensionado = this._validarPermisos;
                if (_validarPermisos)
                {
                    try
                    {
                        // Any exception from this call, not only a permission denial, lands in the
                        // catch and is taken as meaning the caller is not a coordinator.
                        Motor.Seguridad.Permiso("CoordinadorDocumentosPensionado", "U");
                        esPensionado = false;
                    }
                    catch
                    {
                        esPensionado = true;
                    }
                }
                modeloFiltro.FiltroLista = pensionDocumentoBD.CargarFiltro(modeloFiltro, esPensionado);
            }
        }

        /// <summary>
        /// Loads the document list of one vinculación together with employee data and the current
        /// user. Here the coordinator probe sets the flag the other way round: success gives true
        /// and failure gives false. The result is exposed as PuedeGestionar instead of being sent
        /// to the query.
        /// </summary>
        public void CargarDocumentoLista(PensionDocumentosEditar_M modelo)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "S");

            var esPensionado = this._validarPermisos;
            if (_validarPermisos)
            {
                try
                {
                    Motor.Seguridad.Permiso("CoordinadorDocumentosPensionado", "U");
                    esPensionado = true;
                }
                catch
                {
                    esPensionado = false;
                }
                
            }

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var empleado = pensionDocumentoBD.CargarEmpleado(modelo.NumVinculacion);
                // A vinculación with no employee leaves CodEmpleado at 0 and Empleado null rather
                // than failing, and the document list is still loaded.
                modelo.CodEmpleado = empleado?.CODEMPLEADO ?? 0;
                modelo.Empleado = empleado?.EMPLEADO;
                modelo.Usuario = Motor.Certificado.Usuario;
                modelo.PuedeGestionar = esPensionado;

                var lista = string.Join(",", DocumentosPorDefecto.Select(x => x.ToString()));
                // The configured PEN_TIPDOCLIS value, or the joined default, is split on commas
                // and each part is parsed with decimal.Parse. An empty part, for example from a
                // trailing comma, or a non-numeric part throws FormatException.
                var listaTipoDoc = Motor.LeerConfiguracion2("PEN_TIPDOCLIS", lista)
                    .Split(',').Select(decimal.Parse).ToList();

                modelo.PensionDocumentoLista = pensionDocumentoBD.CargarDocumentoLista(modelo.NumVinculacion, listaTipoDoc);
            }
        }

        /// <summary>
        /// Produces the export string through the BD layer. With no type in the filter it uses
        /// DocumentosPorDefecto directly rather than the configured PEN_TIPDOCLIS list; with a type
        /// it exports only that one.
        /// </summary>
        public string CargarDocumentoListaExportar(PensionDocumentosFiltro_M modeloFiltro)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "S");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                List<decimal> listaTipoDoc;
                if (!modeloFiltro.CodTipoDocumento.HasValue)
                    listaTipoDoc = DocumentosPorDefecto;
                else
                    listaTipoDoc = new List<decimal> { modeloFiltro.CodTipoDocumento.Value };

                return pensionDocumentoBD.CargarDocumentoListaExportar(modeloFiltro, listaTipoDoc);
            }
        }

        /// <summary>
        /// Keeps only the text after the last dot of the uploaded name as the extension. For
        /// example, "acta.final.pdf" with vinculación 123 and type 7 gives "PENDOC-VIN123-TD7.pdf".
        /// A name with no dot is used whole as the extension. Every upload of one type for one
        /// vinculación gets the same name whenever the extension matches.
        /// </summary>
        public string ObtenerNombreArchivoNuevo(string archivoNombreActual, decimal numVinculacion, decimal codPensionTipoDocumento)
        {
            var nombreSplit = archivoNombreActual.Split('.');
            var extention = nombreSplit[nombreSplit.Length - 1];
            return $"PENDOC-VIN{numVinculacion}-TD{codPensionTipoDocumento}.{extention}";
        }

        /// <summary>
        /// Same pattern with the history consecutive appended, so each archived copy gets its own
        /// name. For example, consecutive 45 gives "PENDOC-VIN123-TD7-45.pdf". Actualizar uses it
        /// for the files placed in the Copia folder.
        /// </summary>
        public string ObtenerNombreArchivoCopia(string archivoNombreActual, decimal numVinculacion, decimal codPensionTipoDocumento, decimal consecutivoHistorico)
        {
            var nombreSplit = archivoNombreActual.Split('.');
            var extention = nombreSplit[nombreSplit.Length - 1];
            return $"PENDOC-VIN{numVinculacion}-TD{codPensionTipoDocumento}-{consecutivoHistorico}.{extention}";
        }

        /// <summary>
        /// Stores the file first and only then fills and inserts the record. The row keeps both the
        /// generated name and the name the user uploaded.
        /// </summary>
        public void Insertar(PensionDocumento_MPP pensionDocumento, decimal numVinculacion, decimal codPensionTipoDocumento, string archivoNombreActual, Stream file, string primerObservacion, string usuarioAsignado = default)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "I");

            var archivoNombreCarga = ObtenerNombreArchivoNuevo(archivoNombreActual, numVinculacion, codPensionTipoDocumento);
            PensionDocumentoNasPrc pensionDocumentoNasPrc = new PensionDocumentoNasPrc();
            // "#0" prints the vinculación as a whole number without group separators. For example,
            // 123 gives the folder Pensionado plus 123, joined with the platform separator.
            var rutaArchivo = Path.Combine("Pensionado", numVinculacion.ToString("#0"));
            pensionDocumentoNasPrc.CargarDocumento(rutaArchivo, file, archivoNombreCarga);

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                pensionDocumento.NUMVINCULACION = numVinculacion;
                pensionDocumento.CODPENSIONTIPODOCUMENTO = codPensionTipoDocumento;
                pensionDocumento.NOMBRE = archivoNombreCarga;
                pensionDocumento.NOMBREORIGINAL = archivoNombreActual;
                pensionDocumento.RUTA = rutaArchivo;
                // New records start in state 1, the state that Actualizar labels Pendiente.
                pensionDocumento.CODPENSIONDOCUMENTOESTADO = 1;
                pensionDocumento.FECHAULTIMACARGA = DateTime.Now;
                // An explicitly given user wins. Otherwise UsuarioAsignar picks one for the type,
                // and it throws when the role has no user; by then the file has already been
                // uploaded.
                pensionDocumento.USUARIOASIGNADO = usuarioAsignado ?? UsuarioAsignar(pensionDocumentoBD, codPensionTipoDocumento);
                pensionDocumento.USUARIOCARGA = Motor.Certificado.Usuario;
                pensionDocumento.ORIGENCARGA = "Solicitud de Pensionado";
                pensionDocumentoBD.Insertar(pensionDocumento, primerObservacion);
            };
        }

        /// <summary>
        /// Builds the role object from the type, so type 7 gives "GestionarDocumentosPensionado-7",
        /// and searches it with module "U" and state list {1}. A null or blank result raises an
        /// ApplicationException naming the role, so no document is inserted without an assignee. It
        /// takes the caller's open BD instance instead of opening one.
        /// </summary>
        public string UsuarioAsignar(PensionDocumentoBD pensionDocumentoBD, decimal codPensionTipoDocumento)
        {
            var rolObjeto = $"GestionarDocumentosPensionado-{codPensionTipoDocumento}";
            var modulo = "U";
            var listaEstados = new List<decimal> { 1 };
            var usuarioAsignar = pensionDocumentoBD.BuscarUsuarioAsignar(rolObjeto, modulo, listaEstados);

            if (string.IsNullOrWhiteSpace(usuarioAsignar))
                throw new ApplicationException(
                    $"Error asignando usuario a la gestión de documentos de un pensionado. No existen usuarios asignados al rol objeto {rolObjeto}.");

            return usuarioAsignar;
        }

        /// <summary>
        /// Loads the distribution filter, requiring the coordinator update permission when checks
        /// are on. The query is restricted to states 1 and 5.
        /// </summary>
        public void CargarFiltroReparto(FiltroRepartoPensionDocumentosViewModel filtro)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("CoordinadorDocumentosPensionado", "U");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var estadosPermitidos = new List<decimal> { 1, 5 };
                filtro.FiltroLista = pensionDocumentoBD.CargarFiltroReparto(filtro, estadosPermitidos);
            }
        }

        /// <summary>
        /// Replaces a document's data and optionally its file, and records a history row. The
        /// stored row is read first, so that without a new file the record keeps its stored name,
        /// original name and route whatever the caller passed. The record must exist, because
        /// docActual is used right away.
        /// </summary>
        public void Actualizar(PensionDocumento_MPP pensionDocumento, decimal numVinculacion, decimal codPensionTipoDocumento, string nombreActual, Stream file, bool existe, decimal codEstadoRespuesta)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "U");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                // Se obtiene los valores almacenados actualmente del documento
                PensionDocumento_MPP docActual = Seleccionar(pensionDocumento.CODPENSIONDOCUMENTO);
                pensionDocumento.NOMBRE = docActual.NOMBRE;
                pensionDocumento.NOMBREORIGINAL = docActual.NOMBREORIGINAL;
                pensionDocumento.RUTA = docActual.RUTA;

                // The consecutive is fetched before any file work because it is both the history
                // key and the suffix of the archived copy's name. It is fetched even when no file
                // is replaced.
                var consecutivoHistorico = pensionDocumentoBD.ObtenerConsecutivoHistorico();

                // A file is replaced only when both a name and a stream are given. Otherwise the
                // stored file stays, and the history row points at the same file as the record.
                if (!string.IsNullOrWhiteSpace(nombreActual) && file != null)
                {
                    // Copia de archivo
                    PensionDocumentoNasPrc pensionDocumentoNasPrc = new PensionDocumentoNasPrc();
                    var rutaArchivoAlmacenado = Path.Combine("Pensionado", numVinculacion.ToString("#0"), "Copia");
                    var archivoNombreAlmacenado = ObtenerNombreArchivoCopia(nombreActual, numVinculacion, codPensionTipoDocumento, consecutivoHistorico);
                    // The previous file is copied from the route and name stored in the row into
                    // Pensionado/vinculación/Copia under the numbered name.
                    pensionDocumentoNasPrc.CopiarDocumento(docActual.RUTA, docActual.NOMBRE, rutaArchivoAlmacenado, archivoNombreAlmacenado);

                    // Carga de archivo
                    var rutaArchivoNuevo = Path.Combine("Pensionado", numVinculacion.ToString("#0"));
                    var archivoNombreNuevoCompleto = ObtenerNombreArchivoNuevo(nombreActual, numVinculacion, codPensionTipoDocumento);
                    // The upload must come after the copy. The new name equals the old one when
                    // the type and extension are unchanged, so reversing the steps would overwrite
                    // the old file before archiving it.
                    pensionDocumentoNasPrc.CargarDocumento(rutaArchivoNuevo, file, archivoNombreNuevoCompleto);
                    pensionDocumento.NOMBRE = archivoNombreNuevoCompleto;
                    pensionDocumento.NOMBREORIGINAL = nombreActual;
                    pensionDocumento.RUTA = rutaArchivoNuevo;

                    // Actualización de doc histórico actual con archivo anterior
                    docActual.NOMBRE = archivoNombreAlmacenado;
                    // From here docActual describes the archived copy. Its name and route feed the
                    // history row, while NOMBREORIGINAL stays the name of the previous upload.
                    docActual.NOMBREORIGINAL = docActual.NOMBREORIGINAL;
                    docActual.RUTA = rutaArchivoAlmacenado;
                }

                // Every update returns the document to state 1 and stamps the load time, whatever
                // state it had before.
                pensionDocumento.NUMVINCULACION = numVinculacion;
                pensionDocumento.CODPENSIONTIPODOCUMENTO = codPensionTipoDocumento;
                pensionDocumento.CODPENSIONDOCUMENTOESTADO = 1; // Pendiente
                pensionDocumento.FECHAULTIMACARGA = DateTime.Now;

                // Origin and loading user are set only when the caller reports that the document
                // did not exist. Otherwise they keep what the incoming object carries.
                if (!existe)
                {
                    pensionDocumento.ORIGENCARGA = "Solicitud de Pensionado";
                    pensionDocumento.USUARIOCARGA = Motor.Certificado.Usuario;
                }

                // Copiamos pensionDocumento debido al cambio de datatipe de algunos campos
                PensionDocumento_H_MPP pensionDocumentoHist = CopiarAModeloHistorico(pensionDocumento, codEstadoRespuesta);
                
                // The history row copies the new values, but takes its key from the consecutive,
                // its state from codEstadoRespuesta rather than 1, and its file fields from
                // docActual. That is the archived copy when a file was replaced, or the unchanged
                // stored file otherwise.
                pensionDocumentoHist.CODPENSIONDOCUMENTO_H = consecutivoHistorico;
                pensionDocumentoHist.NOMBRE = docActual.NOMBRE;
                pensionDocumentoHist.NOMBREORIGINAL = docActual.NOMBREORIGINAL;
                pensionDocumentoHist.RUTA = docActual.RUTA;

                // The record and its history row are written in a single BD call after all file
                // operations have finished.
                pensionDocumentoBD.Actualizar(pensionDocumento, pensionDocumentoHist);
            };
        }

        /// <summary>
        /// Called by ActualizarEstado for approved type 4 documents. It requires a pensioner
        /// percentage and checks whether the document and pensioner percentages fall in different
        /// ranges configured for the pension's benefit type. Only on such a change does it either
        /// mark a possible suspension or send the PENDOCCAMPINVA e-mail. The returned flag goes to
        /// the BD state update.
        /// </summary>
        private bool ValidacionPorcentajeInvalidez(decimal codPensionDocumento, decimal numVinculacion, DateTime? fecha)
        {
            // Se valida el porcentaje de invalidez en caso de que el empleado tenga una pensión Invalidez.
            using (PensionadoConsultaBD pensionadoBD = new PensionadoConsultaBD(this.Motor))
            {
                var pensionado = pensionadoBD.SeleccionarPensionado(numVinculacion);
                if(pensionado.PORCENTAJEINVALIDEZ == null)
                    throw new ApplicationException("El empleado no tiene un porcentaje de invalidez histórico, actualice el porcentaje de invalidez e inténtelo nuevamente.");

                // A pensioner without CODPENSION looks up pension 0. When no pension comes back,
                // the range check is skipped and false is returned.
                Pension_MPP pension = pensionadoBD.SeleccionarPension(pensionado.CODPENSION.GetValueOrDefault());

                bool esCambioRangoPorcentaje = false;
                if (pension != null)
                {
                    //Documentación porcentaje invalidez.
                    //Se trae la rango porcentaje parametrizado por las condiciones de pensión (Si un documento esta en un rango diferente al actual, se cambia su estado a "Requiere respuesta de pensionado")
                    using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(this.Motor))
                    {
                        var pensionDocumento = pensionDocumentoBD.Seleccionar(codPensionDocumento);
                        // Both the document's and the pensioner's percentages are cast from
                        // nullable, so the document must carry a stored PORCENTAJEINVALIDEZ for
                        // this call to proceed.
                        esCambioRangoPorcentaje = pensionDocumentoBD.ValidarCambioRangoPorcentaje(pension.CODTIPOPRESTACION, (decimal)pensionDocumento.PORCENTAJEINVALIDEZ, (decimal)pensionado.PORCENTAJEINVALIDEZ);
                        if (esCambioRangoPorcentaje)
                        {
                            //Si el rango es diferente, obtengo el rango porcentaje de la prestación con la cesantía actual.
                            var rangoPorcentajeBD = pensionDocumentoBD.ObtenerRangoPorcentajesPorTipoPension(pension.CODTIPOPRESTACION, (decimal)pensionDocumento.PORCENTAJEINVALIDEZ);
                            if (rangoPorcentajeBD == null)
                                throw new ApplicationException("No hay un rango de porcentaje de invalidez de documentos parametrizado para este tipo de pensión.");

                            // True when the document's percentage exceeds the pensioner's stored
                            // one, for example 60 against 45. The suspension path runs only when
                            // this is false and the range has ESSUSPENSION "S".
                            var esCambioPorcentaje = pensionDocumento.PORCENTAJEINVALIDEZ.Value > pensionado.PORCENTAJEINVALIDEZ.Value;
                            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(this.Motor))
                            {
                                //Validación en el tipo documento editado fue RELACIÓN DE INVALIDEZ
                                if (rangoPorcentajeBD.ESSUSPENSION == "S" && !esCambioPorcentaje)
                                {
                                    // A pensioner already in a suspended situation gets neither a
                                    // new mark nor an e-mail.
                                    if (!pensionadoPrc.EnSituacionLaboralSuspendido(numVinculacion))
                                    {
                                        // Only the first configured action of type 5 is used. It
                                        // is accepted when it only marks (SOLOMARCAR "S") or when
                                        // it carries both a novelty and a labour situation, and
                                        // only a full mark needs the date passed in.
                                        var acciones = pensionadoPrc.SeleccionarPensionadoAccionXTipo(5); // TIPO ACCION: Certificados
                                        var accionPensionado = acciones?.FirstOrDefault();
                                        if (accionPensionado == null || (accionPensionado.SOLOMARCAR != "S" && (accionPensionado.CODVINCULACIONNOVEDAD == null || accionPensionado.CODSITUACIONLABORAL == null)))
                                            throw new ApplicationException("La configuración para esta acción de suspensión no se encuentra o esta incompleta. Acción: Disminuye porcentaje capacidad laboral");

                                        if (accionPensionado.SOLOMARCAR != "S" && fecha == null)
                                            throw new ApplicationException("La fecha para aplicar la suspensión esta vacía. Acción: Disminuye porcentaje capacidad laboral");

                                        // A mark-only action passes nulls for situation, novelty
                                        // and date. The full mark casts the configured values,
                                        // which were checked for null above.
                                        if (accionPensionado.SOLOMARCAR == "S")
                                        {   
                                            //Solo marca
                                            pensionadoPrc.MarcarPosibleSuspension(numVinculacion, null, null, null, accionPensionado.CODPENSIONADOACCION);

                                        }
                                        else
                                            pensionadoPrc.MarcarPosibleSuspension(numVinculacion, (decimal)accionPensionado.CODSITUACIONLABORAL, (decimal)accionPensionado.CODVINCULACIONNOVEDAD, (DateTime)fecha, accionPensionado.CODPENSIONADOACCION);

                                        // The PENDOCSUSPINVA e-mail is sent after either kind of
                                        // mark.
                                        pensionadoPrc.EnviarCorreoAPensionado(numVinculacion, "PENDOCSUSPINVA");
                                    }
                                }
                                else {
                                    // Any other range change, meaning no suspension range or a
                                    // higher document percentage, only notifies with
                                    // PENDOCCAMPINVA.
                                    pensionadoPrc.EnviarCorreoAPensionado(numVinculacion, "PENDOCCAMPINVA");
                                 }
                            }
                        }
                    }
                }

                // True only when a pension was found and ValidarCambioRangoPorcentaje reported a
                // change. The mark and e-mail steps do not alter it.
                return esCambioRangoPorcentaje;
            }
        }

        /// <summary>
        /// Each entry is passed as a document code and reassigned to usuarioAsig, opening one BD
        /// instance per entry. No permission is checked, and an empty list does nothing.
        /// </summary>
        public void AsignarMasivo(List<decimal> pensionados, string usuarioAsig)
        {
            foreach (var codPensionDocumento in pensionados)
            {
                using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(this.Motor))
                {
                    pensionDocumentoBD.ActualizarUsuarioAsignado(codPensionDocumento, usuarioAsig);
                }
            }
        }

        /// <summary>
        /// Copies field by field into the history model, whose field types differ from the live
        /// model, and replaces the state with codEstadoRespuesta. Actualizar then overrides the key
        /// and file fields. Fields not listed here, such as ESPRIMERAVEZBANCO, are not copied.
        /// </summary>
        private PensionDocumento_H_MPP CopiarAModeloHistorico(PensionDocumento_MPP pensionDocumentoActual, decimal codEstadoRespuesta)
        {
            return new PensionDocumento_H_MPP
            {
                CODPENSIONDOCUMENTO = pensionDocumentoActual.CODPENSIONDOCUMENTO,
                NUMVINCULACION = pensionDocumentoActual.NUMVINCULACION,
                CODPENSIONTIPODOCUMENTO = pensionDocumentoActual.CODPENSIONTIPODOCUMENTO,
                NOMBRE = pensionDocumentoActual.NOMBRE,
                NOMBREORIGINAL = pensionDocumentoActual.NOMBREORIGINAL,
                RUTA = pensionDocumentoActual.RUTA,
                CODPENSIONDOCUMENTOESTADO = codEstadoRespuesta,
                FECHAULTIMACARGA = pensionDocumentoActual.FECHAULTIMACARGA,
                FECHAPROXIMAACTUALIZACION = pensionDocumentoActual.FECHAPROXIMAACTUALIZACION,
                FECHAINI = pensionDocumentoActual.FECHAINI,
                FECHAFIN = pensionDocumentoActual.FECHAFIN,
                USUARIOASIGNADO = pensionDocumentoActual.USUARIOASIGNADO,
                CODTIPODOCUMENTO = pensionDocumentoActual.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = pensionDocumentoActual.NUMERODOCUMENTO,
                FECHA = pensionDocumentoActual.FECHA,
                ESTABLECIMIENTO = pensionDocumentoActual.ESTABLECIMIENTO,
                CARRERA = pensionDocumentoActual.CARRERA,
                NOSEMESTRE = pensionDocumentoActual.NOSEMESTRE,
                INTENSIDADHORARIA = pensionDocumentoActual.INTENSIDADHORARIA,
                CODENTIDADSALUDPENSIONADO = pensionDocumentoActual.CODENTIDADSALUDPENSIONADO,
                PORCENTAJEINVALIDEZ = pensionDocumentoActual.PORCENTAJEINVALIDEZ,
                CODDIAGNOSTICOPENSIONADO = pensionDocumentoActual.CODDIAGNOSTICOPENSIONADO,
                RESIDENCIA = pensionDocumentoActual.RESIDENCIA,
                FECHAVALORACION = pensionDocumentoActual.FECHAVALORACION,
                ORIGENCARGA = pensionDocumentoActual.ORIGENCARGA,
                USUARIOCARGA = pensionDocumentoActual.USUARIOCARGA,
                FECHAESTRUCTURACION = pensionDocumentoActual.FECHAESTRUCTURACION
            };
        }

        /// <summary>
        /// Deletes a document that exists and is not in state 2, which the message calls approved.
        /// The stored file is removed first, then the row through the private overload.
        /// </summary>
        public void Eliminar(decimal codPensionDocumento)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "D");

            var docActual = Seleccionar(codPensionDocumento);
            if (docActual == null)
                throw new ApplicationException($"No se encontró el registro con identificador {codPensionDocumento}");

            if (docActual.CODPENSIONDOCUMENTOESTADO == 2)
                throw new ApplicationException($"No se puede eliminar un documento en estado aprobado");

            PensionDocumentoNasPrc pensionDocumentoNasPrc = new PensionDocumentoNasPrc();
            var rutaArchivo = Path.Combine("Pensionado", docActual.NUMVINCULACION.ToString("#0"));
            // The folder is rebuilt from NUMVINCULACION rather than read from RUTA. That is the
            // same folder Insertar and Actualizar use for a record's current file.
            pensionDocumentoNasPrc.EliminarDocumento(rutaArchivo, docActual.NOMBRE);
            Eliminar(docActual.CODPENSIONDOCUMENTO, (object)null);
        }

        /// <summary>
        /// The object parameter only gives this overload a separate signature from the public one
        /// and is never read.
        /// </summary>
        private void Eliminar(decimal codPensionDocumento, object obj)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                pensionDocumentoBD.Eliminar(codPensionDocumento);
            };
        }

        /// <summary>
        /// Opens the stored file for download and returns through nombre the name the user
        /// uploaded, so the download carries that name rather than the generated PENDOC name.
        /// </summary>
        public Stream Descargar(decimal codPensionDocumento, out string nombre)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "S");

            var docActual = Seleccionar(codPensionDocumento);
            if (docActual == null)
                throw new ApplicationException($"No se encontró el documento con identificador {codPensionDocumento}");

            PensionDocumentoNasPrc pensionDocumentoNasPrc = new PensionDocumentoNasPrc();
            var rutaArchivo = Path.Combine("Pensionado", docActual.NUMVINCULACION.ToString("#0"));

            nombre = docActual.NOMBREORIGINAL;
            return pensionDocumentoNasPrc.DescargarDocumento(rutaArchivo, docActual.NOMBRE);
        }

        /// <summary>
        /// Applies a state change and its side effects in this order. First a possible activation
        /// when the pensioner is not active and an activation action references this type. Then a
        /// possible withdrawal for approved type 9, the invalidity check for approved type 4, the
        /// state update itself, and novelties for approved type 7. Finally, after the BD objects
        /// are disposed, an e-mail for state 5.
        /// </summary>
        public void ActualizarEstado(decimal codPensionDocumento, decimal codEstado, string observacionDevolucion)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "U");

            decimal codVinculacion;
            using(PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(this.Motor))
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(this.Motor))
            using (PensionadoBD bd = new PensionadoBD(this.Motor))
            {
                var pensionDocumento = pensionDocumentoBD.Seleccionar(codPensionDocumento);
                codVinculacion = pensionDocumentoBD.Seleccionar(codPensionDocumento)?.NUMVINCULACION ?? 0;

                // The activation branch below runs only when this returns false.
                var situacionActivo = pensionadoPrc.EnSituacionLaboralActivo(codVinculacion);

                // From the type 4 actions, the one whose REFERENCIA1 equals the document type
                // printed with "#0" is taken, so type 7 matches "7". With no match, accion stays
                // null and both activation and withdrawal are skipped.
                var accionesActivacion = bd.SeleccionarPensionadoAccionXTipo(4); //ACTIVACIÓN EN NÓMINA
                var accion = accionesActivacion?.FirstOrDefault(x => x.REFERENCIA1 == pensionDocumento.CODPENSIONTIPODOCUMENTO.ToString("#0"));
                if (!situacionActivo && accion != null)
                {
                    //Obtenemos la vinculación 
                    var vinculacionDet = bd.SeleccionarUltimaVinculacionDet(codVinculacion, incluyeNoConfirmado: true);

                    // For full marks, the configuration needs situation and novelty codes, and the
                    // last vinculación detail, unconfirmed ones included, needs FECHAINI. Both
                    // checks run before the state is looked at, so they can fail on any state
                    // change.
                    if (accion.SOLOMARCAR != "S" && (accion.CODVINCULACIONNOVEDAD == null || accion.CODSITUACIONLABORAL == null))
                        throw new ApplicationException("La configuración para esta acción de activación no se encuentra o esta incompleta. Acción: actualización documento");

                    if (accion.SOLOMARCAR != "S" && vinculacionDet.FECHAINI == null)
                        throw new ApplicationException("No fue posible cargar la fecha inicial para esta acción de activación. Acción: actualización documento");

                    // A mark-only action marks on every state change with a matched action,
                    // whereas a full activation is marked only when approving (state 2).
                    if (accion.SOLOMARCAR == "S")
                    {
                        //Solo marcar
                        pensionadoPrc.MarcarPosibleActivacion(codVinculacion, null, null, null, accion.CODPENSIONADOACCION);

                    }
                    else if (codEstado == 2)
                    {
                        // En caso de ser un certificado de escolaridad o secundaria, la fecha se obtiene de los periodos confirmados.
                        DateTime fecha;
                        // The activation date depends on the type. Types 3 and 4 use the
                        // document's FECHA and fall back to FECHAINI. Type 7 first requires
                        // confirmed periods, linking unlinked ones to this document, and uses the
                        // latest start among non-pending periods. Any other type uses FECHAINI.
                        switch (pensionDocumento.CODPENSIONTIPODOCUMENTO)
                        {
                            case 3: // 3 ES CERTIFICADO ESCOLARIDAD
                                fecha = pensionDocumento.FECHA ?? vinculacionDet.FECHAINI.Value;
                                break;
                            case 4: // 4 ES CERTIFICADO DE SECUNDARIA
                                fecha = pensionDocumento.FECHA ?? vinculacionDet.FECHAINI.Value;
                                break;
                            case 7: // 7 ES CERTIFICACIÓN DE ESCOLARIDAD
                                this.ValidarEscolaridadPeriodosConfirmados(codVinculacion, codPensionDocumento);
                                fecha = this.ObtenerFechaSugeridaEscolaridad(pensionDocumento.NUMVINCULACION);
                                break;
                            default:
                                fecha = (DateTime)vinculacionDet.FECHAINI;
                                break;
                        }
                        pensionadoPrc.MarcarPosibleActivacion(codVinculacion, (decimal)accion.CODSITUACIONLABORAL, (decimal)accion.CODVINCULACIONNOVEDAD, fecha, accion.CODPENSIONADOACCION);
                    }
                }

                // En caso de aprobar un registro civil de defunción, se deberá generar una acción de retiro de pago en nómina (base desarrollo para la acción de retiro).
                if (accion != null && pensionDocumento.CODPENSIONTIPODOCUMENTO == 9 && codEstado == 2)
                {
                    
                    // The withdrawal reuses the action matched by the activation lookup, so it
                    // happens only when such an action references type 9. It does not depend on
                    // the pensioner being inactive. A full mark uses the current time and the
                    // action's CODCAUSARETIRO.
                    if (accion.SOLOMARCAR == "S")
                    {
                        //Solo marca
                        pensionadoPrc.MarcarPosibleRetiro(codVinculacion, null, null, accion.CODPENSIONADOACCION, null);

                    } 
                    else
                    {
                        var fecha = DateTime.Now;
                        pensionadoPrc.MarcarPosibleRetiro(codVinculacion, accion.CODCAUSARETIRO, fecha, accion.CODPENSIONADOACCION, null);
                    }
                }

                // Se valida en caso de que sea RELACIÓN DE INVALIDEZ y esté aprobado
                bool esCambioRangoPorcentaje = false;
                // Only an approved type 4 document runs the invalidity check, and its flag goes
                // into the state update that follows.
                if(pensionDocumento.CODPENSIONTIPODOCUMENTO == 4 && codEstado == 2)
                    esCambioRangoPorcentaje = ValidacionPorcentajeInvalidez(pensionDocumento.CODPENSIONDOCUMENTO, codVinculacion, pensionDocumento.FECHA);

                // Actualiza el estado del documento
                pensionDocumentoBD.ActualizarEstado(codPensionDocumento, codEstado, observacionDevolucion, codVinculacion, esCambioRangoPorcentaje);
               
                // Genera las novedades respectivas a los periodos establecidos cuando el documento es certificado de escolaridad
                if (pensionDocumento.CODPENSIONTIPODOCUMENTO == 7 && codEstado == 2)
                {
                    // Runs after the state is written, and builds novelties from every period of
                    // the vinculación flagged EsConfirmado, not only those linked to this
                    // document.
                    this.GenerarNovedadesPeriodicas(codVinculacion);
                }
            };

            // codVinculacion, captured inside the block, is still available here after disposal.
            // PPPENDOC_ACTEST is sent only for state 5.
            if(codEstado == 5)
            { 
                using (PensionadoPrc pensionadoPrc = new PensionadoPrc(this.Motor))
                { 
                    pensionadoPrc.EnviarCorreoAPensionado(codVinculacion, "PPPENDOC_ACTEST");
                }
            }
        }

        /// <summary>
        /// Generador de novedades de escolaridad.
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación del empleado pensionado.</param>
        private void GenerarNovedadesPeriodicas(decimal numVinculacion)
        {
            // Creates one novelty per period flagged EsConfirmado, writes them, and only then
            // marks the vinculación's periods as paid. When no period qualifies, nothing is
            // written or marked.
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(this.Motor))
            {
                var periodosEscolaridad = this.SeleccionarEscolaridadPeriodos(numVinculacion);
                var periodosPorPagar = periodosEscolaridad.Where(x => x.EsConfirmado).ToList();

                if (periodosPorPagar.Any())
                {
                    var novedadesPeriodicas = this.CrearNovedadesPeriodicasPorPeriodoEscolaridad(periodosPorPagar);
                    pensionDocumentoBD.GenerarNovedadesPeriodicas(novedadesPeriodicas);
                    pensionDocumentoBD.MarcarPeriodosEscolaridadPagados(numVinculacion);
                }
            }
        }

        /// <summary>
        /// Maps each period to a payroll novelty. The concept code comes from ESCCODCPNOV with a
        /// default code, and the origin from ESCORNUM (default "20"), parsed as decimal so
        /// non-numeric text throws. The period becomes the detail origin, the value is 1 and the
        /// state "R". The filing date is the period's creation date, and the observation quotes its
        /// period count.
        /// </summary>
        private List<NovPeriodica_MCL> CrearNovedadesPeriodicasPorPeriodoEscolaridad(List<EscolaridadPeriodos_MPP> periodosPorPagar)
        {
            var novedadesPeriodicas = new List<NovPeriodica_MCL>();
            var codigoConceptoEscolaridad = this.Motor.LeerConfiguracion2("ESCCODCPNOV", "PECEESCO");
            var origenNovedad = decimal.Parse(this.Motor.LeerConfiguracion2("ESCORNUM", "20"));
            foreach (var periodoEscolaridad in periodosPorPagar)
            {
                var novPeriodica = new NovPeriodica_MCL
                {
                    CODCONCEPTO = codigoConceptoEscolaridad,
                    NUMVINCULACION = periodoEscolaridad.NUMVINCULACION,
                    FECHAINI = periodoEscolaridad.FECHAINI,
                    FECHAFIN = periodoEscolaridad.FECHAFIN,
                    ORIGEN = origenNovedad,
                    DETORIGEN = periodoEscolaridad.CODESCOLARIDADPERIODOS,
                    VALOR = 1,
                    ESTADO = "R",
                    FECHACREACION = DateTime.Now,
                    OBS = $"Pago de certificación de escolaridad - PERIODOS: {periodoEscolaridad.PERIODOS}",
                    FECHARADICACION = periodoEscolaridad.FECHACREACION,
                };
                novedadesPeriodicas.Add(novPeriodica);
            }

            return novedadesPeriodicas;
        }

        /// <summary>
        /// Lists the observations recorded for one document, behind the read permission when checks
        /// are on.
        /// </summary>
        public List<PensionDocumentoObs_MPP> SeleccionarObsLista(decimal codPensionDocumento)
        {
            if(_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "S");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.SeleccionarObsLista(codPensionDocumento);
            }
        }

        /// <summary>
        /// Adds an observation stamped with the current time and the logged user; the insert
        /// permission is required when checks are on.
        /// </summary>
        public void InsertarObs(decimal codPensionDocumento, string observaciones)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "I");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var pensionDocumentoObs = new PensionDocumentoObs_MPP
                {
                    CODPENSIONDOCUMENTO = codPensionDocumento,
                    OBSERVACIONES = observaciones,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Certificado.Usuario
                };
                pensionDocumentoBD.InsertarObs(pensionDocumentoObs);
            };
        }

        /// <summary>
        /// Returns the BD layer's PensionDocumentoVencido_M list for the given diasAviso without
        /// any permission check.
        /// </summary>
        public List<PensionDocumentoVencido_M> CargarPensionDocumentoVencidoLista(int diasAviso)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(this.Motor))
            {
                return pensionDocumentoBD.CargarPensionDocumentoVencidoLista(diasAviso);
            }
        }

        /// <summary>
        /// Fetches the observation counts for each document of a vinculación and flattens them into
        /// one string through ArmarString.
        /// </summary>
        public string ObsXDocumentoString(decimal numVinculacion)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "S");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var dic = pensionDocumentoBD.ObsXDocumento(numVinculacion);
                return ArmarString(dic);
            }
        }

        /// <summary>
        /// Writes each pair as "key,value" and joins the pairs with "|", so {3→2, 7→1} gives
        /// "3,2|7,1". An empty dictionary gives an empty string, and pairs follow the dictionary's
        /// enumeration order.
        /// </summary>
        internal static string ArmarString(Dictionary<decimal, int> dic)
        {
            var campos = new List<string>();
            foreach (var item in dic)
                campos.Add($"{item.Key},{item.Value}");

            return string.Join("|", campos);
        }

        /// <summary>
        /// Loads one document's detail. With checks on, a caller who fails the coordinator probe is
        /// treated as a pensioner and may only see documents assigned to them. That comparison also
        /// fails when the detail has no PensionDocumento, so such a caller gets an exception rather
        /// than an empty detail.
        /// </summary>
        public PensionDocumento_M CargarDocumentoDetalle(decimal numVinculacion, decimal codTipoDocumento, decimal codPensionDoc)
        {
            var esPensionado = this._validarPermisos;
            if (_validarPermisos)
            {
                try
                {
                    Motor.Seguridad.Permiso("CoordinadorDocumentosPensionado", "U");
                    esPensionado = false;
                }
                catch
                {
                    esPensionado = true;
                }

            }

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var doc = pensionDocumentoBD.SeleccionarDocumentoDetalle(numVinculacion, codTipoDocumento, codPensionDoc);
                if (doc.PensionDocumento != null)
                {
                    // An empty origin is shown as "Solicitud de Pensionado", the same origin
                    // Insertar writes.
                    doc.PensionDocumento.ORIGENCARGA = string.IsNullOrEmpty(doc.PensionDocumento.ORIGENCARGA) ? "Solicitud de Pensionado" : doc.PensionDocumento.ORIGENCARGA;
                    // Type 7 details also carry the schooling periods and type 8 details the
                    // minor-beneficiary flag; other types get no extra data.
                    switch (doc.CodTipoDocumento)
                    {
                        case 7: // CERTIFICADO DE ESCOLARIDAD
                            doc.EscolaridadPeriodos = pensionDocumentoBD.SeleccionarEscolaridadPeriodos(numVinculacion);
                            break;
                        case 8: // SOPORTE DE SECUNDARIA (Beneficiario menor de edad)
                            doc.EsBeneficiarioMenor = pensionDocumentoBD.ValidarEsBeneficiarioMenor(numVinculacion);
                            break;
                    }
                }
                if (esPensionado && doc.PensionDocumento?.USUARIOASIGNADO != Motor.Certificado.Usuario)
                    throw new ApplicationException("El usuario no esta asignado para consultar el documento.");

                return doc;
            }
        }

        /// <summary>
        /// Routes an edit. A document that does not exist and is not a new update is inserted with
        /// the upload. Otherwise the stored detail is reloaded, and Actualizar runs with either the
        /// caller's whole document (new update) or the stored document carrying only the caller's
        /// ESPRIMERAVEZBANCO and RESIDENCIA.
        /// </summary>
        public void EditarDocumentoDetalle(PensionDocumento_M modelo, string archivoNombreActual, Stream archivo, string usuarioAsignado = null)
        {
            if (!modelo.Existe && !modelo.NuevaActualizacion)
                Insertar(modelo.PensionDocumento, modelo.NumVinculacion, modelo.CodTipoDocumento, archivoNombreActual, archivo, modelo.PrimerObservacion, usuarioAsignado);
            else
            {
                PensionDocumento_M doc;
                using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
                {
                    doc = pensionDocumentoBD.SeleccionarDocumentoDetalle(modelo.NumVinculacion, modelo.CodTipoDocumento, modelo.PensionDocumento.CODPENSIONDOCUMENTO);
                }

                if (modelo.NuevaActualizacion)
                {
                    // The stored key is forced onto the caller's object so that Actualizar reads
                    // and writes the correct row.
                    modelo.PensionDocumento.CODPENSIONDOCUMENTO = doc.PensionDocumento.CODPENSIONDOCUMENTO;
                    Actualizar(modelo.PensionDocumento, modelo.NumVinculacion, modelo.CodTipoDocumento, archivoNombreActual, archivo, modelo.Existe, modelo.CodEstadoRespuesta);
                }
                else
                {
                    doc.PensionDocumento.ESPRIMERAVEZBANCO = modelo.PensionDocumento.ESPRIMERAVEZBANCO;
                    doc.PensionDocumento.RESIDENCIA = modelo.PensionDocumento.RESIDENCIA;
                    Actualizar(doc.PensionDocumento, modelo.NumVinculacion, modelo.CodTipoDocumento, archivoNombreActual, archivo, modelo.Existe, modelo.CodEstadoRespuesta);
                }
            }
        }

        /// <summary>
        /// When Existe is false, the answer state becomes 2; otherwise NuevaActualizacion is set so
        /// EditarDocumentoDetalle takes the update path. The current user is passed as assignee,
        /// which Insertar uses instead of the role lookup. The state change and its side effects
        /// run only after the edit has been saved.
        /// </summary>
        public void ResponderDocumentoDetalle(PensionDocumento_M modelo, string archivoNombreActual, Stream archivo)
        {
            if (!modelo.Existe)
                modelo.CodEstadoRespuesta = 2;
            else
                modelo.NuevaActualizacion = true;

            EditarDocumentoDetalle(modelo, archivoNombreActual, archivo, Motor.Certificado.Usuario);
            ActualizarEstado(modelo.PensionDocumento.CODPENSIONDOCUMENTO, modelo.CodEstadoRespuesta, modelo.ObservacionDevolucion);
        }

        /// <summary>
        /// Birth date plus the maximum age configured for the type under alias PENDOC_TIPDOCEDAMAX,
        /// minus one day, so an age of 18 gives the day before the 18th birthday. No employee or a
        /// non-numeric alias yields null.
        /// </summary>
        public DateTime? FechaVencimientoDocumentoIdentidad(decimal numVinculacion, decimal codTipoDocumento)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                var empleado = pensionDocumentoBD.SeleccionarEmpleadoXVinculacion(numVinculacion);
                var edadTipoDoc = Motor.LeerAliasNumero("PENDOC_TIPDOCEDAMAX", codTipoDocumento.ToString(), "");

                if (empleado == null || !Validar.EsNumero(edadTipoDoc))
                    return null;

                var fechaVcDocIdent = empleado.FECHANACIMIENTO.AddYears(Convert.ToInt32(edadTipoDoc));
                return fechaVcDocIdent.AddDays(-1);
            }
        }

        /// <summary>
        /// The end date text plus PENDOC_ESCMESVEN months, so 6 months after an end in March gives
        /// a date in September. An invalid date or a missing or non-numeric setting yields null.
        /// </summary>
        public DateTime? FechaVencimientoEscolaridad(string fechaFinEscolaridad)
        {
            var periodoMeses = Motor.LeerConfiguracion2("PENDOC_ESCMESVEN", "");
            if (!Validar.EsFecha(fechaFinEscolaridad) || !Validar.EsNumero(periodoMeses))
                return null;

            return Fecha.ParseFecha(fechaFinEscolaridad).AddMonths(Convert.ToInt32(periodoMeses));
        }

        /// <summary>
        /// Same rule with PENDOC_DICMESVEN months added to the valuation date text;
        /// FechaVencimientoDictamenMasivo applies it to a date value.
        /// </summary>
        public DateTime? FechaVencimientoDictamen(string fechaValoracion)
        {
            var periodoMeses = Motor.LeerConfiguracion2("PENDOC_DICMESVEN", "");
            if (!Validar.EsFecha(fechaValoracion) || !Validar.EsNumero(periodoMeses))
                return null;

            return Fecha.ParseFecha(fechaValoracion).AddMonths(Convert.ToInt32(periodoMeses));
        }

        /// <summary>
        /// Applies only for opcion "E": the start date plus PENDOC_SUPMESVEN months. Any other
        /// option, an invalid date or a non-numeric setting yields null.
        /// </summary>
        public DateTime? FechaVencimientoSupervivencia(string fechaIni, string opcion)
        {
            var periodoMeses = Motor.LeerConfiguracion2("PENDOC_SUPMESVEN", "");
            if (opcion != "E" || !Validar.EsFecha(fechaIni) || !Validar.EsNumero(periodoMeses))
                return null;

            return Fecha.ParseFecha(fechaIni).AddMonths(Convert.ToInt32(periodoMeses));
        }

        /// <summary>
        /// Precondition for approving type 7: at least one period in state "C" must exist. Every
        /// period not yet linked (CODPENSIONDOCUMENTO 0, in any state) is then tied to this
        /// document.
        /// </summary>
        private void ValidarEscolaridadPeriodosConfirmados(decimal numVinculacion, decimal codPensionDocumento)
        {
            using (PensionDocumentoBD d = new PensionDocumentoBD(this.Motor))
            {
                var listaEscolaridadPeriodo = d.SeleccionarEscolaridadPeriodos(numVinculacion);
                if (!listaEscolaridadPeriodo.Any(x => x.ESTADO == "C"))
                    throw new ApplicationException("No se encontraron periodos confirmados para la aprobación del certificado de escolaridad.");

                var periodosEscolaridad = listaEscolaridadPeriodo.Where(x => x.CODPENSIONDOCUMENTO == 0).ToList();
                if (periodosEscolaridad.Any())
                {
                    d.ActulizarCodigoPensionPeriodosEscolaridad(periodosEscolaridad, codPensionDocumento); 
                }
            }
        }

        /// <summary>
        /// Loads basic data for the logged user, whose identifier is parsed as a decimal and so
        /// must be numeric. The address text is filled only when an address code is present, and
        /// the initial empty instance is replaced by the BD result.
        /// </summary>
        public DatosBasicosActualizacion_M ObtenerInformacionDatosBasicos()
        {
            DatosBasicosActualizacion_M modelo = new DatosBasicosActualizacion_M();
            using (PensionDocumentoBD d = new PensionDocumentoBD(this.Motor))
            {
                modelo = d.ObtenerInformacionDatosBasicos(decimal.Parse(this.Motor.Certificado.Usuario));
                if (modelo.CodDireccion.HasValue)
                {
                    modelo.Direccion = d.ObtenerDireccion(modelo.CodDireccion.Value);
                }
            }

            return modelo;
        }

        /// <summary>
        /// Saves basic data for the logged user, identified by the same numeric parse, without a
        /// permission check.
        /// </summary>
        public void ActualizarDatosBasicos(DatosBasicosActualizacion_M modelo)
        {
            using (PensionDocumentoBD d = new PensionDocumentoBD(this.Motor))
            {
                d.ActualizarDatosBasicos(modelo, decimal.Parse(this.Motor.Certificado.Usuario));
            }
        }

        /// <summary>
        /// Bulk variant of Insertar: no file is uploaded and no permission is checked. The record
        /// is forced to type 4, placeholder names, state 1 and origin "Masivo", with an assignee
        /// from the type 4 role, which must have a user.
        /// </summary>
        public void InsertarMasivo(PensionDocumento_MPP pensionDocumento)
        {
            var rutaArchivo = Path.Combine("Pensionado", pensionDocumento.NUMVINCULACION.ToString("#0"));

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                pensionDocumento.CODPENSIONTIPODOCUMENTO = 4;
                pensionDocumento.NOMBRE = "Nombre";
                pensionDocumento.NOMBREORIGINAL = "Cargado Masivamente (Subir Soporte)";
                pensionDocumento.RUTA = rutaArchivo;
                pensionDocumento.CODPENSIONDOCUMENTOESTADO = 1;
                pensionDocumento.FECHAULTIMACARGA = DateTime.Now;
                pensionDocumento.USUARIOASIGNADO = UsuarioAsignar(pensionDocumentoBD, pensionDocumento.CODPENSIONTIPODOCUMENTO);
                pensionDocumento.ORIGENCARGA = "Masivo";
                pensionDocumento.USUARIOCARGA = Motor.Certificado.Usuario;
                pensionDocumentoBD.InsertarMasivo(pensionDocumento);
            };
        }

        /// <summary>
        /// This and the following lookup helpers only forward to the BD method of the same name in
        /// a short-lived PensionDocumentoBD, without permission checks.
        /// </summary>
        public TipoDocumento_MPP ValidarTipoDocumentoPersona(decimal codTipo)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.ValidarTipoDocumentoPersona(codTipo);
            };
        }

        public Empleado_MPP ValidarExisteEmpleado(string numDocumento)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.ValidarExisteEmpleado(numDocumento);
            };
        }

        public bool ValidarVinculacionActiva(decimal codEmpleado)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.ValidarVinculacionActiva(codEmpleado);
            };
        }

        public OrigenPCL_MPP ValidarExisteOrigenPCL(string sigla)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.ValidarExisteOrigenPCL(sigla);
            };
        }

        public List<Pensionado_MPP> ObtenerRegistrosPensionado(decimal codEmpleado)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.ObtenerRegistrosPensionado(codEmpleado);
            };
        }

        public PensionDocumento_MPP ExisteDocumentoPensionDictamen(DateTime fecha, decimal porcentajePCL, decimal codDiagnostico, decimal numVinculacion)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.ExisteDocumentoPensionDictamen(fecha, porcentajePCL, codDiagnostico, numVinculacion);
            };
        }

        /// <summary>
        /// Valuation date plus PENDOC_DICMESVEN months for a date already parsed by the caller, or
        /// null when the setting is not numeric.
        /// </summary>
        public DateTime? FechaVencimientoDictamenMasivo(DateTime fechaValoracion)
        {
            var periodoMeses = Motor.LeerConfiguracion2("PENDOC_DICMESVEN", "");
            if (!Validar.EsNumero(periodoMeses))
                return null;

            return fechaValoracion.AddMonths(Convert.ToInt32(periodoMeses));
        }

        /// <summary>
        /// Returns every schooling period of the vinculación. Novelty generation, the suggested
        /// date and the overlap check all read periods through this method.
        /// </summary>
        public List<EscolaridadPeriodos_MPP> SeleccionarEscolaridadPeriodos(decimal numVinculacion)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.SeleccionarEscolaridadPeriodos(numVinculacion);
            }
        }

        /// <summary>
        /// Adds a pending ("P") period after checking that it overlaps no existing one. The period
        /// count and expiry come from the dates: November to February is 4 periods, and the expiry
        /// is the end date plus the months configured for 4 periods.
        /// </summary>
        public void AgregarPeriodosEscolaridad(EscolaridadTiemposInsertar_M modelo)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "I");

            this.ValidarEscolaridadPeriodos(modelo);
            // Cálculo de meses/períodos trnascurridos
            var periodos = this.ObtenerNumeroPeriodosEscolaridad(modelo.FechaIni, modelo.FechaFin);

            // Cálculo de la fecha de vencimiento
            var fechaVencimiento = this.ObtenerFechaVencimientoEscolaridad(modelo.FechaFin, periodos);

            var periodosEscolaridad = new EscolaridadPeriodos_MPP
            {
                CODPENSIONDOCUMENTO = modelo.CodPensionDocumento,
                NUMVINCULACION = modelo.NumVinculacion,
                FECHAINI = modelo.FechaIni,
                FECHAFIN = modelo.FechaFin,
                PERIODOS = periodos,
                ESTADO = "P",
                FECHAVENCIMIENTO = fechaVencimiento
            };

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                pensionDocumentoBD.AgregarPeriodosEscolaridad(periodosEscolaridad);
            }
        }

        /// <summary>
        /// Deletes a period by code under the update permission; its state is not checked here.
        /// </summary>
        public void EliminarPeriodosEscolaridad(decimal codPeriodoEscolaridad)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "U");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                pensionDocumentoBD.EliminarPeriodosEscolaridad(codPeriodoEscolaridad);
            }
        }

        /// <summary>
        /// Counts calendar months inclusively, ignoring days. November of one year to February of
        /// the next gives 12 + 2 − 11 = 3, plus 1 = 4, and the same month gives 1. Math.Abs makes
        /// reversed dates give the same count.
        /// </summary>
        private decimal ObtenerNumeroPeriodosEscolaridad(DateTime fechaIni, DateTime fechaFin)
        {
            // Incluye el primer mes
            int meses = Math.Abs((fechaFin.Year - fechaIni.Year) * 12 + fechaFin.Month - fechaIni.Month);
            return meses + 1;
        }

        /// <summary>
        /// End date plus TIEMPOMESVENCE months from the setting for exactly this period count. A
        /// count with no setting stops the insert with an ApplicationException.
        /// </summary>
        private DateTime ObtenerFechaVencimientoEscolaridad(DateTime fechaFin, decimal periodos)
        {
            var escolaridadTiempo = this.seleccionarEscolaridadTiempos(periodos);
            if (escolaridadTiempo == null)
                throw new ApplicationException("No se encontró la configuración de escolaridad parametrizada para el número de periodos seleccionado.");

            return fechaFin.AddMonths(Convert.ToInt32(escolaridadTiempo.TIEMPOMESVENCE));
        }

        private EscolaridadTiempos_MPP seleccionarEscolaridadTiempos(decimal periodos)
        {
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                return pensionDocumentoBD.SeleccionarEscolaridadTiempos(periodos);
            }
        }

        /// <summary>
        /// Requires a period in state "C", then returns the latest FECHAINI among periods that are
        /// not pending, which can include states other than "C".
        /// </summary>
        private DateTime ObtenerFechaSugeridaEscolaridad(decimal numVinculacion)
        {
            var periodos = this.SeleccionarEscolaridadPeriodos(numVinculacion);
            if (!periodos.Any(x => x.ESTADO == "C"))
                throw new ApplicationException("No se encontraron periodos de escolaridad para el documento seleccionado.");

            return periodos.Where(x => x.ESTADO != "P").Max(x => x.FECHAINI);
        }

        /// <summary>
        /// Rejects a range that shares any day with an existing period in any state. The bounds are
        /// inclusive, so a period ending on the day the new one starts counts as overlapping.
        /// </summary>
        private void ValidarEscolaridadPeriodos(EscolaridadTiemposInsertar_M modelo)
        {
            var periodos = this.SeleccionarEscolaridadPeriodos(modelo.NumVinculacion);
            if (periodos.Any(x => x.FECHAINI <= modelo.FechaFin  && x.FECHAFIN >= modelo.FechaIni))
                throw new ApplicationException("No se puede agregar el periodo de escolaridad, ya existe un periodo que se traslapa con el rango de fechas seleccionado.");
        }

        /// <summary>
        /// Confirms one period under the update permission. Approval of a type 7 document requires
        /// at least one period in state "C".
        /// </summary>
        public void ConfirmarPeriodoEscolaridad(decimal codPeriodoEscolaridad)
        {
            if (_validarPermisos)
                Motor.Seguridad.Permiso("PensionDocumento", "U");

            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                pensionDocumentoBD.ConfirmarPeriodoEscolaridad(codPeriodoEscolaridad);
            }
        }

        /// <summary>
        /// Retorna el los datos de nomina actuales de un empleado con base en la serie de nomina actual.
        /// </summary>
        /// <param name="serieNominaActual">El código de la serie de nómina actual, no incluye el "-". Ej: 11AA...</param>
        /// <returns></returns>
        public DatosNotificacionPagoNomina ObtenerDatosNotificacionPagoNomina(string serieNominaActual)
        {
            // Hyphens are removed before the lookup, so "11-AA" and "11AA" find the same series.
            using (PensionDocumentoBD pensionDocumentoBD = new PensionDocumentoBD(Motor))
            {
                serieNominaActual = serieNominaActual.Replace("-", "");
                return pensionDocumentoBD.ObtenerDatosNotificacionPagoNomina(serieNominaActual);
            }
        }

        /// <summary>
        /// State codes allowed for editing, read from PENDOC_ESEDIT with default "1,2,5". Each
        /// comma-separated part is parsed, so an empty or non-numeric part throws FormatException.
        /// </summary>
        public List<decimal> ObtenerCodigosEdicionDocumentos()
        {
            var listaCodigos = Motor.LeerConfiguracion2("PENDOC_ESEDIT", "1,2,5").Split(',').Select(decimal.Parse).ToList();
            return listaCodigos;
        }
    }
}
