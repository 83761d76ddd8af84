/*
 * Runs the administrative act workflow for a benefit. It loads an act's step history and works out
 * which actions the current user may take. It records the acceptance or return of a step and moves
 * the benefit forward through PrestacionOTPrc. Two data objects are owned for the life of the
 * instance; other helpers are opened per call in using blocks, on Motor. Act and appeal files are
 * kept under OtrosTramites/<benefit>/Acto through PensionDocumentoNasPrc. The later methods handle
 * approval, appeals, email notice and the edict steps, where each validator must pass before its
 * matching update runs; CargarPresOTActoDet sets flags such as Continuar, which ProcesoAceptacion
 * later reads back from the model the caller returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Proceso;
using System.Data.SqlClient;
using System.Security.Cryptography;
using EvbeLio.FM.Modelo;
using FendaNo.Modelo.PE;
using PresOTActoDet_M = EvbeLio.PE.Modelo.PresOTActoDet_M;
using PresOTActoFlujo_MPE = EvbeLio.PE.Modelo.PresOTActoFlujo_MPE;
using PresOTActo_M = EvbeLio.PE.Modelo.PresOTActo_M;
using PresOTActo_MPE = EvbeLio.PE.Modelo.PresOTActo_MPE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using PresOTRecurso_MPE = EvbeLio.PE.Modelo.PresOTRecurso_MPE;
using PresOTRespuesta_MPE = EvbeLio.PE.Modelo.PresOTRespuesta_MPE;
using PresOTResultado_MPE = EvbeLio.PE.Modelo.PresOTResultado_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
using EnumPresOTAsignacion = EvbeLio.PE.Modelo.EnumPresOTAsignacion;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Process class over PrestacionBasePrc. The long-lived data objects are built on MotorGeneral,
    /// while the helpers opened inside methods use Motor.
    /// </summary>
    public class PresOTActoPrc : PrestacionBasePrc
    {
        #region Atributos

        /// <summary>
        /// Data access for acts, step details, the flow table, appeals and notifications. It is
        /// owned by this instance and released in Dispose.
        /// </summary>
        private PresOTActoBD _preOTActoBD;
        /// <summary>
        /// Data access for the benefit's general data, result and assignments. It is owned by this
        /// instance and released in Dispose, like the field above.
        /// </summary>
        private PresOTRespuestaBD _presOTRespuestaBD;

        #endregion

        #region Constructores

        public PresOTActoPrc(Motor motor) : base(motor)
        {
            // Both fields are created here on MotorGeneral. Per-call objects elsewhere in the
            // class, such as the PresOTActoBD instances in using blocks, are created on Motor
            // instead.
            _preOTActoBD = new PresOTActoBD(MotorGeneral);
            _presOTRespuestaBD = new PresOTRespuestaBD(MotorGeneral);
        }

        #endregion

        #region Metodos Generales

        /// <summary>
        /// Disposes the two owned data objects only on the disposing path. It clears both
        /// references on either path, then lets the base class run its own cleanup last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null-conditional calls make a second Dispose harmless, because the fields
                // were already set to null by the first call.
                this._preOTActoBD?.Dispose();
                this._presOTRespuestaBD?.Dispose();
            }

            this._preOTActoBD = null;
            this._presOTRespuestaBD = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Metodos Otras Prestaciones - Aprobar Documento y Proceder al Pago

        /// <summary>
        /// Builds the list view for one benefit. It copies header data from the benefit's general
        /// record, then loads every act and sets each act's status from its step with the highest
        /// ORDENPASO. It throws ApplicationException when the benefit code is unknown.
        /// </summary>
        public PresOTActo_M CargarPresOTActo(decimal codPrestacion)
        {
            PresOTActo_M modelo = new PresOTActo_M { CodPrestacion = codPrestacion };

            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            // No general record means the benefit does not exist, so nothing else is loaded.
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            modelo.CodTipoPrestacion = presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION;
            modelo.TipoPrestacion = presOTDatosGenerales.TipoPrestacion.TIPOPRESTACION;

            modelo.CodTipoTramite = presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE;
            modelo.TipoTramite = presOTDatosGenerales.TipoTramite.TIPOTRAMITE;

            // Joins the four name parts with spaces. An empty middle name leaves a double space,
            // which Replace collapses, and Trim drops an edge space. Example: 'Ana', '', 'Ruiz',
            // 'Paz' becomes 'Ana  Ruiz Paz' and then 'Ana Ruiz Paz'.
            modelo.Empleado = $"{presOTDatosGenerales.PrestacionInfo.NOMBRE1} {presOTDatosGenerales.PrestacionInfo.NOMBRE2} {presOTDatosGenerales.PrestacionInfo.APELLIDO1} {presOTDatosGenerales.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            modelo.PresOTActoLista = _preOTActoBD.SeleccionarPresOTActoLista(codPrestacion, "");
            foreach (PresOTActoItem_M presOTActo in modelo.PresOTActoLista)
            {
                List<PresOTActoDetItem_M> presOTActoDetLista = _preOTActoBD.SeleccionarPresOTActoDetLista(presOTActo.CodPresOTActo);
                // An act with no step details keeps the Estado that the list query already gave
                // it.
                if (presOTActoDetLista == null || !presOTActoDetLista.Any())
                    continue;

                // The status is taken from the detail whose flow step has the largest ORDENPASO,
                // whatever order the rows arrived in. Example: details for steps 2, 1 and 3 yield
                // the status of step 3.
                presOTActo.Estado = presOTActoDetLista.OrderBy(x => x.PresOTActoFlujo.ORDENPASO).LastOrDefault()?.Estado;
            }

            return modelo;
        }

        /// <summary>
        /// Obtener el paso siguiente en el proceso del acto administrativo
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        private PresOTActoFlujo_MPE ObtenerPasoSiguiente(decimal codPrestacion, PresOTActoFlujo_MPE pasoActual)
        {
            // The benefit's result is read through a short-lived PresOTRespuestaBD on Motor. When
            // no result exists, the null-conditional below treats it as not finishing the process,
            // so the else branch runs.
            PresOTResultado_MPE presOTResultado;
            using (PresOTRespuestaBD presOTRespuestaBD = new PresOTRespuestaBD(this.Motor))
            {
                presOTResultado = presOTRespuestaBD.SeleccionarPresOTResultado(codPrestacion);
            }

            // The whole flow table is loaded and filtered in memory. The next step is always the
            // first one, by ORDENPASO, that comes after the current one.
            List<PresOTActoFlujo_MPE> actoFlujoLista = _preOTActoBD.SeleccionarPresOTActoFlujoLista();

            PresOTActoFlujo_MPE pasoSiguiente;
            // When the result finishes the process (FINALIZAPROCESO 'S'), steps marked PASOFOMAG
            // 'S' are skipped. Example: with flow 1, 2, 3 (PASOFOMAG 'S') and 4, and current step
            // 2, this branch returns 4 and the else branch returns 3.
            if (presOTResultado?.FINALIZAPROCESO == "S")
            {
                pasoSiguiente = actoFlujoLista
                    .Where(x => x.PASOFOMAG == "N")
                    .OrderBy(x => x.ORDENPASO)
                    .Where(x => x.ORDENPASO > pasoActual.ORDENPASO)
                    .FirstOrDefault();
            }
            else
            {
                pasoSiguiente = actoFlujoLista
                    .OrderBy(x => x.ORDENPASO)
                    .Where(x => x.ORDENPASO > pasoActual.ORDENPASO)
                    .FirstOrDefault();
            }

            // Returns null when no later step qualifies. Callers read null as meaning the current
            // step is the last one.
            return pasoSiguiente;
        }

        /// <summary>
        /// Loads one act with header data, its document and its step history, then sets the action
        /// flags for the current user. It throws ApplicationException when the act, its benefit or
        /// its step history is missing.
        /// </summary>
        public PresOTActoDet_M CargarPresOTActoDet(decimal codPresOTActo)
        {
            PresOTActoDet_M modelo = new PresOTActoDet_M { CodPresOTActo = codPresOTActo };
       
            // The act row supplies the benefit code that every later lookup in this method uses.
            PresOTActo_MPE presOTActo = _preOTActoBD.SeleccionarPresOTActo(codPresOTActo);
            if (presOTActo == null)
                throw new ApplicationException($"No existe un acto con código {codPresOTActo}");
            modelo.CodPrestacion = presOTActo.CODPRESTACION;

            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(presOTActo.CODPRESTACION);
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {presOTActo.CODPRESTACION}");

            modelo.CodTipoPrestacion = presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION ;
            modelo.TipoPrestacion = presOTDatosGenerales.TipoPrestacion.TIPOPRESTACION;

            modelo.CodTipoTramite = presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE;
            modelo.TipoTramite = presOTDatosGenerales.TipoTramite.TIPOTRAMITE;

            modelo.Empleado = $"{presOTDatosGenerales.PrestacionInfo.NOMBRE1} {presOTDatosGenerales.PrestacionInfo.NOMBRE2} {presOTDatosGenerales.PrestacionInfo.APELLIDO1} {presOTDatosGenerales.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            using (ReportePrc reportePrc = new ReportePrc(Motor))
            { 
                // The report request file is loaded only when the act has a request code.
                // Otherwise PeticionArchivo starts as null.
                modelo.PeticionArchivo = presOTActo.CODPETICION.HasValue ? reportePrc.SeleccionarPeticionArchivo(presOTActo.CODPETICION.Value) : null; 
            }

            // Once the benefit is in AprobadoParaPago, the stored file is not downloaded, and
            // PeticionArchivo stays as the request lookup left it.
            bool anteriormenteAprobado = presOTDatosGenerales.PrestacionOT.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacionOT.AprobadoParaPago;
            if (!anteriormenteAprobado)
            {
                // All three fields (original name, stored name and path) must be filled. An act
                // without an uploaded file skips the download.
                if (!string.IsNullOrWhiteSpace(presOTActo.NOMBREARCHIVOORIGINAL) && !string.IsNullOrWhiteSpace(presOTActo.NOMBREARCHIVO) && !string.IsNullOrWhiteSpace(presOTActo.RUTA))
                {
                    // DescargarDocumento reads the act again by code and opens the file from the
                    // benefit's Acto folder. The out name is not used here.
                    Stream stream = DescargarDocumento(presOTActo.CODPRESOTACTO, out string nombreArchivo);

                    if (modelo.PeticionArchivo == null) 
                    { 
                        // Reached when the act has no request code or when the request lookup
                        // returned nothing.
                        modelo.PeticionArchivo = new PeticionArchivo_M(); 
                    }

                    // A missing request code is stored as 0 on the model.
                    modelo.PeticionArchivo.CODPETICION = presOTActo.CODPETICION ?? 0;
                    // The name is the text before the first dot, and the format is the text after
                    // the last dot. Example: 'acto.final.pdf' gives PETICION 'acto' and FORMATO
                    // 'pdf'. A name without a dot gives the whole name for both.
                    modelo.PeticionArchivo.PETICION = presOTActo.NOMBREARCHIVOORIGINAL.Split('.')[0];
                    modelo.PeticionArchivo.FORMATO = presOTActo.NOMBREARCHIVOORIGINAL.Split('.')[presOTActo.NOMBREARCHIVOORIGINAL.Split('.').Length - 1];
                    // Set to 'T' so that the Continuar check and the reset check below treat the
                    // stored file as a finished document.
                    modelo.PeticionArchivo.ESTADO = "T";
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Copies the stream from its current position into a byte array. The
                        // source stream itself is not disposed here.
                        stream.CopyTo(memoryStream);
                        modelo.PeticionArchivo.ARCHIVOBYTE = memoryStream.ToArray();
                    }
                }
            }
          
            // An act must have at least one step detail. Without one, the current step cannot be
            // chosen and the call throws.
            modelo.PresOTActoDetLista = _preOTActoBD.SeleccionarPresOTActoDetLista(codPresOTActo);
            if (modelo.PresOTActoDetLista == null || !modelo.PresOTActoDetLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // The current detail is the row with the largest CODPRESOTACTOFLUJO. This sort uses
            // the flow code, whereas CargarPresOTActo sorts by ORDENPASO.
            modelo.PresOTActoDetActual = modelo.PresOTActoDetLista.OrderBy(x => x.PresOTActoDet.CODPRESOTACTOFLUJO).LastOrDefault()?.PresOTActoDet;
            // The flow definition from that same latest row. It feeds ObtenerPasoSiguiente and
            // every flag check below.
            PresOTActoFlujo_MPE pasoActual = modelo.PresOTActoDetLista.OrderBy(x => x.PresOTActoDet.CODPRESOTACTOFLUJO).LastOrDefault().PresOTActoFlujo;
            PresOTActoFlujo_MPE pasoSiguiente = ObtenerPasoSiguiente(presOTActo.CODPRESTACION, pasoActual);

            // Only the user assigned to the current step, compared with the certificate user, can
            // have any action enabled below.
            bool esUsuarioValido = modelo.PresOTActoDetActual.USUARIOASIGNADO == Motor.Certificado.Usuario;

            // Guardar: debe ser el asignado, debe estar en Inicio, que no sea el paso o de finalizar y que no se asigne al galbedex
            modelo.Guardar = esUsuarioValido
                && modelo.PresOTActoDetActual.ESTADO == "I"
                && pasoActual.PASOFOMAG == "N"
                && pasoActual.ESPASOFINAL == "N";

            // A missing next step counts as "N", so AsignarAGalbedex is false on the last step.
            modelo.AsignarAGalbedex = modelo.Guardar
                && (pasoSiguiente?.PASOFOMAG ?? "N") == "S";

            // Signing is offered only where saving is allowed, only on a step with PASOFIRMA 'S',
            // and only when a document model exists.
            modelo.Firmar = modelo.Guardar
                && pasoActual.PASOFIRMA == "S"
                && modelo.PeticionArchivo != null;

            // Continuar: lo puede procesar el que esta asigando, debe estar en inicio y que sea el paso final y que exista documento aprobado
            modelo.Continuar = esUsuarioValido
                && modelo.PresOTActoDetActual.ESTADO == "I"
                && pasoActual.ESPASOFINAL == "S"
                && (modelo.PeticionArchivo?.ESTADO ?? "I") == "T";

            // Runs last on purpose. It may clear Continuar and change PeticionArchivo.ESTADO to
            // 'E' after the flags above were computed.
            ValidarSiPuedeReiniciarActo(modelo, presOTActo, pasoActual, esUsuarioValido);

            return modelo;
        }

        /// <summary>
        /// Dispatches on the status the caller set on the current step: 'A' accepts the step and
        /// 'D' returns it. Any other value throws after the benefit lookup, without writing
        /// anything.
        /// </summary>
        public void EditarPresOTActoDet(PresOTActoDet_M modelo)
        {
            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(modelo.CodPrestacion);
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {modelo.CodPrestacion}");

            if (modelo.PresOTActoDetActual.ESTADO == "A")
                ProcesoAceptacion(modelo, presOTDatosGenerales);
            else if (modelo.PresOTActoDetActual.ESTADO == "D")
                ProcesoDevolucion(modelo, presOTDatosGenerales);
            else
                throw new ApplicationException("Respuesta desconocida. Respuesta: " + modelo.PresOTActoDetActual.ESTADO);
        }

        /// <summary>
        /// Lists the candidates for the next step's assignee. It returns the substantiating user
        /// when the next step asks for that or when there is no next step. It returns the GALBEDEX
        /// user when the next step is PASOFOMAG. Otherwise it returns the users for the step's
        /// OBJETO.
        /// </summary>
        public List<Usuario_MH> CargarListaAsignarA(decimal codPresOTActo)
        {
            PresOTActo_MPE presOTActo = _preOTActoBD.SeleccionarPresOTActo(codPresOTActo);
            if(presOTActo == null)
                throw new ApplicationException($"No existe un acto con código {codPresOTActo}");

            List<PresOTActoDetItem_M> presOTActoDetLista = _preOTActoBD.SeleccionarPresOTActoDetLista(codPresOTActo);
            if (presOTActoDetLista == null || presOTActoDetLista.Any() == false)
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // The current step is the latest detail by CODPRESOTACTOFLUJO, the same rule
            // CargarPresOTActoDet uses.
            PresOTActoFlujo_MPE pasoActual = presOTActoDetLista.OrderBy(x => x.PresOTActoDet.CODPRESOTACTOFLUJO).LastOrDefault()?.PresOTActoFlujo;
            PresOTActoFlujo_MPE pasoSiguiente = ObtenerPasoSiguiente(presOTActo.CODPRESTACION, pasoActual);
            // A missing next step is accepted only on a final step. On any other step it means the
            // flow table has no later step, and the call throws.
            if (pasoSiguiente == null && pasoActual.ESPASOFINAL != "S")
                throw new ApplicationException("No se parametrizo el siguiente paso en el proceso del acto");

            List<Usuario_MH> listaUsuario = new List<Usuario_MH>();
            // User lookups go through a separate PresOTActoBD on Motor, which is disposed when the
            // block ends.
            using (PresOTActoBD presOTActoBD = new PresOTActoBD(Motor))
            {
                // A final step with no next step routes back to the substantiating user, as does
                // any next step with ASIGNARASUSTANCIADOR 'S'.
                if (pasoSiguiente == null || pasoSiguiente.ASIGNARASUSTANCIADOR == "S")
                {
                    //buscar usuario sustanciador
                    PresOTAsignacionDet_MPE presOTAsignacionDet = _presOTRespuestaBD.SeleccionarPresOTAsignacionDet(presOTActo.CODPRESTACION, (decimal)EnumPresOTAsignacion.Sustanciacion);
                    // The benefit must already have a substantiation assignment, or the call
                    // throws.
                    if (presOTAsignacionDet == null)
                        throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                    Usuario_MH usuario = presOTActoBD.CargarUsuario(presOTAsignacionDet.USUARIO);
                    if (usuario == null)
                        throw new ApplicationException("No fue posible cargar al usuario " + presOTAsignacionDet.USUARIO);

                    // Only USUARIO and DESCRIPCIONUSUARIO are copied, so this branch returns
                    // exactly one entry.
                    listaUsuario.Add(new Usuario_MH() { USUARIO = usuario.USUARIO, DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO });
                }
                else if (pasoSiguiente.PASOFOMAG == "S")
                {
                    //buscar usuario sustanciador
                    PresOTAsignacionDet_MPE presOTAsignacionDet = _presOTRespuestaBD.SeleccionarPresOTAsignacionDet(presOTActo.CODPRESTACION, (decimal)EnumPresOTAsignacion.Galbedex);
                    // When the benefit has no GALBEDEX assignment yet, one is chosen and saved on
                    // the spot and then read back. This load path can therefore write data.
                    if (presOTAsignacionDet == null)
                    {
                        // Asignar automaticamente para esta prestación
                        using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(this.Motor))
                        {
                            string usuarioAsignarGALBEDEX = prestacionOTPrc.ObtenerUsuarioAsignarGALBEDEX(presOTActo.CODPRESTACION);
                            // The certificate user is recorded as the one who made the automatic
                            // assignment.
                            prestacionOTPrc.GuardarAsignacionDte(presOTActo.CODPRESTACION, (decimal)EnumPresOTAsignacion.Galbedex, usuarioAsignarGALBEDEX, this.Motor.Certificado.Usuario);
                        }
                        presOTAsignacionDet = _presOTRespuestaBD.SeleccionarPresOTAsignacionDet(presOTActo.CODPRESTACION, (decimal)EnumPresOTAsignacion.Galbedex);

                        // If the assignment still cannot be read after saving, the call throws.
                        if (presOTAsignacionDet == null)
                            throw new ApplicationException("No fue posible cargar al usuario sustanciador del GALBEDEX");
                    }

                    // The GALBEDEX user comes from a separate lookup that returns Usuario_MFM. It
                    // is mapped into Usuario_MH so that every branch returns the same list type.
                    Usuario_MFM usuarioGALBEDEX = presOTActoBD.CargarUsuarioGALBEDEX(presOTAsignacionDet.USUARIO);
                    if (usuarioGALBEDEX == null)
                        throw new ApplicationException("No fue posible cargar al usuario del GALBEDEX " + presOTAsignacionDet.USUARIO);

                    listaUsuario.Add(new Usuario_MH() { USUARIO = usuarioGALBEDEX.USUARIO, DESCRIPCIONUSUARIO = usuarioGALBEDEX.DESCRIPCIONUSUARIO });
                }
                else
                {
                    // Replaces the empty list with whatever the data layer returns for the next
                    // step's OBJETO. That list may be empty.
                    listaUsuario = presOTActoBD.CargarUsuarioLista(pasoSiguiente.OBJETO);
                }
            }
            return listaUsuario;
        }

        /// <summary>
        /// Accepts the current step. On the final step it validates first, then it stores or checks
        /// the act file, records the acceptance with its signers and, on the final step, advances
        /// the benefit and sends the notice. Validation and file handling run before the acceptance
        /// insert, so an exception in either stops the method before that row is written.
        /// </summary>
        private void ProcesoAceptacion(PresOTActoDet_M modelo, PresOTDatosGenerales_M presOTDatosGenerales)
        {
            PresOTActo_MPE presOTActo = _preOTActoBD.SeleccionarPresOTActo(modelo.CodPresOTActo);
            decimal? codPeticion = presOTActo.CODPETICION;

            if (modelo.Continuar)
            {
                // Continuar comes from the model the caller sends back. The final-step checks are
                // therefore run again here on current data.
                ValidarPasoFinal(modelo.CodPrestacion, presOTActo.CODPRESOTACTO, codPeticion ?? 0);
            }

            PresOTResultado_MPE presOTResultado;
            using (PresOTRespuestaBD presOTRespuestaBD = new PresOTRespuestaBD(this.Motor))
            {
                // The result is read again here because its CODREPORTE is passed to the acceptance
                // insert below.
                presOTResultado = presOTRespuestaBD.SeleccionarPresOTResultado(modelo.CodPrestacion);
            }

            List<PresOTActoFlujo_MPE> actoFlujoLista = _preOTActoBD.SeleccionarPresOTActoFlujoLista();
            // The current flow row is found from the flow code on the model's current step. The
            // flow table is loaded here and again inside ObtenerPasoSiguiente.
            PresOTActoFlujo_MPE pasoSiguiente = ObtenerPasoSiguiente(presOTActo.CODPRESTACION,
                actoFlujoLista.FirstOrDefault(x => x.CODPRESOTACTOFLUJO == modelo.PresOTActoDetActual.CODPRESOTACTOFLUJO));
            // Without UTILIZARAAALTER 'S', the generated request file is copied to storage when
            // the act has no stored file yet, and again on the final step.
            if (modelo.PresOTActoDetActual.UTILIZARAAALTER != "S")
                if (string.IsNullOrWhiteSpace(presOTActo.NOMBREARCHIVO) || modelo.Continuar)
                    InsertarDocumentoActo(modelo.CodPrestacion, modelo.CodPresOTActo, presOTActo.CODPETICION ?? 0);

            // With UTILIZARAAALTER 'S', nothing is uploaded. The file must already exist in
            // storage under the generated name, or the method throws.
            if (modelo.PresOTActoDetActual.UTILIZARAAALTER == "S")
                ValidaExisteDocumentoActoNAS(modelo.CodPrestacion, modelo.CodPresOTActo, presOTActo.CODPETICION ?? 0);
            
            // Signers by role come from the details of steps with ORDENPASO 1, 2 and 3. A role
            // with no user falls back to its own key text. Example: with no step 2 user,
            // RevisionJuridica maps to 'RevisionJuridica'.
            Dictionary<string, string> suscritosFirma = new Dictionary<string, string>();
            List<PresOTActoDetItem_M> actoDetLista = _preOTActoBD.SeleccionarPresOTActoDetLista(modelo.CodPresOTActo);
            suscritosFirma.Add("Proyeccion", actoDetLista?.FirstOrDefault(x => x.PresOTActoFlujo.ORDENPASO == 1)?.PresOTActoDet?.USUARIO ?? "Proyeccion");
            suscritosFirma.Add("RevisionJuridica", actoDetLista?.FirstOrDefault(x => x.PresOTActoFlujo.ORDENPASO == 2)?.PresOTActoDet?.USUARIO ?? "RevisionJuridica");
            suscritosFirma.Add("RevisionAdministrativa", actoDetLista?.FirstOrDefault(x => x.PresOTActoFlujo.ORDENPASO == 3)?.PresOTActoDet?.USUARIO ?? "RevisionAdministrativa");

            
            // CODREPORTE is read from the result without a null check, so the benefit must have a
            // result by this point.
            _preOTActoBD.InsertarPresOTActoAceptacion(modelo, pasoSiguiente, presOTActo, suscritosFirma, presOTResultado.CODREPORTE);
            if (modelo.Continuar)
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {
                    // On the final step, the benefit advances with Aprobar and the act code is
                    // passed along.
                    prestacionOTPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.Aprobar, true, presOTActo.CODPRESOTACTO, "N");
                }
                // The download and the email run after the benefit has moved. Any failure is
                // logged as a benefit error under 'ActoNotificacionOT' and is not rethrown, so the
                // acceptance stays recorded.
                try
                {
                    // Gets the request record with its bytes read from storage. It returns null
                    // when the act has no request code.
                    modelo.PeticionArchivo = ObtenerDocumentoActoNAS(modelo.CodPrestacion, modelo.CodPresOTActo, presOTActo.CODPETICION ?? 0);
                    NotificarActoDocente(presOTDatosGenerales.PrestacionOT.CODPRESTACION, modelo.PeticionArchivo);
                }
                catch (Exception ex)
                {
                    using (PrestacionPrc preBaseprc = new PrestacionPrc(this.Motor))
                    {
                        // Flattens the exception into one message string before it is stored as
                        // the benefit error.
                        var mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        preBaseprc.InsertarPrestacionError(modelo.CodPrestacion, "ActoNotificacionOT", mensajeError);
                    }
                }
            }
        }

        /// <summary>
        /// Guards the final step in two parts. Every required non-final step must have an approved
        /// ('A') detail on this act. Then, when PREACT_VALFIREST is 'S' (the default), the request
        /// must have at least one digital signature entry, and every entry must be in state 'H'.
        /// </summary>
        private void ValidarPasoFinal(decimal codPrestacion, decimal codPresOtActo, decimal codPeticion)
        {
            PresOTResultado_MPE presOTResultado = _presOTRespuestaBD.SeleccionarPresOTResultado(codPrestacion);
            if (presOTResultado == null)
                throw new ApplicationException("No se encuentra Resultado al validar paso final");

            List<PresOTActoFlujo_MPE> actoFlujoLista = _preOTActoBD.SeleccionarPresOTActoFlujoLista();
            List<decimal> validarPasos;
            // When the result finishes the process, PASOFOMAG steps are not required. These are
            // the same steps that ObtenerPasoSiguiente skips in that case.
            if (presOTResultado?.FINALIZAPROCESO == "S")
            {
                validarPasos = actoFlujoLista
                    .Where(x => x.ESPASOFINAL != "S" && x.PASOFOMAG == "N")     // no es paso final
                    .Select(x => x.CODPRESOTACTOFLUJO)
                    .ToList();
            }
            else
            {
                validarPasos = actoFlujoLista
                    .Where(x => x.ESPASOFINAL != "S")     // no es paso final
                    .Select(x => x.CODPRESOTACTOFLUJO)
                    .ToList();
            }

            List<PresOTActoDetItem_M> actoDetLista = _preOTActoBD.SeleccionarPresOTActoDetLista(codPresOtActo);
            // Any approved row for a step is enough. Example: required steps 1 and 2 with details
            // 1-A, 2-D and 2-A give true. An empty required list also gives true.
            bool todosPasosAprobados = validarPasos.All(x => actoDetLista.Any(y => y.PresOTActoDet.CODPRESOTACTOFLUJO == x && y.PresOTActoDet.ESTADO == "A"));
            if (!todosPasosAprobados)
                throw new ApplicationException("Debe tener todos los pasos aprobados para poder finalizar el proceso de acto administrativo");

            // The signature check is on unless this configuration returns something other than
            // 'S'.
            string validarFirma = Motor.LeerConfiguracion2EF("PREACT_VALFIREST","S");
            if (validarFirma == "S")
            {
                using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                {
                    var lista = reportePrc.SeleccionarFirmaDigitalGestionar(codPeticion);
                    // A missing or empty signature list fails in the same way as an entry in a
                    // state other than 'H'.
                    bool todosFirmados = lista != null && lista.Any();

                    if (!todosFirmados || lista.Any(x => x.ESTADO != "H"))
                        throw new ApplicationException("Todos los pasos del proceso de firma digital deben estar finalizados para poder continuar");
                }
            }
        }

        /// <summary>
        /// Copies the finished request file (state 'T') into storage as
        /// ACTADM-POTACT&lt;act&gt;.&lt;ext&gt;. It then records the short original name, the new
        /// name and the path on the act. Every failure, including the state check, is rethrown as
        /// one ApplicationException that carries the inner message.
        /// </summary>
        private void InsertarDocumentoActo(decimal codPrestacion, decimal codPresOTActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                {
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);

                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    var nombreArchivo = peticionArchivo.NOMBREARCHIVOCORTO;
                    // Wraps the request's bytes in a stream for the upload.
                    MemoryStream memoryStream = new MemoryStream(peticionArchivo.ARCHIVOBYTE);

                    string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivo, codPresOTActo);

                    PensionDocumentoNasPrc archivoPrc = new PensionDocumentoNasPrc();
                    // The benefit code is formatted with '#0', which gives a whole number.
                    // Example: 125 gives OtrosTramites, 125, Acto, joined with the platform's
                    // separator.
                    string ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "Acto");
                    archivoPrc.CargarDocumento(ruta, memoryStream, nuevoNombreArchivo);
                    // The act is updated only after the upload call returns, so the act row never
                    // names a file whose upload threw.
                    _preOTActoBD.ActualizarPresOTActo(codPresOTActo, nombreArchivo, nuevoNombreArchivo, ruta);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error guardando el documento en el repositorio: {ex.Message}");
            }
        }

        /// <summary>
        /// Checks, without uploading, that the act's file already exists in storage under the name
        /// InsertarDocumentoActo would give it. The request must also be finished ('T'). Failures
        /// are rethrown with a consulting message prefix.
        /// </summary>
        private void ValidaExisteDocumentoActoNAS(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                {
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);

                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    var nombreArchivo = peticionArchivo.NOMBREARCHIVOCORTO;

                    // The stored name is derived from the second argument in exactly the same way
                    // as in InsertarDocumentoActo.
                    string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivo, codAuxilioActo);

                    string ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "Acto");

                    var pensionArchivoPrc = new PensionDocumentoNasPrc();
                    // A missing file is turned into an exception, which the catch below wraps
                    // again.
                    var existeDocumento = pensionArchivoPrc.ExisteDocumento(ruta, nuevoNombreArchivo);
                    if (!existeDocumento)
                        throw new ApplicationException("No se encontró documento en la NAS");
                }
            }
            catch (Exception ex)
            {
                // The wrap replaces the exception type, so callers see only ApplicationException
                // with the inner message appended.
                throw new ApplicationException($"Error consultando el documento en el repositorio: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the request record with its bytes replaced by the copy read from storage, or
        /// null when the request code is 0. A request that is missing or not finished throws.
        /// </summary>
        private PeticionArchivo_M ObtenerDocumentoActoNAS(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                {
                    // A code of 0, which ProcesoAceptacion passes for an act without a request,
                    // returns null before any lookup.
                    if (codPeticion == 0m)
                        return null;
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);

                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    var nombreArchivo = peticionArchivo.NOMBREARCHIVOCORTO;

                    string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivo, codAuxilioActo);

                    string ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "Acto");

                    var pensionArchivoPrc = new PensionDocumentoNasPrc();
                    // The bytes read from storage overwrite the bytes that came with the request
                    // record.
                    peticionArchivo.ARCHIVOBYTE = pensionArchivoPrc.DescargarDocumentoByte(ruta, nuevoNombreArchivo);
                    return peticionArchivo;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error consultando el documento en el repositorio: {ex.Message}");
            }
        }

        /// <summary>
        /// Uploads the request file under the act's generated name when the request exists. Unlike
        /// InsertarDocumentoActo, it ignores the request state and does not update the act row.
        /// </summary>
        private void CargarDocumentoActo(decimal codPrestacion, decimal codPresOTActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                {
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);

                    if (peticionArchivo != null)
                    {
                        var nombreArchivo = peticionArchivo.NOMBREARCHIVOCORTO;
                        // Wraps the request's bytes in a stream for the upload, as in
                        // InsertarDocumentoActo.
                        MemoryStream memoryStream = new MemoryStream(peticionArchivo.ARCHIVOBYTE);

                        string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivo, codPresOTActo);

                        PensionDocumentoNasPrc archivoPrc = new PensionDocumentoNasPrc();
                        string ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "Acto");
                        archivoPrc.CargarDocumento(ruta, memoryStream, nuevoNombreArchivo);
                    }
                }
                 
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error guardando el documento en el repositorio: {ex.Message}");
            }
        }

        /// <summary>
        /// Keeps only the extension, meaning the text after the last dot, and builds ACTADM-POTACT
        /// plus the act code as a whole number. Example: 'resolucion.v2.pdf' with act 57 gives
        /// 'ACTADM-POTACT57.pdf'. A name with no dot uses the whole name as its extension.
        /// </summary>
        private string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPresOTActo)
        {
            string[] nombreArchivoParte = nombreActual.Split('.');
            string extension = nombreArchivoParte[nombreArchivoParte.Count() - 1];
            return $"ACTADM-POTACT{codPresOTActo:#0}.{extension}";
        }

        /// <summary>
        /// Records the return of the step, then sends the benefit back with Devolver. No file is
        /// touched.
        /// </summary>
        private void ProcesoDevolucion(PresOTActoDet_M modelo, PresOTDatosGenerales_M presOTDatosGenerales)
        {
            _preOTActoBD.InsertarPresOTActoDevolucion(modelo);

            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                prestacionOTPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.Devolver, false, null, "N");
            }
        }

        #endregion

        #region Metodos Encargo de Licencia

        /// <summary>
        /// Builds the act view for the license path: header data, then only the most recent act,
        /// with flags for showing the approval and appeal actions. soloPasofinal is passed through
        /// to the list query.
        /// </summary>
        public PresOTActoEL_M CargarPresOTActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            PresOTActoEL_M modelo = new PresOTActoEL_M { CodPrestacion = codPrestacion };

            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            modelo.Prestacion = presOTDatosGenerales.TipoPrestacionPadre.TIPOPRESTACION;

            modelo.CodTipoPrestacion = presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION;
            modelo.TipoPrestacion = presOTDatosGenerales.TipoPrestacion.TIPOPRESTACION;

            modelo.CodTipoTramite = presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE;
            modelo.TipoTramite = presOTDatosGenerales.TipoTramite.TIPOTRAMITE;

            modelo.Empleado = $"{presOTDatosGenerales.PrestacionInfo.NOMBRE1} {presOTDatosGenerales.PrestacionInfo.NOMBRE2} {presOTDatosGenerales.PrestacionInfo.APELLIDO1} {presOTDatosGenerales.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            // The benefit state that enables both actions is read from PREOT_ESAPAA, which
            // defaults to '0'. A non-numeric value makes decimal.Parse throw.
            string mostrarResolucionRemitir = decimal.Parse(Motor.LeerConfiguracion2("PREOT_ESAPAA", "0")) == presOTDatosGenerales.PrestacionOT.CODESTADOPRESTACION ? "S" : "N";

            modelo.PresOTActoLista = _preOTActoBD.SeleccionarPresOTActoLista(codPrestacion, soloPasofinal);
            // PREOT_ESMO_ACTE holds a comma-separated list of states. Example: '5,7' gives [5, 7].
            // Spaces around an item parse, but an empty item throws.
            var estadoPrestacionVotos = Motor.LeerConfiguracion2("PREOT_ESMO_ACTE", "0").Split(',').Select(decimal.Parse).ToList();

            modelo.MostrarAceptaTerminos = estadoPrestacionVotos.Contains(presOTDatosGenerales.PrestacionOT.CODESTADOPRESTACION) ? "S" : "N";
            // existeRecurso becomes 'S' when any act in the full list has an appeal. After the
            // first hit, no more queries are made.
            string existeRecurso = "N";
            foreach (PresOTActoItem_M presOTActo in modelo.PresOTActoLista)
            {
                if (existeRecurso != "S")
                    existeRecurso = _preOTActoBD.ExisteRecurso(presOTActo.CodPresOTActo) ? "S" : "N";
            }

            // Keeps only the act with the highest code. With no acts, the list is empty and the
            // loop below does nothing.
            modelo.PresOTActoLista = modelo.PresOTActoLista.OrderByDescending(x => x.CodPresOTActo).Take(1).ToList();
            foreach (PresOTActoItem_M presOTActo in modelo.PresOTActoLista)
            {
                // Both flags default to 'N'. They stay 'N' whenever the benefit is not in the
                // PREOT_ESAPAA state.
                presOTActo.MostrarAprobarActo = "N";
                presOTActo.MostrarRecurso = "N";
                if (mostrarResolucionRemitir == "N") continue;

                string existeRecursoBD = _preOTActoBD.ExisteRecurso(presOTActo.CodPresOTActo) ? "S" : "N";
                // Approval is shown when the latest step is approved and final and this act has no
                // appeal of its own.
                if (presOTActo.EstadoAADet == "A" && presOTActo.EsPasoFinal == "S" && existeRecursoBD == "N")
                    presOTActo.MostrarAprobarActo = "S";

                // Under the same step conditions, the appeal action is shown only when no act in
                // the original list has an appeal. Once any appeal exists, no further appeal is
                // offered here.
                if (presOTActo.EstadoAADet == "A" && presOTActo.EsPasoFinal == "S" && existeRecurso != "S")
                    presOTActo.MostrarRecurso = "S";
            }

            return modelo;
        }

        /// <summary>
        /// Opens the act's stored file from the benefit's Acto folder by its stored name. It
        /// returns the original upload name through nombre.
        /// </summary>
        public Stream DescargarDocumento(decimal codPresOTActo, out string nombre)
        {
            PresOTActo_MPE presOTActo = _preOTActoBD.SeleccionarPresOTActo(codPresOTActo);
            if (presOTActo == null)
                throw new ApplicationException($"No se encontró el acto con identificador {codPresOTActo}");

            var pensionArchivoPrc = new PensionDocumentoNasPrc();
            string ruta = Path.Combine("OtrosTramites", presOTActo.CODPRESTACION.ToString("#0"), "Acto");
            nombre = presOTActo.NOMBREARCHIVOORIGINAL;
            return pensionArchivoPrc.DescargarDocumento(ruta, presOTActo.NOMBREARCHIVO);
        }

        /// <summary>
        /// Fills the header fields the same way as the other loaders, then adds the appeals
        /// recorded for the given act.
        /// </summary>
        public PresOTRecurso_M CargarRecurso(decimal codPrestacion, decimal codPresOTActo)
        {
            PresOTRecurso_M modelo = new PresOTRecurso_M { CodPrestacion = codPrestacion, CodPresOTActo = codPresOTActo };

            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            modelo.Prestacion = presOTDatosGenerales.TipoPrestacionPadre.TIPOPRESTACION;

            modelo.CodTipoPrestacion = presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION;
            modelo.TipoPrestacion = presOTDatosGenerales.TipoPrestacion.TIPOPRESTACION;

            modelo.CodTipoTramite = presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE;
            modelo.TipoTramite = presOTDatosGenerales.TipoTramite.TIPOTRAMITE;

            modelo.Empleado = $"{presOTDatosGenerales.PrestacionInfo.NOMBRE1} {presOTDatosGenerales.PrestacionInfo.NOMBRE2} {presOTDatosGenerales.PrestacionInfo.APELLIDO1} {presOTDatosGenerales.PrestacionInfo.APELLIDO2}".Replace("  ", " ").Trim();

            modelo.PresOTRecursoLista = _preOTActoBD.SeleccionarPresOTRecursoLista(codPresOTActo);



            return modelo;
        }

        /// <summary>
        /// Approves the act for a benefit. After an action check and three lookups, it marks the
        /// notification approved. It then either finishes the transaction or routes by payment
        /// type: transfer to payroll, single payment, or an error for any other type.
        /// </summary>
        public void AprobarActo(decimal codPrestacion, decimal codPresOTActo)
        {
            // Runs the action check for 'VALACCAPRACT' before any data is read.
            PrestacionOTPrc.ValidarAccionXPrestacion(this.Motor, codPrestacion, "VALACCAPRACT");

            using (PresOTRespuestaPrc otRespuestaPre = new PresOTRespuestaPrc(Motor))
            {
                using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
                {

                    PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
                    if (presOTDatosGenerales == null)
                        throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

                    PresOTRespuesta_MPE presOTRespuesta = otRespuestaPre.SeleccionarPresOTRespuesta(codPrestacion);
                    if (presOTRespuesta == null)
                        throw new ApplicationException("Error obteniendo la respuesta de la prestación");

                    // The result is chosen by benefit type, procedure type and result code, not by
                    // benefit code as in ObtenerPasoSiguiente.
                    PresOTResultado_MPE presOTResultado = otRespuestaPre.SeleccionarPresOTResultado(presOTDatosGenerales.TipoPrestacion.CODTIPOPRESTACION, presOTDatosGenerales.TipoTramite.CODTIPOTRAMITE, presOTRespuesta.CODPRESTACIONRESULTADO);
                    if (presOTResultado == null)
                        throw new ApplicationException("Error obteniendo el resultado de la prestación");

                    // A code of 0 or less skips the notification update. Otherwise the
                    // terms-acceptance time is stamped as well.
                    if (codPresOTActo > 0)
                        ActualizarNotificacionActoAprobado(codPrestacion, codPresOTActo, true);

                    //Si finaliza la transaccion
                    if (presOTResultado.FINALIZAPRESTACION == "S")
                    {
                        // A result with FINALIZAPRESTACION 'S' ends the transaction at once, with
                        // 'S' as the last argument.
                        prestacionOTPrc.TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.FinalizarTransaccion, false, null, "S");
                    }
                    else
                    {
                        decimal? codTipoPago;
                        using (PEListaPrc listaPrc = new PEListaPrc(Motor))
                        {
                            // The payment type comes from the first configured row for the
                            // benefit's type and procedure. No row leaves it null, and the check
                            // below throws.
                            codTipoPago = listaPrc.ObtenerLista<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == presOTDatosGenerales.PrestacionOT.CODTIPOPRESTACION && x.CODTIPOTRAMITE == presOTDatosGenerales.PrestacionOT.CODTIPOTRAMITE)?.FirstOrDefault()?.CODTIPOPAGO;
                        }

                        if (!codTipoPago.HasValue)
                            throw new ApplicationException("No fue posible cargar el tipo de pago correspondiente a la prestación");

                        if (codTipoPago.Value == (decimal)EnumTipoPagoOT.PasoaNomina)
                        {
                            // PREOT_HABPASPEN defaults to 'S', so the payroll transfer runs unless
                            // it is switched off. After the transfer, the benefit moves with
                            // Aprobar.
                            bool habilitarPasoNomina = this.Motor.LeerConfiguracion2("PREOT_HABPASPEN", "S") == "S";
                            if (habilitarPasoNomina)
                            {
                                using (PasoANominaPensionadoPrc paso = new PasoANominaPensionadoPrc(Motor))
                                {
                                    paso.PasoANominaOT(codPrestacion);
                                }
                                prestacionOTPrc.TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.Aprobar, false, null, "N");
                            }
                            else
                            {
                                // Se adiciona validación para bajar costos de nomina
                                bool finalizarProceso = this.Motor.LeerConfiguracion2("PREOT_FINPRO", "N") == "S";
                                // With the transfer switched off, PREOT_FINPRO 'S' ends the
                                // transaction instead. Otherwise the configured 'PASOTHAB' message
                                // is thrown, and the benefit does not move.
                                if (finalizarProceso) prestacionOTPrc.TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.FinalizarTransaccion, false, null, "N");
                                else
                                {
                                    string mensaje = PrestacionPrc.ObtenerMensaje(this.Motor, "PASOTHAB", "");

                                    throw new ApplicationException(mensaje);
                                }
                            }

                        }
                        else if (codTipoPago.Value == (decimal)EnumTipoPagoOT.PagoUnico)
                        {
                            // A single payment advances through MoverASiguientePaso rather than
                            // TransaccionSiguientePaso.
                            prestacionOTPrc.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Aprobar, false, false);
                        }
                        else
                            throw new ApplicationException($"Tipo de pago desconocido. Valor: {codTipoPago.Value}");
                    }
                }
            }
        }

        /// <summary>
        /// Sets the notification to AAAprobado and, when asked, stamps the terms-acceptance time
        /// with the local time. When there is no notification record, nothing happens.
        /// </summary>
        private void ActualizarNotificacionActoAprobado(decimal codPrestacion, decimal codPresOTActo, bool registrarFHAT = false)
        {
            var modelo = ObtenerNotificacionActo(codPrestacion, codPresOTActo);
            if (modelo != null)
            {
                modelo.CODACTONOTIFICAESTADO = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAAprobado;
                if (registrarFHAT) modelo.FECHAHORAACEPTATERMINO = DateTime.Now;
                _preOTActoBD.ActualizarNotificacionActo(modelo, false);
            }
        }

        /// <summary>
        /// Files an appeal. It checks the action, saves a liquidation history entry with reason
        /// Recurso, uploads the file as REC-POTACT&lt;act&gt;, inserts the appeal record and sends
        /// the benefit back with Devolver. It throws when the act is missing.
        /// </summary>
        public void InsertarRecurso(PresOTRecurso_M modelo, string nombreArchivoActual, Stream archivo)
        {
            PrestacionOTPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCINTREC");

            PresOTActo_MPE presOTActo = _preOTActoBD.SeleccionarPresOTActo(modelo.CodPresOTActo);
            if (presOTActo == null)
                throw new ApplicationException($"No se encontró el acto con identificador {modelo.CodPresOTActo}");

            using (LiquidacionPrestacionProcesoPrc liqPrc = new LiquidacionPrestacionProcesoPrc(this.Motor))
            {
                // The history entry is saved before the file is uploaded or the appeal is
                // recorded.
                liqPrc.GuardarLiquidacionHistoria(modelo.CodPrestacion, EnumPreLiquidacionMotivo.Recurso);
            }
            string nuevoNombreArchivo = ObtenerNuevoNombreArchivoRecurso(nombreArchivoActual, modelo.CodPresOTActo);
            var pensionArchivoPrc = new PensionDocumentoNasPrc();
            string ruta = Path.Combine("OtrosTramites", modelo.CodPrestacion.ToString("#0"), "Acto");
            // The uploaded stream is the caller's and is not disposed here.
            pensionArchivoPrc.CargarDocumento(ruta, archivo, nuevoNombreArchivo);

            PresOTRecurso_MPE presOTRecurso = new PresOTRecurso_MPE { CODPRESOTACTO = modelo.CodPresOTActo, OBSERVACIONES = modelo.Observaciones, NOMBREARCHIVO = nuevoNombreArchivo, NOMBREARCHIVOORIGINAL = nombreArchivoActual, RUTA = ruta};

            _preOTActoBD.InsertarPresOTRecurso(presOTRecurso);

            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                prestacionOTPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.Devolver, false, null, "N");
            }
        }

        /// <summary>
        /// Builds REC-POTACT plus the act code and keeps the original extension. Example:
        /// 'recurso.docx' with act 57 gives 'REC-POTACT57.docx'. Every appeal on the same act gets
        /// the same name.
        /// </summary>
        private string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codPresOTActo)
        {
            string[] nombreArchivoParte = nombreActual.Split('.');
            string extension = nombreArchivoParte[nombreArchivoParte.Count() - 1];

            return $"REC-POTACT{codPresOTActo:#0}.{extension}";
        }

        /// <summary>
        /// Unlike DescargarDocumento, this takes the folder from the codPrestacion argument, not
        /// from the stored record. The stored RUTA is not read.
        /// </summary>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codPresOTRecurso, out string nombre)
        {
            PresOTRecurso_MPE presOTRecurso = _preOTActoBD.SeleccionarPresOTRecurso(codPresOTRecurso);
            if (presOTRecurso == null)
                throw new ApplicationException($"No se encontró el recurso con identificador {codPresOTRecurso}");

            var pensionArchivoPrc = new PensionDocumentoNasPrc();
            string ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "Acto");
            nombre = presOTRecurso.NOMBREARCHIVOORIGINAL;
            return pensionArchivoPrc.DescargarDocumento(ruta, presOTRecurso.NOMBREARCHIVO);
        }

        /// <summary>
        /// Collects the email data for the benefit and passes it, with the file, to
        /// ActoNotificacionPrc. archivo may be null when the act has no request.
        /// </summary>
        public void NotificarActoDocente(decimal codPrestacion, PeticionArchivo_M archivo)
        {
            NotificacionDatosBasicos_M modelo = DatosBasicosEmail(codPrestacion);

            using (ActoNotificacionPrc actoNotificaPrc = new ActoNotificacionPrc(this.Motor))
            {
                actoNotificaPrc.NotificarActo(modelo, archivo);
            }
        }

        /// <summary>
        /// Passes the insert straight to the data layer. registrarFHAT defaults to false.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo, bool registrarFHAT = false)
        {
            _preOTActoBD.InsertarNotificacionActo(codPrestacion, codActo, registrarFHAT);
        }

        /// <summary>
        /// Returns the notification view, or null when there is none. The edict validators rely on
        /// that null.
        /// </summary>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _preOTActoBD.CargarNotificacionActo(codPrestacion, codActo);
        }

        /// <summary>
        /// Validates the benefit, then builds the edict request from the template set in
        /// REPACT_AVISO_OT. It stores the request and links it to the notification.
        /// </summary>
        public void ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            ValidarPeticionEdicto(codPrestacion, codActo);

            NotificacionDatosBasicos_M modelo = DatosBasicosEmail(codPrestacion);

            using (ActoNotificacionPrc actoNotificaPrc = new ActoNotificacionPrc(this.Motor))
            {
                string plantilla = "REPACT_AVISO_OT";
                // The template code defaults to 0, which means it is not configured and makes the
                // call throw.
                decimal codPlantilla = Convert.ToDecimal(this.Motor.LeerConfiguracion2(plantilla, "0"));

                if (codPlantilla == 0) 
                    throw new ApplicationException("No se ha configurado el código para la plantilla de Edicto. Configuración: " + plantilla);

                PeticionReporte_M resultado = actoNotificaPrc.ObtenerPeticionEdicto(codPlantilla, modelo);

                actoNotificaPrc.InsertarPeticion(resultado);

                // The request is inserted first, so its CODPETICION is read from the result when
                // the notification is linked.
                ActualizarNotificacionActoPeticion(codPrestacion, codActo, resultado);
            }
        }

        /// <summary>
        /// No null check is made here. ObtenerPeticionEdicto calls this only after
        /// ValidarPeticionEdicto found a notification through CargarNotificacionActo.
        /// </summary>
        private void ActualizarNotificacionActoPeticion(decimal codPrestacion, decimal codActo, PeticionReporte_M peticionReporte)
        {
            var modelo = ObtenerNotificacionActo(codPrestacion, codActo);
            modelo.CODPETICION = peticionReporte.Peticion.CODPETICION;
            ActualizarNotificacionActo(modelo);
        }

        /// <summary>
        /// Three checks must all pass: the benefit is Finalizada, the notification is AAPorAviso,
        /// and the edict has been activated with ActivarEdicto 'S'.
        /// </summary>
        public void ValidarPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(this.Motor))
            {
                PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
                if (presOTDatosGenerales == null)
                    throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

                ActoNotif_M actoNotif = this.CargarNotificacionActo(codPrestacion, codActo);

                if (actoNotif == null)
                    throw new ApplicationException("No existe un registro de notificación");

                bool val1 = (decimal)EnumEstadoPrestacionOT.Finalizada == presOTDatosGenerales.PrestacionOT.CODESTADOPRESTACION;
                if (!val1)
                    throw new ApplicationException($"El estado de la prestación no es valido");

                bool val2 = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAPorAviso == actoNotif.CodActoNotifEstado;
                if (!val2)
                    throw new ApplicationException($"El estado de la notificación no es valido");

                bool val3 = actoNotif.ActivarEdicto == "S";
                if (!val3)
                    throw new ApplicationException($"Edicto no esta activo");
            }
        }

        /// <summary>
        /// Validation runs fully before the update, so a failed check writes nothing.
        /// </summary>
        public void FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            ValidarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);

            ActualizarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
        }

        /// <summary>
        /// Sets the notification to AAFijacionPorAviso and stores both dates as given.
        /// </summary>
        private void ActualizarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            var modelo = ObtenerNotificacionActo(codPrestacion, codActo);
            modelo.CODACTONOTIFICAESTADO = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAFijacionPorAviso;
            modelo.FECHAFIJACION = fechaFijacion;
            modelo.FECHADESFIJACION = fechaDesfijacion;
            ActualizarNotificacionActo(modelo);
        }

        /// <summary>
        /// Runs the three request checks plus a date-order check. It also requires two files: an
        /// edict request with a positive code in state 'T', and an uploaded edict file with a
        /// non-blank route.
        /// </summary>
        public void ValidarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            ActoNotif_M actoNotif = this.CargarNotificacionActo(codPrestacion, codActo);

            if (actoNotif == null)
                throw new ApplicationException("No existe un registro de notificación");
            // Equal dates are rejected too. Example: fixing and unfixing on the same day fails,
            // and unfixing one day later passes.
            if (fechaDesfijacion <= fechaFijacion)
                throw new ApplicationException("La fecha de fijación no puede ser mayor a la fecha desfijación");

            bool val1 = (decimal)EnumEstadoPrestacionOT.Finalizada == presOTDatosGenerales.PrestacionOT.CODESTADOPRESTACION;
            if (!val1)
                throw new ApplicationException($"El estado de la prestación no es valido");

            bool val2 = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAPorAviso == actoNotif.CodActoNotifEstado;
            if (!val2)
                throw new ApplicationException($"El estado de la notificación no es valido");

            bool val3 = actoNotif.ActivarEdicto == "S";
            if (!val3)
                throw new ApplicationException($"Edicto no esta activo");

            bool val4 = actoNotif.ArchivoPeticion != null && (actoNotif.ArchivoPeticion.CodPeticion > 0 && actoNotif.ArchivoPeticion.Estado == "T");

            if (!val4)
                throw new ApplicationException("No se ha creado una plantilla para la notificación");

            bool val5 = actoNotif.ArchivoEdicto != null && !string.IsNullOrWhiteSpace(actoNotif.ArchivoEdicto.Ruta);
            if (!val5)
                throw new ApplicationException("No se ha cargado una plantilla para la notificación");
        }

        /// <summary>
        /// Validates, then records the edict file's original name, stored name and route on the
        /// notification. No file is written here.
        /// </summary>
        public void GuardarDocumentoEdicto(decimal codPrestacion, decimal codActo, string nombreActual, string nuevoNombre, string ruta)
        {
            ValidarGuardarDocumentoEdicto(codPrestacion, codActo);

            ActoNotificaPresOT_MPE actoNotif = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotif.EDICTOORIGINAL = nombreActual;
            actoNotif.EDICTOARCHIVO = nuevoNombre;
            actoNotif.EDICTORUTA = ruta;

            ActualizarNotificacionActo(actoNotif);
        }
        /// <summary>
        /// Runs the same checks as ValidarFijarEdicto except for the date order and the
        /// uploaded-file check.
        /// </summary>
        public void ValidarGuardarDocumentoEdicto(decimal codPrestacion, decimal codActo)
        {
            PresOTDatosGenerales_M presOTDatosGenerales = _presOTRespuestaBD.SeleccionarPresOTDatosGenerales(codPrestacion);
            if (presOTDatosGenerales == null)
                throw new ApplicationException($"No existe una prestación con código {codPrestacion}");

            ActoNotif_M actoNotif = this.CargarNotificacionActo(codPrestacion, codActo);

            if (actoNotif == null)
                throw new ApplicationException("No existe un registro de notificación");

            bool val1 = (decimal)EnumEstadoPrestacionOT.Finalizada == presOTDatosGenerales.PrestacionOT.CODESTADOPRESTACION;
            if (!val1)
                throw new ApplicationException($"El estado de la prestación no es valido");

            bool val2 = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAPorAviso == actoNotif.CodActoNotifEstado;
            if (!val2)
                throw new ApplicationException($"El estado de la notificación no es valido");

            bool val3 = actoNotif.ActivarEdicto == "S";
            if (!val3)
                throw new ApplicationException($"Edicto no esta activo");

            bool val4 = actoNotif.ArchivoPeticion != null && (actoNotif.ArchivoPeticion.CodPeticion > 0 && actoNotif.ArchivoPeticion.Estado == "T");

            if (!val4)
                throw new ApplicationException("No se ha creado una plantilla para la notificación");
        }
        /// <summary>
        /// Clears the three edict fields and returns the stored file name read before clearing. No
        /// validation runs, and the call throws only when the notification is missing.
        /// </summary>
        public string EliminarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            ActoNotificaPresOT_MPE actoNotif = ObtenerNotificacionActo(codPrestacion, codActo);
            if (actoNotif == null)
                throw new ApplicationException("No se encontró documento");

            string nombre = actoNotif.EDICTOARCHIVO;

            actoNotif.EDICTOORIGINAL = null;
            actoNotif.EDICTOARCHIVO = null;
            actoNotif.EDICTORUTA = null;

            ActualizarNotificacionActo(actoNotif);

            return nombre;
        }

        /// <summary>
        /// Sets AAPorAviso, the state all three edict validators require, and stamps the
        /// notification time with the local time.
        /// </summary>
        public void ActualizarNotificacionActoPorAviso(decimal codPrestacion, decimal codActo)
        {
            var modelo = ObtenerNotificacionActo(codPrestacion, codActo);
            modelo.CODACTONOTIFICAESTADO = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAPorAviso;
            modelo.FECHANOTIFICACION = DateTime.Now;
            ActualizarNotificacionActo(modelo);
        }

        /// <summary>
        /// Sets ACTIVAREDICTO to 'S', which every edict validator requires.
        /// </summary>
        public void ActivarEdicto(decimal codPrestacion, decimal codActo)
        {
            var modelo = ObtenerNotificacionActo(codPrestacion, codActo);
            modelo.ACTIVAREDICTO = "S";
            ActualizarNotificacionActo(modelo);
        }

        /// <summary>
        /// Sets the notification state to AAAprobadoPorAviso. No other field changes.
        /// </summary>
        public void ActualizarNotificacionActoAprobadoPorAviso(decimal codPrestacion, decimal codActo)
        {
            var modelo = ObtenerNotificacionActo(codPrestacion, codActo);

            modelo.CODACTONOTIFICAESTADO = (decimal)EvbeLio.PE.Modelo.EnumActoNotifEstado.AAAprobadoPorAviso;

            ActualizarNotificacionActo(modelo);
        }

        #endregion

        #region Aux Notificar Acto

        /// <summary>
        /// Gathers the recipient, representative and resolution data for the notification email and
        /// picks the template. It uses PRESOTAPONOTAA when an attorney exists, PRESOTSOLNOTAA when
        /// the requester is not the docente, and PRESOTDOCNOTAA otherwise.
        /// </summary>
        private NotificacionDatosBasicos_M DatosBasicosEmail(decimal codPrestacion)
        {
            NotificacionDatosBasicos_M modelo = new NotificacionDatosBasicos_M
            {
                CodPrestacion = codPrestacion
            };

            using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(this.Motor))
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(this.Motor))
            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(this.Motor))
            {
                PrestacionOT_VPE prestacionOT = prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);
                PrestacionInfo_MPE docente = prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);

                // Datos del docente
                modelo.DocenteNombre = FormatoTexto_M.FormatoTexto(docente.NOMBRE1 + " " + docente.NOMBRE2 + " " + docente.APELLIDO1 + " " + docente.APELLIDO2);
                // The document type is looked up by code to get its display text.
                modelo.DocenteTipoDocumento = procesoPrestacionPensionPrc.SeleccionarTipoDocumento(docente.CODTIPODOCUMENTO).TIPODOCUMENTO;
                modelo.DocenteNumDocumento = docente.NUMDOCUMENTO;
                modelo.DocenteTelefono = docente.TELEFONO;
                modelo.DocenteDireccion = docente.DIRECCION;

                bool existeApoderado = procesoPrestacionPensionPrc.ExisteApoderado(codPrestacion);
                if (existeApoderado)
                {
                    // Datos del apoderado
                    PrestacionOTRepresenta_MPE apoderado = prestacionOTPrc.SeleccionarRepresentante(codPrestacion);
                    modelo.ApoderadoNombre = FormatoTexto_M.FormatoTexto(apoderado.NOMBRE1 + " " + apoderado.NOMBRE2 + " " + apoderado.APELLIDO1 + " " + apoderado.APELLIDO2);
                    // When the attorney has no document type, the docente's type code is used
                    // instead.
                    modelo.ApoderadoTipoDocumento = procesoPrestacionPensionPrc.SeleccionarTipoDocumento(apoderado.CODTIPODOCUMENTO ?? docente.CODTIPODOCUMENTO).TIPODOCUMENTO;
                    modelo.ApoderadoNumDocumento = apoderado.NUMDOCUMENTO;
                    modelo.ApoderadoNumTarjetaPro = apoderado.NUMTARJETAPROFESIONAL;
                    modelo.ApoderadoTelefono = apoderado.TELEFONO;
                    modelo.CorreoPlantilla = "PRESOTAPONOTAA";
                }
                else if (prestacionOT.CODSOLICITANTE != docente.CODEMPLEADO)
                {
                    // Without an attorney, the requester is shown in the attorney fields, with its
                    // code used as the document number.
                    modelo.ApoderadoNombre = FormatoTexto_M.FormatoTexto(prestacionOT.SOLICITANTE ?? "");
                    modelo.ApoderadoNumDocumento = prestacionOT.CODSOLICITANTE.ToString();
                    modelo.CorreoPlantilla = "PRESOTSOLNOTAA";
                }
                else
                {
                    modelo.CorreoPlantilla = "PRESOTDOCNOTAA";
                }

                // Email priority: the requester's email when the requester is not the docente and
                // has one, then the alternate email, then the docente's own email.
                if (prestacionOT.CODSOLICITANTE != docente.CODEMPLEADO && !string.IsNullOrWhiteSpace(prestacionOT.EMAILSOLICITANTE))
                {
                    modelo.EmailDestino = prestacionOT.EMAILSOLICITANTE;
                }
                else if (!string.IsNullOrWhiteSpace(prestacionOT.EMAILALTERNO))
                {
                    modelo.EmailDestino = prestacionOT.EMAILALTERNO;
                }
                else
                {
                    modelo.EmailDestino = docente.EMAIL;
                }

                // Datos de la respuesta
                PresOTRespuesta_MPE presOTRespuesta = _presOTRespuestaBD.SeleccionarPresOTRespuesta(codPrestacion);

                modelo.NumResolucion = presOTRespuesta.NUMEROACTOADMINISTRATIVO;
                // The act date must be set for Value to succeed. ToShortDateString formats it in
                // the current culture.
                modelo.FechaResolucion = presOTRespuesta.FECHAACTOADMINISTRATIVO.Value.ToShortDateString();

                // The answer text is looked up from the result code stored on the benefit's
                // response.
                modelo.RespuestaAA = _presOTRespuestaBD.SeleccionarPrestacionResultado(presOTRespuesta.CODPRESTACIONRESULTADO).PRESTACIONRESULTADO;
            }

            return modelo;
        }

        #endregion

        #region Metodos para validar permisos

        /// <summary>
        /// Requires permission 'NOTACTFIJEDICOT' with the value 'S' before edict fixing is allowed.
        /// </summary>
        public void ValidarPermisoFijacionEdicto()
        {
            //Inicio VALIDAR PERMISOS
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "NOTACTFIJEDICOT", "S");
            //Fin VALIDAR PERMISOS
        }

        #endregion

        #region Notificación de Acto Administrativo

        /// <summary>
        /// Opens a short-lived PresOTActoBD on Motor for each call instead of using the long-lived
        /// field.
        /// </summary>
        public ActoNotificaPresOT_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            using (PresOTActoBD presOTActoBD = new PresOTActoBD(this.Motor))
            {
                return presOTActoBD.ObtenerNotificacionActo(codPrestacion, codActo);
            }
        }

        /// <summary>
        /// Same per-call pattern. actualizarFHAT defaults to false and is passed through unchanged.
        /// </summary>
        public void ActualizarNotificacionActo(ActoNotificaPresOT_MPE modelo, bool actualizarFHAT = false)
        {
            using (PresOTActoBD presOTActoBD = new PresOTActoBD(this.Motor))
            {
                presOTActoBD.ActualizarNotificacionActo(modelo, actualizarFHAT);
            }
        }

        /// <summary>
        /// Returns benefits filtered by benefit state and notification state, using a short-lived
        /// data object.
        /// </summary>
        public List<ValidarSolicitudOT_M> SeleccionarPrestacionOTXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            using (PresOTActoBD presOTActoBD = new PresOTActoBD(this.Motor))
            {
                return presOTActoBD.SeleccionarPrestacionOTXNotificacion(codEstadoPrestacion, codEstadoNotificacion);
            }
        }

        #endregion

        #region Reiniciar

        /// <summary>
        /// Determinar si la petición se puede reiniciar. Configurable con PREOT_REIACT
        /// </summary>
        private void ValidarSiPuedeReiniciarActo(PresOTActoDet_M modelo, PresOTActo_MPE presOTActo, PresOTActoFlujo_MPE pasoActual, bool esUsuarioValido)
        {
            // Cleared first so that every early return below leaves the reset option off.
            modelo.PuedeReiniciarPeticion = false;

            // The reset option is off unless PREOT_REIACT is 'S'. Its default is 'N'.
            bool habilitarReiniciar = Motor.LeerConfiguracion2EF("PREOT_REIACT", "N") == "S";
            if (!habilitarReiniciar)
                return;

            // Applies only to the assigned user, on a final step still in 'I', with a request code
            // and a loaded document.
            if (!esUsuarioValido || modelo.PresOTActoDetActual.ESTADO != "I" || pasoActual.ESPASOFINAL != "S" || !presOTActo.CODPETICION.HasValue || modelo.PeticionArchivo == null)
                return;

            // En error, que siempre se permita
            if (modelo.PeticionArchivo.ESTADO == "E")
            {
                // A request already in error ('E') can always be reset.
                modelo.PuedeReiniciarPeticion = true;
            }
            // En terminado, que le den error cuando no todos han firmado
            else if (modelo.PeticionArchivo.ESTADO == "T")
            {
                // Validar firmados
                using (ReportePrc reportePrc = new ReportePrc(this.Motor))
                {
                    var lista = reportePrc.SeleccionarFirmaDigitalGestionar(presOTActo.CODPETICION.Value);
                    // At least two signature entries are required, all in 'H'. Example: entries H
                    // and P give false, and a single H entry also gives false.
                    bool todosFirmados = lista != null && lista.Count >= 2 && lista.All(x => x.ESTADO == "H");

                    if (!todosFirmados)
                    {
                        // Even though this runs during a load, it writes the request's state as
                        // 'E' with a message. It then mirrors that on the model, turns the reset
                        // option on and withdraws Continuar.
                        reportePrc.ActualizarPeticionEstado(presOTActo.CODPETICION.Value, "E", "No se generó correctamente el proceso de firmas");
                        modelo.PuedeReiniciarPeticion = true;
                        modelo.Continuar = false;
                        modelo.PeticionArchivo.ESTADO = "E";
                    }
                }
            }
        }

        /// <summary>
        /// Delegates the reset of the given request to ReportePrc.
        /// </summary>
        public void ReiniciarActo(decimal codPeticion)
        {
            using (ReportePrc reportePrc = new ReportePrc(this.Motor))
            {
                reportePrc.ReiniciarActo(codPeticion);
            }
        }

        #endregion
    }
}
