/*
 * Drives the administrative acts of a transfer benefit through their step flow. It builds view
 * models for the act list, the act detail, appeals and edict notifications, and moves the benefit
 * to its next process step when a detail is accepted or returned or when an appeal is filed. Data
 * comes from three data-access fields that share the base class's MotorGeneral connection. Files
 * go to a repository folder of the form Traslados/<benefit code>/Acto through
 * TrasladoDocumentoNasPrc. The current step of an act is taken from its detail with the highest
 * CODTRASLADOACTOFLUJO, and ObtenerPasoSiguiente picks the following step from the flow catalogue.
 * The edict methods are gated by their validators: each requires the benefit and the notification
 * to be in the Notificado state and the edict to be activated, and later steps also require a
 * finished petition file.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendaNo.Modelo.PE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using EnumActoNotifEstado = EvbeLio.PE.Modelo.EnumActoNotifEstado;
using EnumEstadoPrestacionTraslado = EvbeLio.PE.Modelo.EnumEstadoPrestacionTraslado;
using TrasladoActoDet_M = EvbeLio.PE.Modelo.TrasladoActoDet_M;
using TrasladoActo_M = EvbeLio.PE.Modelo.TrasladoActo_M;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Proceso para acto de traslado
    /// </summary>
    public class TrasladoActoPrc : PrestacionBasePrc
    {
        /// <summary>
        /// Reads the benefit's general data, its response, its result, its appeals and the act list
        /// with final-step filtering. It is also used to insert appeal records.
        /// </summary>
        private TrasladoRespuestaBD _trasladoRespuestaBD;
        /// <summary>
        /// Reads and writes acts, their step details, the flow catalogue, assignable users and act
        /// notification records.
        /// </summary>
        private TrasladoActoBD _trasladoActoBD;

        /// <summary>
        /// Used only by DatosBasicosEmail, to load the transfer request and the document type
        /// descriptions.
        /// </summary>
        private TrasladoAportesBD _trasladoAportesBD;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="motor">Manejador de la conexión transaccional</param>
        public TrasladoActoPrc(Motor motor) : base(motor)
        {
            // All three fields are built on MotorGeneral. Helper processes created inside the
            // methods use Motor instead, so both objects come from the same base instance.
            _trasladoRespuestaBD = new TrasladoRespuestaBD(MotorGeneral);
            _trasladoActoBD = new TrasladoActoBD(MotorGeneral);

            _trasladoAportesBD = new TrasladoAportesBD(MotorGeneral);
        }
        /// <summary>
        /// Libera los recursos no administrados y opcionalmente libera los recursos administrados
        /// </summary>
        /// <param name="disposing">Liberar recursos administrados</param>
        protected override void Dispose(bool disposing)
        {
            // The data objects are disposed only on the managed path. The references are nulled in
            // both cases, so any method called after Dispose fails on a null field.
            if (disposing)
            {
                _trasladoRespuestaBD.Dispose();
                _trasladoActoBD.Dispose();

                _trasladoAportesBD.Dispose();
            }
            _trasladoRespuestaBD = null;
            _trasladoActoBD = null;

            _trasladoAportesBD = null;

            // The base class is released last, after this class's fields are cleared.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Carga de modelo de acto
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        /// <returns>Modelo de acto</returns>
        public TrasladoActo_M CargarTrasladoActo(decimal codPrestacion)
        {
            #region Registro inicial
            // Only the benefit code is set here. The name fields and the act list are filled once
            // the general data is confirmed to exist.
            TrasladoActo_M modelo = new TrasladoActo_M()
            {
                CodPrestacion = codPrestacion
            };
            #endregion

            // A missing benefit stops the load with an exception instead of returning a partly
            // filled model.
            TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (trasladoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodSubTipoPrestacion = trasladoDatosGenerales.PrestacionTraslado.CODSUBTIPOTRASLADO;
            modelo.SubTipoPrestacion = trasladoDatosGenerales.SubTipoTraslado;
            // The full name joins four parts with single spaces, then collapses doubled spaces and
            // trims. For example, "Ana", "", "Ruiz" and "Gil" give "Ana  Ruiz Gil", which becomes
            // "Ana Ruiz Gil". The same rule is repeated in CargarTrasladoActoDet, CargarRecurso
            // and CargarTrasladoActoEL.
            modelo.Empleado = (trasladoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                trasladoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            modelo.TrasladoActoLista = _trasladoActoBD.SeleccionarTrasladoActoLista(codPrestacion, "");

            // Each act's Estado is replaced by the Estado of its detail with the highest
            // ORDENPASO, that is, the state of the step furthest along. This runs one detail query
            // per act. Acts without details keep the Estado that came with the list.
            foreach (TrasladoActoItem_M item in modelo.TrasladoActoLista)
            {
                List<TrasladoActoDetItem_M> detLista = _trasladoActoBD.SeleccionarTrasladoActoDetLista(item.CodTrasladoActo);
                if(detLista != null && detLista.Any())
                    item.Estado = detLista.OrderBy(x => x.TrasladoActoFlujo.ORDENPASO).LastOrDefault().Estado;
            }

            return modelo;
        }
        /// <summary>
        /// Carga de modelo de acto detalle
        /// </summary>
        /// <param name="codTrasladoActo">Código del acto</param>
        /// <returns>Modelo de acto detalle</returns>
        public TrasladoActoDet_M CargarTrasladoActoDet(decimal codTrasladoActo)
        {
            #region Registro inicial
            // Fills the header fields, the response, the petition file and, when applicable, the
            // stored document. The Detalle region then derives the action flags from the current
            // step.
            TrasladoActoDet_M modelo = new TrasladoActoDet_M()
            {
                CodTrasladoActo = codTrasladoActo
            };
            // The act must exist. Its CODPRESTACION, not a caller-supplied code, drives every
            // later lookup.
            TrasladoActo_MPE trasladoActo = _trasladoActoBD.SeleccionarTrasladoActo(codTrasladoActo);
            if (trasladoActo == null)
                    throw new ApplicationException(string.Format("No existe un acto con código {0}", codTrasladoActo));
            modelo.Respuesta = _trasladoRespuestaBD.SeleccionarTrasladoRespuesta(trasladoActo.CODPRESTACION);
            modelo.CodPrestacion = trasladoActo.CODPRESTACION;
            TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(trasladoActo.CODPRESTACION);
            if (trasladoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", trasladoActo.CODPRESTACION));

            modelo.CodSubTipoPrestacion = trasladoDatosGenerales.PrestacionTraslado.CODSUBTIPOTRASLADO;
            modelo.SubTipoPrestacion = trasladoDatosGenerales.SubTipoTraslado;
            modelo.Empleado = (trasladoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                trasladoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // The petition file is read through a short-lived ReportePrc. It stays null when the
            // act has no CODPETICION.
            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                modelo.PeticionArchivo = trasladoActo.CODPETICION.HasValue ?
                    reportePrc.SeleccionarPeticionArchivo(trasladoActo.CODPETICION.Value) : null;
            }
            // When the benefit is in the AprobarActo state, the stored repository copy is not
            // loaded, and the petition file from ReportePrc is left as it is.
            bool descargarDocumento = trasladoDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO == (int)EnumEstadoPrestacionTraslado.AprobarActo;

            // Outside that state, an act with an original name, a stored name and a path has its
            // repository file loaded into PeticionArchivo. This overrides or creates the petition
            // data, and marking it "T" lets the Continuar flag see a finished file.
            if (!descargarDocumento && !string.IsNullOrWhiteSpace(trasladoActo.NOMBREARCHIVOORIGINAL)
                && !string.IsNullOrWhiteSpace(trasladoActo.NOMBREARCHIVO) && !string.IsNullOrWhiteSpace(trasladoActo.RUTA))
            {
                // The name returned through the out parameter is discarded, because
                // NOMBREARCHIVOORIGINAL is read directly from the act below.
                Stream stream = DescargarDocumento(trasladoActo.CODTRASLADOACTO, out var _);
                if (modelo.PeticionArchivo == null)
                    modelo.PeticionArchivo = new PeticionArchivo_M();
                // An act without a petition code gets 0 here.
                modelo.PeticionArchivo.CODPETICION = trasladoActo.CODPETICION.GetValueOrDefault();
                // PETICION is the text before the first dot, and FORMATO is the text after the
                // last dot. For example, "acta.final.pdf" gives "acta" and "pdf". A name with no
                // dot gives the whole name for both.
                modelo.PeticionArchivo.PETICION = trasladoActo.NOMBREARCHIVOORIGINAL.Split('.')[0];
                modelo.PeticionArchivo.FORMATO = trasladoActo.NOMBREARCHIVOORIGINAL.Split('.')[trasladoActo.NOMBREARCHIVOORIGINAL.Split('.').Length - 1];
                modelo.PeticionArchivo.ESTADO = "T";
                // The downloaded stream is read to its end into a byte array, so the model carries
                // the file contents and not the stream.
                using (MemoryStream m = new MemoryStream())
                {
                    stream.CopyTo(m);
                    modelo.PeticionArchivo.ARCHIVOBYTE = m.ToArray();
                }
            }

            #endregion

            #region Detalle
            // An act with no detail rows cannot have a current step, so loading stops here.
            modelo.TrasladoActoDetLista = _trasladoActoBD.SeleccionarTrasladoActoDetLista(codTrasladoActo);
            if(modelo.TrasladoActoDetLista == null || !modelo.TrasladoActoDetLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // The current detail is the one with the highest CODTRASLADOACTOFLUJO. Because OrderBy
            // is stable, the same list element also supplies pasoFlujoActual on the next line.
            modelo.TrasladoActoDetActual = modelo.TrasladoActoDetLista.OrderBy(x => x.TrasladoActoDet.CODTRASLADOACTOFLUJO).LastOrDefault().TrasladoActoDet;
            TrasladoActoFlujo_MPE pasoFlujoActual = modelo.TrasladoActoDetLista.OrderBy(x => x.TrasladoActoDet.CODTRASLADOACTOFLUJO).LastOrDefault().TrasladoActoFlujo;
            // Can be null when no later step exists. The flags below treat a null next step as
            // non-GALBEDEX.
            TrasladoActoFlujo_MPE pasoFlujoSiguiente = ObtenerPasoSiguiente(trasladoActo.CODPRESTACION, pasoFlujoActual);

            // Assignment is checked against the user of the current connection certificate, so the
            // same act gives different flags to different users.
            bool asignadoYo = modelo.TrasladoActoDetActual.USUARIOASIGNADO == Motor.Certificado.Usuario;
            // Editing is allowed only to the assigned user, while the current detail is still "I",
            // and on a step that is neither GALBEDEX nor final. The other flags build on this.
            modelo.Guardar = asignadoYo && modelo.TrasladoActoDetActual.ESTADO == "I" && pasoFlujoActual.PASOFOMAG == "N" && pasoFlujoActual.ESPASOFINAL == "N";
            // A missing next step counts as "N", so the last editable step never offers assignment
            // to GALBEDEX.
            modelo.AsignarAGalbedex = modelo.Guardar && (pasoFlujoSiguiente?.PASOFOMAG ?? "N") == "S";
            // Signing is offered only on an editable step that is marked PASOFIRMA "S" and only
            // when some petition file is present, either from ReportePrc or from the repository
            // copy above.
            modelo.Firmar = modelo.Guardar && pasoFlujoActual.PASOFIRMA == "S" && modelo.PeticionArchivo != null;
            // Continuar does not depend on Guardar. It applies to a final step whose file is
            // finished ("T"). A missing file counts as "I", so the flag is false until a file
            // exists.
            modelo.Continuar = asignadoYo && modelo.TrasladoActoDetActual.ESTADO == "I"
                && pasoFlujoActual.ESPASOFINAL == "S" && (modelo.PeticionArchivo?.ESTADO ?? "I") == "T";
            #endregion

            return modelo;
        }
        /// <summary>
        /// Descarga el documento del acto en el Repositorio
        /// </summary>
        /// <param name="codTrasladoActo">Código del acto</param>
        /// <param name="nombre">Parámetro de salida con el nombre del documento</param>
        /// <returns>Stream del documento</returns>
        public Stream DescargarDocumento(decimal codTrasladoActo, out string nombre)
        {
            // Acts are looked up again here so that the method can also be called on its own, for
            // example from a download action.
            TrasladoActo_MPE trasladoActo = _trasladoActoBD.SeleccionarTrasladoActo(codTrasladoActo);
            if (trasladoActo == null)
                throw new ApplicationException(String.Format("No se encontró el acto con identificador {0}", codTrasladoActo));

            TrasladoDocumentoNasPrc trasladoDocumentoPrc = new TrasladoDocumentoNasPrc();
            // The folder uses the benefit code formatted with "#0", which writes it with no
            // decimal places. For example, 1234m gives Traslados/1234/Acto, with the platform's
            // path separator.
            string rutaDirectorio = Path.Combine("Traslados", trasladoActo.CODPRESTACION.ToString("#0"), "Acto");
            // The caller receives the original file name, while the repository is searched by the
            // stored name NOMBREARCHIVO.
            nombre = trasladoActo.NOMBREARCHIVOORIGINAL;
            return trasladoDocumentoPrc.DescargarDocumento(rutaDirectorio, trasladoActo.NOMBREARCHIVO);
        }
        /// <summary>
        /// Carga de la lista de usuarios que se puede asignar el acto
        /// </summary>
        /// <param name="codTrasladoActo">Código del acto</param>
        /// <returns>List de usuarios</returns>
        public List<Usuario_MH> CargarListaAsignarA(decimal codTrasladoActo)
        {
            // Returns the users who can receive the act at its next step. Only the type of the
            // next step decides which source the users come from.
            TrasladoActo_MPE trasladoActo = _trasladoActoBD.SeleccionarTrasladoActo(codTrasladoActo);
            if (trasladoActo == null)
                throw new ApplicationException(string.Format("No existe un acto con código {0}", codTrasladoActo));

            #region Registro inicial
            List<TrasladoActoDetItem_M> detLista = _trasladoActoBD.SeleccionarTrasladoActoDetLista(codTrasladoActo);
            if (detLista == null || !detLista.Any())
                throw new ApplicationException("No fue posible cargar el proceso del acto");

            // As in CargarTrasladoActoDet, the current step comes from the detail with the highest
            // CODTRASLADOACTOFLUJO.
            TrasladoActoFlujo_MPE pasoFlujoActual = detLista.OrderBy(x => x.TrasladoActoDet.CODTRASLADOACTOFLUJO).LastOrDefault().TrasladoActoFlujo;
            TrasladoActoFlujo_MPE pasoFlujoSiguiente = ObtenerPasoSiguiente(trasladoActo.CODPRESTACION, pasoFlujoActual);
            // A missing next step is allowed only on a final step. In that case the list falls
            // back to the sustanciador below.
            if (pasoFlujoSiguiente == null && pasoFlujoActual.ESPASOFINAL != "S")
                throw new ApplicationException("No se parametrizo el siguiente paso en el proceso del acto");
            #endregion

            List<Usuario_MH> asignarA = new List<Usuario_MH>();
            using (TrasladoActoBD trasladoActoBD = new TrasladoActoBD(Motor))
            {
                // There are three sources. When there is no next step or the next step asks for a
                // sustanciador, the single user assigned with the Sustanciador profile is
                // returned. When the next step is a GALBEDEX step, the single GALBEDEX
                // sustanciador is returned. Otherwise, every user tied to the next step's OBJETO
                // is returned.
                if (pasoFlujoSiguiente == null || pasoFlujoSiguiente.ASIGNARASUSTANCIADOR == "S")
                {
                    // Usuario sustanciador
                    TrasladoAsignacionDet_MPE trasladoAsignacionDet = _trasladoRespuestaBD.SeleccionarTrasladoAsignacionDet(trasladoActo.CODPRESTACION, (decimal)EnumPerfilExtra.Sustanciador);
                    if (trasladoAsignacionDet == null)
                        throw new ApplicationException("No fue posible cargar al usuario sustanciador");
                    Usuario_MH usuario = _trasladoActoBD.CargarUsuario(trasladoAsignacionDet.USUARIO);
                    if (usuario == null)
                        throw new ApplicationException("No fue posible cargar al usuario " + trasladoAsignacionDet.USUARIO);
                    // Only the user code and description are copied into a new object, so the list
                    // carries no other fields from the loaded user.
                    asignarA.Add(new Usuario_MH() { USUARIO = usuario.USUARIO, DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO });
                }
                else if (pasoFlujoSiguiente.PASOFOMAG == "S")
                {
                    // Usuario sustanciador GALBEDEX
                    TrasladoAsignacionDet_MPE trasladoAsignacionDet = _trasladoRespuestaBD.SeleccionarTrasladoAsignacionDet(trasladoActo.CODPRESTACION, (decimal)EnumPerfilExtra.SustanciadorGALBEDEX);
                    if (trasladoAsignacionDet == null)
                        throw new ApplicationException("No fue posible cargar al usuario sustanciador del GALBEDEX");
                    Usuario_MFM usuario = _trasladoActoBD.CargarUsuarioGALBEDEX(trasladoAsignacionDet.USUARIO);
                    if (usuario == null)
                        throw new ApplicationException("No fue posible cargar al usuario del GALBEDEX " + trasladoAsignacionDet.USUARIO);
                    // The GALBEDEX user has a different model type and is converted to Usuario_MH
                    // so that all three branches return the same list type.
                    asignarA.Add(new Usuario_MH() { USUARIO = usuario.USUARIO, DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO });
                }
                else
                {
                    // Usuario por objeto
                    asignarA = _trasladoActoBD.CargarUsuarioLista(pasoFlujoSiguiente.OBJETO);
                }
            }
            return asignarA;
        }
        /// <summary>
        /// Edición del detalle
        /// </summary>
        /// <param name="modelo">Modelo de detalle</param>
        public void EditarTrasladoActoDet(TrasladoActoDet_M modelo)
        {
            // Registro inicial
            TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(modelo.CodPrestacion);
            // The general data is loaded before dispatching because both branches end in
            // TransaccionSiguientePaso, which needs it.
            if (trasladoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", modelo.CodPrestacion));
            // The caller sets ESTADO to the decision before calling: "A" accepts and "D" returns.
            // Any other value, including the in-progress "I", is rejected. TrasladoActoDetActual
            // must not be null.
            if (modelo.TrasladoActoDetActual.ESTADO == "A")
                ProcesoAceptacion(modelo, trasladoDatosGenerales);
            else if (modelo.TrasladoActoDetActual.ESTADO == "D")
                ProcesoDevolucion(modelo, trasladoDatosGenerales);
            else
                throw new ApplicationException("Respuesta desconocida. Respuesta: " + modelo.TrasladoActoDetActual.ESTADO);
        }
        /// <summary>
        /// Carga de modelo de recurso
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        /// <param name="codTrasladoActo">Código del acto</param>
        /// <returns>Modelo de modelo</returns>
        public TrasladoRecurso_M CargarRecurso(decimal codPrestacion, decimal codTrasladoActo)
        {
            #region Registro inicial
            // Builds the appeals view of one act. The benefit code and the act code are both taken
            // from the caller and are not checked against each other.
            TrasladoRecurso_M modelo = new TrasladoRecurso_M()
            {
                CodPrestacion = codPrestacion,
                CodTrasladoActo = codTrasladoActo
            };
            TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (trasladoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodSubTipoPrestacion = trasladoDatosGenerales.PrestacionTraslado.CODSUBTIPOTRASLADO;
            modelo.SubTipoPrestacion = trasladoDatosGenerales.SubTipoTraslado;
            modelo.Empleado = (trasladoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                trasladoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();
            #endregion

            // Only the appeal list depends on the act code. The header fields come from the
            // benefit.
            modelo.TrasladoRecursoLista = _trasladoActoBD.SeleccionarTrasladoRecursoLista(codTrasladoActo);
            return modelo;
        }
        /// <summary>
        /// Descarga el documento del recurso en el Repositorio
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        /// <param name="codTrasladoRecurso">Código del recurso del traslado</param>
        /// <param name="nombre">Parámetro de salida con el nombre del documento</param>
        /// <returns>Stream del documento</returns>
        public Stream DescargarDocumentoRecurso(decimal codPrestacion, decimal codTrasladoRecurso, out string nombre)
        {
            // The appeal is found by its own code. The folder is built from the codPrestacion
            // argument, so the caller must pass the benefit that owns the appeal.
            TrasladoRecurso_MPE trasladoRecurso = _trasladoActoBD.SeleccionarTrasladoRecurso(codTrasladoRecurso);
            if (trasladoRecurso == null)
                throw new ApplicationException(String.Format("No se encontró el recurso con identificador {0}", codTrasladoRecurso));

            TrasladoDocumentoNasPrc trasladoDocumentoPrc = new TrasladoDocumentoNasPrc();
            // Appeals are stored in the same Acto folder as the act documents. They are told apart
            // by their REC- file name prefix.
            string rutaDirectorio = Path.Combine("Traslados", codPrestacion.ToString("#0"), "Acto");
            nombre = trasladoRecurso.NOMBREARCHIVOORIGINAL;
            return trasladoDocumentoPrc.DescargarDocumento(rutaDirectorio, trasladoRecurso.NOMBREARCHIVO);
        }
        /// <summary>
        /// Notifica el acto al docente
        /// </summary>
        /// <param name="codPrestacion">código de la prestación</param>
        /// <param name="archivo">Documento del acto</param>
        public void NotificarActoDocente(decimal codPrestacion, PeticionArchivo_M archivo)
        {
            // Email data is gathered first, so a failure while reading the request, the response
            // or the result happens before any notification is sent.
            NotificacionDatosBasicos_M notificacionDatosBasicos = DatosBasicosEmail(codPrestacion);
            // ActoNotificacionPrc lives only for this call and is disposed when sending ends,
            // including when sending fails.
            using (ActoNotificacionPrc actoNotificacionPrc = new ActoNotificacionPrc(Motor))
            {
                actoNotificacionPrc.NotificarActo(notificacionDatosBasicos, archivo);
            }
        }

        /// <summary>
        /// Returns the notification record of an act as read by the data layer. The edict
        /// validators treat null as "no notification record".
        /// </summary>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _trasladoActoBD.CargarNotificacionActo(codPrestacion,codActo);
        }

        /// <summary>
        /// Collects the data of the teacher and the representative, the resolution and the result
        /// that the notification email and the edict petition use.
        /// </summary>
        private NotificacionDatosBasicos_M DatosBasicosEmail(decimal codPrestacion)
        {
            NotificacionDatosBasicos_M modeloDatosBasicos = new NotificacionDatosBasicos_M()
            {
                CodPrestacion = codPrestacion
            };
            using (TrasladoAportePrc aportePrc = new TrasladoAportePrc(Motor))
            {
                // The loaded request, its PrestacionInfo and its Traslado are dereferenced with no
                // null check, so the request must exist for the benefit.
                SolicitudTraslado_M solicitudTraslado = _trasladoAportesBD.CargarSolicitudTraslado(codPrestacion);

                // The four name parts are joined with single spaces and passed to
                // FormatoTexto_M.FormatoTexto. Unlike the Empleado name, no space collapsing is
                // done here.
                modeloDatosBasicos.DocenteNombre = FormatoTexto_M.FormatoTexto(solicitudTraslado.PrestacionInfo.Nombre1 + " " +
                    solicitudTraslado.PrestacionInfo.Nombre2 + " " + solicitudTraslado.PrestacionInfo.Apellido1 + " " + solicitudTraslado.PrestacionInfo.Apellido2);
                modeloDatosBasicos.DocenteTipoDocumento = _trasladoAportesBD.SeleccionarTipoDocumento(solicitudTraslado.PrestacionInfo.CodTipoDocumento).TIPODOCUMENTO;
                modeloDatosBasicos.DocenteNumDocumento = solicitudTraslado.PrestacionInfo.NumDocumento;
                modeloDatosBasicos.DocenteTelefono = solicitudTraslado.PrestacionInfo.Telefono;
                modeloDatosBasicos.DocenteDireccion = solicitudTraslado.PrestacionInfo.Direccion;
                // The destination address is CorreoFondo from the transfer request.
                modeloDatosBasicos.EmailDestino = solicitudTraslado.Traslado.CorreoFondo;

                modeloDatosBasicos.ApoderadoNombre = FormatoTexto_M.FormatoTexto(solicitudTraslado.Traslado.Solicitante);
                modeloDatosBasicos.ApoderadoTipoDocumento = _trasladoAportesBD.SeleccionarTipoDocumento(solicitudTraslado.PrestacionInfo.CodTipoDocumento).TIPODOCUMENTO;
                modeloDatosBasicos.ApoderadoNumDocumento = solicitudTraslado.Traslado.CodSolicitante.ToString();
                modeloDatosBasicos.ApoderadoTelefono = solicitudTraslado.Traslado.CelularFondo;
                modeloDatosBasicos.ApoderadoDireccion = solicitudTraslado.Traslado.DireccionAFP;
                // The email template code is fixed for every traslado notification sent from here.
                modeloDatosBasicos.CorreoPlantilla = "TRASOLNOTAA";

                // The response must exist. Its act number, date and result code are read directly.
                TrasladoRespuesta_MPE trasladoRespuesta = _trasladoRespuestaBD.SeleccionarTrasladoRespuesta(codPrestacion);

                modeloDatosBasicos.NumResolucion = trasladoRespuesta.NUMEROACTOADMINISTRATIVO;
                // The date is written as a short date in the current culture and left null when
                // the response has none.
                modeloDatosBasicos.FechaResolucion = trasladoRespuesta.FECHAACTOADMINISTRATIVO.HasValue ? trasladoRespuesta.FECHAACTOADMINISTRATIVO.Value.ToShortDateString() : null;

                // The result description is looked up by the response's result code, and that
                // lookup must return a row.
                modeloDatosBasicos.RespuestaAA = _trasladoRespuestaBD.SeleccionarPrestacionResultado(trasladoRespuesta.CODRESULTBONOSTRASLADOS).RESULTBONOSTRASLADOS;
            }
            return modeloDatosBasicos;
        }

        /// <summary>
        /// A return first records the return through the data layer, then moves the benefit to its
        /// next process step with the Devolucion state.
        /// </summary>
        private void ProcesoDevolucion(TrasladoActoDet_M modelo, TrasladoDatosGenerales_M trasladoDatosGenerales)
        {
            _trasladoActoBD.InsertarTrasladoActoDevolucion(modelo);
            TransaccionSiguientePaso(trasladoDatosGenerales , EnumEstadoPaso.Devolucion);
        }
        /// <summary>
        /// An acceptance may store the act document, records the acceptance with the next step and
        /// the users of the first three steps, and, when Continuar is set, advances the benefit and
        /// notifies the teacher.
        /// </summary>
        private void ProcesoAceptacion(TrasladoActoDet_M modelo, TrasladoDatosGenerales_M trasladoDatosGenerales)
        {
            TrasladoActo_MPE trasladoActo = _trasladoActoBD.SeleccionarTrasladoActo(modelo.CodTrasladoActo);
            TrasladoResultado_MPE resultado;
            using (TrasladoRespuestaBD trasladoRespuestaBD = new TrasladoRespuestaBD(Motor))
            {
                // The result supplies CODREPORTE for the acceptance insert. It is read through a
                // short-lived TrasladoRespuestaBD and must exist, because it is dereferenced
                // below.
                resultado = trasladoRespuestaBD.SeleccionarTrasladoResultado(modelo.CodPrestacion);
            }
            List<TrasladoActoFlujo_MPE> lista = _trasladoActoBD.SeleccionarTrasladoActoFlujoLista();
            // The current step is matched in the full flow catalogue by the flow code on the
            // submitted detail, not by re-reading the stored details.
            TrasladoActoFlujo_MPE pasoFlujoActual = lista.FirstOrDefault(x => x.CODTRASLADOACTOFLUJO == modelo.TrasladoActoDetActual.CODTRASLADOACTOFLUJO);
            TrasladoActoFlujo_MPE pasoFlujoSiguiente = ObtenerPasoSiguiente(trasladoActo.CODPRESTACION, pasoFlujoActual);

            // The document is stored when the act has no stored file yet, when Continuar is set,
            // or when the act is at the Firmar step. For example, an act that already has a file,
            // with Continuar false and not at Firmar, skips the upload.
            if(!(!string.IsNullOrWhiteSpace(trasladoActo.NOMBREARCHIVO) && !modelo.Continuar) ||
                trasladoActo.CODTRASLADOACTOFLUJO == (decimal)EnumTrasladoActoFlujo.Firmar)
                InsertarDocumentoActo(modelo.CodPrestacion, modelo.CodTrasladoActo, trasladoActo.CODPETICION.GetValueOrDefault());
            
            // Each key maps to the user who worked the detail at ORDENPASO 1, 2 or 3. When no such
            // detail or user exists, the key's own name is used as the value.
            Dictionary<string, string> dicDetalleGenerados = new Dictionary<string, string>();
            List<TrasladoActoDetItem_M> trasladoActoDetLista = _trasladoActoBD.SeleccionarTrasladoActoDetLista(modelo.CodTrasladoActo);

            dicDetalleGenerados.Add("Proyeccion", trasladoActoDetLista
                ?.FirstOrDefault(x => x.TrasladoActoFlujo.ORDENPASO == 1)?.TrasladoActoDet?.USUARIO ?? "Proyeccion");
            dicDetalleGenerados.Add("RevisionJuridica", trasladoActoDetLista
                ?.FirstOrDefault(x => x.TrasladoActoFlujo.ORDENPASO == 2)?.TrasladoActoDet?.USUARIO ?? "RevisionJuridica");
            dicDetalleGenerados.Add("RevisionAdministrativa", trasladoActoDetLista
                ?.FirstOrDefault(x => x.TrasladoActoFlujo.ORDENPASO == 3)?.TrasladoActoDet?.USUARIO ?? "RevisionAdministrativa");
            // The next step can be null on a final step. The data layer receives it together with
            // the act, the step users and the result's report code.
            _trasladoActoBD.InsertarTrasladoActoAceptacion(modelo, pasoFlujoSiguiente, trasladoActo, dicDetalleGenerados, resultado.CODREPORTE);
            // Only a continued acceptance advances the benefit, here with a notification record
            // for this act. Notification runs afterwards so that a send failure does not undo the
            // step change.
            if (modelo.Continuar)
            {
                TransaccionSiguientePaso(trasladoDatosGenerales, EnumEstadoPaso.Aceptacion, true, trasladoActo.CODTRASLADOACTO);
                try
                {
                    using (ReportePrc reportePrc = new ReportePrc(Motor))
                    {
                        // The petition file is read again because InsertarDocumentoActo may have
                        // just finished with it. It is null when the act has no petition code.
                        modelo.PeticionArchivo = trasladoActo.CODPETICION.HasValue ?
                            reportePrc.SeleccionarPeticionArchivo(trasladoActo.CODPETICION.Value) : null;
                    }
                    NotificarActoDocente(trasladoDatosGenerales.PrestacionTraslado.CODPRESTACION, modelo.PeticionArchivo);
                }
                catch (Exception ex)
                {
                    // A failed notification is logged as a benefit error under
                    // "ActoNotificacionTraslado", and the exception is not rethrown, so the
                    // acceptance and the step change stand.
                    using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                    {
                        string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        prestacionPrc.InsertarPrestacionError(modelo.CodPrestacion, "ActoNotificacionTraslado", mensaje);
                    }
                }
            }
        }
        /// <summary>
        /// Finds the benefit's current process entry and hands the step change to
        /// TrasladoAportePrc. The optional arguments are used only by the continued acceptance,
        /// which asks for a notification tied to the act.
        /// </summary>
        private void TransaccionSiguientePaso(TrasladoDatosGenerales_M trasladoDatosGenerales, EnumEstadoPaso estadoPaso, bool insertarNotificacion = false, decimal? codActo = null)
        {
            using (TrasladoAportePrc trasladoAportePrc = new TrasladoAportePrc(Motor))
            {
                List<ProcesoPrestacionTraslado_MPE> procesoPrestacionLista = trasladoAportePrc.SeleccionarProcesosPrestacion(trasladoDatosGenerales.PrestacionTraslado.CODPRESTACION);
                // A benefit with no process entries cannot advance, so this stops with an
                // exception before anything is changed.
                if (procesoPrestacionLista == null || !procesoPrestacionLista.Any())
                    throw new ApplicationException(string.Format("No fue posible cargar el proceso de la prestación {0}", trasladoDatosGenerales.PrestacionTraslado.CODPRESTACION));

                // The current process entry is the one with the highest
                // CODPROCESOPRESTACIONTRASLADO.
                ProcesoPrestacionTraslado_MPE procesoPrestacionActual = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACIONTRASLADO).LastOrDefault();
                // The transfer row is read again and not taken from the general data, so the step
                // change works on the stored values.
                PrestacionTraslado_MPE prestacionTraslado = trasladoAportePrc.SeleccionarTraslado(trasladoDatosGenerales.PrestacionTraslado.CODPRESTACION);
                trasladoAportePrc.TransaccionSiguientePaso(prestacionTraslado, procesoPrestacionActual.CODPROCESOPRESTACIONTRASLADO, estadoPaso,
                    insertarNotificacion: insertarNotificacion, codActo: codActo);
            }
        }
        /// <summary>
        /// Copies the generated petition file into the repository under a fixed name and records
        /// both names and the folder on the act.
        /// </summary>
        private void InsertarDocumentoActo(decimal codPrestacion, decimal codTrasladoActo, decimal codPeticion)
        {
            try
            {
                using (ReportePrc reportePrc = new ReportePrc(Motor))
                {
                    PeticionArchivo_M arvhivo = reportePrc.SeleccionarPeticionArchivo(codPeticion);
                    // A missing file, or one not yet in state "T", stops the acceptance through
                    // the wrapped exception below. A petition code of 0, used when the act has
                    // none, is looked up like any other code.
                    if (arvhivo == null || arvhivo.ESTADO != "T")
                        throw new ApplicationException("El acto administrativo no ha terminado satisfactoriamente su ejecución");

                    string nombreActual = arvhivo.NOMBREARCHIVOCORTO;
                    MemoryStream archivoStream = new MemoryStream(arvhivo.ARCHIVOBYTE);
                    string nuevoNombre = ObtenerNuevoNombreArchivo(nombreActual, codTrasladoActo);
                    TrasladoDocumentoNasPrc trasladoDocumentosPrc = new TrasladoDocumentoNasPrc();
                    string rutaDirectorio = Path.Combine("Traslados", codPrestacion.ToString("#0"), "Acto");
                    // The upload happens before the act row is updated. If the update fails, the
                    // file is already in the repository under the new name.
                    trasladoDocumentosPrc.CargarDocumento(rutaDirectorio, archivoStream, nuevoNombre);

                    // The short name of the petition file is kept as the original name, and the
                    // generated name becomes the stored name.
                    _trasladoActoBD.ActualizarTrasladoActo(codTrasladoActo, nombreActual, nuevoNombre, rutaDirectorio);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the not-finished check above, is rethrown with this
                // prefix, and only the caught exception's message is carried into the new one.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Keeps the text after the last dot as the extension and builds the act's name from its
        /// code. For example, "reporte.pdf" with act 57 gives "ACTADM-TRAACT57.pdf". A name with no
        /// dot uses the whole name as the extension.
        /// </summary>
        private string ObtenerNuevoNombreArchivo(string nombreActual, decimal codTrasladoActo)
        {
            string[] arreglo = nombreActual.Split('.');
            string extension = arreglo[arreglo.Length - 1];
            return string.Format("ACTADM-TRAACT{0:#0}.{1}", codTrasladoActo, extension);
        }

        private TrasladoActoFlujo_MPE ObtenerPasoSiguiente(decimal codPrestacion, TrasladoActoFlujo_MPE pasoActual)
        {
            TrasladoResultado_MPE trasladoResultado;
            using (TrasladoRespuestaBD trasladoRespuestaBD = new TrasladoRespuestaBD(Motor))
            {
                trasladoResultado = _trasladoRespuestaBD.SeleccionarTrasladoResultado(codPrestacion);
            }
            // The whole flow catalogue is read on each call and filtered in memory.
            List<TrasladoActoFlujo_MPE> lista = _trasladoActoBD.SeleccionarTrasladoActoFlujoLista();
            // When the result finishes the process, GALBEDEX steps are skipped. Otherwise the next
            // higher ORDENPASO is taken, whatever its kind. With steps ordered 1, 2, 3 (GALBEDEX) and
            // 4 and the current step at 2, this gives 4 in the first case and 3 in the second. It
            // returns null when no higher step exists, and a missing result counts as not
            // finishing.
            return trasladoResultado?.FINALIZAPROCESO == "S" ?
                lista.Where(x => x.ORDENPASO > pasoActual.ORDENPASO && x.PASOFOMAG == "N")
                    .OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault() :
                lista.OrderBy(x => x.ORDENPASO).Where(x => x.ORDENPASO > pasoActual.ORDENPASO)?.FirstOrDefault();
        }

        /// <summary>
        /// Carga de modelo de EL
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        /// <param name="soloPasofinal">
        /// S: Selecciona solo los pasos que son final
        /// N: Selecciona solo los pasos que NO son final
        /// cualquier otro valor: Todos los pasos
        /// </param>
        /// <returns>Modelo de EL</returns>
        public TrasladoActoEL_M CargarTrasladoActoEL(decimal codPrestacion, string soloPasofinal = "")
        {
            // Builds the list of acts with the two action flags, approve and appeal, derived from
            // approval state and existing appeals.
            TrasladoActoEL_M modelo = new TrasladoActoEL_M()
            {
                CodPrestacion = codPrestacion
            };
            TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (trasladoDatosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            modelo.CodSubTipoPrestacion = trasladoDatosGenerales.PrestacionTraslado.CODSUBTIPOTRASLADO;
            modelo.SubTipoPrestacion = trasladoDatosGenerales.SubTipoTraslado;
            modelo.Empleado = (trasladoDatosGenerales.PrestacionInfo.NOMBRE1 + " " +
                trasladoDatosGenerales.PrestacionInfo.NOMBRE2 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO1 + " " +
                trasladoDatosGenerales.PrestacionInfo.APELLIDO2).Replace("  ", " ").Trim();

            // The configured value is parsed as a decimal and compared with the benefit's state. A
            // non-numeric setting makes decimal.Parse throw. When the state matches, AA_APROBADO
            // is "S" and the flags below can be set.
            string AA_APROBADO = decimal.Parse(Motor.LeerConfiguracion2("PREPEN_ESAPAA", "0")) == trasladoDatosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO ? "S" : "N"; //validar si ya fue aprobada el acto administrativo
            // The list comes from TrasladoRespuestaBD with the caller's final-step filter.
            // CargarTrasladoActo reads its list from TrasladoActoBD.
            modelo.TrasladoActoLista = _trasladoRespuestaBD.SeleccionarTrasladoActoLista(codPrestacion, soloPasofinal);

            // existRecurso becomes "S" once any act in the list has an appeal. After that, no more
            // lookups are made.
            string existRecurso = "N";
            foreach (TrasladoActoItem_M item in modelo.TrasladoActoLista)
            {
                if(existRecurso != "S")
                    existRecurso = _trasladoRespuestaBD.ExisteRecurso(item.CodTrasladoActo) ? "S" : "N";
            }

            foreach (TrasladoActoItem_M item in modelo.TrasladoActoLista)
            {
                // Both flags start as "N" for every item, so an unapproved benefit shows neither
                // action.
                item.MostrarAprobarActo = "N";
                item.MostrarRecurso = "N";

                if (AA_APROBADO == "N")
                {
                    //si es N quiere decir que no ha aprobado
                    continue;
                }

                // This per-item check uses the item's own appeals, while existRecurso covers the
                // whole list.
                string existeRecurso = _trasladoRespuestaBD.ExisteRecurso(item.CodTrasladoActo) ? "S" : "N";
                // Approval is shown for an accepted final-step act that has no appeal of its own.
                // Appeal is shown only when no act in the list has one. For example, with two
                // accepted final acts where only the second has an appeal, the first gets
                // MostrarAprobarActo "S" and MostrarRecurso "N", and the second gets "N" for both.
                if (item.EstadoAADet == "A" && item.EsPasoFinal == "S" && existeRecurso == "N")
                    item.MostrarAprobarActo = "S";
                if (item.EstadoAADet == "A" && item.EsPasoFinal == "S" && existRecurso != "S")
                    item.MostrarRecurso = "S";
            }

            return modelo;
        }

        /// <summary>
        /// Aprobar acto administrativo
        /// </summary>
        /// <param name="codPrestacion">Codigo de la prestacion</param>
        /// <param name="codTrasladoActo">Codigo del acto administrativo</param>
        public void AprobarActo(decimal codPrestacion, decimal codTrasladoActo)
        {
            // Both helper processes are disposed when the approval ends, whether it succeeds or
            // throws.
            using (TrasladoRespuestaPrc trasladoRespuestaPrc = new TrasladoRespuestaPrc(Motor))
            using (TrasladoAportePrc trasladoAportePrc = new TrasladoAportePrc(Motor))
            {
                #region Registro inicial
                TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
                if (trasladoDatosGenerales == null)
                    throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));
                #endregion

                // The response and then its result must exist. Each missing piece stops the
                // approval with its own message.
                TrasladoRespuesta_MPE trasladoRespuesta = trasladoRespuestaPrc.SeleccionarTrasladoRespuesta(codPrestacion);
                if (trasladoRespuesta == null)
                    throw new ApplicationException("Error obteniendo la respuesta de la prestación");

                TrasladoResultado_MPE trasladoResultado = trasladoRespuestaPrc.SeleccionarResultadoTraslado(trasladoRespuesta.CODRESULTBONOSTRASLADOS);
                if(trasladoResultado == null)
                    throw new ApplicationException("Error obteniendo el resultado de la prestación");

                // A result that finishes the process advances the benefit with Aceptacion
                // directly. Otherwise the PREPEN_FINPRO setting, "N" by default, decides whether
                // it may still advance.
                if (trasladoResultado.FINALIZAPROCESO == "S")
                {
                    TransaccionSiguientePaso(trasladoDatosGenerales, EnumEstadoPaso.Aceptacion);
                }
                else
                {
                    bool finalizaProceso = Motor.LeerConfiguracion2("PREPEN_FINPRO", "N") == "S";
                    if (finalizaProceso)
                    {
                        TransaccionSiguientePaso(trasladoDatosGenerales, EnumEstadoPaso.Aceptacion);
                    }
                    else
                    {
                        // When advancing is not allowed, the message with code PASPENHAB is read
                        // from MENSAJE_TPE and thrown, so its wording is configured in the
                        // database. Motor.Sql.Cadena formats the code as a SQL string literal.
                        string mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PASPENHAB"), "Configurar mensaje PASPENHAB").ToString();

                        throw new ApplicationException(mensaje);
                    }
                }
            }
        }
        /// <summary>
        /// Insertar recurso
        /// </summary>
        /// <param name="modelo">Modelo de recurso</param>
        /// <param name="nombreArchivoActual">Nombre del archivo</param>
        /// <param name="archivo">Stream de archivo</param>
        public void InsertarRecurso(TrasladoRecurso_M modelo, string nombreArchivoActual, Stream archivo)
        {
            // The act is read through TrasladoRespuestaBD only to confirm it exists before the
            // file is uploaded.
            TrasladoActo_MPE trasladoActo = _trasladoRespuestaBD.SeleccionarTrasladoActo(modelo.CodTrasladoActo);
            if (trasladoActo == null)
                throw new ApplicationException(String.Format("No se encontró el acto con identificador {0}", modelo.CodTrasladoActo));

            // The general data is not null-checked here, but TransaccionSiguientePaso dereferences
            // it, so the benefit must exist.
            TrasladoDatosGenerales_M trasladoDatosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(modelo.CodPrestacion);
            string nuevoNombre = ObtenerNuevoNombreArchivoRecurso(nombreArchivoActual, modelo.CodTrasladoActo);
            TrasladoDocumentoNasPrc trasladoDocumentosPrc = new TrasladoDocumentoNasPrc();
            string rutaDirectorio = Path.Combine("Traslados", modelo.CodPrestacion.ToString("#0"), "Acto");
            // The file is uploaded first, then the appeal row is inserted, and then the benefit
            // advances with the Devolucion state. An appeal therefore moves the process the same
            // way as a returned detail.
            trasladoDocumentosPrc.CargarDocumento(rutaDirectorio, archivo, nuevoNombre);

            TrasladoRecurso_MPE recurso = new TrasladoRecurso_MPE()
            {
                CODTRASLADOACTO = modelo.CodTrasladoActo,
                OBSERVACIONES = modelo.Observaciones,
                NOMBREARCHIVO = nuevoNombre,
                NOMBREARCHIVOORIGINAL = nombreArchivoActual,
                RUTA = rutaDirectorio
            };
            _trasladoRespuestaBD.InsertarTrasladoRecurso(recurso);
            TransaccionSiguientePaso(trasladoDatosGenerales, EnumEstadoPaso.Devolucion);
        }
        /// <summary>
        /// The name is built from the act code passed in codPensionActo and the last extension of
        /// the uploaded name. For example, "escrito.docx" with act 88 gives "REC-BONACT88.docx".
        /// </summary>
        private string ObtenerNuevoNombreArchivoRecurso(string nombreActual, decimal codPensionActo)
        {
            string[] arreglo = nombreActual.Split('.');
            string extension = arreglo[arreglo.Length - 1];
            return string.Format("REC-BONACT{0:#0}.{1}", codPensionActo, extension);
        }

        /// <summary>
        /// Returns the traslados matching both a benefit state and a notification state as listed
        /// by the data layer.
        /// </summary>
        public List<ValidarSolicitudTraslado_M> SeleccionarTrasladoXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            return _trasladoActoBD.SeleccionarTrasladoXNotificacion(codEstadoPrestacion, codEstadoNotificacion);
        }

        /// <summary>
        /// Marks the notification as Notificado with the current local time. The record must exist,
        /// because it is modified without a null check.
        /// </summary>
        public void ActualizarNotificacionActoPorAviso(decimal codPrestacion, decimal codActo)
        {
            ActoNotifiTraslado_MPE actoNotifi = ObtenerNotificacionActo(codPrestacion,codActo);
            
            actoNotifi.CODACTONOTIFESTADO = (decimal)EnumActoNotifEstado.Notificado;
            actoNotifi.FECHANOTIFICACION = DateTime.Now;
            ActualizarNotificacionActo(actoNotifi);
        }
        /// <summary>
        /// Same update as ActualizarNotificacionActoPorAviso, but the notification is set to the
        /// NotificadoAviso state instead.
        /// </summary>
        public void ActualizarNotificacionActoAprobadoPorAviso(decimal codPrestacion, decimal codActo)
        {
            ActoNotifiTraslado_MPE actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);

            actoNotifi.CODACTONOTIFESTADO = (decimal)EnumActoNotifEstado.NotificadoAviso;
            actoNotifi.FECHANOTIFICACION = DateTime.Now;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Returns the stored notification row that the update methods below change and write back.
        /// </summary>
        public ActoNotifiTraslado_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _trasladoActoBD.ObtenerNotificacionActo(codPrestacion, codActo);
        }

        /// <summary>
        /// Writes the whole notification row back. Callers first read it with
        /// ObtenerNotificacionActo, so only the fields they change differ.
        /// </summary>
        public void ActualizarNotificacionActo(ActoNotifiTraslado_MPE modelo)
        {
            _trasladoActoBD.ActualizarNotificacionActo(modelo);
        }

        /// <summary>
        /// Turns the edict on. Every edict validator below requires ActivarEdicto to be "S".
        /// </summary>
        public void ActivarEdicto(decimal codPrestacion, decimal codActo)
        {
            ActoNotifiTraslado_MPE actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.ACTIVAREDICTO = "S";
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Delegates the check of permission NOTACTFIJEDICPEN to
        /// PrestacionEconomicaPrc.ValidarPermiso. This method itself changes no data.
        /// </summary>
        public void ValidarPermisoFijacionEdicto()
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "NOTACTFIJEDICPEN", "S");
        }

        /// <summary>
        /// Validates first, then builds the edict petition from the same email data used for
        /// notifications, inserts it and links its CODPETICION to the notification.
        /// </summary>
        public void ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            ValidarPeticionEdicto(codPrestacion, codActo);

            NotificacionDatosBasicos_M notificacionDatosBasicos = DatosBasicosEmail(codPrestacion);
            using (ActoNotificacionPrc actoNotificacionPrc = new ActoNotificacionPrc(Motor))
            {
                // The edict report code comes from configuration. The default "0" is rejected so
                // that no petition is created without a template.
                decimal codReporteEdicto = Convert.ToDecimal(Motor.LeerConfiguracion2("NOTACT_EDICTO_REP", "0"));
                if (codReporteEdicto == 0)
                    throw new ApplicationException($"No ha configurado el código para la plantilla de Edicto. Configuración: NOTACT_EDICTO_REP");

                PeticionReporte_M peticionReporte = actoNotificacionPrc.ObtenerPeticionEdicto(codReporteEdicto, notificacionDatosBasicos);
                actoNotificacionPrc.InsertarPeticion(peticionReporte);
                // The petition is inserted before the link is saved. If the link update fails, the
                // petition exists but is not tied to the notification.
                ActualizarNotificacionActoPeticion(codPrestacion, codActo, peticionReporte);
            }
        }

        private void ActualizarNotificacionActoPeticion(decimal codPrestacion, decimal codActo, PeticionReporte_M peticionReporte)
        {
            ActoNotifiTraslado_MPE actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.CODPETICION = peticionReporte.Peticion.CODPETICION;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// These checks run in order: the benefit exists, the notification exists, the benefit is
        /// Notificado, the notification is Notificado and the edict is active. The first one that
        /// fails throws.
        /// </summary>
        public void ValidarPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            TrasladoDatosGenerales_M datosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (datosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            ActoNotif_M notificacion = CargarNotificacionActo(codPrestacion, codActo);
            if (notificacion == null)
                throw new ApplicationException($"No existe un registro de notificación");

            bool estadoPrestacion = (decimal)EnumEstadoPrestacionTraslado.Notificado == datosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO;
            if (!estadoPrestacion)
                throw new ApplicationException($"El estado de la prestación no es valido");

            bool estadoNotificacion = (decimal)EnumActoNotifEstado.Notificado == notificacion.CodActoNotifEstado;
            if (!estadoNotificacion)
                throw new ApplicationException($"El estado de la notificación no es valido");

            bool activarEdicto = notificacion.ActivarEdicto == "S";
            if (!activarEdicto)
                throw new ApplicationException($"Edicto no esta activo");
        }

        /// <summary>
        /// Validates, then stores the dates and moves the notification to EdictoFijado. After that,
        /// every validator that requires Notificado rejects the act.
        /// </summary>
        public void FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            ValidarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
            ActualizarFijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
        }

        public void ValidarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            TrasladoDatosGenerales_M datosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (datosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            ActoNotif_M notificacion = CargarNotificacionActo(codPrestacion, codActo);
            if (notificacion == null)
                throw new ApplicationException($"No existe un registro de notificación");

            // Equal dates are rejected as well, so the unfixing date must be strictly later than
            // the fixing date.
            if (fechaDesfijacion <= fechaFijacion)
                throw new ApplicationException($"La fecha de fijación no puede ser mayor a la fecha desfijación");

            bool estadoPrestacion = (decimal)EnumEstadoPrestacionTraslado.Notificado == datosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO;
            if (!estadoPrestacion)
                throw new ApplicationException($"El estado de la prestación no es valido");

            bool estadoNotificacion = (decimal)EnumActoNotifEstado.Notificado == notificacion.CodActoNotifEstado;
            if (!estadoNotificacion)
                throw new ApplicationException($"El estado de la notificación no es valido");

            bool activarEdicto = notificacion.ActivarEdicto == "S";
            if (!activarEdicto)
                throw new ApplicationException($"Edicto no esta activo");

            // The petition file must exist with a positive code and the finished state "T". This
            // is the same check GuardarDocumentoEdicto uses.
            bool peticionEdicto = notificacion.ArchivoPeticion != null && notificacion.ArchivoPeticion.CodPeticion > 0 &&
                notificacion.ArchivoPeticion.Estado == "T";
            if (!peticionEdicto)
                throw new ApplicationException($"No se ha creado una plantilla para la notificación");


            // An edict file with a non-blank path must also be present before the edict can be
            // fixed.
            bool archivoEdicto = notificacion.ArchivoEdicto != null && !string.IsNullOrWhiteSpace(notificacion.ArchivoEdicto.Ruta);
            if (!archivoEdicto)
                throw new ApplicationException($"No se ha cargado una plantilla para la notificación");
        }

        /// <summary>
        /// The notification row is read again here, after validation, and its state and both dates
        /// are written together in one update.
        /// </summary>
        private void ActualizarFijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            ActoNotifiTraslado_MPE actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.CODACTONOTIFESTADO = (decimal)EnumActoNotifEstado.EdictoFijado;
            actoNotifi.FECHAFIJACION = fechaFijacion;
            actoNotifi.FECHADESFIJACION = fechaDesfijacion;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Only records the names and the folder of an edict file that the caller has already
        /// stored. It uploads nothing. The notification state stays Notificado, so FijarEdicto can
        /// follow.
        /// </summary>
        public void GuardarDocumentoEdicto(decimal codPrestacion, decimal codActo, string nombreActual, string nuevoNombre, string ruta)
        {
            ValidarGuardarDocumentoEdicto(codPrestacion, codActo);

            ActoNotifiTraslado_MPE actoNotifi = ObtenerNotificacionActo(codPrestacion, codActo);
            actoNotifi.EDICTOORIGINAL = nombreActual;
            actoNotifi.EDICTOARCHIVO = nuevoNombre;
            actoNotifi.EDICTORUTA = ruta;
            ActualizarNotificacionActo(actoNotifi);
        }

        /// <summary>
        /// Uses the same checks as ValidarPeticionEdicto and also requires the finished petition
        /// file, so the generated petition must be done before an edict document is recorded.
        /// </summary>
        public void ValidarGuardarDocumentoEdicto(decimal codPrestacion, decimal codActo)
        {
            TrasladoDatosGenerales_M datosGenerales = _trasladoRespuestaBD.SeleccionarTrasladoDatosGenerales(codPrestacion);
            if (datosGenerales == null)
                throw new ApplicationException(string.Format("No existe una prestación con código {0}", codPrestacion));

            ActoNotif_M notificacion = CargarNotificacionActo(codPrestacion, codActo);
            if (notificacion == null)
                throw new ApplicationException($"No existe un registro de notificación");

            bool estadoPrestacion = (decimal)EnumEstadoPrestacionTraslado.Notificado == datosGenerales.PrestacionTraslado.CODESTADOPRESTACIONTRASLADO;
            if (!estadoPrestacion)
                throw new ApplicationException($"El estado de la prestación no es valido");

            bool estadoNotificacion = (decimal)EnumActoNotifEstado.Notificado == notificacion.CodActoNotifEstado;
            if (!estadoNotificacion)
                throw new ApplicationException($"El estado de la notificación no es valido");

            bool activarEdicto = notificacion.ActivarEdicto == "S";
            if (!activarEdicto)
                throw new ApplicationException($"Edicto no esta activo");

            bool peticionEdicto = notificacion.ArchivoPeticion != null && notificacion.ArchivoPeticion.CodPeticion > 0 &&
                notificacion.ArchivoPeticion.Estado == "T";
            if (!peticionEdicto)
                throw new ApplicationException($"No se ha creado una plantilla para la notificación");
        }
    }
}
