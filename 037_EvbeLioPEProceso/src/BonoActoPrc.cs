/*
 * Runs the administrative-act workflow of a bond benefit (prestación). It loads acts and their
 * step history, decides which actions the current user may take, and records acceptance or return
 * of a step. It also files appeals (recursos) and tracks the notification and edict state of each
 * act. The three data-access fields are built once in the constructor and shared by the methods,
 * and most entry points first load the benefit's general data and throw ApplicationException when
 * it is missing. Step order comes from the act flow list through ObtenerPasoSiguiente,
 * benefit-level moves go through TransaccionSiguientePaso, and the edict validators only pass once
 * activation, request generation and document upload have happened in that order.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;
using BonoActoDet_M = EvbeLio.PE.Modelo.BonoActoDet_M;
using BonoActo_M = EvbeLio.PE.Modelo.BonoActo_M;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;

namespace EvbeLio.PE.Proceso
{
    // **************************************************
    // Nombre: EvbeLio.PE.Proceso.BonoActoPrc
    // Proposito: Procesos de archivos de bonos
    // Requerimiento: Actas administrativas de bonos
    // Fecha Creacion: 20230420
    // **************************************************
    public class BonoActoPrc : PrestacionBasePrc
    {
        #region Propiedades

        /// <summary>
        /// Data access for benefit general data, responses, assignments and appeals; created in the
        /// constructor on MotorGeneral and released in Dispose.
        /// </summary>
        BonoRespuestaBD _bonoRespuestaBD;
        /// <summary>
        /// Data access for acts, their step details, the step flow list, users and notification
        /// records; shared by almost every method and released in Dispose.
        /// </summary>
        BonoActoBD _bonoActoBD;
        /// <summary>
        /// Data access for the bond request and document types, read only by DatosBasicosEmail.
        /// </summary>
        BonoPensionalBD _bonoPensionalBD;

        #endregion Propiedades

        #region Constructores / Destructores

        /// <summary>
        /// constructor
        /// </summary>
        public BonoActoPrc(Motor motor) : base(motor)
        {
            // These are built on MotorGeneral, while helper processes created inside the methods
            // are given Motor.
            _bonoRespuestaBD = new BonoRespuestaBD(MotorGeneral);
            _bonoActoBD = new BonoActoBD(MotorGeneral);
            _bonoPensionalBD = new BonoPensionalBD(MotorGeneral);
        }

        /// <summary>
        /// The two data-access objects are disposed only when disposing is true, but the fields are
        /// nulled in both cases, so any later call on this instance that touches them fails with
        /// NullReferenceException. The base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bonoRespuestaBD.Dispose();
                _bonoActoBD.Dispose();
            }
            _bonoRespuestaBD = null;
            _bonoActoBD = null;

            base.Dispose(disposing);
        }

        #endregion Constructores / Destructores

        #region Consultas

        /// <summary>
        /// Builds the act summary for a benefit: header data plus each act with an Estado taken
        /// from its latest step. It throws when the benefit does not exist.
        /// </summary>
        public BonoActo_M CargarBonoActo(decimal codPrestacion)
        {
            var resultado = new BonoActo_M
            {
                CodPrestacion = codPrestacion
            };

            // Obtener la solicitud y su estado
            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            resultado.CodSubTipoPrestacion = bonoDatosGenerales.PrestacionBono.CODSUBTIPOBONO;
            resultado.SubTipoPrestacion = bonoDatosGenerales.SubTipoBono;
            // The four name parts are joined with single spaces. A missing part leaves a double
            // space that Replace collapses, and Trim removes edge spaces. Example: "ANA", "",
            // "PEREZ", "GOMEZ" gives "ANA  PEREZ GOMEZ", then "ANA PEREZ GOMEZ".
            resultado.Empleado = (
                bonoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                bonoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            resultado.BonoActoLista = _bonoActoBD.SeleccionarBonoActoLista(codPrestacion, "");
            foreach (var BonoActoLis in resultado.BonoActoLista)
            {
                // One detail query runs per act, so the number of queries grows with the number of
                // acts.
                var procesosActo = _bonoActoBD.SeleccionarBonoActoDetLista(BonoActoLis.CodBonoActo);
                if (procesosActo != null && procesosActo.Any())
                    BonoActoLis.Estado = procesosActo.OrderBy(x => x.BonoActoFlujo.ORDENPASO).LastOrDefault().Estado;
            }

            return resultado;
        }

        #endregion Consultas

        #region Edici?n de la respuesta

        /// <summary>
        /// Loads one act for editing: header data, response, document, step history, and the four
        /// permission flags the caller uses to decide which actions to offer. It throws when the
        /// act, the benefit or the step history is missing.
        /// </summary>
        public BonoActoDet_M CargarBonoActoDet(decimal codBonoActo)
        {
            var resultado = new BonoActoDet_M()
            {
                CodBonoActo = codBonoActo
            };

            var bonoActo = _bonoActoBD.SeleccionarBonoActo(codBonoActo);
            if (bonoActo == null)
                throw new ApplicationException(string.Format("No existe un acto con código {0}", codBonoActo));
            // The response is looked up by the act's benefit code, not by the act code.
            resultado.Respuesta = _bonoRespuestaBD.SeleccionarBonoRespuesta(bonoActo.CODPRESTACION);

            resultado.CodPrestacion = bonoActo.CODPRESTACION;

            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(bonoActo.CODPRESTACION);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", bonoActo.CODPRESTACION));
            resultado.CodSubTipoPrestacion = bonoDatosGenerales.PrestacionBono.CODSUBTIPOBONO;
            resultado.SubTipoPrestacion = bonoDatosGenerales.SubTipoBono;
            resultado.Empleado = (
                bonoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                bonoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // ReportePrc is disposed right after the read, and PeticionArchivo stays null when the
            // act has no CODPETICION.
            using (var reporteprc = new ReportePrc(Motor))
            {
                resultado.PeticionArchivo = bonoActo.CODPETICION.HasValue
                     ? reporteprc.SeleccionarPeticionArchivo(bonoActo.CODPETICION.Value)
                    : null;
            }


            // When the benefit state code is 5, the stored document is not loaded and
            // PeticionArchivo keeps whatever the report request gave.
            bool archivoCargado = bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO == 5;
            var _bonoActoDetLista = _bonoActoBD.SeleccionarBonoActoDetLista(codBonoActo);
            // L?gica de carga de documentos
            if (!archivoCargado && !string.IsNullOrWhiteSpace(bonoActo.NOMBREARCHIVOORIGINAL) && !string.IsNullOrWhiteSpace(bonoActo.NOMBREARCHIVO) && !string.IsNullOrWhiteSpace(bonoActo.RUTA))
            {
                string nombreOriginal = null;
                // The stored document is read only when the act has an original name, a stored
                // name and a path. Its contents then fill PeticionArchivo, and a new model is
                // created when the act had no report request.
                Stream archivoStream = DescargarDocumento(bonoActo.CODBONOACTO, out nombreOriginal);

                if (resultado.PeticionArchivo == null)
                    resultado.PeticionArchivo = new PeticionArchivo_M();

                // A missing CODPETICION is stored as 0 on the built model.
                resultado.PeticionArchivo.CODPETICION = bonoActo.CODPETICION ?? 0;
                // PETICION is the text before the first dot and FORMATO the text after the last
                // dot. Example: "acta.final.pdf" gives "acta" and "pdf". A name with no dot yields
                // the whole name for both.
                resultado.PeticionArchivo.PETICION = bonoActo.NOMBREARCHIVOORIGINAL.Split('.')[0];
                resultado.PeticionArchivo.FORMATO = bonoActo.NOMBREARCHIVOORIGINAL.Split('.')[bonoActo.NOMBREARCHIVOORIGINAL.Split('.').Length - 1];
                // ESTADO "T" is what the Firmar and Continuar checks below read as a finished
                // document.
                resultado.PeticionArchivo.ESTADO = "T";
                using (var memoryStream = new MemoryStream())
                {
                    // The whole stored file is copied into memory, so ARCHIVOBYTE holds its full
                    // size.
                    archivoStream.CopyTo(memoryStream);
                    resultado.PeticionArchivo.ARCHIVOBYTE = memoryStream.ToArray();
                }
            }

            // Pasos del proceso del acto
            resultado.BonoActoDetLista = _bonoActoBD.SeleccionarBonoActoDetLista(codBonoActo);
            // Every act is expected to have at least one step detail. An empty list stops here,
            // before any permission is computed.
            if (resultado.BonoActoDetLista == null || !resultado.BonoActoDetLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // The current detail is the one with the highest CODBONOACTOFLUJO. CargarBonoActo
            // orders by ORDENPASO instead.
            resultado.BonoActoDetActual = resultado.BonoActoDetLista.OrderBy(x => x.BonoActoDet.CODBONOACTOFLUJO).LastOrDefault().BonoActoDet;
            var pasoActual = resultado.BonoActoDetLista.OrderBy(x => x.BonoActoDet.CODBONOACTOFLUJO).LastOrDefault().BonoActoFlujo;
            // A null result means no later step exists, and the flags below treat that as a next
            // step that is not PASOFOMAG.
            var pasoSiguiente = ObtenerPasoSiguiente(bonoActo.CODPRESTACION, pasoActual);

            // Only the user assigned to the current detail may act. The comparison is an exact
            // string match against the certificate user.
            bool permitirEdicion = resultado.BonoActoDetActual.USUARIOASIGNADO == Motor.Certificado.Usuario;

            // Saving is allowed only for the assigned user, while this step's detail is still in
            // state "I", on a step that is neither a PASOFOMAG step nor the final one.
            // AsignarAGalbedex and Firmar both build on Guardar, so they can never be true when
            // Guardar is false.
            resultado.Guardar = permitirEdicion && resultado.BonoActoDetActual.ESTADO == "I" && pasoActual.PASOFOMAG == "N" && pasoActual.ESPASOFINAL == "N";
            // With no next step, the PASOFOMAG flag is read as "N", so the last editable step
            // never offers AsignarAGalbedex.
            resultado.AsignarAGalbedex = resultado.Guardar && (pasoSiguiente?.PASOFOMAG ?? "N") == "S";
            // Signing also needs a step with PASOFIRMA "S" and some document, either from the
            // report request or from storage.
            resultado.Firmar = resultado.Guardar && pasoActual.PASOFIRMA == "S" && resultado.PeticionArchivo != null;
            // Continuar does not depend on Guardar. It is offered only on the final step, still in
            // state "I", to the assigned user, and only once the document ESTADO is "T". With no
            // document, the "I" default makes it false.
            resultado.Continuar = permitirEdicion && resultado.BonoActoDetActual.ESTADO == "I" && pasoActual.ESPASOFINAL == "S" && (resultado.PeticionArchivo?.ESTADO ?? "I") == "T";

            return resultado;
        }

        /// <summary>
        /// Returns the act's stored document and, through nombre, its original file name for the
        /// caller to present.
        /// </summary>
        public Stream DescargarDocumento(decimal codBonoActo, out string nombre)
        {
            var bonoActo = _bonoActoBD.SeleccionarBonoActo(codBonoActo);

            if (bonoActo == null)
                throw new ApplicationException(string.Format("No se encontró el acto con identificador {0}", codBonoActo));

            var bonoNasPrc = new BonoDocumentoNasPrc();
            // The "#0" format prints the benefit code with no decimals. Example: 1234 gives the
            // folder Bonos/1234/Acto, using the platform path separator.
            var rutaCarpeta = Path.Combine("Bonos", bonoActo.CODPRESTACION.ToString("#0"), "Acto");
            nombre = bonoActo.NOMBREARCHIVOORIGINAL;

            return bonoNasPrc.DescargarDocumento(rutaCarpeta, bonoActo.NOMBREARCHIVO);
        }

        /// <summary>
        /// Lists the users the current step may be handed to. The list depends on the next step: a
        /// single assigned user when there is no next step or it asks for one, the user from the
        /// PASOFOMAG assignment, or everyone linked to the step's OBJETO.
        /// </summary>
        public List<Usuario_MH> CargarListaAsignarA(decimal codBonoActo)
        {
            var bonoActo = _bonoActoBD.SeleccionarBonoActo(codBonoActo);
            if (bonoActo == null)
                throw new ApplicationException(string.Format("No existe un acto con código {0}", codBonoActo));

            var _bonoActoDetLista = _bonoActoBD.SeleccionarBonoActoDetLista(codBonoActo);
            if (_bonoActoDetLista == null || !_bonoActoDetLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            var pasoActual = _bonoActoDetLista.OrderBy(x => x.BonoActoDet.CODBONOACTOFLUJO).LastOrDefault().BonoActoFlujo;
            var pasoSiguiente = ObtenerPasoSiguiente(bonoActo.CODPRESTACION, pasoActual);
            // A missing next step is an error only when the current step is not final. On the
            // final step the code falls into the first branch.
            if (pasoSiguiente == null && pasoActual.ESPASOFINAL != "S")
                throw new ApplicationException("No se parametrizo el siguiente paso en el proceso del acto");

            var lista = new List<Usuario_MH>();
            using (var prc = new BonoActoBD(Motor))
            {
                // No next step, or a next step with ASIGNARASUSTANCIADOR "S", returns only the
                // user from the benefit assignment detail with code 2. It throws when that
                // assignment or its user cannot be found.
                if (pasoSiguiente == null || pasoSiguiente.ASIGNARASUSTANCIADOR == "S")
                {
                    var sustanciador = _bonoRespuestaBD.SeleccionarBonoAsignacionDet(bonoActo.CODPRESTACION, 2);
                    if (sustanciador == null)
                        throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                    var usuario = _bonoActoBD.CargarUsuario(sustanciador.USUARIO);
                    if (usuario == null)
                        throw new ApplicationException("No fue posible cargar al usuario " + sustanciador.USUARIO);

                    lista.Add(new Usuario_MH()
                    {
                        USUARIO = usuario.USUARIO,
                        DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO
                    });
                }
                else if (pasoSiguiente.PASOFOMAG == "S")
                {
                    // For a PASOFOMAG next step, the single candidate comes from the assignment
                    // detail with code 3 and is loaded through CargarUsuarioGALBEDEX instead of
                    // CargarUsuario.
                    var sustanciador = _bonoRespuestaBD.SeleccionarBonoAsignacionDet(bonoActo.CODPRESTACION, 3);
                    if (sustanciador == null)
                        throw new ApplicationException("No fue posible cargar al usuario sustanciador del GALBEDEX");

                    var usuario = _bonoActoBD.CargarUsuarioGALBEDEX(sustanciador.USUARIO);
                    if (usuario == null)
                        throw new ApplicationException("No fue posible cargar al usuario del GALBEDEX " + sustanciador.USUARIO);

                    lista.Add(new Usuario_MH()
                    {
                        USUARIO = usuario.USUARIO,
                        DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO
                    });
                }
                else
                {
                    // Otherwise the list is replaced by all users tied to the next step's OBJETO,
                    // which may be empty.
                    lista = _bonoActoBD.CargarUsuarioLista(pasoSiguiente.OBJETO);
                }
            }

            return lista;
        }

        #endregion Consultas

        #region Transacciones

        /// <summary>
        /// Modifica el detalle del acto
        /// </summary>
        /// <param name="modelo"></param>
        public void EditarBonoActoDet(BonoActoDet_M modelo)
        {
            // The general data is loaded up front because both branches pass it on to
            // TransaccionSiguientePaso.
            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(modelo.CodPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            // The ESTADO the caller set on the current detail chooses the branch: "A" accepts and
            // "D" returns. Any other value throws before anything is written.
            if (modelo.BonoActoDetActual.ESTADO == "A")
            {
                ProcesoAceptacion(modelo, bonoDatosGenerales);
            } else if (modelo.BonoActoDetActual.ESTADO == "D")
            {
                ProcesoDevolucion(modelo, bonoDatosGenerales);
            } else
                throw new ApplicationException("Respuesta desconocida. Respuesta: " + modelo.BonoActoDetActual.ESTADO);

        }


        #endregion Transacciones

        #region recurso

        /// <summary>
        /// Builds the appeal view for one act: benefit header data plus the act's appeal list. It
        /// throws when the benefit does not exist.
        /// </summary>
        public BonoRecurso_M CargarRecurso(decimal codPrestacion, decimal codBonoActo)
        {
            var resultado = new BonoRecurso_M()
            {
                CodPrestacion = codPrestacion,
                CodBonoActo = codBonoActo
            };

            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            resultado.CodSubTipoPrestacion = bonoDatosGenerales.PrestacionBono.CODSUBTIPOBONO;
            resultado.SubTipoPrestacion = bonoDatosGenerales.SubTipoBono;
            resultado.Empleado = (
                bonoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                bonoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            resultado.BonoRecursoLista = _bonoActoBD.SeleccionarBonoRecursoLista(codBonoActo);
            return resultado;
        }
        /// <summary>
        /// Appeal documents share the act folder. The folder uses the codPrestacion passed in, not
        /// a value read from the appeal record.
        /// </summary>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codBonoRecurso, out string nombre)
        {
            var bonoRecurso = _bonoActoBD.SeleccionarBonoRecurso(codBonoRecurso);

            if (bonoRecurso == null)
                throw new ApplicationException(string.Format("No se encontró el recurso con identificador {0}", codBonoRecurso));

            var bonoNasPrc = new BonoDocumentoNasPrc();
            var rutaCarpeta = Path.Combine("Bonos", codPrestacion.ToString("#0"), "Acto");
            nombre = bonoRecurso.NOMBREARCHIVOORIGINAL;

            return bonoNasPrc.DescargarDocumento(rutaCarpeta, bonoRecurso.NOMBREARCHIVO);
        }

        #endregion recurso
        #region Notificaci?n

        /// <summary>
        /// Builds the email data for the benefit and hands it, with the act document, to
        /// ActoNotificacionPrc. The helper process is disposed afterwards.
        /// </summary>
        public void NotificarActoDocente(decimal codPrestacion, PeticionArchivo_M archivo)
        {
            var datosBasicos = DatosBasicosEmail(codPrestacion);
            using (var actoNotificacionPrc = new ActoNotificacionPrc(Motor))
            {
                actoNotificacionPrc.NotificarActo(datosBasicos, archivo);
            }
        }

        /// <summary>
        /// Returns the notification model that the edict validators read: CodActoNotifEstado,
        /// ActivarEdicto and the request and edict files.
        /// </summary>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _bonoActoBD.CargarNotificacionActo(codPrestacion, codActo);
        }

        #endregion

        #region privados

        /// <summary>
        /// Gathers the recipient, holder and resolution data that the act notification and the
        /// edict request both use as template input.
        /// </summary>
        private NotificacionDatosBasicos_M DatosBasicosEmail(decimal codPrestacion)
        {
            var datoBasicos = new NotificacionDatosBasicos_M
            {
                CodPrestacion = codPrestacion
            };

            using (var bonoPensionalPrc = new BonoPensionalPrc(Motor))
            {
                var solicitudBono = _bonoPensionalBD.CargarSolicitudBono(codPrestacion);
                // FormatoTexto is applied to the joined full name, so the spacing rules of
                // CargarBonoActo do not apply here.
                datoBasicos.DocenteNombre = FormatoTexto_M
                    .FormatoTexto(solicitudBono.PrestacionInfo.Nombre1 + " "
                    + solicitudBono.PrestacionInfo.Nombre2 + " "
                    + solicitudBono.PrestacionInfo.Apellido1 + " "
                    + solicitudBono.PrestacionInfo.Apellido2);
                datoBasicos.DocenteTipoDocumento = _bonoPensionalBD.SeleccionarTipoDocumento(solicitudBono.PrestacionInfo.CodTipoDocumento)
                    .TIPODOCUMENTO;
                datoBasicos.DocenteNumDocumento = solicitudBono.PrestacionInfo.NumDocumento;
                datoBasicos.DocenteTelefono = solicitudBono.PrestacionInfo.Telefono;
                datoBasicos.DocenteDireccion = solicitudBono.PrestacionInfo.Direccion;
                datoBasicos.EmailDestino = solicitudBono.Bono.CorreoFondo;
                datoBasicos.ApoderadoNombre = FormatoTexto_M.FormatoTexto(solicitudBono.Bono.Solicitante);
                datoBasicos.ApoderadoTipoDocumento = _bonoPensionalBD.SeleccionarTipoDocumento(solicitudBono.PrestacionInfo.CodTipoDocumento)
                    .TIPODOCUMENTO;
                // The applicant code is sent as its default decimal string form.
                datoBasicos.ApoderadoNumDocumento = solicitudBono.Bono.CodSolicitante.ToString();
                datoBasicos.ApoderadoTelefono = solicitudBono.Bono.CelularFondo;
                datoBasicos.ApoderadoDireccion = solicitudBono.Bono.DireccionAFP;
                // Fixed template code for the notification email.
                datoBasicos.CorreoPlantilla = "BONSOLNOTAA";

                var respuesta = _bonoRespuestaBD.SeleccionarBonoRespuesta(codPrestacion);
                datoBasicos.NumResolucion = respuesta.NUMEROACTOADMINISTRATIVO;
                // The resolution date uses the current culture's short date format, and stays null
                // when the response has no date.
                datoBasicos.FechaResolucion = respuesta.FECHAACTOADMINISTRATIVO.HasValue ? respuesta.FECHAACTOADMINISTRATIVO.Value.ToShortDateString() : null;
                // The result text is looked up through the response's CODRESULTBONOSTRASLADOS.
                datoBasicos.RespuestaAA = _bonoRespuestaBD.SeleccionarPrestacionResultado(respuesta.CODRESULTBONOSTRASLADOS).RESULTBONOSTRASLADOS;
            }
            return datoBasicos;
        }

        /// <summary>
        /// Records the return of the act and then moves the benefit process back one step. Both
        /// writes run in that order with no rollback here.
        /// </summary>
        private void ProcesoDevolucion(BonoActoDet_M modelo, BonoDatosGenerales_M bonoDatosGenerales)
        {
            _bonoActoBD.InsertarBonoActoDevolucion(modelo);
            TransaccionSiguientePaso(bonoDatosGenerales, EnumEstadoPaso.Atras);
        }

        /// <summary>
        /// Accepts the current step. When needed it stores the act document, records the acceptance
        /// with the next step, and on a final Continuar also advances the benefit and notifies.
        /// </summary>
        private void ProcesoAceptacion(BonoActoDet_M modelo, BonoDatosGenerales_M bonoDatosGenerales)
        {
            var bonoActo = _bonoActoBD.SeleccionarBonoActo(modelo.CodBonoActo);
            BonoResultado_MPE bonoResultado;
            using (var prc = new BonoRespuestaBD(Motor))
            {
                // The benefit result is read only for its CODREPORTE, which the acceptance insert
                // receives.
                bonoResultado = prc.SeleccionarBonoResultado(modelo.CodPrestacion);
            }

            var procesosActo = _bonoActoBD.SeleccionarBonoActoFlujoLista();
            // The current step is looked up in the full flow list by the CODBONOACTOFLUJO the
            // caller sent on the current detail.
            var pasoActual = procesosActo.FirstOrDefault(x => x.CODBONOACTOFLUJO == modelo.BonoActoDetActual.CODBONOACTOFLUJO);
            var pasoSiguiente = ObtenerPasoSiguiente(bonoActo.CODPRESTACION, pasoActual);
            // The document is stored from the report request unless the act already has a stored
            // file and this is not a Continuar. It is always stored when the act sits on flow 4.
            // Example: stored file and Continuar false skips, stored file and Continuar true
            // stores, no stored file always stores.
            if (!(!string.IsNullOrWhiteSpace(bonoActo.NOMBREARCHIVO) && !modelo.Continuar) || bonoActo.CODBONOACTOFLUJO == 4)
                InsertarDocumentoActo(modelo.CodPrestacion, modelo.CodBonoActo, bonoActo.CODPETICION ?? 0);

            var entidadCorreo = new Dictionary<string, string>();
            var actoDetallles = _bonoActoBD.SeleccionarBonoActoDetLista(modelo.CodBonoActo);
            // The dictionary maps each review role to the user who handled step order 1, 2 or 3.
            // When no such detail exists, the role name itself is used as the value.
            entidadCorreo.Add("Proyeccion", actoDetallles?.FirstOrDefault(x => x.BonoActoFlujo.ORDENPASO == 1)?.BonoActoDet?.USUARIO ?? "Proyeccion");
            entidadCorreo.Add("RevisionJuridica", actoDetallles?.FirstOrDefault(x => x.BonoActoFlujo.ORDENPASO == 2)?.BonoActoDet?.USUARIO ?? "RevisionJuridica");
            entidadCorreo.Add("RevisionAdministrativa", actoDetallles?.FirstOrDefault(x => x.BonoActoFlujo.ORDENPASO == 3)?.BonoActoDet?.USUARIO ?? "RevisionAdministrativa");

            // The acceptance insert receives the next step, which may be null on the final step,
            // along with the role map and the report code.
            _bonoActoBD.InsertarBonoActoAceptacion(modelo, pasoSiguiente, bonoActo, entidadCorreo, bonoResultado.CODREPORTE);

            if (modelo.Continuar)
            {
                // Only a Continuar moves the benefit forward, and it asks TransaccionSiguientePaso
                // to insert a notification for this act.
                TransaccionSiguientePaso(bonoDatosGenerales, EnumEstadoPaso.Siguiente, true, bonoActo.CODBONOACTO);
                // Failures while reloading the document or sending the notification are logged as
                // a benefit error under "ActoNotificacionBono" and swallowed. The acceptance and
                // the step advance already written stay in place.
                try
                {
                    using (var prc = new ReportePrc(Motor))
                    {
                        // The document is reloaded from the report request, replacing whatever the
                        // caller sent in the model.
                        modelo.PeticionArchivo = bonoActo.CODPETICION.HasValue
                        ? prc.SeleccionarPeticionArchivo(bonoActo.CODPETICION.Value)
                       : null;
                    }
                    NotificarActoDocente(bonoDatosGenerales.PrestacionBono.CODPRESTACION, modelo.PeticionArchivo);
                }
                catch (Exception ex)
                {
                    using (var prestacionPrc = new PrestacionPrc(Motor))
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        prestacionPrc.InsertarPrestacionError(modelo.CodPrestacion, "ActoNotificacionBono", mensaje);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the benefit's latest process, the one with the highest CODPROCESOPRESTACIONBONO,
        /// in the given direction. It throws when the benefit has no processes.
        /// </summary>
        private void TransaccionSiguientePaso(BonoDatosGenerales_M bonoDatosGenerales, EnumEstadoPaso estadoPaso, bool insertarNotificacion = false, decimal? codActo = null)
        {
            using (var prc = new BonoPensionalPrc(Motor))
            {
                var procesos = prc.SeleccionarProcesosPrestacion(bonoDatosGenerales.PrestacionBono.CODPRESTACION);
                if (procesos == null || !procesos.Any())
                    throw new ApplicationException(string.Format("No fue posible cargar el proceso de la prestación {0}", bonoDatosGenerales.PrestacionBono.CODPRESTACION));

                var procesoActual = procesos.OrderBy(x => x.CODPROCESOPRESTACIONBONO).LastOrDefault();
                var bono = prc.SeleccionarBono(bonoDatosGenerales.PrestacionBono.CODPRESTACION);
                // The remaining positional arguments are fixed here, and only the notification
                // flag and act code vary with the caller.
                prc.TransaccionSiguientePaso(bono, null, procesoActual.CODPROCESOPRESTACIONBONO, estadoPaso, true, false, null, null, null, insertarNotificacion, codActo);
            }
        }

        /// <summary>
        /// Copies the finished report output of a request into storage under a generated name, then
        /// points the act record at it.
        /// </summary>
        private void InsertarDocumentoActo(decimal codPrestacion, decimal codBonoActo, decimal codPeticion)
        {
            try
            {
                using (var reportePrc = new ReportePrc(Motor))
                {
                    var peticion = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    // Only a request in state "T" is accepted. A missing or unfinished request
                    // throws and is rewrapped below.
                    if (peticion == null || peticion.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    string nombreOriginal = peticion.NOMBREARCHIVOCORTO;
                    var archivo = new MemoryStream(peticion.ARCHIVOBYTE);
                    string nuevoNombre = ObtenerNuevoNombreArchivo(nombreOriginal, codBonoActo);

                    var almacenamientoNasPrc = new BonoDocumentoNasPrc();
                    var rutaCarpeta = Path.Combine("Bonos", codPrestacion.ToString("#0"), "Acto");
                    // The file is uploaded before the act record is updated to reference it.
                    almacenamientoNasPrc.CargarDocumento(rutaCarpeta, archivo, nuevoNombre);

                    // Actualizacion de los archivos
                    _bonoActoBD.ActualizarBonoActo(codBonoActo, nombreOriginal, nuevoNombre, rutaCarpeta);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the state check above, is rethrown with this prefix and
                // only the inner message. The original exception object is not attached.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps only the text after the last dot as the extension. Example: "resolucion.docx" with
        /// act 87 gives "ACTADM-BONACT87.docx". A name with no dot is used whole as the extension.
        /// </summary>
        private string ObtenerNuevoNombreArchivo(string nombreActual, decimal codBonoActo)
        {
            string[] extension = nombreActual.Split('.');
            string ultimaParte = extension[extension.Length - 1];
            string nombre = string.Format("ACTADM-BONACT{0:#0}.{1}", codBonoActo, ultimaParte);
            return nombre;
        }


        /// <summary>
        /// Returns the first flow step with a higher ORDENPASO than the current one, or null when
        /// none exists.
        /// </summary>
        private BonoActoFlujo_MPE ObtenerPasoSiguiente(decimal codPrestacion, BonoActoFlujo_MPE pasoActual)
        {
            BonoResultado_MPE bonoResultado;
            using (var prc = new BonoRespuestaBD(Motor))
            {
                bonoResultado = _bonoRespuestaBD.SeleccionarBonoResultado(codPrestacion);
            }

            var procesosActo = _bonoActoBD.SeleccionarBonoActoFlujoLista();
            // When the benefit result has FINALIZAPROCESO "S", PASOFOMAG steps are skipped.
            // Example: orders 1, 2, 3 (PASOFOMAG) and 4 with current 2 give 4 when finalizing and
            // 3 otherwise. A null result takes the else branch.
            if (bonoResultado?.FINALIZAPROCESO == "S")
                return procesosActo.Where(x => x.PASOFOMAG == "N").OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
            else
                return procesosActo.OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
        }

        /// <summary>
        /// Builds the act list for approval and appeal screens. It marks which accepted final-step
        /// acts may be approved or appealed, and the optional filter is passed straight to the list
        /// query.
        /// </summary>
        public BonoActoEL_M CargarBonoActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            var resultado = new BonoActoEL_M()
            {
                CodPrestacion = codPrestacion
            };

            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            resultado.CodSubTipoPrestacion = bonoDatosGenerales.PrestacionBono.CODSUBTIPOBONO;
            resultado.SubTipoPrestacion = bonoDatosGenerales.SubTipoBono;
            resultado.Empleado = (
                bonoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                bonoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                bonoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // Approval is offered only when the benefit state equals the configured PREPEN_ESAPAA
            // value. decimal.Parse throws when that setting is not numeric.
            var aprobarActo = decimal.Parse(Motor.LeerConfiguracion2("PREPEN_ESAPAA", "0")) == bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO ? "S" : "N";

            resultado.BonoActoLista = _bonoRespuestaBD.SeleccionarBonoActoLista(codPrestacion, soloPasofinal);
            string mostrarAprobarRecurso = "N";
            // mostrarAprobarRecurso becomes "S" as soon as any act in the list has an appeal.
            // After that the remaining lookups are skipped.
            foreach (var BonoActoLis in resultado.BonoActoLista)
            {
                if (mostrarAprobarRecurso != "S")
                    mostrarAprobarRecurso = _bonoRespuestaBD.ExisteRecurso(BonoActoLis.CodBonoActo) ? "S" : "N";
            }

            foreach (var BonoActoLis in resultado.BonoActoLista)
            {
                BonoActoLis.MostrarAprobarActo = "N";
                BonoActoLis.MostrarRecurso = "N";

                // With approval off, every act keeps both flags at "N".
                if (aprobarActo == "N")
                    continue;

                var existeRecurso = _bonoRespuestaBD.ExisteRecurso(BonoActoLis.CodBonoActo) ? "S" : "N";
                // An accepted final-step act with no appeal of its own may be approved.
                if (BonoActoLis.EstadoAADet == "A" && BonoActoLis.EsPasoFinal == "S" && existeRecurso == "N")
                    BonoActoLis.MostrarAprobarActo = "S";
                // Appealing is offered only when no act in the whole list has an appeal yet, so a
                // single existing appeal hides it for all acts.
                if (BonoActoLis.EstadoAADet == "A" && BonoActoLis.EsPasoFinal == "S" && mostrarAprobarRecurso != "S")
                    BonoActoLis.MostrarRecurso = "S";
            }
            return resultado;
        }

        /// <summary>
        /// Advances the benefit after the act is approved. The advance is always allowed when the
        /// result finalizes the process, and otherwise only when the PREPEN_FINPRO setting is "S".
        /// </summary>
        public void AprobarActo(decimal codPrestacion, decimal codBonoActo)
        {
            using (var bonoRespuestaPrc = new BonoRespuestaPrc(Motor))
            using (var bonoPensionalPrc = new BonoPensionalPrc(Motor))
            {
                var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
                if (bonoDatosGenerales == null)
                    throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));
                var respuesta = bonoRespuestaPrc.SeleccionarBonoRespuesta(codPrestacion);
                if (respuesta == null)
                    throw new ApplicationException("Error obteniendo la respuesta de la prestación");
                var resultado = bonoRespuestaPrc.SeleccionarResultadoBono(respuesta.CODRESULTBONOSTRASLADOS);
                if (resultado == null)
                    throw new ApplicationException("Error obteniendo el resultado de la prestación");
                // Each lookup above throws when its record is missing, so this branch only runs
                // with a response and result present.
                if (resultado.FINALIZAPROCESO == "S")
                {
                    TransaccionSiguientePaso(bonoDatosGenerales, EnumEstadoPaso.Siguiente);
                }
                else
                {
                    bool activarFinalizarPaso = Motor.LeerConfiguracion2("PREPEN_FINPRO", "N") == "S";
                    if (activarFinalizarPaso)
                        TransaccionSiguientePaso(bonoDatosGenerales, EnumEstadoPaso.Siguiente);
                    else
                    {
                        // When advancing is not enabled, the message with code PASPENHAB is read
                        // from MENSAJE_TPE and thrown as the error text. The code goes through
                        // Motor.Sql.Cadena before being joined into the query.
                        var mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PASPENHAB"), "Configurar mensaje PASPENHAB").ToString();
                        throw new ApplicationException(mensaje);
                    }
                }
            }
        }

        /// <summary>
        /// Files an appeal against an act: uploads the file, records the appeal, then moves the
        /// benefit process back one step, in that order.
        /// </summary>
        public void InsertarRecurso(BonoRecurso_M modelo, string nombreArchivoActual, Stream archivo)
        {
            var bonoActo = _bonoRespuestaBD.SeleccionarBonoActo(modelo.CodBonoActo);
            if (bonoActo == null)
                throw new ApplicationException(string.Format("No se encontró el acto con identificador {0}", modelo.CodBonoActo));

            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(modelo.CodPrestacion);

            // The stored name depends only on the act code. Example: "apelacion.pdf" for act 87
            // gives "REC-BONACT87.pdf" in the act folder.
            string nuevoNombre = ObtenerNuevoNombreArchivoRecurso(nombreArchivoActual, modelo.CodBonoActo);
            var almacenamientoNasPrc = new BonoDocumentoNasPrc();
            var rutaCarpeta = Path.Combine("Bonos", modelo.CodPrestacion.ToString("#0"), "Acto");
            almacenamientoNasPrc.CargarDocumento(rutaCarpeta, archivo, nuevoNombre);

            var bonoRecurso = new BonoRecurso_MPE()
            {
                CODBONOACTO = modelo.CodBonoActo,
                OBSERVACIONES = modelo.Observaciones,
                NOMBREARCHIVO = nuevoNombre,
                NOMBREARCHIVOORIGINAL = nombreArchivoActual,
                RUTA = rutaCarpeta
            };

            _bonoRespuestaBD.InsertarBonoRecurso(bonoRecurso);
            TransaccionSiguientePaso(bonoDatosGenerales, EnumEstadoPaso.Atras);
        }

        /// <summary>
        /// Same extension rule as ObtenerNuevoNombreArchivo, with the REC- prefix keeping appeal
        /// files apart from act files in the shared folder.
        /// </summary>
        private string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codPensionActo)
        {
            string[] extension = nombreActual.Split('.');
            string ultimaParte = extension[extension.Length - 1];
            string nombre = string.Format("REC-BONACT{0:#0}.{1}", codPensionActo, ultimaParte);
            return nombre;
        }

        /// <summary>
        /// Direct query of benefits matching a benefit state and a notification state.
        /// </summary>
        public List<ValidarSolicitudBono_M> SeleccionarBonoXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            return _bonoActoBD.SeleccionarBonoXNotificacion(codEstadoPrestacion, codEstadoNotificacion);
        }

        #region Aviso

        /// <summary>
        /// Sets notification state 2 and stamps the current local time. State 2 is the one the
        /// edict validators require.
        /// </summary>
        public void ActualizarNotificacionActoPorAviso(decimal codPrestacion, decimal codActo)
        {
            var actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.CODACTONOTIFESTADO = 2;
            actoNotifi.FECHANOTIFICACION = DateTime.Now;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Same update as the method above but sets notification state 4.
        /// </summary>
        public void ActualizarNotificacionActoAprobadoPorAviso(decimal codPrestacion, decimal codActo)
        {
            var actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.CODACTONOTIFESTADO = 4;
            actoNotifi.FECHANOTIFICACION = DateTime.Now;
            ActualizarNotificacionActo(actoNotifi);
        }

        #endregion

        #region

        /// <summary>
        /// Returns the writable notification record. CargarNotificacionActo returns a different
        /// model used only for validation.
        /// </summary>
        public ActoNotifiBono_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _bonoActoBD.ObtenerNotificacionActo(codPrestacion, codActo);
        }

        /// <summary>
        /// Writes the whole record back. Each updater here reloads, changes a few fields and saves.
        /// </summary>
        public void ActualizarNotificacionActo(ActoNotifiBono_MPE modelo)
        {
            _bonoActoBD.ActualizarNotificacionActo(modelo);
        }

        /// <summary>
        /// Sets the ActivarEdicto flag that all three edict validators require.
        /// </summary>
        public void ActivarEdicto(decimal codPrestacion, decimal codActo)
        {
            var actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.ACTIVAREDICTO = "S";
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Valida que el usuario tenga permiso de fijar un edicto
        /// </summary>
        public void ValidarPermisoFijacionEdicto()
        {
            // Checks the permission code NOTACTFIJEDICPEN for the current user through the shared
            // permission helper.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "NOTACTFIJEDICPEN", "S");
        }

        /// <summary>
        /// Creates the edict report request after validation and links it to the notification.
        /// GuardarDocumentoEdicto and FijarEdicto later require that link to be finished.
        /// </summary>
        public void ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            ValidarPeticionEdicto(codPrestacion, codActo);

            var datoBasicos = DatosBasicosEmail(codPrestacion);

            using (var actoNotificacionPrc = new ActoNotificacionPrc(Motor))
            {
                // A missing or zero NOTACT_EDICTO_REP setting stops here, and Convert.ToDecimal
                // throws on a non-numeric value.
                decimal codPlantillaEdicto = Convert.ToDecimal(Motor.LeerConfiguracion2("NOTACT_EDICTO_REP", "0"));
                if (codPlantillaEdicto == 0) throw new ApplicationException("No ha configurado el código para la plantilla de Edicto. Configuración: NOTACT_EDICTO_REP");

                var peticion = actoNotificacionPrc.ObtenerPeticionEdicto(codPlantillaEdicto, datoBasicos);
                actoNotificacionPrc.InsertarPeticion(peticion);
                // The request is inserted before its code is saved on the notification record.
                ActualizarNotificacionActoPeticion(codPrestacion, codActo, peticion);
            }
        }

        /// <summary>
        /// Stores the generated request code on the notification so later checks can find
        /// ArchivoPeticion.
        /// </summary>
        private void ActualizarNotificacionActoPeticion(decimal codPrestacion, decimal codActo, PeticionReporte_M peticionReporte)
        {
            var actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.CODPETICION = peticionReporte.Peticion.CODPETICION;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Requires, in this order, an existing benefit and notification, benefit state 16,
        /// notification state 2 and an active edict. The first unmet condition throws.
        /// </summary>
        public void ValidarPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            var actoNotifi = CargarNotificacionActo(codPrestacion, codActo);
            if (actoNotifi == null)
                throw new ApplicationException("No existe un registro de notificación");

            var estadoPres = 16 == bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO;
            if (!estadoPres)
                throw new ApplicationException("El estado de la prestación no es valido");

            var estadoActoNotifi = 2 == actoNotifi.CodActoNotifEstado;
            if (!estadoActoNotifi)
                throw new ApplicationException("El estado de la notificación no es valido");

            var activarEdicto = actoNotifi.ActivarEdicto == "S";
            if (!activarEdicto)
                throw new ApplicationException("Edicto no esta activo");
        }

        /// <summary>
        /// Validates first, then saves notification state 3 with both dates.
        /// </summary>
        public void FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            ValidarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
            ActualizarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
        }

        public void ValidarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            var actoNotifi = CargarNotificacionActo(codPrestacion, codActo);
            if (actoNotifi == null)
                throw new ApplicationException("No existe un registro de notificación");

            // Desfijación must be strictly later than fijación, so equal dates are rejected.
            if (fechaDesfijacion <= fechaFijacion)
                throw new ApplicationException("La fecha de fijación no puede ser mayor a la fecha desfijación");

            var estadoPres = 16 == bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO;
            if (!estadoPres)
                throw new ApplicationException("El estado de la prestación no es valido");

            var estadoActoNotifi = 2 == actoNotifi.CodActoNotifEstado;
            if (!estadoActoNotifi)
                throw new ApplicationException("El estado de la notificación no es valido");

            var activarEdicto = actoNotifi.ActivarEdicto == "S";
            if (!activarEdicto)
                throw new ApplicationException("Edicto no esta activo");

            // The request must exist, have a positive code and be in state "T".
            bool tienePeticion = actoNotifi.ArchivoPeticion != null && actoNotifi.ArchivoPeticion.CodPeticion > 0 && actoNotifi.ArchivoPeticion.Estado == "T";
            if (!tienePeticion)
                throw new ApplicationException("No se ha creado una plantilla para la notificación");

            // An edict document must already have been stored with a path, which
            // GuardarDocumentoEdicto records.
            bool tieneEdicto = actoNotifi.ArchivoEdicto != null && !string.IsNullOrWhiteSpace(actoNotifi.ArchivoEdicto.Ruta);
            if (!tieneEdicto)
                throw new ApplicationException("No se ha cargado una plantilla para la notificación");
        }

        /// <summary>
        /// Reloads the record so only the state and the two dates change.
        /// </summary>
        private void ActualizarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            var actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.CODACTONOTIFESTADO = 3;
            actoNotifi.FECHAFIJACION = fechaFijacion;
            actoNotifi.FECHADESFIJACION = fechaDesfijacion;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Records only the names and path of an edict document already placed in storage. It does
        /// not move the file itself.
        /// </summary>
        public void GuardarDocumentoEdicto(decimal codPrestacion, decimal codActo, string nombreActual, string nuevoNombre, string ruta)
        {
            ValidarGuardarDocumentoEdicto(codPrestacion, codActo);

            var actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.EDICTOORIGINAL = nombreActual;
            actoNotifi.EDICTOARCHIVO = nuevoNombre;
            actoNotifi.EDICTORUTA = ruta;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Uses the same checks as ValidarFijarEdicto except the date and the stored edict
        /// document, so the document can be saved before fixing, which then requires it.
        /// </summary>
        public void ValidarGuardarDocumentoEdicto(decimal codPrestacion, decimal codActo)
        {
            var bonoDatosGenerales = _bonoRespuestaBD.SeleccionarBonoDatosGenerales(codPrestacion);
            if (bonoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            var actoNotifi = CargarNotificacionActo(codPrestacion, codActo);
            if (actoNotifi == null)
                throw new ApplicationException("No existe un registro de notificación");

            var estadoPres = 16 == bonoDatosGenerales.PrestacionBono.CODESTADOPRESTACIONBONO;
            if (!estadoPres)
                throw new ApplicationException("El estado de la prestación no es valido");

            var estadoActoNotifi = 2 == actoNotifi.CodActoNotifEstado;
            if (!estadoActoNotifi)
                throw new ApplicationException("El estado de la notificación no es valido");

            var activarEdicto = actoNotifi.ActivarEdicto == "S";
            if (!activarEdicto)
                throw new ApplicationException("Edicto no esta activo");

            bool tienePeticion = actoNotifi.ArchivoPeticion != null && actoNotifi.ArchivoPeticion.CodPeticion > 0 && actoNotifi.ArchivoPeticion.Estado == "T";
            if (!tienePeticion)
                throw new ApplicationException("No se ha creado una plantilla para la notificación");
        }

        #endregion

        #endregion
    }
}
