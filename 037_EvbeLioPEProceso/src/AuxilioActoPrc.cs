/*
 * Runs the administrative act (acto) of an auxilio prestación through its configured flow of
 * steps. It loads the screen models, works out which actions the current user may take, records
 * the acceptance or return of a step, and moves the prestación's overall state through
 * AuxiliosPrc.TransaccionSiguientePaso. Flow steps come from SeleccionarAuxilioActoFlujoLista, and
 * ObtenerPasoSiguiente picks the next one by ORDENPASO, skipping PASOFOMAG steps when the
 * prestación's result has FINALIZAPROCESO "S". Act documents come from a report petition in
 * ReportePrc, are renamed and kept on the NAS under Auxilios/{codPrestacion}/Acto, and recursos
 * are uploaded to the same folder. The rest approves the act, registers recursos and keeps the
 * act's notification record (state code, edict dates and files) up to date; ObtenerPeticionEdicto,
 * FijarEdicto and GuardarDocumentoEdicto each run a matching Validar method before they write.
 */
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.HG.Modelo;
using System.IO;
using EvbeLio.FM.Modelo;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using AuxilioActoDetItem_M = FendaNo.Modelo.PE.TO.AuxilioActoDetItem_M_TO;
using AuxilioActoEL_M = FendaNo.Modelo.PE.TO.AuxilioActoEL_M_TO;
using AuxilioRecurso_M = FendaNo.Modelo.PE.TO.AuxilioRecurso_M_TO;
using AuxilioActoItem_M = FendaNo.Modelo.PE.TO.AuxilioActoItem_M_TO;
using AuxilioRecurso_MPE = FendaNo.Modelo.PE.AuxilioRecurso_MPE; // the class AuxilioRecurso_M_TO lists
using AuxilioSolicitanteExterno_MPE = EvbeLio.PE.Modelo.AuxilioSolicitanteExterno_MPE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;
using AuxilioActoDet_M = FendaNo.Modelo.PE.TO.AuxilioActoDet_M_TO;
using AuxilioActo_M = FendaNo.Modelo.PE.TO.AuxilioActo_M_TO;
using AuxilioRespuesta_MPE = FendaNo.Modelo.PE.TO.AuxilioRespuesta_MPE_TO;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Built on the Motor held by PrestacionBasePrc. An instance owns the two data-access objects
    /// below and must be disposed; most other Prc and BD helpers are opened in using blocks inside
    /// the method that needs them.
    /// </summary>
    public class AuxilioActoPrc : PrestacionBasePrc
    {
        /// <summary>
        /// Act data access: act rows, detail (step) rows, the flow catalogue, recursos and the
        /// per-act recurso check, created once in the constructor.
        /// </summary>
        AuxilioActoBD _auxilioActoBD;
        /// <summary>
        /// Respuesta data access, used for the prestación's general data
        /// (SeleccionarAuxilioDatosGenerales), assignment rows and respuesta and result lookups.
        /// </summary>
        AuxilioRespuestaBD _auxilioRespuestaBD;

        /// <summary>
        /// Both fields are built on MotorGeneral from the base class, whereas the per-call helpers
        /// in the methods below are built on Motor.
        /// </summary>
        public AuxilioActoPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _auxilioActoBD = new AuxilioActoBD(MotorGeneral);
            _auxilioRespuestaBD = new AuxilioRespuestaBD(MotorGeneral);
        }
        protected override void Dispose(bool disposing)
        {
            // Dispose is called on the owned data-access objects only on the disposing path. The
            // fields are cleared on both paths, and the base class is disposed last.
            if (disposing)
            {
                _auxilioActoBD.Dispose();
                _auxilioRespuestaBD.Dispose();
            }

            _auxilioActoBD = null;
            _auxilioRespuestaBD= null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the list view of every act of a prestación, with the employee header and each
        /// act's state taken from its latest detail row.
        /// </summary>
        public AuxilioActo_M CargarAuxilioActo(decimal codPrestacion)
        {
            AuxilioActo_M modelo = new AuxilioActo_M() { CodPrestacion = codPrestacion };
            AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
            // The Cargar methods of this class throw ApplicationException with the missing code in
            // the message rather than return an empty model.
            if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodSubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            // Null parts concatenate as empty strings, and the double-space replace joins the gap.
            // For example, "Ana" + " " + "" + " " + "Gomez" + " " + "Ruiz" gives "Ana  Gomez
            // Ruiz", which becomes "Ana Gomez Ruiz".
            modelo.Empleado = (auxilioDatosGenerales.PrestacionInfo.NOMBRE1 + " " + auxilioDatosGenerales.PrestacionInfo.NOMBRE2 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO1 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // The empty second argument is the same value that CargarAuxilioActoEL passes by
            // default for soloPasofinal.
            modelo.AuxilioActoLista = _auxilioActoBD.SeleccionarAuxilioActoLista(codPrestacion, "");

            List<AuxilioActoDetItem_M> auxilioActoDet;
            foreach (AuxilioActoItem_M acto in modelo.AuxilioActoLista)
            {
                auxilioActoDet = _auxilioActoBD.SeleccionarAuxilioActoDetLista(acto.CodAuxilioActo);
                // An act's state is the Estado of its detail row with the highest ORDENPASO. With
                // rows at steps 1 (A) and 2 (I), the act shows I. An act with no detail rows keeps
                // the Estado the list query returned.
                if (auxilioActoDet != null && auxilioActoDet.Any())
                    acto.Estado = auxilioActoDet.OrderBy(x => x.AuxilioActoFlujo.ORDENPASO).LastOrDefault().Estado;
            }

            return modelo;
        }
        /// <summary>
        /// Returns the first flow step whose ORDENPASO is above the current one, or null when none
        /// is left. With steps 1, 2, 3 and 4, where step 4 has PASOFOMAG "S", and the current step
        /// 3, the result is step 4 when FINALIZAPROCESO is not "S" and null when it is.
        /// </summary>
        private AuxilioActoFlujo_MPE ObtenerPasoSiguiente(decimal codPrestacion, AuxilioActoFlujo_MPE pasoActual)
        {
            AuxilioResultado_MPE resultado;

            // A separate AuxilioRespuestaBD is opened on Motor for this one read, rather than
            // using the shared field.
            using (AuxilioRespuestaBD auxilioRespuesta = new AuxilioRespuestaBD(Motor))
            {
                resultado = auxilioRespuesta.SeleccionarAuxilioResultado(codPrestacion);
            }

            List<AuxilioActoFlujo_MPE> auxilioActoFlujo = _auxilioActoBD.SeleccionarAuxilioActoFlujoLista();
            AuxilioActoFlujo_MPE pasoSiguiente;

            // A missing result row makes the null-conditional yield null, so it takes the branch
            // that keeps PASOFOMAG steps.
            if (resultado?.FINALIZAPROCESO == "S")
            {
                pasoSiguiente = auxilioActoFlujo
                    .Where(x => x.PASOFOMAG == "N")
                    .OrderBy(x => x.ORDENPASO)
                    .Where(x => x.ORDENPASO > pasoActual.ORDENPASO)
                    ?.FirstOrDefault();
            }
            else
            {
                pasoSiguiente = auxilioActoFlujo
                    .OrderBy(x => x.ORDENPASO)
                    .Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
            }

            return pasoSiguiente;
        }

        /// <summary>
        /// Builds the detail view of one act: header data, the act document, its step rows, the
        /// current step and the action flags (Guardar, AsignarAGalbedex, Firmar, Continuar,
        /// PuedeReiniciarPeticion) for the user in Motor.Certificado.
        /// </summary>
        public AuxilioActoDet_M CargarAuxilioActoDet(decimal codAuxilioActo)
        {
            AuxilioActoDet_M modelo = new AuxilioActoDet_M() { CodAuxilioActo = codAuxilioActo };
            AuxilioActo_MPE auxilioActo = _auxilioActoBD.SeleccionarAuxilioActo(codAuxilioActo);
            if (auxilioActo == null) throw new ApplicationException(string.Format("No existe un acto con código {0}", codAuxilioActo));

            modelo.CodPrestacion = auxilioActo.CODPRESTACION;
            AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(auxilioActo.CODPRESTACION);
            if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", auxilioActo.CODPRESTACION));

            modelo.CodSubTipoPrestacionm = auxilioDatosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            modelo.Empleado = (auxilioDatosGenerales.PrestacionInfo.NOMBRE1 + " " + auxilioDatosGenerales.PrestacionInfo.NOMBRE2 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO1 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                // When the act has a petition, its report file is loaded first. The block below
                // may then overwrite that archive with the document stored on the NAS.
                modelo.PeticionArchivo = auxilioActo.CODPETICION.HasValue ? PeticionArchivoTO(reportePrc.SeleccionarPeticionArchivo(auxilioActo.CODPETICION.Value)) : null;
            }
            // When the prestación's state equals the ActoAdministrativo process id, the stored
            // document is not downloaded, even if the act has a file name and route.
            bool noRequiereActo = auxilioDatosGenerales.Auxilio.CODESTADOPRESTACION == (decimal)ProcesoPasoAuxilioEnum.ActoAdministrativo.Id;
            // A stored document needs all three of original name, stored name and route. Otherwise
            // PeticionArchivo stays as the petition file or null.
            if (!noRequiereActo && !string.IsNullOrWhiteSpace(auxilioActo.NOMBREARCHIVOORIGINAL) && !string.IsNullOrWhiteSpace(auxilioActo.NOMBREARCHIVO) && !string.IsNullOrWhiteSpace(auxilioActo.RUTA))
            {
                Stream archivo = DescargarDocumento(auxilioActo.CODAUXILIOACTO, out string filename);
                if (modelo.PeticionArchivo == null) modelo.PeticionArchivo = new FendaNo.Modelo.PE.TO.PeticionArchivo_M_TO();
                modelo.PeticionArchivo.CODPETICION = auxilioActo.CODPETICION.GetValueOrDefault();
                // PETICION is the text before the first dot and FORMATO the text after the last
                // dot. For "resolucion.final.pdf" they are "resolucion" and "pdf". A name without
                // a dot gives the whole name for both.
                modelo.PeticionArchivo.PETICION = auxilioActo.NOMBREARCHIVOORIGINAL.Split('.')[0];
                modelo.PeticionArchivo.FORMATO = auxilioActo.NOMBREARCHIVOORIGINAL.Split('.')[auxilioActo.NOMBREARCHIVOORIGINAL.Split('.').Length - 1];
                // Marking the downloaded file "T" lets the Continuar check below pass, and it
                // sends ValidarSiPuedeReiniciarActo into its signature branch.
                modelo.PeticionArchivo.ESTADO = "T";
                using (var ms = new MemoryStream())
                {
                    // The NAS stream is read to the end into a byte array, so the model carries
                    // the file content itself.
                    archivo.CopyTo(ms);
                    modelo.PeticionArchivo.ARCHIVOBYTE = ms.ToArray();
                }
            }

            modelo.AuxilioActoDetLista = _auxilioActoBD.SeleccionarAuxilioActoDetLista(codAuxilioActo);
            // An act with no detail rows cannot be shown, because the current step below is taken
            // from this list.
            if (modelo.AuxilioActoDetLista == null || !modelo.AuxilioActoDetLista.Any()) throw new ApplicationException("No fue posible cargar el proceso del acto");
            // The current step is the detail row with the highest CODAUXILIOACTOFLUJO, which
            // differs from the ORDENPASO ordering that CargarAuxilioActo uses for an act's state.
            var detActual = modelo.AuxilioActoDetLista.OrderBy(x => x.AuxilioActoDet.CODAUXILIOACTOFLUJO).LastOrDefault().AuxilioActoDet; // entity row given as the _TO the model holds
            // The fields are copied into a new TO object, so AuxilioActoDetActual and the row
            // inside AuxilioActoDetLista are separate instances.
            modelo.AuxilioActoDetActual = new FendaNo.Modelo.PE.TO.AuxilioActoDet_MPE_TO { CODAUXILIOACTODET = detActual.CODAUXILIOACTODET, CODAUXILIOACTO = detActual.CODAUXILIOACTO, CODAUXILIOACTOFLUJO = detActual.CODAUXILIOACTOFLUJO, ESTADO = detActual.ESTADO, USUARIOASIGNADO = detActual.USUARIOASIGNADO, FECHA = detActual.FECHA, USUARIO = detActual.USUARIO, OBSERVACIONES = detActual.OBSERVACIONES, UTILIZARAAALTER = detActual.UTILIZARAAALTER };
            AuxilioActoFlujo_MPE auxilioActoFlujoActual = modelo.AuxilioActoDetLista.OrderBy(x => x.AuxilioActoDet.CODAUXILIOACTOFLUJO).LastOrDefault().AuxilioActoFlujo;
            AuxilioActoFlujo_MPE auxilioActoFlujoSiguiente = ObtenerPasoSiguiente(auxilioActo.CODPRESTACION, auxilioActoFlujoActual);
            // Only the user assigned to the current step may act on it. Every flag below requires
            // this.
            bool esUsuarioValido = modelo.AuxilioActoDetActual.USUARIOASIGNADO == Motor.Certificado.Usuario;

            // Guardar needs the assigned user, state "I", and a step that is neither a PASOFOMAG
            // step nor final. AsignarAGalbedex additionally needs the next step to be a PASOFOMAG
            // step, and a null next step counts as "N". Firmar needs a PASOFIRMA step and an
            // archive. Because Guardar needs ESPASOFINAL "N" and Continuar needs "S", the two are
            // never true together.
            modelo.Guardar = esUsuarioValido && modelo.AuxilioActoDetActual.ESTADO == "I" && auxilioActoFlujoActual.PASOFOMAG == "N" && auxilioActoFlujoActual.ESPASOFINAL == "N";
            modelo.AsignarAGalbedex = modelo.Guardar && (auxilioActoFlujoSiguiente?.PASOFOMAG ?? "N") == "S";
            modelo.Firmar = modelo.Guardar && auxilioActoFlujoActual.PASOFIRMA == "S" && modelo.PeticionArchivo != null;
            // Continuar also needs the archive in state "T". A null archive falls back to "I" and
            // so leaves Continuar false.
            modelo.Continuar = esUsuarioValido && modelo.AuxilioActoDetActual.ESTADO == "I" && auxilioActoFlujoActual.ESPASOFINAL == "S" && (modelo.PeticionArchivo?.ESTADO ?? "I") == "T";

            // This must run after the flags are set, because it can clear Continuar, set the
            // archive's state to "E" and write that state to the petition.
            ValidarSiPuedeReiniciarActo(modelo, auxilioActo, auxilioActoFlujoActual, esUsuarioValido);

            return modelo;
        }
        /// <summary>
        /// Routes the submitted answer of the current step. "A" goes to the acceptance flow, "D" to
        /// the return flow, and any other value is rejected before anything is written.
        /// </summary>
        public void EditarAuxilioActoDet(AuxilioActoDet_M modelo)
        {
            AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(modelo.CodPrestacion);
            if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            if (modelo.AuxilioActoDetActual.ESTADO == "A")
                ProcesoAceptacion(modelo, auxilioDatosGenerales);
            else if (modelo.AuxilioActoDetActual.ESTADO == "D")
                ProcesoDevolucion(modelo, auxilioDatosGenerales);
            else
                throw new ApplicationException("Respuesta desconocida. Respuesta: " + modelo.AuxilioActoDetActual.ESTADO);
        }

        /// <summary>
        /// Lists the users who may be assigned the act's next step. It returns one sustanciador,
        /// one GALBEDEX user, or the users linked to the next step's OBJETO.
        /// </summary>
        public List<Usuario_MH> CargarListaAsignarA(decimal codAuxilioActo)
        {
            AuxilioActo_MPE auxilioActo = _auxilioActoBD.SeleccionarAuxilioActo(codAuxilioActo);
            if (auxilioActo == null) throw new ApplicationException(string.Format("No existe un acto con código {0}", codAuxilioActo));

            List<AuxilioActoDetItem_M> auxilioActoDet = _auxilioActoBD.SeleccionarAuxilioActoDetLista(codAuxilioActo);
            if (auxilioActoDet == null || !auxilioActoDet.Any()) throw new ApplicationException("No fue posible cargar el proceso del acto");

            AuxilioActoFlujo_MPE auxilioActoFlujoActual = auxilioActoDet.OrderBy(x => x.AuxilioActoDet.CODAUXILIOACTOFLUJO).LastOrDefault().AuxilioActoFlujo;
            AuxilioActoFlujo_MPE auxilioActoFlujoSiguiente = ObtenerPasoSiguiente(auxilioActo.CODPRESTACION, auxilioActoFlujoActual);

            // A missing next step is only allowed when the current step is final. In that case the
            // list falls to the sustanciador branch below.
            if (auxilioActoFlujoSiguiente == null && auxilioActoFlujoActual.ESPASOFINAL != "S") throw new ApplicationException("No se parametrizo el siguiente paso en el proceso del acto");

            List<Usuario_MH> usuarios = new List<Usuario_MH>();
            using (AuxilioActoBD auxilioActoBd = new AuxilioActoBD(Motor))
            {
                // The sustanciador branch covers both the final step (next step null) and any next
                // step with ASIGNARASUSTANCIADOR "S". That check comes before the PASOFOMAG check.
                if (auxilioActoFlujoSiguiente == null || auxilioActoFlujoSiguiente.ASIGNARASUSTANCIADOR == "S")
                {
                    // The assignment row is chosen by the value 2 through the shared
                    // _auxilioRespuestaBD, while the user record is loaded through the local
                    // auxilioActoBd.
                    AuxilioAsignacionDet_MPE auxilioAsignacionDet = _auxilioRespuestaBD.SeleccionarAuxilioAsignacionDet(auxilioActo.CODPRESTACION, 2);
                    if (auxilioAsignacionDet == null) throw new ApplicationException("No fue posible cargar al usuario sustanciador");
                    Usuario_MH usuario = auxilioActoBd.CargarUsuario(auxilioAsignacionDet.USUARIO);
                    if (usuario == null) throw new ApplicationException("No fue posible cargar al usuario " + auxilioAsignacionDet.USUARIO);
                    usuarios.Add(new Usuario_MH { USUARIO = usuario.USUARIO, DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO });
                }
                else if (auxilioActoFlujoSiguiente.PASOFOMAG == "S")
                {
                    AuxilioAsignacionDet_MPE auxilioAsignacionDet = _auxilioRespuestaBD.SeleccionarAuxilioAsignacionDet(auxilioActo.CODPRESTACION, 3);
                    // When no assignment row exists for the value 3, one is built for the
                    // ValidacionLiquidacion assignment and state, inserted, and then read again. A
                    // second miss throws.
                    if (auxilioAsignacionDet == null)
                    {
                        using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
                        {
                            Auxilio_MPE auxilio = auxiliosPrc.SeleccionarAuxilio(auxilioActo.CODPRESTACION);
                            AuxilioAsignacionDet_MPE asignacionDet = auxiliosPrc.ValidarAuxilioAsignacion(auxilio.CODPRESTACION, (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id, (decimal)EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id, auxilio.CODSUBTIPOPRESTACION, auxilio.CODTIPOTRAMITE, true, "S");
                            auxiliosPrc.InsertarAuxilioAsignacion(asignacionDet);
                        }

                        auxilioAsignacionDet = _auxilioRespuestaBD.SeleccionarAuxilioAsignacionDet(auxilioActo.CODPRESTACION, 3);
                        if (auxilioAsignacionDet == null) throw new ApplicationException("No fue posible cargar al usuario sustanciador del GALBEDEX");
                    }
                    // A GALBEDEX user is loaded as Usuario_MFM and copied into a Usuario_MH, so
                    // every branch returns the same list type.
                    Usuario_MFM usuario = auxilioActoBd.CargarUsuarioGALBEDEX(auxilioAsignacionDet.USUARIO);
                    if (usuario == null) throw new ApplicationException("No fue posible cargar al usuario del GALBEDEX " + auxilioAsignacionDet.USUARIO);
                    usuarios.Add(new Usuario_MH { USUARIO = usuario.USUARIO, DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO });
                }
                else
                {
                    // This replaces the empty list with whatever CargarUsuarioLista returns for
                    // the next step's OBJETO.
                    usuarios = auxilioActoBd.CargarUsuarioLista(auxilioActoFlujoSiguiente.OBJETO);
                }
            }
            return usuarios;
        }
        /// <summary>
        /// Records acceptance of the current step. It can check the final step, store or check the
        /// act document, insert the acceptance with the next step, and on Continuar advance the
        /// prestación and notify.
        /// </summary>
        private void ProcesoAceptacion(AuxilioActoDet_M modelo, AuxilioDatosGenerales_M auxilioDatosGenerales)
        {
            AuxilioActo_MPE auxilioActo = _auxilioActoBD.SeleccionarAuxilioActo(modelo.CodAuxilioActo);

            // Continuar is read from the model as passed in. When it is set, every required step
            // and the digital signatures must be complete before anything is written.
            if (modelo.Continuar) ValidarPasoFinal(modelo.CodPrestacion, auxilioActo.CODAUXILIOACTO, auxilioActo.CODPETICION.GetValueOrDefault());

            AuxilioResultado_MPE resultado;
            using (AuxilioRespuestaBD auxilioRespuesta = new AuxilioRespuestaBD(Motor))
            {
                resultado = auxilioRespuesta.SeleccionarAuxilioResultado(modelo.CodPrestacion);
            }

            List<AuxilioActoFlujo_MPE> auxilioActoFlujo = _auxilioActoBD.SeleccionarAuxilioActoFlujoLista();
            // The current step is found by the flow code carried in the submitted
            // AuxilioActoDetActual, not recomputed from the detail rows.
            AuxilioActoFlujo_MPE auxilioActoFlujoActual = auxilioActoFlujo.FirstOrDefault(x => x.CODAUXILIOACTOFLUJO == modelo.AuxilioActoDetActual.CODAUXILIOACTOFLUJO);
            AuxilioActoFlujo_MPE auxilioActoFlujoSiguiente = ObtenerPasoSiguiente(auxilioActo.CODPRESTACION, auxilioActoFlujoActual);

            // When UTILIZARAAALTER is not "S", the petition file is uploaded if the act has no
            // stored file yet, or again on Continuar so the final document replaces the earlier
            // one.
            if (modelo.AuxilioActoDetActual.UTILIZARAAALTER != "S" && (string.IsNullOrWhiteSpace(auxilioActo.NOMBREARCHIVO) || modelo.Continuar))
                InsertarDocumentoActo(modelo.CodPrestacion, modelo.CodAuxilioActo, auxilioActo.CODPETICION.GetValueOrDefault());

            // With UTILIZARAAALTER "S" nothing is uploaded here; the document must already exist
            // on the NAS under the derived name.
            if (modelo.AuxilioActoDetActual.UTILIZARAAALTER == "S")
                ValidaExisteDocumentoActoNAS(modelo.CodPrestacion, modelo.CodAuxilioActo, auxilioActo.CODPETICION.GetValueOrDefault());

            Dictionary<string, string> parametros = new Dictionary<string, string>();
            List<AuxilioActoDetItem_M> auxilioActoDetLista = _auxilioActoBD.SeleccionarAuxilioActoDetLista(modelo.CodAuxilioActo);
            // Each key holds the user who handled the step with that ORDENPASO, or the key's own
            // name when no such row exists. With no row at step 2, "RevisionJuridica" maps to
            // "RevisionJuridica".
            parametros.Add("Proyeccion", auxilioActoDetLista?.FirstOrDefault(x=>x.AuxilioActoFlujo.ORDENPASO == 1)?.AuxilioActoDet?.USUARIO ?? "Proyeccion");
            parametros.Add("RevisionJuridica", auxilioActoDetLista?.FirstOrDefault(x => x.AuxilioActoFlujo.ORDENPASO == 2)?.AuxilioActoDet?.USUARIO ?? "RevisionJuridica");
            parametros.Add("RevisionAdministrativa", auxilioActoDetLista?.FirstOrDefault(x => x.AuxilioActoFlujo.ORDENPASO == 3)?.AuxilioActoDet?.USUARIO ?? "RevisionAdministrativa");

            // Passes the next step (null on the final step), the act, the parameters and the
            // result's CODREPORTE to the acceptance insert.
            _auxilioActoBD.InsertarAuxilioActoAceptacion(modelo, auxilioActoFlujoSiguiente, auxilioActo, parametros, resultado.CODREPORTE);

            if (modelo.Continuar)
            {
                // The prestación moves to the AprobacionDocente state, with a notification
                // requested for this act.
                TransaccionSiguientePaso(auxilioDatosGenerales, EnumEstadoPaso.Aprobado, true, auxilioActo.CODAUXILIOACTO);

                // The document fetch and the notice to the docente run after the state change. Any
                // failure is logged with InsertarPrestacionError under "ActoNotificacionAuxilio"
                // and not rethrown, so the acceptance stands.
                try
                {
                    var documentoActo = ObtenerDocumentoActoNAS(modelo.CodPrestacion, modelo.CodAuxilioActo, auxilioActo.CODPETICION.GetValueOrDefault());
                    modelo.PeticionArchivo = PeticionArchivoTO(documentoActo);
                    NotificarActoDocente(auxilioDatosGenerales.Auxilio.CODPRESTACION, documentoActo);
                }
                catch (Exception ex)
                {
                    using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                    {
                        string asuntoMensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        prestacionPrc.InsertarPrestacionError(modelo.CodPrestacion, "ActoNotificacionAuxilio", asuntoMensaje);
                    }
                }
            }
        }

        /// <summary>
        /// Throws unless every non-final step of the flow has an approved ("A") detail row for the
        /// act, and, when configured, every digital signature of the petition is done.
        /// </summary>
        private void ValidarPasoFinal(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            AuxilioResultado_MPE resultado;
            using (AuxilioRespuestaBD auxilioRespuesta = new AuxilioRespuestaBD(Motor))
            {
                resultado = auxilioRespuesta.SeleccionarAuxilioResultado(codPrestacion);
            }

            List<AuxilioActoFlujo_MPE> auxilioActoFlujo = _auxilioActoBD.SeleccionarAuxilioActoFlujoLista();
            List<decimal> pasoActo;
            // When the result finalizes the process, PASOFOMAG steps are not required, matching
            // the steps ObtenerPasoSiguiente skips.
            if (resultado?.FINALIZAPROCESO == "S")
            {
                pasoActo = auxilioActoFlujo.Where(x => x.ESPASOFINAL != "S" && x.PASOFOMAG == "N").Select(x => x.CODAUXILIOACTOFLUJO).ToList();
            }
            else
            {
                pasoActo = auxilioActoFlujo.Where(x => x.ESPASOFINAL != "S").Select(x => x.CODAUXILIOACTOFLUJO).ToList();
            }

            List<AuxilioActoDetItem_M> auxilioActoDetLista = _auxilioActoBD.SeleccionarAuxilioActoDetLista(codAuxilioActo);
            // Each required flow code needs a matching row in state "A". With required codes 1, 2
            // and 3 and rows 1 A, 2 A and 3 I, the check fails. An empty required list passes.
            bool todosFinalizados = pasoActo.All(x => auxilioActoDetLista.Any(y => y.AuxilioActoDet.CODAUXILIOACTOFLUJO == x && y.AuxilioActoDet.ESTADO == "A"));
            if(!todosFinalizados) throw new ApplicationException("Debe tener todos los pasos aprobados para poder finalizar el proceso de acto administrativo");

            // The signature check is on unless PREACT_VALFIREST is set to something other than
            // "S". It needs at least one signature row, and all of them in state "H".
            if (Motor.LeerConfiguracion2EF("PREACT_VALFIREST", "S") == "S")
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    List<FirmaDigitalGestionar_MPE> firmasPorValidar = reportePrc.SeleccionarFirmaDigitalGestionar(codPeticion);
                    bool todoTerminado = firmasPorValidar != null && firmasPorValidar.Any() && firmasPorValidar.All(x=>x.ESTADO == "H");
                    if(!todoTerminado) throw new ApplicationException("Todos los pasos del proceso de firma digital deben estar finalizados para poder continuar");
                }
            }
        }

        /// <summary>
        /// Returns the detail rows of the act tied to one process of the prestación. The direct
        /// query is tried first; a position-based match between processes and acts is the fallback,
        /// and an empty list is returned when neither finds one.
        /// </summary>
        public List<AuxilioActoDetItem_M> SeleccionarAuxilioActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacion, decimal codEstadoPrestacion)
        {
            List<AuxilioActoDetItem_M> auxilioActoDetLista = _auxilioActoBD.SeleccionarAuxilioActoDetListaXProceso(codPrestacion, codProcesoPrestacion);

            if (auxilioActoDetLista != null && auxilioActoDetLista.Any()) return auxilioActoDetLista;
            else
            {
                List<ProcesoPrestacionAuxilio_MPE> procesosAuxilio = _auxilioActoBD.SeleccionarProcesoAuxilioLista(codPrestacion, codEstadoPrestacion);
                List<AuxilioActoItem_M> auxilioActoLista = _auxilioActoBD.SeleccionarAuxilioActoLista(codPrestacion, "");

                if (procesosAuxilio != null && procesosAuxilio.Any() && auxilioActoLista != null && auxilioActoLista.Any())
                {
                    // The process's position in code order picks the act at the same position in
                    // code order. With processes 10, 20 and 30 and acts 100 and 105, process 20 is
                    // position 1 and gives act 105, while process 30 (position 2) gives an empty
                    // list.
                    int posicion = procesosAuxilio.OrderBy(x => x.CODPROCESOPRESTACION).ToList().FindIndex(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);

                    List<AuxilioActoItem_M> actos = auxilioActoLista.OrderBy(x => x.CodAuxilioActo).ToList();

                    if (posicion != -1 && posicion < actos.Count)
                    {
                        decimal codAuxilioActo = actos[posicion].CodAuxilioActo;
                        return _auxilioActoBD.SeleccionarAuxilioActoDetLista(codAuxilioActo);
                    }
                }
                return new List<AuxilioActoDetItem_M>();
            }
        }
        /// <summary>
        /// Uploads the finished petition file to the NAS under the act's derived name and stores
        /// the original name, new name and route on the act row.
        /// </summary>
        private void InsertarDocumentoActo(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    // Only a petition in state "T" is uploaded; a missing petition or any other
                    // state stops here.
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T") throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");
                    string nombreActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    MemoryStream archivo = new MemoryStream(peticionArchivo.ARCHIVOBYTE);
                    string nuevoNombre = ObtenerNuevoNombreArchivo(nombreActual, codAuxilioActo);

                    EvbeLio.PP.Proceso.PensionDocumentoNasPrc pensionDocumentoNasPrc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                    // The folder path is Auxilios, the prestación code formatted "#0" (no
                    // decimals, so 1234 gives "1234"), and Acto, joined with the platform
                    // separator. Every NAS method in this class builds the same path.
                    string ruta = Path.Combine("Auxilios", codPrestacion.ToString("#0"), "Acto");
                    pensionDocumentoNasPrc.CargarDocumento(ruta, archivo, nuevoNombre);

                    // The act row is updated only after the upload call returns, so a failed
                    // upload leaves the row unchanged.
                    _auxilioActoBD.ActualizarAuxilioActo(codAuxilioActo, nombreActual, nuevoNombre, ruta);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the state check above, is rethrown as
                // ApplicationException carrying only the original message.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }
        /// <summary>
        /// Checks that the petition is finished and that the NAS already holds the file under the
        /// act's derived name. It throws otherwise and writes nothing.
        /// </summary>
        private void ValidaExisteDocumentoActoNAS(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T") throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");
                    string nombreActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    string nuevoNombre = ObtenerNuevoNombreArchivo(nombreActual, codAuxilioActo);

                    string ruta = Path.Combine("Auxilios", codPrestacion.ToString("#0"), "Acto");

                    EvbeLio.PP.Proceso.PensionDocumentoNasPrc pensionDocumentoNasPrc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                    bool existeDocumento = pensionDocumentoNasPrc.ExisteDocumento(ruta, nuevoNombre);
                    if (!existeDocumento) throw new ApplicationException("No se encontró documento en la NAS");
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error consultando el documento en el repositorio: " + ex.Message);
            }
        }
        /// <summary>
        /// El archivo de la petición (PeticionArchivo_M que da ReportePrc) como el PeticionArchivo_M_TO que guarda AuxilioActoDet_M
        /// </summary>
        private static FendaNo.Modelo.PE.TO.PeticionArchivo_M_TO PeticionArchivoTO(PeticionArchivo_M archivo)
        {
            // A null petition maps to null, so callers can assign the result directly to
            // PeticionArchivo.
            if (archivo == null) return null;
            return new FendaNo.Modelo.PE.TO.PeticionArchivo_M_TO { CODPETICION = archivo.CODPETICION, PETICION = archivo.PETICION, FORMATO = archivo.FORMATO, ARCHIVOBYTE = archivo.ARCHIVOBYTE, ESTADO = archivo.ESTADO };
        }

        /// <summary>
        /// Returns the petition with ARCHIVOBYTE replaced by the copy stored on the NAS, or null
        /// when there is no petition code.
        /// </summary>
        private PeticionArchivo_M ObtenerDocumentoActoNAS(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    // An act without a petition reaches here as 0 through GetValueOrDefault, so
                    // the notification then runs with a null file.
                    if (codPeticion == 0) return null;
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T") throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");
                    string nombreActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    string nuevoNombre = ObtenerNuevoNombreArchivo(nombreActual, codAuxilioActo);

                    string ruta = Path.Combine("Auxilios", codPrestacion.ToString("#0"), "Acto");

                    EvbeLio.PP.Proceso.PensionDocumentoNasPrc pensionDocumentoNasPrc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                    peticionArchivo.ARCHIVOBYTE = pensionDocumentoNasPrc.DescargarDocumentoByte(ruta, nuevoNombre);
                    return peticionArchivo;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error consultando el documento en el repositorio: " + ex.Message);
            }
        }
        /// <summary>
        /// Keeps only the extension of the current name. "resolucion.final.pdf" with act 57 gives
        /// "ACTADM-PENACT57.pdf"; a name without a dot uses the whole name as the extension.
        /// </summary>
        private string ObtenerNuevoNombreArchivo(string nombreActual, decimal codAuxilioActo)
        {
            string[] partes = nombreActual.Split('.');
            string extension = partes[partes.Length - 1];
            return string.Format("ACTADM-PENACT{0:#0}.{1}", codAuxilioActo, extension);
        }
        /// <summary>
        /// Records the return of the current step, then sends the prestación back to Sustanciacion
        /// with the DevolucionActoAdministrativo state.
        /// </summary>
        private void ProcesoDevolucion(AuxilioActoDet_M modelo, AuxilioDatosGenerales_M auxilioDatosGenerales)
        {
            _auxilioActoBD.InsertarAuxilioActoDevolucion(modelo);
            TransaccionSiguientePaso(auxilioDatosGenerales, EnumEstadoPaso.Devuelto);
        }
        /// <summary>
        /// Maps the step outcome to the prestación's next process and state. Aprobado leads to
        /// AprobacionDocente, Devuelto to Sustanciacion with DevolucionActoAdministrativo, and any
        /// other value throws. The notification flag and act code are passed through unchanged.
        /// </summary>
        private void TransaccionSiguientePaso(AuxilioDatosGenerales_M auxilioDatosGenerales, EnumEstadoPaso estadoPaso, bool insertarNotificacion = false, decimal? codActo = null)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                if (estadoPaso == EnumEstadoPaso.Aprobado)
                {
                    auxiliosPrc.TransaccionSiguientePaso(
                        auxilioDatosGenerales.Auxilio.CODPRESTACION,
                        (decimal)estadoPaso,
                        (decimal)ProcesoPasoAuxilioEnum.AprobacionDocente.Id,
                        (decimal)EstadoPrestacionAuxilioEnum.AprobacionDocente.Id,
                        false, null, false, null, null,
                        insertarNotificacion,
                        codActo);
                }
                else if (estadoPaso == EnumEstadoPaso.Devuelto)
                {
                    auxiliosPrc.TransaccionSiguientePaso(
                        auxilioDatosGenerales.Auxilio.CODPRESTACION,
                        (decimal)estadoPaso,
                        (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
                        (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativo.Id,
                        false, null, false, null, null,
                        insertarNotificacion,
                        codActo);
                }
                else throw new ApplicationException("Estado de paso desconocido");
            }
        }


        /// <summary>
        /// Builds the act view with only the newest act, adding flags for accepting terms,
        /// approving the act and filing a recurso.
        /// </summary>
        public AuxilioActoEL_M CargarAuxilioActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            AuxilioActoEL_M modelo = new AuxilioActoEL_M() { CodPrestacion = codPrestacion };
            AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
            if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodSubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            modelo.Empleado = (auxilioDatosGenerales.PrestacionInfo.NOMBRE1 + " " + auxilioDatosGenerales.PrestacionInfo.NOMBRE2 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO1 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // PREAUX_ESAPAA holds one state code (default "0"). The approve and recurso buttons
            // can show only while the prestación is in that state, and a non-numeric value makes
            // decimal.Parse throw.
            string unicoRecurso = decimal.Parse(Motor.LeerConfiguracion2("PREAUX_ESAPAA", "0")) == auxilioDatosGenerales.Auxilio.CODESTADOPRESTACION ? "S" : "N";

            modelo.AuxilioActoLista = _auxilioActoBD.SeleccionarAuxilioActoLista(codPrestacion, soloPasofinal);

            var valoresPreaux = Motor.LeerConfiguracion2("PREAUX_ESMO_ACTE", "0");
            // PREAUX_ESMO_ACTE is a comma list of state codes: "12,15" becomes [12, 15], and
            // MostrarAceptaTerminos is "S" when the prestación's state is in it.
            var listaValores = valoresPreaux.Split(',').Select(decimal.Parse).ToList();

            modelo.MostrarAceptaTerminos = listaValores.Contains(auxilioDatosGenerales.Auxilio.CODESTADOPRESTACION) ? "S" : "N";
            string existeAlgunRecurso = "N";
            // This checks every act of the prestación, stopping the lookups once one recurso is
            // found, so existeAlgunRecurso reflects all acts before the list is cut to one.
            foreach (AuxilioActoItem_M item in modelo.AuxilioActoLista)
            {
                if (existeAlgunRecurso != "S")
                    existeAlgunRecurso = _auxilioActoBD.ExisteRecurso(item.CodAuxilioActo) ? "S" : "N";
            }
            // Only the act with the highest CodAuxilioActo is kept and returned.
            modelo.AuxilioActoLista = modelo.AuxilioActoLista.OrderByDescending(x => x.CodAuxilioActo).Take(1).ToList();
            foreach (AuxilioActoItem_M item in modelo.AuxilioActoLista)
            {
                item.MostrarAprobarActo = "N";
                item.MostrarRecurso = "N";
                if (unicoRecurso == "N") continue;

                string yaRecurrio = _auxilioActoBD.ExisteRecurso(item.CodAuxilioActo) ? "S" : "N";

                // With the latest detail "A" on the final step, approve shows when this act has no
                // recurso. Recurso shows only when no act of the prestación has one, so after any
                // recurso the recurso button stays hidden.
                if (item.EstadoAADet == "A" && item.EsPasoFinal == "S" && yaRecurrio == "N")
                    item.MostrarAprobarActo = "S";
                if (item.EstadoAADet == "A" && item.EsPasoFinal == "S" && existeAlgunRecurso != "S")
                    item.MostrarRecurso = "S";

            }

            return modelo;
        }
        /// <summary>
        /// Opens the act's stored file from the NAS and returns the original file name through the
        /// out parameter; the stored name is used only to find the file.
        /// </summary>
        public Stream DescargarDocumento(decimal codAuxilioActo, out string nombre)
        {
            AuxilioActo_MPE auxilioActo = _auxilioActoBD.SeleccionarAuxilioActo(codAuxilioActo);
            if (auxilioActo == null) throw new ApplicationException(string.Format("No se encontró el acto con identificador {0}", codAuxilioActo));

            EvbeLio.PP.Proceso.PensionDocumentoNasPrc pensionDocumentoNasPrc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
            string ruta = Path.Combine("Auxilios", auxilioActo.CODPRESTACION.ToString("#0"), "Acto");
            nombre = auxilioActo.NOMBREARCHIVOORIGINAL;
            return pensionDocumentoNasPrc.DescargarDocumento(ruta, auxilioActo.NOMBREARCHIVO);
        }

        /// <summary>
        /// Builds the recurso view: the employee header plus the recursos filed against one act.
        /// </summary>
        public AuxilioRecurso_M CargarRecurso(decimal codPrestacion, decimal codAuxilioActo)
        {
            AuxilioRecurso_M modelo = new AuxilioRecurso_M() { CodPrestacion = codPrestacion, CodAuxilioActo = codAuxilioActo };
            AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
            if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodSubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION;
            modelo.SubTipoPrestacion = auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOPRESTACION;
            modelo.Empleado = (auxilioDatosGenerales.PrestacionInfo.NOMBRE1 + " " + auxilioDatosGenerales.PrestacionInfo.NOMBRE2 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO1 + " " + auxilioDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            modelo.AuxilioRecursoLista = _auxilioActoBD.SeleccionarAuxilioRecursoLista(codAuxilioActo);

            return modelo;
        }

        /// <summary>
        /// Closes the act step and moves the prestación on. The branch depends on the result's
        /// FINALIZAPROCESO and, failing that, on the benefit type's TIPOFINALIZACION.
        /// </summary>
        public void AprobarActo(decimal codPrestacion, decimal codAuxilioActo, bool actualizarFN = true)
        {
            // The action key VALACCAPRACT is checked before anything is read or written.
            AuxiliosPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCAPRACT");

            using (AuxilioRespuestaPrc auxilioRespuestaPrc = new AuxilioRespuestaPrc(Motor))
            {
                using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
                {
                    AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
                    if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                    AuxilioRespuesta_MPE auxilioRespuesta = auxilioRespuestaPrc.SeleccionarAuxilioRespuesta(codPrestacion);
                    if (auxilioRespuesta == null) throw new ApplicationException("Error obteniendo la respuesta de la prestación");

                    AuxilioResultado_MPE auxilioResultado = auxilioRespuestaPrc.SeleccionarAuxilioResultado(auxilioDatosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION, auxilioRespuesta.CODPRESTACIONRESULTADO);
                    if (auxilioResultado == null) throw new ApplicationException("Error obteniendo el resultado de la prestación");

                    // The benefit type is only checked to exist; the branches below read
                    // TIPOFINALIZACION from the general data.
                    TipoPrestacionAuxilio_MPE tipoPrestacion = auxiliosPrc.SeleccionarTipoPrestacion(auxilioDatosGenerales.TipoPrestacionAuxilio.CODTIPOPRESTACION);
                    if (tipoPrestacion == null) throw new ApplicationException("Error obteniendo el tipo de la prestación");

                    // The notification is marked accepted before the branch below, so this update
                    // is made even when a later check throws. A code of 0 or less skips it.
                    if (codAuxilioActo > 0) ActualizarNotificacionActoAprobado(codPrestacion, codAuxilioActo, actualizarFN);

                    // A result that finalizes the process sets Finalizado and Finalizada and
                    // ignores TIPOFINALIZACION.
                    if (auxilioResultado.FINALIZAPROCESO == "S")
                    {
                        auxiliosPrc.TransaccionSiguientePaso(
                            codPrestacion,
                            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                            (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id,
                            (decimal)EstadoPrestacionAuxilioEnum.Finalizada.Id,
                            false, null, false, null, null, false);
                    }
                    else if (auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOFINALIZACION == "PEN")
                    {
                        // PREPEN_HABPASPEN defaults to "S". When it is off, the error shown is the
                        // MENSAJE text stored in MENSAJE_TPE for code PASPENHAB.
                        bool habilitarPaso = Motor.LeerConfiguracion2("PREPEN_HABPASPEN", "S") == "S";

                        if (!habilitarPaso)
                        {
                            string mensaje = Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena("PASPENHAB")}", "Configurar mensaje PASPENHAB").ToString();
                            throw new ApplicationException(mensaje);
                        }

                        // The payroll transfer runs before the state change to PasoAPensionados,
                        // so a failure in it leaves the prestación in its current state.
                        using (PasoANominaPensionadoPrc pasoANominaPensionadoPrc = new PasoANominaPensionadoPrc(Motor))
                        {
                            pasoANominaPensionadoPrc.PasoANominaAuxilios(codPrestacion);
                        }
                        auxiliosPrc.TransaccionSiguientePaso(
                            codPrestacion,
                            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                            (decimal)ProcesoPasoAuxilioEnum.Finalizado.Id,
                            (decimal)EstadoPrestacionAuxilioEnum.PasoAPensionados.Id,
                            false, null, false, null, null, false);
                    }
                    else if (auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOFINALIZACION == "PAG")
                    {
                        auxiliosPrc.TransaccionSiguientePaso(
                            codPrestacion,
                            (decimal)EstadoPasoAuxilioEnum.Resuelto.Id,
                            (decimal)ProcesoPasoAuxilioEnum.AprobacionPagoGalbedex.Id,
                            (decimal)EstadoPrestacionAuxilioEnum.AprobacionPagoGalbedex.Id,
                            false, null, false, null, null, false);
                    }
                    else throw new ApplicationException("Tipo de finalización desconocido. Tipo Finalización: " + auxilioDatosGenerales.TipoPrestacionAuxilio.TIPOFINALIZACION);
                }
            }
        }
        /// <summary>
        /// Registers a recurso against an act. It checks the action key, saves liquidation history,
        /// uploads the file, inserts the recurso row and returns the prestación to Sustanciacion.
        /// </summary>
        public void InsertarRecurso(AuxilioRecurso_M modelo, string nombreArchivoActual, Stream archivo)
        {
            AuxiliosPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCINTREC");

            using (LiquidacionPrestacionProcesoPrc liquidacionPrestacionProcesoPrc = new LiquidacionPrestacionProcesoPrc(Motor))
            {
                // A liquidation history row with motive RecursoReposicion is saved before anything
                // about the recurso is stored.
                liquidacionPrestacionProcesoPrc.GuardarLiquidacionHistoria(modelo.CodPrestacion, EnumPreLiquidacionMotivo.RecursoReposicion);
            }

            string nuevoNombre = ObtenerNuevoNombreArchivoRecurso(nombreArchivoActual, modelo.CodAuxilioActo);

            EvbeLio.PP.Proceso.PensionDocumentoNasPrc pensionDocumentoNasPrc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
            string ruta = Path.Combine("Auxilios", modelo.CodPrestacion.ToString("#0"), "Acto");
            // The upload happens before the recurso row is inserted, so the row always points to a
            // file that CargarDocumento accepted.
            pensionDocumentoNasPrc.CargarDocumento(ruta, archivo, nuevoNombre);

            AuxilioRecurso_MPE recurso = new AuxilioRecurso_MPE()
            {
                CODAUXILIOACTO = modelo.CodAuxilioActo,
                OBSERVACIONES = modelo.Observaciones,
                NOMBREARCHIVO = nuevoNombre,
                NOMBREARCHIVOORIGINAL = nombreArchivoActual,
                RUTA = ruta
            };

            _auxilioActoBD.InsertarAuxilioRecurso(recurso);

            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                // The step is recorded as Devuelto and the prestación goes back to Sustanciacion
                // in the RecursoReposicion state.
                auxiliosPrc.TransaccionSiguientePaso(
                        modelo.CodPrestacion,
                        (decimal)EstadoPasoAuxilioEnum.Devuelto.Id,
                        (decimal)ProcesoPasoAuxilioEnum.Sustanciacion.Id,
                        (decimal)EstadoPrestacionAuxilioEnum.RecursoReposicion.Id,
                        false, null, false, null, null, false);
            }
        }
        /// <summary>
        /// Same rule as ObtenerNuevoNombreArchivo with the "REC-" prefix: "apelacion.docx" for act
        /// 57 gives "REC-PENACT57.docx". The name depends only on the act and the extension.
        /// </summary>
        private string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codAuxilioActo)
        {
            string[] partes = nombreActual.Split('.');
            string extension = partes[partes.Length - 1];
            return string.Format("REC-PENACT{0:#0}.{1}", codAuxilioActo, extension);
        }

        /// <summary>
        /// Opens a recurso's file from the NAS. The folder comes from the codPrestacion argument,
        /// not from the recurso row.
        /// </summary>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codAuxilioRecurso, out string nombre)
        {
            AuxilioRecurso_MPE recurso = _auxilioActoBD.SeleccionarAuxilioRecurso(codAuxilioRecurso);
            if (recurso == null) throw new ApplicationException(string.Format("No se encontró el recurso con identificador {0}", codAuxilioRecurso));

            EvbeLio.PP.Proceso.PensionDocumentoNasPrc pensionDocumentoNasPrc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
            string ruta = Path.Combine("Auxilios", codPrestacion.ToString("#0"), "Acto");
            nombre = recurso.NOMBREARCHIVOORIGINAL;
            return pensionDocumentoNasPrc.DescargarDocumento(ruta, recurso.NOMBREARCHIVO);
        }
        /// <summary>
        /// Builds the recipient and resolution data for the prestación and sends the act notice
        /// with the given file, which may be null.
        /// </summary>
        public void NotificarActoDocente(decimal codPrestacion, PeticionArchivo_M archivo)
        {
            NotificacionDatosBasicos_M notificacionDatosBasicos = DatosBasicosEmail(codPrestacion);

            using (ActoNotificacionPrc notificacionPrc = new ActoNotificacionPrc(Motor))
            {
                notificacionPrc.NotificarActo(notificacionDatosBasicos, archivo);
            }
        }
        /// <summary>
        /// Records a notification row for the act through AuxiliosPrc.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                auxilioPrc.InsertarNotificacionActo(codPrestacion, codActo);
            }
        }

        /// <summary>
        /// Creates the edict (aviso) document petition for a notification that passed
        /// ValidarPeticionEdicto, and links the petition's code to the notification.
        /// </summary>
        public void ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            ValidarPeticionEdicto(codPrestacion, codActo);
            NotificacionDatosBasicos_M notificacionDatosBasicos = DatosBasicosEmail(codPrestacion);

            using (ActoNotificacionPrc notificacionPrc = new ActoNotificacionPrc(Motor))
            {
                string llavePlantilla = "REPACT_AVISO_AUX";
                // REPACT_AVISO_AUX must hold a non-zero template code; the default "0" means it is
                // not configured.
                decimal codPlantilla = Convert.ToDecimal(Motor.LeerConfiguracion2(llavePlantilla, "0"));
                if (codPlantilla == 0) throw new ApplicationException("No se ha configurado el código para la plantilla de Edicto. Configuración: " + llavePlantilla);

                PeticionReporte_M peticionReporte = notificacionPrc.ObtenerPeticionEdicto(codPlantilla, notificacionDatosBasicos);
                notificacionPrc.InsertarPeticion(peticionReporte);
                // The petition is inserted before its code is stored on the notification, so the
                // link always refers to an inserted petition.
                ActualizarNotificacionActoPeticion(codPrestacion, codActo, peticionReporte);
            }
        }

        /// <summary>
        /// Loads the notification row and sets its CODPETICION to the new petition's code.
        /// </summary>
        private void ActualizarNotificacionActoPeticion(decimal codPrestacion, decimal codActo, PeticionReporte_M peticionReporte)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                var notificacionActo = auxiliosPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                notificacionActo.CODPETICION = peticionReporte.Peticion.CODPETICION;
                auxiliosPrc.ActualizarNotificacionActo(notificacionActo);
            }
        }

        /// <summary>
        /// An edict petition needs the prestación in AprobacionDocente, the notification in state
        /// 2, and ActivarEdicto "S". State 2 is what ActualizarNotificacionActoPorAviso sets.
        /// </summary>
        public void ValidarPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
                if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                ActoNotif_M actoNotificacion = auxiliosPrc.CargarNotificacionActo(codPrestacion, codActo);
                if (actoNotificacion == null) throw new ApplicationException("No existe un registro de notificación");

                bool validaPrestacion = (decimal)EstadoPrestacionAuxilioEnum.AprobacionDocente.Id == auxilioDatosGenerales.Auxilio.CODESTADOPRESTACION;
                if (!validaPrestacion) throw new ApplicationException("El estado de la prestación no es valido");

                // The state code is compared as a plain number; ActualizarFijarEdicto later moves
                // it to 3, after which these checks fail.
                bool validaNotiEstado = 2 == actoNotificacion.CodActoNotifEstado;
                if (!validaNotiEstado) throw new ApplicationException("El estado de la notificación no es valido");

                bool validaActivarEdicto = actoNotificacion.ActivarEdicto == "S";
                if (!validaActivarEdicto) throw new ApplicationException("Edicto no esta activo");
            }
        }

        /// <summary>
        /// Validates and then stores the posting and removal dates, moving the notification to
        /// state 3.
        /// </summary>
        public void FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            ValidarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
            ActualizarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
        }

        /// <summary>
        /// Sets state 3 and both dates on the notification row in one update.
        /// </summary>
        private void ActualizarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                var notificacionActo = auxiliosPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                notificacionActo.CODACTONOTIFESTADO = 3;
                notificacionActo.FECHAFIJACION = fechaFijacion;
                notificacionActo.FECHADESFIJACION = fechaDesfijacion;
                auxiliosPrc.ActualizarNotificacionActo(notificacionActo);
            }
        }

        /// <summary>
        /// Runs the ValidarPeticionEdicto checks, then also requires valid dates, a finished edict
        /// petition and an uploaded edict file.
        /// </summary>
        public void ValidarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
                if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                ActoNotif_M actoNotificacion = auxiliosPrc.CargarNotificacionActo(codPrestacion, codActo);
                if (actoNotificacion == null) throw new ApplicationException("No existe un registro de notificación");

                // Removal must be strictly after posting; equal dates are rejected too.
                if (fechaDesfijacion <= fechaFijacion) throw new ApplicationException("La fecha de fijación no puede ser mayor a la fecha desfijación");

                bool validaPrestacion = (decimal)EstadoPrestacionAuxilioEnum.AprobacionDocente.Id == auxilioDatosGenerales.Auxilio.CODESTADOPRESTACION;
                if (!validaPrestacion) throw new ApplicationException("El estado de la prestación no es valido");

                bool validaNotiEstado = 2 == actoNotificacion.CodActoNotifEstado;
                if (!validaNotiEstado) throw new ApplicationException("El estado de la notificación no es valido");

                bool validaActivarEdicto = actoNotificacion.ActivarEdicto == "S";
                if (!validaActivarEdicto) throw new ApplicationException("Edicto no esta activo");

                // A missing ArchivoPeticion makes the comparison false, so it counts as no
                // petition; the petition must also be in state "T".
                bool existePeticionEdcito = actoNotificacion.ArchivoPeticion?.CodPeticion > 0 && actoNotificacion.ArchivoPeticion.Estado == "T";
                if (!existePeticionEdcito) throw new ApplicationException("No se ha creado una plantilla para la notificación");

                // The edict file counts as present only when its route is not blank.
                bool existeDocumento = actoNotificacion.ArchivoEdicto != null && !string.IsNullOrWhiteSpace(actoNotificacion.ArchivoEdicto.Ruta);
                if (!existeDocumento) throw new ApplicationException("No se ha cargado una plantilla para la notificación");
            }
        }
        /// <summary>
        /// Stores the edict file's original name, stored name and route on the notification after
        /// validation. The file itself is stored by the caller; this only records where it is.
        /// </summary>
        public void GuardarDocumentoEdicto(decimal codPrestacion, decimal codActo, string nombreActual, string nuevoNombre, string ruta)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                ValidarGuardarDocumentoEdicto(codPrestacion, codActo);
                ActoNotifAuxilio_MPE notificacion = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                notificacion.EDICTOORIGINAL = nombreActual;
                notificacion.EDICTOARCHIVO = nuevoNombre;
                notificacion.EDICTORUTA = ruta;
                auxilioPrc.ActualizarNotificacionActo(notificacion);
            }
        }
        /// <summary>
        /// The same checks as ValidarPeticionEdicto plus a finished edict petition, without the
        /// date and file checks of ValidarFijarEdicto.
        /// </summary>
        public void ValidarGuardarDocumentoEdicto(decimal codPrestacion, decimal codActo)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                AuxilioDatosGenerales_M auxilioDatosGenerales = _auxilioRespuestaBD.SeleccionarAuxilioDatosGenerales(codPrestacion);
                if (auxilioDatosGenerales == null) throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                ActoNotif_M actoNotificacion = auxilioPrc.CargarNotificacionActo(codPrestacion, codActo);
                if (actoNotificacion == null) throw new ApplicationException("No existe un registro de notificación");

                bool validaPrestacion = (decimal)EstadoPrestacionAuxilioEnum.AprobacionDocente.Id == auxilioDatosGenerales.Auxilio.CODESTADOPRESTACION;
                if (!validaPrestacion) throw new ApplicationException("El estado de la prestación no es valido");

                bool validaNotiEstado = 2 == actoNotificacion.CodActoNotifEstado;
                if (!validaNotiEstado) throw new ApplicationException("El estado de la notificación no es valido");

                bool validaActivarEdicto = actoNotificacion.ActivarEdicto == "S";
                if (!validaActivarEdicto) throw new ApplicationException("Edicto no esta activo");

                bool existePeticionEdcito = actoNotificacion.ArchivoPeticion?.CodPeticion > 0 && actoNotificacion.ArchivoPeticion.Estado == "T";
                if (!existePeticionEdcito) throw new ApplicationException("No se ha creado una plantilla para la notificación");
            }
        }
        /// <summary>
        /// Clears the three edict fields and returns the stored file name they held, so the caller
        /// can remove that file.
        /// </summary>
        public string EliminarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                ActoNotifAuxilio_MPE notificacion = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                if (notificacion == null) throw new ApplicationException("No se encontró documento");
                string archivo = notificacion.EDICTOARCHIVO;
                notificacion.EDICTOORIGINAL = null;
                notificacion.EDICTOARCHIVO = null;
                notificacion.EDICTORUTA = null;
                auxilioPrc.ActualizarNotificacionActo(notificacion);
                return archivo;
            }
        }

        /// <summary>
        /// Marks the notification as notified by aviso: state 2 and the current time. This is the
        /// state the edict methods require.
        /// </summary>
        public void ActualizarNotificacionActoPorAviso(decimal codPrestacion, decimal codActo)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                ActoNotifAuxilio_MPE notificacionActo = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                notificacionActo.CODACTONOTIFESTADO = 2;
                notificacionActo.FECHANOTIFICACION = DateTime.Now;
                auxilioPrc.ActualizarNotificacionActo(notificacionActo);
            }
        }

        /// <summary>
        /// Sets ActivarEdicto to "S", which the edict validations require.
        /// </summary>
        public void ActivarEdicto(decimal codPrestacion, decimal codActo)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                ActoNotifAuxilio_MPE notificacionActo = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                notificacionActo.ACTIVAREDICTO = "S";
                auxilioPrc.ActualizarNotificacionActo(notificacionActo);
            }
        }

        /// <summary>
        /// Sets state 4 and stamps the notification date with the current time.
        /// </summary>
        public void ActualizarNotificacionActoAprobadoPorAviso(decimal codPrestacion, decimal codActo)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                ActoNotifAuxilio_MPE notificacionActo = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                notificacionActo.CODACTONOTIFESTADO = 4;
                notificacionActo.FECHANOTIFICACION = DateTime.Now;
                auxilioPrc.ActualizarNotificacionActo(notificacionActo);
            }
        }

        /// <summary>
        /// Marks the notification accepted (state 5). A missing row is skipped without error, so
        /// AprobarActo works for acts with no notification.
        /// </summary>
        public void ActualizarNotificacionActoAprobado(decimal codPrestacion, decimal codActo, bool actualizarFN = true)
        {
            using (AuxiliosPrc auxilioPrc = new AuxiliosPrc(Motor))
            {
                ActoNotifAuxilio_MPE notificacionActo = auxilioPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                if(notificacionActo != null)
                {
                    notificacionActo.CODACTONOTIFESTADO = 5;
                    // With actualizarFN false the earlier notification date is kept; the
                    // acceptance time is always set to now.
                    notificacionActo.FECHANOTIFICACION = actualizarFN ? DateTime.Now : notificacionActo.FECHANOTIFICACION;
                    notificacionActo.FECHAHORAACEPTATERMINO = DateTime.Now;
                    auxilioPrc.ActualizarNotificacionActo(notificacionActo);
                }

            }
        }

        /// <summary>
        /// Gathers the notice data: docente identity and contact, the recipient chosen by
        /// precedence, and the resolution number, date and result text.
        /// </summary>
        private NotificacionDatosBasicos_M DatosBasicosEmail(decimal codPrestacion)
        {
            NotificacionDatosBasicos_M notificacionDatosBasicos = new NotificacionDatosBasicos_M() { CodPrestacion = codPrestacion };
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(Motor))
            {
                PrestacionInfo_MPE prestacionInfo = auxiliosPrc.SeleccionarPrestacionInfo(codPrestacion);
                notificacionDatosBasicos.DocenteNombre = FormatoTexto_M.FormatoTexto(prestacionInfo.NOMBRE1 + " " + prestacionInfo.NOMBRE2 + " " + prestacionInfo.APELLIDO1 + " " + prestacionInfo.APELLIDO2);
                notificacionDatosBasicos.DocenteTipoDocumento = auxiliosPrc.SeleccionarTipoDocumento(prestacionInfo.CODTIPODOCUMENTO).TIPODOCUMENTO;
                notificacionDatosBasicos.DocenteNumDocumento = prestacionInfo.NUMDOCUMENTO;
                notificacionDatosBasicos.DocenteTelefono = prestacionInfo.TELEFONO;
                notificacionDatosBasicos.DocenteDireccion = prestacionInfo.DIRECCION;

                bool existeSolicitanteExterno = auxiliosPrc.ExisteSolicitanteExterno(codPrestacion);
                bool existeApoderado = auxiliosPrc.ExisteApoderado(codPrestacion);

                // An apoderado takes precedence over an external requester, and the docente's own
                // email is used only when neither exists. Each case sets its own mail template
                // key.
                if (existeApoderado)
                {
                    AuxilioApoderado_MPE apoderado = auxiliosPrc.SeleccionarAuxilioApoderado(codPrestacion);
                    notificacionDatosBasicos.EmailDestino = apoderado.EMAIL;
                    notificacionDatosBasicos.ApoderadoNombre = FormatoTexto_M.FormatoTexto(apoderado.NOMBRE1 + " " + apoderado.NOMBRE2 + " " + apoderado.APELLIDO1 + " " + apoderado.APELLIDO2);
                    notificacionDatosBasicos.ApoderadoTipoDocumento = auxiliosPrc.SeleccionarTipoDocumento(apoderado.CODTIPODOCUMENTO).TIPODOCUMENTO;
                    notificacionDatosBasicos.ApoderadoNumDocumento = apoderado.NUMDOCUMENTO;
                    notificacionDatosBasicos.ApoderadoNumTarjetaPro = apoderado.NUMTARJETAPROFESIONAL;
                    notificacionDatosBasicos.ApoderadoTelefono = apoderado.TELEFONO;
                    notificacionDatosBasicos.ApoderadoDireccion = apoderado.DIRECCION;
                    notificacionDatosBasicos.CorreoPlantilla = "AUXAPONOTAA";
                }
                else if (existeSolicitanteExterno)
                {
                    AuxilioSolicitanteExterno_MPE solicitante = auxiliosPrc.SeleccionarSolicitanteExterno(codPrestacion);
                    notificacionDatosBasicos.EmailDestino = solicitante.EMAIL;
                    notificacionDatosBasicos.ApoderadoNombre = FormatoTexto_M.FormatoTexto(solicitante.NOMBRE1 + " " + solicitante.NOMBRE2 + " " + solicitante.APELLIDO1 + " " + solicitante.APELLIDO2);
                    notificacionDatosBasicos.ApoderadoTipoDocumento = auxiliosPrc.SeleccionarTipoDocumento(solicitante.CODTIPODOCUMENTO).TIPODOCUMENTO;
                    notificacionDatosBasicos.ApoderadoNumDocumento = solicitante.NUMDOCUMENTO;
                    notificacionDatosBasicos.ApoderadoTelefono = solicitante.TELEFONO;
                    notificacionDatosBasicos.ApoderadoDireccion = solicitante.DIRECCION;
                    notificacionDatosBasicos.CorreoPlantilla = "AUXSOLNOTAA";
                }
                else
                {
                    notificacionDatosBasicos.EmailDestino = prestacionInfo.EMAIL;
                    notificacionDatosBasicos.CorreoPlantilla = "AUXDOCNOTAA";
                }

                // The resolution date is formatted with ToShortDateString, so its text follows the
                // current culture.
                AuxilioRespuesta_MPE auxilioRespuesta = _auxilioRespuestaBD.SeleccionarAuxilioRespuesta(codPrestacion);
                notificacionDatosBasicos.NumResolucion = auxilioRespuesta.NUMEROACTOADMINISTRATIVO;
                notificacionDatosBasicos.FechaResolucion = auxilioRespuesta.FECHAACTOADMINISTRATIVO.Value.ToShortDateString();
                notificacionDatosBasicos.RespuestaAA = _auxilioRespuestaBD.SeleccionarPrestacionResultado(auxilioRespuesta.CODPRESTACIONRESULTADO).PRESTACIONRESULTADO;
            }
            return notificacionDatosBasicos;
        }
        /// <summary>
        /// Checks the NOTACTFIJEDICAUX permission for the current user through
        /// PrestacionEconomicaPrc.
        /// </summary>
        public void ValidarPermisoFijacionEdicto()
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "NOTACTFIJEDICAUX", "S");
        }
        /// <summary>
        /// Decides whether the act's petition may be restarted. It can also mark a finished
        /// petition with incomplete signatures as "E", both in the database and on the model.
        /// </summary>
        private void ValidarSiPuedeReiniciarActo(AuxilioActoDet_M modelo, AuxilioActo_MPE auxilioActo, AuxilioActoFlujo_MPE pasoActual, bool esUsuarioValido)
        {
            modelo.PuedeReiniciarPeticion = false;

            // Restarting is off unless PREAUX_REIACT is set to "S".
            bool habilitado = Motor.LeerConfiguracion2EF("PREAUX_REIACT", "N") == "S";
            if (!habilitado) return;

            // Checked only for the assigned user on a final step in state "I" with a petition and
            // a loaded archive; otherwise the flag stays false.
            bool sinPeticiones = !(esUsuarioValido && modelo.AuxilioActoDetActual.ESTADO == "I" && pasoActual.ESPASOFINAL == "S" && auxilioActo.CODPETICION.HasValue) || modelo.PeticionArchivo == null;
            if (sinPeticiones) return;

            if (modelo.PeticionArchivo.ESTADO == "E") //El proceso falla al realizar el documento
            {
                modelo.PuedeReiniciarPeticion = true;
            }
            else if (modelo.PeticionArchivo.ESTADO == "T")//El proceso termina, pero falla en el proceso de firma digital del proveedor
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    List<FirmaDigitalGestionar_MPE> firmasPorValidar = reportePrc.SeleccionarFirmaDigitalGestionar(auxilioActo.CODPETICION.Value);
                    // At least two signature rows, all in "H", count as complete. With two rows H
                    // and P, the petition is set to "E", restart is offered and Continuar is
                    // cleared.
                    bool firmaCompleta = firmasPorValidar != null && firmasPorValidar.Count >= 2 && firmasPorValidar.All(x => x.ESTADO == "H");
                    if (!firmaCompleta)
                    {
                        // This write happens while the view is being loaded, so opening the detail
                        // view can change the petition's state.
                        reportePrc.ActualizarPeticionEstado(auxilioActo.CODPETICION.Value, "E", "No se generó correctamente el proceso de firmas");
                        modelo.PuedeReiniciarPeticion = true;
                        modelo.Continuar = false;
                        modelo.PeticionArchivo.ESTADO = "E";
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the act's report petition through ReportePrc.
        /// </summary>
        public void ReiniciarActo(decimal codPeticion)
        {
            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                reportePrc.ReiniciarActo(codPeticion);
            }
        }
    }
}
