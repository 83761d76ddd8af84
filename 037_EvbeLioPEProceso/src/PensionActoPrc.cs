/*
 * Runs the administrative acts (actos) of a pension prestación through a workflow of ordered steps
 * (flujo), and handles their documents, recursos, notifications and edicts. CargarPensionActoDet
 * builds the detail model and sets the Guardar, Firmar, Continuar and reinicio flags.
 * EditarPensionActoDet acts on the model the caller sends back, so ProcesoAceptacion reads those
 * flags as the caller returns them. Act documents live in the NAS repository under
 * Pension/{prestación}/Acto with derived file names. The two data-access fields are shared by most
 * methods, while other helpers are opened on Motor per call. Edict handling needs the notification
 * to be in NotificacionFallida with ActivarEdicto set before petitions, documents or dates can be
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System.Data;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.Modelo;
using System.Security.Policy;
using FendaNo.Modelo.PE;
using static EvbeLio.PE.BD.ActoNotifPensionBD;
using PensionActo_M = FendaNo.Modelo.PE.TO.PensionActo_M_TO;
using PensionActoDet_M = FendaNo.Modelo.PE.TO.PensionActoDet_M_TO;
using PensionActoDetItem_M = FendaNo.Modelo.PE.TO.PensionActoDetItem_M_TO;
using PensionActoEL_M = FendaNo.Modelo.PE.TO.PensionActoEL_M_TO;
using PensionDatosGenerales_M = FendaNo.Modelo.PE.TO.PensionDatosGenerales_M_TO;
using PensionRecurso_M = FendaNo.Modelo.PE.TO.PensionRecurso_M_TO;
using PensionActoItem_M = FendaNo.Modelo.PE.TO.PensionActoItem_M_TO;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using EnumEstadosPEPrestacionPension = EvbeLio.PE.Modelo.EnumEstadoPrestacionPension;
using PensionResultado_MPE = FendaNo.Modelo.PE.TO.PensionResultado_MPE_TO;
using PensionRespuesta_MPE = FendaNo.Modelo.PE.TO.PensionRespuesta_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Gets Motor, MotorGeneral and the dispose pattern from PrestacionBasePrc, and adds the act
    /// workflow operations on top of them.
    /// </summary>
    public class PensionActoPrc : PrestacionBasePrc
    {
        /// <summary>
        /// Data access for acts, flow steps, details, recursos and notifications, used by most
        /// methods. It is built on MotorGeneral in the constructor and released in Dispose.
        /// </summary>
        private PensionActoBD _pensionActoBD;
        /// <summary>
        /// Data access for general prestación data, results, respuestas and asignaciones. It has
        /// the same lifetime as _pensionActoBD.
        /// </summary>
        private PensionRespuestaBD _pensionRespuestaBD;

        /// <summary>
        /// Both fields are built on MotorGeneral. Many methods below instead open short-lived BD or
        /// Prc objects on Motor inside using blocks.
        /// </summary>
        public PensionActoPrc(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            _pensionActoBD = new PensionActoBD(MotorGeneral);
            _pensionRespuestaBD = new PensionRespuestaBD(MotorGeneral);
        }

        /// <summary>
        /// The two fields are disposed only when disposing is true, but they are set to null in
        /// every case before the base class runs its own cleanup. Any member called after this hits
        /// a null field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionActoBD.Dispose();
                _pensionRespuestaBD.Dispose();
            }

            _pensionActoBD = null;
            _pensionRespuestaBD = null;

            base.Dispose(disposing);
        }


        /// <summary>
        /// Loads the act list of a prestación with its header data, and throws when the prestación
        /// has no general data. Each act's Estado is then replaced by the Estado of its own detail
        /// with the highest ORDENPASO, which takes one detail query per act.
        /// </summary>
        public PensionActo_M CargarPensionActo(decimal codPrestacion)
        {
            PensionActo_M modelo = new PensionActo_M() { CodPrestacion = codPrestacion };

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodTipoPension = pensionDatosGenerales.TipoPension.CODTIPOPENSION;
            modelo.TipoPension = pensionDatosGenerales.TipoPension.TIPOPENSION;
            // Joins the four name parts with spaces, then makes one Replace pass that turns each
            // double space into one, then trims. For example, parts "N1", "", "A1", "A2" give "N1
            // A1 A2", which becomes "N1 A1 A2".
            modelo.Empleado = (pensionDatosGenerales.PrestacionInfo.NOMBRE1 + " " +pensionDatosGenerales.PrestacionInfo.NOMBRE2 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO1 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            modelo.PensionActoLista = _pensionActoBD.SeleccionarPensionActoLista(codPrestacion, "");

            List<PensionActoDetItem_M> pensionActoDetLista;
            foreach (PensionActoItem_M pensionActo in modelo.PensionActoLista)
            {
                pensionActoDetLista = _pensionActoBD.SeleccionarPensionActoDetLista(pensionActo.CodPensionActo);
                if (pensionActoDetLista != null && pensionActoDetLista.Any())
                    pensionActo.Estado = pensionActoDetLista.OrderBy(x => x.PensionActoFlujo.ORDENPASO).LastOrDefault().Estado;
            }
            return modelo;
        }

        /// <summary>
        /// Finds the flow step with the smallest ORDENPASO above the current one, or null when
        /// there is none. When the prestación's resultado has FINALIZAPROCESO "S", only steps with
        /// PASOFOMAG "N" count. Example: orders 1, 2, 3 (PASOFOMAG "S") and 4 with current 2 give
        /// step 4 when finalizing and step 3 otherwise. A missing resultado takes the unfiltered
        /// branch.
        /// </summary>
        private PensionActoFlujo_MPE ObtenerPasoSiguiente(decimal codPrestacion, PensionActoFlujo_MPE pasoActual)
        {
            PensionResultado_MPE pensionResultado;
            using (PensionRespuestaBD db = new PensionRespuestaBD(Motor))
            {
                // The resultado is read through a separate PensionRespuestaBD on Motor, not
                // through the shared field, and that object is disposed right away.
                pensionResultado = db.SeleccionarPensionResultado(codPrestacion);
            }

            List<PensionActoFlujo_MPE> pensionActoFlujoLista = _pensionActoBD.SeleccionarPensionActoFlujoLista();

            PensionActoFlujo_MPE pasoSiguiente;
            if (pensionResultado?.FINALIZAPROCESO == "S")
                pasoSiguiente = pensionActoFlujoLista.Where(x => x.PASOFOMAG == "N").OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
            else
                pasoSiguiente = pensionActoFlujoLista.OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();

            return pasoSiguiente;
        }

        /// <summary>
        /// Builds the detail view of one act. It checks the act and prestación, fills the petition
        /// archive or the stored document, loads the step details, and then works out the action
        /// flags. PeticionArchivo must be filled before the flags, because Firmar, Continuar and
        /// ValidarSiPuedeReiniciarActo all read it.
        /// </summary>
        public PensionActoDet_M CargarPensionActoDet(decimal codPensionActo)
        {
            PensionActoDet_M modelo = new PensionActoDet_M() { CodPensionActo = codPensionActo };

            PensionActo_MPE pensionActo = _pensionActoBD.SeleccionarPensionActo(codPensionActo);
            if (pensionActo == null)
                throw new ApplicationException(string.Format("No existe un acto con código {0}", codPensionActo));
            modelo.CodPrestacion = pensionActo.CODPRESTACION;

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(pensionActo.CODPRESTACION);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", pensionActo.CODPRESTACION));

            modelo.CodTipoPension = pensionDatosGenerales.TipoPension.CODTIPOPENSION;
            modelo.TipoPension = pensionDatosGenerales.TipoPension.TIPOPENSION;
            modelo.Empleado = (pensionDatosGenerales.PrestacionInfo.NOMBRE1 + " " + pensionDatosGenerales.PrestacionInfo.NOMBRE2 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO1 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                // Without a CODPETICION the act starts with no archive, so Firmar and Continuar
                // stay false unless the stored-document branch below creates one.
                modelo.PeticionArchivo = (pensionActo.CODPETICION != null) ? reportePrc.SeleccionarPeticionArchivo(pensionActo.CODPETICION.Value) : null;
            }

            // The state code is compared with 15. When they match, the stored NAS document is not
            // loaded and the petition archive stays as read.
            bool tienePqrs = pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION == 15;
            Stream sArchivo;
            string nombreArchivo;
            // The stored document replaces the petition content only when the original name,
            // stored name and route are all non-blank.
            if (!tienePqrs && !string.IsNullOrWhiteSpace(pensionActo.NOMBREARCHIVOORIGINAL) && !string.IsNullOrWhiteSpace(pensionActo.NOMBREARCHIVO) && !string.IsNullOrWhiteSpace(pensionActo.RUTA))
            {
                // DescargarDocumento reads the act again by its code and opens the file from the
                // route built from CODPRESTACION and the stored NOMBREARCHIVO.
                sArchivo = DescargarDocumento(pensionActo.CODPENSIONACTO, out nombreArchivo);

                if (modelo.PeticionArchivo == null)
                    modelo.PeticionArchivo = new PeticionArchivo_M();
                // GetValueOrDefault writes 0 when the act has no petition code.
                modelo.PeticionArchivo.CODPETICION = pensionActo.CODPETICION.GetValueOrDefault();
                // PETICION is the text before the first dot and FORMATO is the text after the last
                // dot. For "a.b.pdf" this gives "a" and "pdf". A name with no dot fills both with
                // the whole name.
                modelo.PeticionArchivo.PETICION = pensionActo.NOMBREARCHIVOORIGINAL.Split('.')[0];
                modelo.PeticionArchivo.FORMATO = pensionActo.NOMBREARCHIVOORIGINAL.Split('.')[pensionActo.NOMBREARCHIVOORIGINAL.Split('.').Length - 1];
                // Forcing ESTADO to "T" lets the Continuar check below pass for a stored document,
                // whatever state the petition had.
                modelo.PeticionArchivo.ESTADO = "T";

                using (MemoryStream ms = new MemoryStream())
                {
                    // Copies the whole NAS stream into memory so the model carries the file as a
                    // byte array.
                    sArchivo.CopyTo(ms);
                    modelo.PeticionArchivo.ARCHIVOBYTE = ms.ToArray();
                }
            }

            modelo.PensionActoDetLista = _pensionActoBD.SeleccionarPensionActoDetLista(codPensionActo);
            if (modelo.PensionActoDetLista == null || !modelo.PensionActoDetLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // The current detail and the current step both come from the item with the highest
            // CODPENSIONACTOFLUJO. Both lines sort the same list the same way, so they refer to
            // the same item.
            modelo.PensionActoDetActual = modelo.PensionActoDetLista.OrderBy(x => x.PensionActoDet.CODPENSIONACTOFLUJO).LastOrDefault().PensionActoDet;
            PensionActoFlujo_MPE pasoActual = modelo.PensionActoDetLista.OrderBy(x => x.PensionActoDet.CODPENSIONACTOFLUJO).LastOrDefault().PensionActoFlujo;

            // The next step is used here only to set AsignarAGalbedex.
            PensionActoFlujo_MPE pasoSiguiente = ObtenerPasoSiguiente(pensionActo.CODPRESTACION, pasoActual);
            // Only the user assigned to the current detail gets any action flag set to true.
            bool esUsuarioValido = modelo.PensionActoDetActual.USUARIOASIGNADO == Motor.Certificado.Usuario;

            // Saving needs the assigned user, a step in state "I", and a step that is neither a
            // GALBEDEX step nor final.
            modelo.Guardar = esUsuarioValido && modelo.PensionActoDetActual.ESTADO == "I" && pasoActual.PASOFOMAG == "N" && pasoActual.ESPASOFINAL == "N";
            // A missing next step counts as not being a GALBEDEX step.
            modelo.AsignarAGalbedex = modelo.Guardar && (pasoSiguiente?.PASOFOMAG ?? "N") == "S";
            // Signing also needs PASOFIRMA "S" on the current step and a petition archive, whether
            // loaded or built from the stored document.
            modelo.Firmar = modelo.Guardar && pasoActual.PASOFIRMA == "S" && modelo.PeticionArchivo != null;
            // Continuar applies only on the final step, and it needs the archive in state "T". A
            // missing archive counts as "I" and fails. Unlike Guardar, it does not look at
            // PASOFOMAG.
            modelo.Continuar = esUsuarioValido && modelo.PensionActoDetActual.ESTADO == "I" && pasoActual.ESPASOFINAL == "S" && (modelo.PeticionArchivo?.ESTADO ?? "I") == "T";

            // Can also set PuedeReiniciarPeticion, turn Continuar back to false and write state
            // "E" to the petition in the database. Loading this model can therefore change stored
            // data.
            ValidarSiPuedeReiniciarActo(modelo, pensionActo, pasoActual, esUsuarioValido);

            return modelo;
        }

        /// <summary>
        /// The caller chooses the branch by the ESTADO it puts on the current detail: "A" accepts,
        /// "D" returns the act, and any other value throws. Flags such as Continuar are taken from
        /// the model as sent.
        /// </summary>
        public void EditarPensionActoDet(PensionActoDet_M modelo)
        {
            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(modelo.CodPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));

            if (modelo.PensionActoDetActual.ESTADO == "A")
                ProcesoAceptacion(modelo, pensionDatosGenerales);
            else if (modelo.PensionActoDetActual.ESTADO == "D")
                ProcesoDevolucion(modelo, pensionDatosGenerales);
            else
                throw new ApplicationException("Respuesta desconocida. Respuesta: " + modelo.PensionActoDetActual.ESTADO);
        }

        /// <summary>
        /// Returns the users the act can be assigned to next. Which users depends on whether the
        /// next step goes to the sustanciador, to GALBEDEX, or to the step's own user object.
        /// </summary>
        public List<EvbeLio.FM.Modelo.Usuario_MH> CargarListaAsignarA(decimal codPensionActo)
        {
            // The act must exist because its CODPRESTACION picks the asignaciones and the next
            // step.
            PensionActo_MPE pensionActo = _pensionActoBD.SeleccionarPensionActo(codPensionActo);
            if (pensionActo == null)
                throw new ApplicationException(string.Format("No existe un acto con código {0}", codPensionActo));

            List<PensionActoDetItem_M> pensionActoDetLista = _pensionActoBD.SeleccionarPensionActoDetLista(codPensionActo);
            if (pensionActoDetLista == null || !pensionActoDetLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // Uses the same rule as CargarPensionActoDet: the current step belongs to the detail
            // with the highest CODPENSIONACTOFLUJO.
            PensionActoFlujo_MPE pasoActual = pensionActoDetLista.OrderBy(x => x.PensionActoDet.CODPENSIONACTOFLUJO).LastOrDefault().PensionActoFlujo;
            PensionActoFlujo_MPE pasoSiguiente = ObtenerPasoSiguiente(pensionActo.CODPRESTACION, pasoActual);
            // A missing next step is allowed only on the final step, which then falls into the
            // sustanciador branch below.
            if (pasoSiguiente == null && pasoActual.ESPASOFINAL != "S")
                throw new ApplicationException("No se parametrizo el siguiente paso en el proceso del acto");

            List<EvbeLio.FM.Modelo.Usuario_MH> usuarioLista = new List<EvbeLio.FM.Modelo.Usuario_MH>();
            using (PensionActoBD db = new PensionActoBD(Motor))
            {
                // On the final step, or when the next step asks for the sustanciador, the list
                // holds one user: the one from asignación type 2 of the prestación.
                if (pasoSiguiente == null || pasoSiguiente.ASIGNARASUSTANCIADOR == "S")
                {
                    PensionAsignacionDet_MPE pensionAsignacionDetSustanciador = _pensionRespuestaBD.SeleccionarPensionAsignacionDet(pensionActo.CODPRESTACION, 2);
                    if (pensionAsignacionDetSustanciador == null)
                        throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                    // The lookup goes through the local PensionActoBD on Motor, while the
                    // asignación comes from the shared _pensionRespuestaBD.
                    EvbeLio.FM.Modelo.Usuario_MH usuario = db.CargarUsuario(pensionAsignacionDetSustanciador.USUARIO);
                    if (usuario == null)
                        throw new ApplicationException("No fue posible cargar al usuario " + pensionAsignacionDetSustanciador.USUARIO);

                    // A new object copies only USUARIO and DESCRIPCIONUSUARIO. The GALBEDEX branch
                    // below does the same.
                    usuarioLista.Add(new EvbeLio.FM.Modelo.Usuario_MH() { USUARIO = usuario.USUARIO, DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO });
                }
                else if (pasoSiguiente.PASOFOMAG == "S")
                {
                    // Type 3 is the GALBEDEX sustanciador. If missing, it is created from
                    // ObtenerUsuarioAsignarGALBEDEX and read back. A second miss is an error.
                    PensionAsignacionDet_MPE pensionAsignacionDetSustanciador = _pensionRespuestaBD.SeleccionarPensionAsignacionDet(pensionActo.CODPRESTACION, 3);
                    if (pensionAsignacionDetSustanciador == null)
                    {
                        using (PrestacionPensionPrc cPenPstPrc = new PrestacionPensionPrc(Motor))
                        {
                            // The user chosen for GALBEDEX is saved as asignación type 3 under the
                            // current user and then read back above.
                            string usuarioSustanciadorGalbedex = cPenPstPrc.ObtenerUsuarioAsignarGALBEDEX(pensionActo.CODPRESTACION);
                            cPenPstPrc.GuardarPensionAsignacionDte(pensionActo.CODPRESTACION, 3, usuarioSustanciadorGalbedex, Motor.Certificado.Usuario);
                        }

                        pensionAsignacionDetSustanciador = _pensionRespuestaBD.SeleccionarPensionAsignacionDet(pensionActo.CODPRESTACION, 3);
                        if (pensionAsignacionDetSustanciador == null)
                            throw new ApplicationException("No fue posible cargar al usuario sustanciador del GALBEDEX");
                    }

                    Usuario_MFM usuarioGalbedex = db.CargarUsuarioGALBEDEX(pensionAsignacionDetSustanciador.USUARIO);
                    if (usuarioGalbedex == null)
                        throw new ApplicationException("No fue posible cargar al usuario del GALBEDEX " + pensionAsignacionDetSustanciador.USUARIO);

                    usuarioLista.Add(new EvbeLio.FM.Modelo.Usuario_MH() { USUARIO = usuarioGalbedex.USUARIO, DESCRIPCIONUSUARIO = usuarioGalbedex.DESCRIPCIONUSUARIO });
                }
                else
                {
                    // For any other step, every user linked to the step's OBJETO is returned, and
                    // the list built above is replaced.
                    usuarioLista = db.CargarUsuarioLista(pasoSiguiente.OBJETO);
                }
            }

            return usuarioLista;
        }

        /// <summary>
        /// Steps for accepting an act, in order: check the final step when continuing, resolve the
        /// next step, store or check the document, record the acceptance with the reviewer users
        /// and the report code, and, when continuing, move the prestación on and notify.
        /// </summary>
        private void ProcesoAceptacion(PensionActoDet_M modelo, PensionDatosGenerales_M pensionDatosGenerales)
        {
            PensionActo_MPE pensionActo = _pensionActoBD.SeleccionarPensionActo(modelo.CodPensionActo);

            // Runs before anything is written, so an unapproved step or an unfinished signature
            // stops the acceptance with nothing saved.
            if (modelo.Continuar)
                ValidarPasoFinal(modelo.CodPrestacion, pensionActo.CODPENSIONACTO, pensionActo.CODPETICION.GetValueOrDefault());

            PensionResultado_MPE pensionResultado;
            using (PensionRespuestaBD db = new PensionRespuestaBD(Motor))
            {
                pensionResultado = db.SeleccionarPensionResultado(modelo.CodPrestacion);
            }

            List<PensionActoFlujo_MPE> pensionActoFlujoLista = _pensionActoBD.SeleccionarPensionActoFlujoLista();
            // The current step is matched by the CODPENSIONACTOFLUJO on the detail the caller
            // sent, not by sorting the stored details.
            PensionActoFlujo_MPE pasoActual = pensionActoFlujoLista.FirstOrDefault(x => x.CODPENSIONACTOFLUJO == modelo.PensionActoDetActual.CODPENSIONACTOFLUJO);
            PensionActoFlujo_MPE pasoSiguiente = ObtenerPasoSiguiente(pensionActo.CODPRESTACION, pasoActual);

            // When UTILIZARAAALTER is not "S", the petition document is uploaded if the act has no
            // stored file yet or if the process continues. Example: "N" with a stored file and
            // Continuar false uploads nothing. When UTILIZARAAALTER is "S", the code only checks
            // that the NAS already has the file.
            if (modelo.PensionActoDetActual.UTILIZARAAALTER != "S" && (string.IsNullOrWhiteSpace(pensionActo.NOMBREARCHIVO) || modelo.Continuar))
                InsertarDocumentoActo(modelo.CodPrestacion, modelo.CodPensionActo, pensionActo.CODPETICION.GetValueOrDefault());
            if (modelo.PensionActoDetActual.UTILIZARAAALTER == "S")
                ValidaExisteDocumentoActoNAS(modelo.CodPrestacion, modelo.CodPensionActo, pensionActo.CODPETICION.GetValueOrDefault());

            Dictionary<string, string> usuario = new Dictionary<string, string>();
            List<PensionActoDetItem_M> pensionActoDetLista = _pensionActoBD.SeleccionarPensionActoDetLista(modelo.CodPensionActo);
            // Users of steps 1 to 3 go into the document data. A missing step falls back to the
            // key name itself, for example "Proyeccion".
            usuario.Add("Proyeccion", pensionActoDetLista?.FirstOrDefault(x => x.PensionActoFlujo.ORDENPASO == 1)?.PensionActoDet?.USUARIO ?? "Proyeccion");
            usuario.Add("RevisionJuridica", pensionActoDetLista?.FirstOrDefault(x => x.PensionActoFlujo.ORDENPASO == 2)?.PensionActoDet?.USUARIO ?? "RevisionJuridica");
            usuario.Add("RevisionAdministrativa", pensionActoDetLista?.FirstOrDefault(x => x.PensionActoFlujo.ORDENPASO == 3)?.PensionActoDet?.USUARIO ?? "RevisionAdministrativa");

            // Records the acceptance and the move to the next step. CODREPORTE is read from the
            // resultado, so a resultado must exist for the prestación.
            _pensionActoBD.InsertarPensionActoAceptacion(modelo, pasoSiguiente, pensionActo, usuario, pensionResultado.CODREPORTE);

            if (modelo.Continuar)
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    // Moves the prestación to PreNominaPensionado and passes true and the act code
                    // to the shared step transition.
                    prestacionPensionPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.PreNominaPensionado, true, pensionActo.CODPENSIONACTO);
                }

                // A failure while downloading the document or notifying does not undo the
                // transition. It is logged through InsertarPrestacionError under
                // "ActoNotificacionPension" and the method returns normally.
                try
                {
                    modelo.PeticionArchivo = ObtenerDocumentoActoNAS(modelo.CodPrestacion, modelo.CodPensionActo, pensionActo.CODPETICION.GetValueOrDefault());
                    NotificarActoDocente(pensionDatosGenerales.PrestacionPension.CODPRESTACION, modelo.PeticionArchivo);
                }
                catch(Exception ex)
                {
                    using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                    {
                        string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        prestacionPrc.InsertarPrestacionError(modelo.CodPrestacion, "ActoNotificacionPension", mensaje);
                    }
                }
            }
        }

        /// <summary>
        /// Every non-final flow step must have a detail of this act in state "A". When the
        /// resultado finalizes the process, steps with PASOFOMAG other than "N" are left out.
        /// Example: steps 10, 11 and final 12 need approved details for 10 and 11. All() on an
        /// empty step list passes.
        /// </summary>
        private void ValidarPasoFinal(decimal codPrestacion, decimal codPensionActo, decimal codPeticion)
        {
            PensionResultado_MPE pensionResultado;
            using (PensionRespuestaBD db = new PensionRespuestaBD(Motor))
            {
                pensionResultado = db.SeleccionarPensionResultado(codPrestacion);
            }

            List<PensionActoFlujo_MPE> pensionActoFlujoLista = _pensionActoBD.SeleccionarPensionActoFlujoLista();
            List<decimal> codActoFlujoPasosValidar;
            if (pensionResultado?.FINALIZAPROCESO == "S")
                codActoFlujoPasosValidar = pensionActoFlujoLista.Where(x => x.ESPASOFINAL != "S" && x.PASOFOMAG == "N").Select(x => x.CODPENSIONACTOFLUJO).ToList();
            else
                codActoFlujoPasosValidar = pensionActoFlujoLista.Where(x => x.ESPASOFINAL != "S").Select(x => x.CODPENSIONACTOFLUJO).ToList();

            List<PensionActoDetItem_M> pensionActoDetLista = _pensionActoBD.SeleccionarPensionActoDetLista(codPensionActo);
            bool estanPasosAprobados = codActoFlujoPasosValidar.All(x => pensionActoDetLista.Any(y => y.PensionActoDet.CODPENSIONACTOFLUJO == x && y.PensionActoDet.ESTADO == "A"));
            if (!estanPasosAprobados)
                throw new ApplicationException("Debe tener todos los pasos aprobados para poder finalizar el proceso de acto administrativo");

            // Controlled by the PREACT_VALFIREST setting, which defaults to "S". The petition must
            // then have at least one digital-signature record, and every record must be in state
            // "H".
            if (Motor.LeerConfiguracion2EF("PREACT_VALFIREST", "S") == "S")
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    List<FirmaDigitalGestionar_MPE> gestionarLista = reportePrc.SeleccionarFirmaDigitalGestionar(codPeticion);
                    if (gestionarLista == null || !gestionarLista.Any() || !gestionarLista.All(x => x.ESTADO == "H"))
                        throw new ApplicationException("Todos los pasos del proceso de firma digital deben estar finalizados para poder continuar");
                }
            }
        }

        /// <summary>
        /// Uses the details stored for the process when there are any. Otherwise it pairs the
        /// process's position among the prestación's processes, sorted by code, with the act at the
        /// same position among its acts, sorted by code. Example: processes 7, 9, 12 and code 9
        /// give index 1, so acts 40 and 41 give the details of act 41.
        /// </summary>
        public List<PensionActoDetItem_M> SeleccionarPensionActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacionPension, decimal codEstadoPrestacionPension)
        {
            List<PensionActoDetItem_M> pensionActoDetLista = _pensionActoBD.SeleccionarPensionActoDetListaXProceso(codPrestacion, codProcesoPrestacionPension);
            if (pensionActoDetLista != null && pensionActoDetLista.Any())
                return pensionActoDetLista;
            else
            {
                List<ProcesoPrestacionPension_MPE> procesoPensionLista = _pensionActoBD.SeleccionarProcesoPensionLista(codPrestacion, codEstadoPrestacionPension);
                List<PensionActoItem_M> pensionActoLista = _pensionActoBD.SeleccionarPensionActoLista(codPrestacion,"");
                if (procesoPensionLista != null && procesoPensionLista.Any() && pensionActoLista != null && pensionActoLista.Any())
                {
                    int indiceActoActual = procesoPensionLista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).ToList().FindIndex(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);
                    List<PensionActoItem_M> pensionActoOrdenadoLista = pensionActoLista.OrderBy(x => x.CodPensionActo).ToList();
                    // An unknown process code (index -1) or an index past the last act falls
                    // through to the empty list, so callers never get null from this method.
                    if (indiceActoActual != -1 && indiceActoActual < pensionActoOrdenadoLista.Count)
                    {
                        decimal codPension = pensionActoOrdenadoLista[indiceActoActual].CodPensionActo;
                        return _pensionActoBD.SeleccionarPensionActoDetLista(codPension);
                    }
                }

                return new List<PensionActoDetItem_M>();
            }
        }

        /// <summary>
        /// Needs the petition to be in state "T". It uploads its bytes to the act folder under a
        /// name derived from the act code, then stores the original name, new name and route on the
        /// act. Any failure is thrown again as ApplicationException with the original message after
        /// a fixed prefix.
        /// </summary>
        private void InsertarDocumentoActo(decimal codPrestacion, decimal codPensionActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    FendaNo.Modelo.PE.PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    string nombreArchivoActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    MemoryStream sArchivo = new MemoryStream(peticionArchivo.ARCHIVOBYTE);

                    string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivoActual, codPensionActo);
                    EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                    // Format "#0" writes the prestación code with no decimals, for example 1234
                    // becomes "1234". Path.Combine joins the parts with the platform's directory
                    // separator.
                    string ruta = Path.Combine("Pension", codPrestacion.ToString("#0"), "Acto");
                    prc.CargarDocumento(ruta, sArchivo, nuevoNombreArchivo);

                    _pensionActoBD.ActualizarPensionActo(codPensionActo, nombreArchivoActual, nuevoNombreArchivo, ruta);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Derives the same name and route as InsertarDocumentoActo, but only checks that the file
        /// exists in the NAS and never uploads. A missing file or petition is reported as an error.
        /// </summary>
        private void ValidaExisteDocumentoActoNAS(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    string nombreArchivoActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivoActual, codAuxilioActo);
                    string ruta = Path.Combine("Pension", codPrestacion.ToString("#0"), "Acto");

                    EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                    if (!prc.ExisteDocumento(ruta, nuevoNombreArchivo))
                        throw new ApplicationException("No se encontró documento en la NAS");
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error consultando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns null for petition code 0, which GetValueOrDefault gives for acts without a
        /// petition. Otherwise it returns the petition record with ARCHIVOBYTE replaced by the NAS
        /// copy of the act document.
        /// </summary>
        private PeticionArchivo_M ObtenerDocumentoActoNAS(decimal codPrestacion, decimal codAuxilioActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    if (codPeticion == 0)
                        return null;

                    PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    string nombreArchivoActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivoActual, codAuxilioActo);
                    string ruta = Path.Combine("Pension", codPrestacion.ToString("#0"), "Acto");

                    EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                    peticionArchivo.ARCHIVOBYTE = prc.DescargarDocumentoByte(ruta, nuevoNombreArchivo);
                    return peticionArchivo;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error consultando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Uploads the petition document like InsertarDocumentoActo, but skips the state check and
        /// does not update the act. A missing petition does nothing.
        /// </summary>
        private void CargarDocumentoActo(decimal codPrestacion, decimal codPensionActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    FendaNo.Modelo.PE.PeticionArchivo_M peticionArchivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    if (peticionArchivo != null)
                    {
                        string nombreArchivoActual = peticionArchivo.NOMBREARCHIVOCORTO;
                        MemoryStream sArchivo = new MemoryStream(peticionArchivo.ARCHIVOBYTE);

                        string nuevoNombreArchivo = ObtenerNuevoNombreArchivo(nombreArchivoActual, codPensionActo);
                        EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
                        string ruta = Path.Combine("Pension", codPrestacion.ToString("#0"), "Acto");
                        prc.CargarDocumento(ruta, sArchivo, nuevoNombreArchivo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps the text after the last dot as the extension. Example: "x.docx" for act 57 gives
        /// "ACTADM-PENACT57.docx". A name with no dot uses the whole name as the extension. The
        /// same act always maps to the same name.
        /// </summary>
        private string ObtenerNuevoNombreArchivo(string nombreActual, decimal codPensionActo)
        {
            string[] tipo = nombreActual.Split('.');
            string extension = tipo[tipo.Length - 1];
            return string.Format("ACTADM-PENACT{0:#0}.{1}", codPensionActo, extension);
        }

        /// <summary>
        /// Saves the devolución first, then moves the prestación to DevolucionActoProceso with
        /// false.
        /// </summary>
        private void ProcesoDevolucion(PensionActoDet_M modelo, PensionDatosGenerales_M pensionDatosGenerales)
        {
            _pensionActoBD.InsertarPensionActoDevolucion(modelo);

            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                prestacionPensionPrc.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.DevolucionActoProceso, false);
            }
        }

        /// <summary>
        /// Builds the act view for a prestación, trimmed to its newest act. The approve and recurso
        /// buttons show only when the prestación's state code equals the PREPEN_ESAPAA setting.
        /// </summary>
        public PensionActoEL_M CargarPensionActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            PensionActoEL_M modelo = new PensionActoEL_M() { CodPrestacion = codPrestacion };

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodTipoPension = pensionDatosGenerales.TipoPension.CODTIPOPENSION;
            modelo.TipoPension = pensionDatosGenerales.TipoPension.TIPOPENSION;
            modelo.Empleado = (pensionDatosGenerales.PrestacionInfo.NOMBRE1 + " " + pensionDatosGenerales.PrestacionInfo.NOMBRE2 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO1 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            // decimal.Parse throws when the setting is not numeric. The default "0" is used when
            // the setting is missing.
            string tipoPrestacionEsAAA = decimal.Parse(Motor.LeerConfiguracion2("PREPEN_ESAPAA", "0")) == pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION ? "S" : "N";

            modelo.PensionActoLista = _pensionActoBD.SeleccionarPensionActoLista(codPrestacion, soloPasofinal);

            // Each comma-separated entry is parsed as a state code, so "3,5" gives [3, 5]. An
            // empty or non-numeric entry throws.
            List<decimal> activarAceptarTerminos = Motor.LeerConfiguracion2("PREPEN_ESMO_ACTE", "0").Split(',').Select(decimal.Parse).ToList();
            modelo.MostrarAceptaTerminos = activarAceptarTerminos.Contains(pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION) ? "S" : "N";

            string tieneRecurso = "N";
            foreach (PensionActoItem_M acto in modelo.PensionActoLista)
            {
                // Checked over all acts before the list is trimmed, and no more queries are made
                // once one recurso has been found.
                if (tieneRecurso != "S") tieneRecurso = _pensionActoBD.ExisteRecurso(acto.CodPensionActo) ? "S" : "N";
            }

            // Keeps only the act with the highest CodPensionActo. An empty list stays empty, and
            // Take never returns null.
            modelo.PensionActoLista = modelo.PensionActoLista.OrderByDescending(x => x.CodPensionActo).Take(1)?.ToList();

            foreach (PensionActoItem_M acto in modelo.PensionActoLista)
            {
                acto.MostrarAprobarActo = "N";
                acto.MostrarRecurso = "N";
                // When the state is not the configured one, both flags stay "N".
                if (tipoPrestacionEsAAA == "N")
                {
                }
                else
                {
                    string tieneRecursoActo = _pensionActoBD.ExisteRecurso(acto.CodPensionActo) ? "S" : "N";
                    // Approval needs an approved final detail and no recurso on this act. Recurso
                    // filing needs the same detail and no recurso on any act of the prestación.
                    if (acto.EstadoAADet == "A" && acto.EsPasoFinal == "S" && tieneRecursoActo == "N")
                        acto.MostrarAprobarActo = "S";
                    if (acto.EstadoAADet == "A" && acto.EsPasoFinal == "S" && tieneRecurso != "S")
                        acto.MostrarRecurso = "S";

                }
            }

            return modelo;
        }

        /// <summary>
        /// The file name returned to the caller is the original upload name, while the NAS is read
        /// with the stored name under the act folder.
        /// </summary>
        public Stream DescargarDocumento(decimal codPensionActo, out string nombre)
        {
            PensionActo_MPE pensionActo = _pensionActoBD.SeleccionarPensionActo(codPensionActo);
            if (pensionActo == null)
                throw new ApplicationException(string.Format("No se encontró el acto con identificador {0}", codPensionActo));

            EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
            string ruta = Path.Combine("Pension", pensionActo.CODPRESTACION.ToString("#0"), "Acto");
            nombre = pensionActo.NOMBREARCHIVOORIGINAL;
            return prc.DescargarDocumento(ruta, pensionActo.NOMBREARCHIVO);
        }

        /// <summary>
        /// Loads header data like the other loaders and lists the recursos of the given act. It
        /// throws only when the prestación is missing.
        /// </summary>
        public PensionRecurso_M CargarRecurso(decimal codPrestacion, decimal codPensionActo)
        {
            PensionRecurso_M modelo = new PensionRecurso_M() { CodPrestacion = codPrestacion, CodPensionActo = codPensionActo };

            PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
            if (pensionDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodTipoPension = pensionDatosGenerales.TipoPension.CODTIPOPENSION;
            modelo.TipoPension = pensionDatosGenerales.TipoPension.TIPOPENSION;
            modelo.Empleado = (pensionDatosGenerales.PrestacionInfo.NOMBRE1 + " " + pensionDatosGenerales.PrestacionInfo.NOMBRE2 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO1 + " " + pensionDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            modelo.PensionRecursoLista = _pensionActoBD.SeleccionarPensionRecursoLista(codPensionActo);

            return modelo;
        }

        /// <summary>
        /// Checks the VALACCAPRACT action, loads data, respuesta and resultado (throwing when any
        /// is missing), and marks the notification approved when an act code is given. It then
        /// picks the next state: PreEmail with "S" when the resultado finalizes the process.
        /// Otherwise, with PREPEN_HABPASPEN on, it picks payroll or PreEmail from the suspension
        /// check. With that setting off, it picks PreEmail only if PREPEN_FINPRO is "S" and throws
        /// the configured message if not.
        /// </summary>
        public void AprobarActo(decimal codPrestacion, decimal codPensionActo, bool actualizarFN = true)
        {
            PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCAPRACT");

            using (PensionRespuestaPrc prcPenResp = new PensionRespuestaPrc(Motor))
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
                if (pensionDatosGenerales == null)
                    throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                PensionRespuesta_MPE pensionRespuesta = prcPenResp.SeleccionarPensionRespuesta(codPrestacion);
                if (pensionRespuesta == null)
                    throw new ApplicationException("Error obteniendo la respuesta de la prestación");

                PensionResultado_MPE pensionResultado = prcPenResp.SeleccionarPensionResultado(pensionDatosGenerales.TipoPension.CODTIPOPENSION, pensionRespuesta.CODPRESTACIONRESULTADO);
                if (pensionResultado == null)
                    throw new ApplicationException("Error obteniendo el resultado de la prestación");

                if (codPensionActo > 0)
                    ActualizarNotificacionActoAprobado(codPrestacion, codPensionActo, actualizarFN);

                // ya finalizo el proceso
                if (pensionResultado.FINALIZAPROCESO == "S")
                    TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.PreEmail, "S");
                // no finaliza el plantel y se hace paso a nomina
                else
                {
                    bool activarValidacionSuspendido = Motor.LeerConfiguracion2("PREPEN_HABPASPEN", "S") == "S";
                    if (activarValidacionSuspendido)
                    {
                        // NO tiene suspensiones activas y se puede hacer paso a nomina
                        string esSuspendido = prcPenPst.ValidarFechaRetiroYActualizar(codPrestacion);
                        // Only when ValidarFechaRetiroYActualizar returns "S" is the payroll step
                        // run before moving to PreNominaPensionado. Any other value sends the
                        // prestación to PreEmail.
                        if(esSuspendido == "S")
                        {
                            using (PasoANominaPensionadoPrc pasoANomina = new PasoANominaPensionadoPrc(Motor))
                            {
                                pasoANomina.PasoANominaPension(codPrestacion);
                            }
                            TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.PreNominaPensionado);
                        }
                        //  tiene suspensiones activas y NO se puede hacer paso a nomina
                        else
                        {
                            TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.PreEmail);
                        }
                    }
                    //  activarValidacionSuspendido = N: no se valida si esta suspendido para enviar ahacer paso a nomina
                    else
                    {
                        bool finalizarProcesoPagos = Motor.LeerConfiguracion2("PREPEN_FINPRO", "N") == "S";
                        if (finalizarProcesoPagos)
                            TransaccionSiguientePaso(codPrestacion, EnumEstadoPaso.PreEmail);
                        else
                        {
                            // The error text comes from the MENSAJE_TPE row with code PASPENHAB.
                            string mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PASPENHAB"), "Configurar mensaje PASPENHAB").ToString();
                            throw new ApplicationException(mensaje);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "N" when there is no pension record or when SUSPENDIDOHASTARETIRO or SUSPENDIDO
        /// is "S", and "S" otherwise. Short-circuit evaluation keeps a missing record from being
        /// dereferenced.
        /// </summary>
        public string ValidarHacerPasoANomina(decimal codPrestacion)
        {
            using (PrestacionPensionBD db = new PrestacionPensionBD(Motor))
            {
                PrestacionPension_MPE modelo = db.SeleccionarPrestacionPension(codPrestacion);
                if (!(modelo != null && modelo.SUSPENDIDOHASTARETIRO != "S") || modelo.SUSPENDIDO == "S")
                    return "N";
            }
            return "S";
        }

        /// <summary>
        /// Opens a PrestacionPensionPrc for a single transition. respuestaNegada defaults to "N",
        /// and only the finalizing branch of AprobarActo passes "S".
        /// </summary>
        private void TransaccionSiguientePaso(decimal codPrestacion, EvbeLio.PE.Modelo.EnumEstadoPaso estadoPaso, string respuestaNegada = "N")
        {
            using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
            {
                prc.TransaccionSiguientePaso(codPrestacion, estadoPaso, respuestaNegada: respuestaNegada);
            }
        }

        /// <summary>
        /// Checks the VALACCINTREC action and the act, saves the liquidation history with motivo
        /// Recurso, uploads the file to the act folder, stores the recurso row and moves the
        /// prestación to DevolucionActoProceso. The upload happens before the row is inserted.
        /// </summary>
        public void InsertarRecurso(PensionRecurso_M modelo, string nombreArchivoActual, Stream archivo)
        {
            PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, modelo.CodPrestacion, "VALACCINTREC");

            PensionActo_MPE pensionActo = _pensionActoBD.SeleccionarPensionActo(modelo.CodPensionActo);
            if (pensionActo == null)
                throw new ApplicationException(string.Format("No se encontró el acto con identificador {0}", modelo.CodPensionActo));

            using (LiquidacionPrestacionProcesoPrc liquidacionPrc = new LiquidacionPrestacionProcesoPrc(Motor))
            {
                liquidacionPrc.GuardarLiquidacionHistoria(modelo.CodPrestacion, EnumPreLiquidacionMotivo.Recurso);
            }

            string nuevoNombreArchivo = ObtenerNuevoNombreArchivoRecurso(nombreArchivoActual, modelo.CodPensionActo);
            EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
            string ruta = Path.Combine("Pension", modelo.CodPrestacion.ToString("#0"), "Acto");
            prc.CargarDocumento(ruta, archivo, nuevoNombreArchivo);

            PensionRecurso_MPE nuevoModelo = new PensionRecurso_MPE()
            {
                CODPENSIONACTO = modelo.CodPensionActo,
                OBSERVACIONES = modelo.Observaciones,
                NOMBREARCHIVO = nuevoNombreArchivo,
                NOMBREARCHIVOORIGINAL = nombreArchivoActual,
                RUTA = ruta
            };
            _pensionActoBD.InsertarPensionRecurso(nuevoModelo);

            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                prcPenPst.TransaccionSiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.DevolucionActoProceso, false);
            }
        }

        /// <summary>
        /// Same rule as ObtenerNuevoNombreArchivo with a different prefix. Example: "r.pdf" for act
        /// 57 gives "REC-PENACT57.pdf".
        /// </summary>
        private string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codPensionActo)
        {
            string[] tipo = nombreActual.Split('.');
            string extension = tipo[tipo.Length - 1];
            return string.Format("REC-PENACT{0:#0}.{1}", codPensionActo, extension);
        }

        /// <summary>
        /// The folder comes from the codPrestacion argument, while the file name comes from the
        /// recurso row.
        /// </summary>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codPensionRecurso, out string nombre)
        {
            PensionRecurso_MPE pensionRecurso = _pensionActoBD.SeleccionarPensionRecurso(codPensionRecurso);
            if (pensionRecurso == null)
                throw new ApplicationException(string.Format("No se encontró el recurso con identificador {0}", codPensionRecurso));

            EvbeLio.PP.Proceso.PensionDocumentoNasPrc prc = new EvbeLio.PP.Proceso.PensionDocumentoNasPrc();
            string ruta = Path.Combine("Pension", codPrestacion.ToString("#0"), "Acto");
            nombre = pensionRecurso.NOMBREARCHIVOORIGINAL;
            return prc.DescargarDocumento(ruta, pensionRecurso.NOMBREARCHIVO);
        }

        /// <summary>
        /// Builds the recipient and resolution data for the prestación and passes it, with the act
        /// document, to ActoNotificacionPrc.
        /// </summary>
        public void NotificarActoDocente(decimal codPrestacion, PeticionArchivo_M archivo)
        {
            NotificacionDatosBasicos_M datosEmail = DatosBasicosEmail(codPrestacion);
            using (ActoNotificacionPrc act = new ActoNotificacionPrc(Motor))
            {
                act.NotificarActo(datosEmail, archivo);
            }
        }

        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                prcPenPst.InsertarNotificacionActo(codPrestacion, codActo);
            }
        }

        /// <summary>
        /// Validation runs first. The edict template code comes from REPACT_AVISO_PEN, and 0 or a
        /// missing setting is rejected. A report petition is built and inserted, and its
        /// CODPETICION is then written to the act's notification record.
        /// </summary>
        public void ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            ValidarPeticionEdicto(codPrestacion, codActo);
            NotificacionDatosBasicos_M datosEmail = DatosBasicosEmail(codPrestacion);
            using (ActoNotificacionPrc act = new ActoNotificacionPrc(Motor))
            {
                // Insertar la peticion
                string codigoReporte = "REPACT_AVISO_PEN";
                // Convert.ToDecimal throws when the setting is not numeric.
                decimal repPlant = Convert.ToDecimal(Motor.LeerConfiguracion2(codigoReporte, "0"));
                if (repPlant == 0)
                    throw new ApplicationException("No se ha configurado el código para la plantilla de Edicto. Configuración: " + codigoReporte);

                PeticionReporte_M peticionReporte = act.ObtenerPeticionEdicto(repPlant, datosEmail);
                act.InsertarPeticion(peticionReporte);

                ActualizarNotificacionActoPeticion(codPrestacion, codActo, peticionReporte);
            }
        }

        /// <summary>
        /// Loads the notification record, writes the new petition code and saves the whole record
        /// back.
        /// </summary>
        private void ActualizarNotificacionActoPeticion(decimal codPrestacion, decimal codActo, PeticionReporte_M peticionReporte)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                actoNotif.CODPETICION = peticionReporte.Peticion.CODPETICION;
                prcPenPst.ActualizarNotificacionActo(actoNotif);
            }
        }

        /// <summary>
        /// All three checks must pass: the prestación is in PreEmail, the notification is in
        /// NotificacionFallida, and ActivarEdicto is "S". ActualizarNotificacionActoPorAviso and
        /// ActivarEdicto set the last two.
        /// </summary>
        public void ValidarPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
                if (pensionDatosGenerales == null)
                    throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                ActoNotif_M actoNotif = prcPenPst.CargarNotificacionActo(codPrestacion, codActo);
                if (actoNotif == null)
                    throw new ApplicationException("No existe un registro de notificación");

                bool esEstadoPrestacionValido = ((int)EnumEstadosPEPrestacionPension.PreEmail == pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION);
                if (!esEstadoPrestacionValido)
                    throw new ApplicationException("El estado de la prestación no es valido");

                bool esEstadoValido = (((int)EnumEAActoNotificacionEstado.NotificacionFallida) == actoNotif.CodActoNotifEstado);
                if (!esEstadoValido)
                    throw new ApplicationException("El estado de la notificación no es valido");

                bool esActivoEdicto = actoNotif.ActivarEdicto == "S";
                if (!esActivoEdicto)
                    throw new ApplicationException("Edicto no esta activo");
            }
        }

        /// <summary>
        /// Validation must pass before the notification is changed.
        /// </summary>
        public void FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            ValidarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
            ActualizarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
        }

        /// <summary>
        /// Sets the state to EDICTOVIGENTE and stores both dates. After this the notification is no
        /// longer in NotificacionFallida, so the edict validations here reject any later call.
        /// </summary>
        private void ActualizarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                actoNotif.CODACTONOTIFESTADO = (decimal)EnumEAActoNotificacionEstado.EDICTOVIGENTE;
                actoNotif.FECHAFIJACION = fechaFijacion;
                actoNotif.FECHADESFIJACION = fechaDesfijacion;
                prcPenPst.ActualizarNotificacionActo(actoNotif);
            }
        }

        /// <summary>
        /// Adds to the edict-petition checks. Desfijación must be strictly later, so equal dates
        /// fail. The template petition needs a positive code and state "T". The edict document must
        /// have a non-blank route.
        /// </summary>
        public void ValidarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
                if (pensionDatosGenerales == null)
                    throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                ActoNotif_M actoNotif = prcPenPst.CargarNotificacionActo(codPrestacion, codActo);
                if (actoNotif == null)
                    throw new ApplicationException("No existe un registro de notificación");

                bool esFechaValida = (fechaDesfijacion > fechaFijacion);
                if (!esFechaValida)
                    throw new ApplicationException("La fecha de fijación no puede ser mayor a la fecha desfijación");

                bool esEstadoPrestacionValido = ((int)EnumEstadosPEPrestacionPension.PreEmail == pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION);
                if (!esEstadoPrestacionValido)
                    throw new ApplicationException("El estado de la prestación no es valido");

                bool esEstadoValido = (((int)EnumEAActoNotificacionEstado.NotificacionFallida) == actoNotif.CodActoNotifEstado);
                if (!esEstadoValido)
                    throw new ApplicationException("El estado de la notificación no es valido");

                bool esActivoEdicto = actoNotif.ActivarEdicto == "S";
                if (!esActivoEdicto)
                    throw new ApplicationException("Edicto no esta activo");

                bool tienePlantilla = actoNotif.ArchivoPeticion != null && actoNotif.ArchivoPeticion.CodPeticion > 0 && actoNotif.ArchivoPeticion.Estado == "T";
                if (!tienePlantilla)
                    throw new ApplicationException("No se ha creado una plantilla para la notificación");

                bool tieneDocEdicto = actoNotif.ArchivoEdicto != null && !string.IsNullOrWhiteSpace(actoNotif.ArchivoEdicto.Ruta);
                if (!tieneDocEdicto)
                    throw new ApplicationException("No se ha cargado una plantilla para la notificación");
            }
        }

        /// <summary>
        /// Validation runs through its own PrestacionPensionPrc. Then the original name, stored
        /// name and route of the edict file are written to the notification record.
        /// </summary>
        public void GuardarDocumentoEdicto(decimal codPrestacion, decimal codActo, string nombreActual, string nuevoNombre, string ruta)
        {
            using(PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ValidarGuardarDocumentoEdicto(codPrestacion, codActo);

                var actoNotificacion = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                actoNotificacion.EDICTOORIGINAL = nombreActual;
                actoNotificacion.EDICTOARCHIVO = nuevoNombre;
                actoNotificacion.EDICTORUTA = ruta;

                prcPenPst.ActualizarNotificacionActo(actoNotificacion);
            }
        }

        /// <summary>
        /// Same checks as ValidarPeticionEdicto, plus a finished template petition. The edict
        /// document itself is not needed yet, because this check runs before it is saved.
        /// </summary>
        public void ValidarGuardarDocumentoEdicto(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                PensionDatosGenerales_M pensionDatosGenerales = _pensionRespuestaBD.SeleccionarPensionDatosGenerales(codPrestacion);
                if (pensionDatosGenerales == null)
                    throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

                ActoNotif_M actoNotif = prcPenPst.CargarNotificacionActo(codPrestacion, codActo);
                if (actoNotif == null)
                    throw new ApplicationException("No existe un registro de notificación");

                bool esEstadoPrestacionValido = ((int)EnumEstadosPEPrestacionPension.PreEmail == pensionDatosGenerales.PrestacionPension.CODESTADOPRESTACIONPENSION);
                if (!esEstadoPrestacionValido)
                    throw new ApplicationException("El estado de la prestación no es valido");

                bool esEstadoValido = (((int)EnumEAActoNotificacionEstado.NotificacionFallida) == actoNotif.CodActoNotifEstado);
                if (!esEstadoValido)
                    throw new ApplicationException("El estado de la notificación no es valido");

                bool esActivoEdicto = actoNotif.ActivarEdicto == "S";
                if (!esActivoEdicto)
                    throw new ApplicationException("Edicto no esta activo");

                bool tienePlantilla = actoNotif.ArchivoPeticion != null && actoNotif.ArchivoPeticion.CodPeticion > 0 && actoNotif.ArchivoPeticion.Estado == "T";
                if (!tienePlantilla)
                    throw new ApplicationException("No se ha creado una plantilla para la notificación");
            }
        }

        /// <summary>
        /// Clears the three edict file fields without any state check. It returns the stored file
        /// name read before clearing, so the caller can find the file.
        /// </summary>
        public string EliminarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                if (actoNotif == null)
                    throw new ApplicationException("No se encontró documento");

                string archivo = actoNotif.EDICTOARCHIVO;
                actoNotif.EDICTOORIGINAL = null;
                actoNotif.EDICTOARCHIVO = null;
                actoNotif.EDICTORUTA = null;
                prcPenPst.ActualizarNotificacionActo(actoNotif);

                return archivo;
            }
        }

        /// <summary>
        /// Marks the notification NotificacionFallida with the current local time. That state is
        /// needed before any edict step.
        /// </summary>
        public void ActualizarNotificacionActoPorAviso(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                actoNotif.CODACTONOTIFESTADO = (decimal)EnumEAActoNotificacionEstado.NotificacionFallida;
                actoNotif.FECHANOTIFICACION = System.DateTime.Now;
                prcPenPst.ActualizarNotificacionActo(actoNotif);
            }
        }

        /// <summary>
        /// Sets ACTIVAREDICTO to "S", which every edict validation requires.
        /// </summary>
        public void ActivarEdicto(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                actoNotif.ACTIVAREDICTO = "S";
                prcPenPst.ActualizarNotificacionActo(actoNotif);
            }
        }

        /// <summary>
        /// Marks the notification AvisoNotificado and stamps the current local time as the
        /// notification date.
        /// </summary>
        public void ActualizarNotificacionActoAprobadoPorAviso(decimal codPrestacion, decimal codActo)
        {
            using (PrestacionPensionPrc prcPenPst = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = prcPenPst.ObtenerNotificacionActo(codPrestacion, codActo);
                actoNotif.CODACTONOTIFESTADO = (decimal)EnumEAActoNotificacionEstado.AvisoNotificado;
                actoNotif.FECHANOTIFICACION = System.DateTime.Now;
                prcPenPst.ActualizarNotificacionActo(actoNotif);
            }
        }

        /// <summary>
        /// Marks the notification ActoAprobado and records when the terms were accepted. A missing
        /// record is skipped without error.
        /// </summary>
        public void ActualizarNotificacionActoAprobado(decimal codPrestacion, decimal codActo, bool actualizarFN = true)
        {
            using(PrestacionPensionPrc db = new PrestacionPensionPrc(Motor))
            {
                ActoNotifPension_MPE actoNotif = db.ObtenerNotificacionActo(codPrestacion, codActo);
                if(actoNotif != null)
                {
                    actoNotif.CODACTONOTIFESTADO = (decimal)EnumEAActoNotificacionEstado.ActoAprobado;
                    actoNotif.FECHAHORAACEPTATERMINO = System.DateTime.Now;
                    db.ActualizarNotificacionActo(actoNotif);
                }
            }
        }

        /// <summary>
        /// Builds the email data. The template is "PENAPONOTAA" when there is an apoderado,
        /// "PENSOLNOTAA" when the solicitante is not the employee, and "PENDOCNOTAA" otherwise. The
        /// destination is the solicitante's email when they differ and it is set, then the
        /// alternate email, then the docente's email.
        /// </summary>
        private  NotificacionDatosBasicos_M DatosBasicosEmail(decimal codPrestacion)
        {
            NotificacionDatosBasicos_M modelo = new NotificacionDatosBasicos_M() { CodPrestacion = codPrestacion };

            using (ProcesoPrestacionPensionPrc prcPenPst = new ProcesoPrestacionPensionPrc(Motor))
            {
                PrestacionPension_MPE pensionPrestacion = prcPenPst.SeleccionarPrestacionPension(codPrestacion);
                PrestacionInfo_MPE prestacionInfoDocente = prcPenPst.SeleccionarPrestacionInfo(codPrestacion);

                modelo.DocenteNombre = FormatoTexto_M.FormatoTexto($"{prestacionInfoDocente.NOMBRE1} {prestacionInfoDocente.NOMBRE2} {prestacionInfoDocente.APELLIDO1} {prestacionInfoDocente.APELLIDO2}");
                modelo.DocenteTipoDocumento = prcPenPst.SeleccionarTipoDocumento(prestacionInfoDocente.CODTIPODOCUMENTO).TIPODOCUMENTO;
                modelo.DocenteNumDocumento = prestacionInfoDocente.NUMDOCUMENTO;
                modelo.DocenteTelefono = prestacionInfoDocente.TELEFONO;
                modelo.DocenteDireccion = prestacionInfoDocente.DIRECCION;

                bool tieneApoderado = prcPenPst.ExisteApoderado(codPrestacion);
                if (tieneApoderado)
                {
                    PensionRepresenLegal_MPE prestacionInfoApoderado = prcPenPst.SeleccionarAuxilioApoderado(codPrestacion);
                    modelo.ApoderadoNombre = FormatoTexto_M.FormatoTexto($"{prestacionInfoApoderado.NOMBRE1} {prestacionInfoApoderado.NOMBRE2} {prestacionInfoApoderado.APELLIDO1} {prestacionInfoApoderado.APELLIDO2}");
                    modelo.ApoderadoTipoDocumento = prcPenPst.SeleccionarTipoDocumento(prestacionInfoApoderado.CODTIPODOCUMENTO).TIPODOCUMENTO;
                    modelo.ApoderadoNumDocumento = prestacionInfoApoderado.NUMDOCUMENTO;
                    modelo.ApoderadoNumTarjetaPro = prestacionInfoApoderado.NUMTARJETAPROFESIONAL;
                    modelo.ApoderadoTelefono = prestacionInfoApoderado.TELEFONO;
                    modelo.ApoderadoDireccion = prestacionInfoApoderado.DIRECCION;
                    modelo.CorreoPlantilla = "PENAPONOTAA";
                }
                else if (pensionPrestacion.CODSOLICITANTE != prestacionInfoDocente.CODEMPLEADO)
                {
                    modelo.ApoderadoNombre = FormatoTexto_M.FormatoTexto($"{pensionPrestacion.SOLICITANTE}");
                    // When there is no apoderado, the solicitante code itself fills the document
                    // number.
                    modelo.ApoderadoNumDocumento = pensionPrestacion.CODSOLICITANTE.ToString();
                    modelo.CorreoPlantilla = "PENSOLNOTAA";
                }
                else
                {
                    modelo.CorreoPlantilla = "PENDOCNOTAA";
                }

                // The email choice is made apart from the template choice. With an apoderado, it
                // still depends only on the solicitante, the alternate email and the docente
                // email.
                if (pensionPrestacion.CODSOLICITANTE != prestacionInfoDocente.CODEMPLEADO && !string.IsNullOrWhiteSpace(pensionPrestacion.EMAILSOLICITANTE))
                {
                    modelo.EmailDestino = pensionPrestacion.EMAILSOLICITANTE;
                }
                else if (!string.IsNullOrWhiteSpace(pensionPrestacion.EMAILALTERNO))
                {
                    modelo.EmailDestino = pensionPrestacion.EMAILALTERNO;
                }
                else
                {
                    modelo.EmailDestino = prestacionInfoDocente.EMAIL;
                }

                PensionRespuesta_MPE respuesta = _pensionRespuestaBD.SeleccionarPensionRespuesta(codPrestacion);
                modelo.NumResolucion = respuesta.NUMEROACTOADMINISTRATIVO;
                // .Value needs the administrative act date to be present. The short date format
                // follows the current culture.
                modelo.FechaResolucion = respuesta.FECHAACTOADMINISTRATIVO.Value.ToShortDateString();
                modelo.RespuestaAA = _pensionRespuestaBD.SeleccionarPrestacionResultado(respuesta.CODPRESTACIONRESULTADO).PRESTACIONRESULTADO;
            }

            return modelo;
        }

        public void ValidarPermisoFijacionEdicto()
        {
            // Delegates the NOTACTFIJEDICPEN permission check to PrestacionEconomicaPrc with "S".
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "NOTACTFIJEDICPEN", "S");
        }

        public ActoNotifPension_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _pensionActoBD.ObtenerNotificacionActo(codPrestacion, codActo);
        }
        
        /// <summary>
        /// Allows a restart only when PREPEN_REIACT is "S" and the assigned user is on a final step
        /// in state "I" with a petition code and archive. An archive in "E" can be restarted right
        /// away. In "T" it is marked "E" in the database, and in the model, when there are fewer
        /// than two signature records or any is not "H", and Continuar is then cleared. Example:
        /// one record in "H" counts as fewer than two, so the archive is reset.
        /// </summary>
        private void ValidarSiPuedeReiniciarActo(PensionActoDet_M modelo, PensionActo_MPE pensionActo, PensionActoFlujo_MPE pasoActual, bool esUsuarioValido)
        {
            modelo.PuedeReiniciarPeticion = false;

            bool reiniciarActo = Motor.LeerConfiguracion2EF("PREPEN_REIACT", "N") == "S";
            if (!reiniciarActo)
                return;

            bool ocultarMotorlistado = !(esUsuarioValido && modelo.PensionActoDetActual.ESTADO == "I" && pasoActual.ESPASOFINAL == "S" && pensionActo.CODPETICION.HasValue) || modelo.PeticionArchivo == null;
            if (ocultarMotorlistado)
                return;

            if (modelo.PeticionArchivo.ESTADO == "E")
            {
                modelo.PuedeReiniciarPeticion = true;
            }
            else if(modelo.PeticionArchivo.ESTADO == "T")
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    List<FirmaDigitalGestionar_MPE> gestionarLista = reportePrc.SeleccionarFirmaDigitalGestionar(pensionActo.CODPETICION.Value);
                    if (gestionarLista == null || gestionarLista.Count < 2 || !gestionarLista.All(x => x.ESTADO == "H"))
                    {
                        reportePrc.ActualizarPeticionEstado(pensionActo.CODPETICION.Value, "E", "No se generó correctamente el proceso de firmas");
                        modelo.PuedeReiniciarPeticion = true;
                        modelo.Continuar = false;
                        modelo.PeticionArchivo.ESTADO = "E";
                    }
                }
            }
        }

        /// <summary>
        /// Delegates the restart of the given petition to ReportePrc.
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
