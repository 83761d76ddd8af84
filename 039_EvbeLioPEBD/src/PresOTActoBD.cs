/*
 * Provides Entity Framework data access for OT prestación acts: their workflow step rows, flow
 * definitions, users by role, resources, attached files and notifications. One PreOTContexto is
 * built from the Motor given to the constructor, and the class disposes it. Acceptance advances an
 * act inside one transaction. It closes the current detail row, opens an "I" row for the next flow
 * step and moves the act's current step. When signing is requested, it also flags the report and
 * fills the petition text. New keys for detail and resource rows are the table maximum plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Validation;
using System.Data.Entity;

using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using FendaNo.Modelo.PE;
using PresOTActoDet_M = EvbeLio.PE.Modelo.PresOTActoDet_M;
using PresOTActoDet_MPE = EvbeLio.PE.Modelo.PresOTActoDet_MPE;
using PresOTActoFlujo_MPE = EvbeLio.PE.Modelo.PresOTActoFlujo_MPE;
using PresOTActo_MPE = EvbeLio.PE.Modelo.PresOTActo_MPE;
using PresOTRecurso_MPE = EvbeLio.PE.Modelo.PresOTRecurso_MPE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Every query and save goes through one context instance, so entities loaded by one method are
    /// tracked and can be saved by a later SaveChanges call on the same object.
    /// </summary>
    public class PresOTActoBD : EVROLIN.HG.BD.BaseBD
    {
        #region Metodos internos

        #region Base de datos

        /// <summary>
        /// Owned by this instance. It is created in the constructor and released in Dispose, so the
        /// class must not be used after disposal.
        /// </summary>
        private Contexto.PreOTContexto _prOTContexto;
        
        public PresOTActoBD(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _prOTContexto = new Contexto.PreOTContexto(this.Motor);
        }

        /// <summary>
        /// The context is disposed only on an explicit Dispose, but the field is cleared in both
        /// paths, so a later call on this object hits a null context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prOTContexto.Dispose();
            }

            _prOTContexto = null;
            base.Dispose(disposing);
        }

        #endregion

        #endregion

        #region Accesos a Base de datos

        #region Seleccionar

        /// <summary>
        /// Returns null when no act has that key.
        /// </summary>
        public PresOTActo_MPE SeleccionarPresOTActo(decimal codPresOTActo)
        {
            return _prOTContexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == codPresOTActo);
        }

        /// <summary>
        /// An empty estado means no state filter. Detail rows come from every act of the
        /// prestación, matched to acts through CODPRESOTACTO.
        /// </summary>
        public List<PresOTActoDet_MPE> SeleccionarPresOTActoDetLista(decimal codPrestacion, string estado = "")
        {
            IQueryable<PresOTActoDet_MPE> lista;

            lista = from aa in _prOTContexto.PresOTActo_MPE
                    join aad in _prOTContexto.PresOTActoDet_MPE on aa.CODPRESOTACTO equals aad.CODPRESOTACTO
                    where aa.CODPRESTACION == codPrestacion &&
                    (estado == "" || aad.ESTADO == estado)
                    select aad;

            return lista.ToList();
        }

        /// <summary>
        /// A call that passes only one decimal binds to this overload, not the one with optional
        /// estado. To get the prestación list, pass estado explicitly. The inner join drops detail
        /// rows whose flow step has no row in the flow table.
        /// </summary>
        public List<PresOTActoDetItem_M> SeleccionarPresOTActoDetLista(decimal codPresOTActo)
        {
            IQueryable<PresOTActoDetItem_M> lista;

            lista = from aad in _prOTContexto.PresOTActoDet_MPE
                    join aaf in _prOTContexto.PresOTActoFlujo_MPE on aad.CODPRESOTACTOFLUJO equals aaf.CODPRESOTACTOFLUJO
                    where aad.CODPRESOTACTO == codPresOTActo
                    select new PresOTActoDetItem_M {
                        PresOTActoDet = aad
                        , PresOTActoFlujo = aaf
                    };

            List<PresOTActoDetItem_M> temp;

            // The query runs here. The Estado labels below are set on the in-memory items, not
            // translated into SQL.
            temp = lista.ToList();

            // Worked cases: ESTADO "A" with PASOFOMAG "N" and PASOFIRMA "S" yields "En proceso de
            // firmas". ESTADO "I" with a PASOFOMAG that is neither "N" nor "S" falls through every
            // test and yields "".
            foreach (PresOTActoDetItem_M item in temp)
            {
                // The order of the checks sets precedence. In state "A", a GALBEDEX step wins over a
                // signature step. Any state other than "I", "D" or "A" maps to an empty string.
                item.Estado = item.PresOTActoDet.ESTADO == "I" && item.PresOTActoFlujo.PASOFOMAG == "N" ? "Iniciado"
                    : item.PresOTActoDet.ESTADO == "I" && item.PresOTActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX"
                    : item.PresOTActoDet.ESTADO == "D" ? "Devuelto"
                    : item.PresOTActoDet.ESTADO == "A" && item.PresOTActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX"
                    : item.PresOTActoDet.ESTADO == "A" && item.PresOTActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas"
                    : item.PresOTActoDet.ESTADO == "A" ? "Aceptado"
                    : "";
            }

            return temp;
        }

        /// <summary>
        /// Loads the whole flow table with no filter or explicit order.
        /// </summary>
        public List<PresOTActoFlujo_MPE> SeleccionarPresOTActoFlujoLista()
        {
            return _prOTContexto.PresOTActoFlujo_MPE.ToList();
        }

        /// <summary>
        /// Returns null when no row matches both codes.
        /// </summary>
        public PresOTAsignacionDet_MPE SeleccionarPresOTAsignacionDet(decimal codPrestacion, decimal codAsignacion)
        {
            return _prOTContexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }

        /// <summary>
        /// Returns null when the petition does not exist.
        /// </summary>
        public Peticion_MPE SeleccionarPeticion(decimal codPeticion)
        {
            return _prOTContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codPeticion);
        }

        #endregion

        #region Guardar

        /// <summary>
        /// Records the acceptance of the current step and may create the next step and prepare
        /// signing. modelo.PresOTActoDetActual identifies the row to close. pasoSiguiente, when not
        /// null, is the step to open. preOTActo supplies the act key and petition code.
        /// parametrosReporte must hold the three text keys used below whenever modelo.Firmar is
        /// true.
        /// </summary>
        public void InsertarPresOTActoAceptacion(PresOTActoDet_M modelo, PresOTActoFlujo_MPE pasoSiguiente, PresOTActo_MPE preOTActo,
            Dictionary<string, string> parametrosReporte, decimal? codReporte)
        {
            // Several SaveChanges calls run under this transaction. If anything throws before
            // Commit, disposing the uncommitted transaction rolls back the earlier saves. For
            // example, a missing report also undoes the detail update and the new step.
            using (var tran = _prOTContexto.Database.BeginTransaction())
            {
                PresOTActoDet_MPE preOTActoDet;

                // If the current detail row is missing, the update is skipped silently and the
                // method still goes on to create the next step.
                preOTActoDet = _prOTContexto.PresOTActoDet_MPE.FirstOrDefault(x => x.CODPRESOTACTODET == modelo.PresOTActoDetActual.CODPRESOTACTODET);

                if (preOTActoDet != null)
                {
                    // State and observations come from the caller. The date comes from the server
                    // clock and the user from the Motor certificate, not from the model.
                    preOTActoDet.ESTADO = modelo.PresOTActoDetActual.ESTADO;
                    preOTActoDet.FECHA = DateTime.Now;
                    preOTActoDet.USUARIO = Motor.Certificado.Usuario;
                    preOTActoDet.OBSERVACIONES = modelo.PresOTActoDetActual.OBSERVACIONES;

                    _prOTContexto.SaveChanges();
                }

                // With no next step, no new detail row is created and the act keeps its current
                // flow step.
                if (pasoSiguiente != null)
                {
                    decimal codPresOTActoDet = 0;

                    // The Any check is needed because Max over an empty table fails. Example: if
                    // the highest key in the table is 41, the new row gets 42; an empty table
                    // gives 1. The maximum is taken over all acts, not just this one.
                    if (_prOTContexto.PresOTActoDet_MPE.Any())
                        codPresOTActoDet = _prOTContexto.PresOTActoDet_MPE.Max(x => x.CODPRESOTACTODET);

                    // The new step starts in state "I", assigned to modelo.UsuarioAsignado. FECHA,
                    // USUARIO and OBSERVACIONES stay unset until that step is itself accepted or
                    // returned.
                    PresOTActoDet_MPE item = new PresOTActoDet_MPE
                    {
                        CODPRESOTACTODET = ++codPresOTActoDet
                        ,
                        CODPRESOTACTO = modelo.PresOTActoDetActual.CODPRESOTACTO
                        ,
                        CODPRESOTACTOFLUJO = pasoSiguiente.CODPRESOTACTOFLUJO
                        ,
                        ESTADO = "I"
                        ,
                        USUARIOASIGNADO = modelo.UsuarioAsignado
                    };

                    _prOTContexto.PresOTActoDet_MPE.Add(item);

                    _prOTContexto.SaveChanges();

                    // Cambio el pasoactual
                    PresOTActo_MPE preOTActoActualizar = _prOTContexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == preOTActo.CODPRESOTACTO);

                    if (preOTActoActualizar != null)
                    {
                        preOTActoActualizar.CODPRESOTACTOFLUJO = pasoSiguiente.CODPRESOTACTOFLUJO;
                        _prOTContexto.SaveChanges();
                    }
                }

                // Signing only runs when modelo.Firmar is set, independently of whether a next
                // step was created.
                if (modelo.Firmar)
                {
                    // Actualizo el reporte correspondiente.

                    decimal value = codReporte.GetValueOrDefault();

                    // A null codReporte becomes 0 and is looked up as key 0. When no report
                    // matches, the exception rolls back the whole transaction.
                    Reporte_MPE reporte = _prOTContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == value);

                    if (reporte == null)
                        throw new ApplicationException(string.Format("No se encontró un reporte que se pueda firmar. CodReporte: {0}", value));

                    // Marks the report as needing a digital signature. The flag is saved now but
                    // only becomes permanent on Commit.
                    reporte.REQUIEREFIRMADIGITAL = "S";
                    _prOTContexto.SaveChanges();

                    // Actualizo la Peticion correspondiente

                    decimal valuePeticion = preOTActo.CODPETICION.GetValueOrDefault();

                    // A null CODPETICION on the act becomes 0. As with the report, a missing
                    // petition aborts and rolls back everything.
                    Peticion_MPE peticion = _prOTContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == valuePeticion);

                    if (peticion == null)
                        throw new ApplicationException(string.Format("No se encontró una petición que se pueda firmar. CodPeticion: {0}", valuePeticion));

                    // Puts the petition back in state "I".
                    peticion.ESTADO = "I";

                    // Every occurrence of each literal word is replaced, in PARAMXML and then in
                    // PETICION. A missing dictionary key throws KeyNotFoundException. Order
                    // matters: if the value for "Proyeccion" contains "RevisionJuridica", that
                    // inserted text is itself replaced by the next call.
                    peticion.PARAMXML = peticion.PARAMXML.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    peticion.PETICION = peticion.PETICION.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    _prOTContexto.SaveChanges();
                }

                // No change from this method is permanent until this commit.
                tran.Commit();
            }
        }

        /// <summary>
        /// Returns null when the user is not found.
        /// </summary>
        public Usuario_MH CargarUsuario(string usuario)
        {
            return _prOTContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>
        /// Same lookup against the other user set; null when absent.
        /// </summary>
        public FM.Modelo.Usuario_MFM CargarUsuarioGALBEDEX(string usuario)
        {
            return _prOTContexto.Usuario_MFM.FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>
        /// Users come through the role table. A user who appears in several matching role rows is
        /// returned once per row.
        /// </summary>
        public List<Usuario_MH> CargarUsuarioLista(string rol)
        {
            IQueryable<Usuario_MH> lista;
            lista = from ru in _prOTContexto.RolUsuario_MH
                    join u in _prOTContexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                    where ru.ROL == rol
                    select u;
            return lista.ToList();
        }

        /// <summary>
        /// Same role join as CargarUsuarioLista, over the other user and role sets, with the same
        /// duplicate behaviour.
        /// </summary>
        public List<FM.Modelo.Usuario_MFM> CargarUsuarioGALBEDEXLista(string rol)
        {
            IQueryable<FM.Modelo.Usuario_MFM> lista;
            lista = from ru in _prOTContexto.RolUsuario_MFM
                    join u in _prOTContexto.Usuario_MFM on ru.USUARIO equals u.USUARIO
                    where ru.ROL == rol
                    select u;
            return lista.ToList();
        }

        /// <summary>
        /// A return only updates the current detail row, with no new step and no transaction. If
        /// the row is missing, nothing happens.
        /// </summary>
        public void InsertarPresOTActoDevolucion(PresOTActoDet_M modelo)
        {
            PresOTActoDet_MPE preOTActoDet;

            preOTActoDet = _prOTContexto.PresOTActoDet_MPE.FirstOrDefault(x => x.CODPRESOTACTODET == modelo.PresOTActoDetActual.CODPRESOTACTODET);

            if (preOTActoDet != null)
            {
                preOTActoDet.ESTADO = modelo.PresOTActoDetActual.ESTADO;
                preOTActoDet.FECHA = DateTime.Now;
                preOTActoDet.USUARIO = Motor.Certificado.Usuario;
                preOTActoDet.OBSERVACIONES = modelo.PresOTActoDetActual.OBSERVACIONES;

                _prOTContexto.SaveChanges();
            }
        }

        public PresOTRecurso_MPE SeleccionarPresOTRecurso(decimal codPresOTRecurso)
        {
            return _prOTContexto.PresOTRecurso_MPE.FirstOrDefault(x => x.CODPRESOTRECURSO == codPresOTRecurso);
        }

        /// <summary>
        /// Filters resources on CODPRESOTACTO.
        /// </summary>
        public List<PresOTRecurso_MPE> SeleccionarPresOTRecursoLista(decimal codAuxilioActo)
        {
            return _prOTContexto.PresOTRecurso_MPE.Where(x => x.CODPRESOTACTO == codAuxilioActo).ToList();
        }

        /// <summary>
        /// Any key already set on modelo is overwritten with the table maximum plus one. For
        /// example, a maximum of 9 gives 10, and an empty table gives 1.
        /// </summary>
        public void InsertarPresOTRecurso(PresOTRecurso_MPE modelo)
        {
            decimal codPresOTRecurso = 0;

            if (_prOTContexto.PresOTRecurso_MPE.Any())
                codPresOTRecurso = _prOTContexto.PresOTRecurso_MPE.Max(x => x.CODPRESOTRECURSO);

            modelo.CODPRESOTRECURSO = ++codPresOTRecurso;
            _prOTContexto.PresOTRecurso_MPE.Add(modelo);
            _prOTContexto.SaveChanges();
        }

        /// <summary>
        /// Replaces the act's file name, stored name and path. An unknown key changes nothing.
        /// </summary>
        public void ActualizarPresOTActo(decimal codAuxilioActo, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            PresOTActo_MPE modelo;

            modelo = _prOTContexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == codAuxilioActo);

            if (modelo != null)
            {
                modelo.NOMBREARCHIVOORIGINAL = nombreArchivoOriginal;
                modelo.NOMBREARCHIVO = nombreArchivo;
                modelo.RUTA = ruta;

                _prOTContexto.SaveChanges();
            }
        }

        /// <summary>
        /// With no notification for the pair, a row is added with state code 1 and creation and
        /// notification dates set to now. With an existing row, only the term-acceptance time is
        /// set, and only when registrarFHAT is true. This method never calls SaveChanges, so the
        /// change is written only when SaveChanges later runs on this same context.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo, bool registrarFHAT = false)
        {
            ActoNotificaPresOT_MPE actoNotificacion = _prOTContexto.ActoNotificaPresOT_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPRESOTACTO == codActo);

            if (actoNotificacion == null)
            {
                var item = new ActoNotificaPresOT_MPE
                {
                    CODPRESTACION = codPrestacion
                    , CODPRESOTACTO = codActo
                    , CODACTONOTIFICAESTADO = 1
                    , FECHACREACION = DateTime.Now
                    , FECHANOTIFICACION = DateTime.Now
                };
                _prOTContexto.ActoNotificaPresOT_MPE.Add(item);
            }
            else
            {
                if (registrarFHAT)
                {
                    actoNotificacion.FECHAHORAACEPTATERMINO = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Never returns null: when no notification exists, an empty model is returned. The inner
        /// join with the state table also yields the empty model if the notification's state code
        /// has no matching row.
        /// </summary>
        public ActoNotif_M CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotif_M modelo;

            modelo = (from notificacion in _prOTContexto.ActoNotificaPresOT_MPE
                      join estado in _prOTContexto.ActoNotifEstado_MPE on notificacion.CODACTONOTIFICAESTADO equals estado.CODACTONOTIFESTADO
                      where notificacion.CODPRESTACION == codPrestacion
                        && notificacion.CODPRESOTACTO == codActo
                      select new ActoNotif_M
                      {
                          CodPrestacion = notificacion.CODPRESTACION
                          , CodActo = notificacion.CODPRESOTACTO
                          , CodActoNotifEstado = notificacion.CODACTONOTIFICAESTADO
                          , ActoNotifEstado = estado.ACTONOTIFESTADO
                          , FechaCreacion = notificacion.FECHACREACION
                          , FechaNotificacion = notificacion.FECHANOTIFICACION
                          , ActivarEdicto = notificacion.ACTIVAREDICTO
                          , FechaFijacion = notificacion.FECHAFIJACION
                          , FechaDesfijacion = notificacion.FECHADESFIJACION
                          , CodPeticion = notificacion.CODPETICION
                          , EdictoOriginal = notificacion.EDICTOORIGINAL
                          , EdictoArchivo = notificacion.EDICTOARCHIVO
                          , EdictoRuta = notificacion.EDICTORUTA
                          , FechaHoraAceptaTermino = notificacion.FECHAHORAACEPTATERMINO
                      }).FirstOrDefault();

            if (modelo != null)
            {
                // Peticion
                using (ReporteBD reporteBD = new ReporteBD(Motor))
                {
                    // Petition file details are filled only when the notification references a
                    // petition. They come from ReporteBD, which is opened on the same Motor and
                    // disposed right after.
                    if (modelo.CodPeticion.HasValue)
                    {
                        PeticionArchivo_M item = reporteBD.SeleccionarPeticionArchivo(modelo.CodPeticion.Value);

                        modelo.ArchivoPeticion.CodPeticion = item.CODPETICION;
                        modelo.ArchivoPeticion.Peticion = item.NOMBREARCHIVOCORTO;
                        modelo.ArchivoPeticion.Estado = item.ESTADO;
                        modelo.ArchivoPeticion.Archivo = item.ARCHIVO;
                        modelo.ArchivoPeticion.ArchivoByte = item.ARCHIVOBYTE;
                    }
                }

                // Edictos
                modelo.ArchivoEdicto.CodPrestacion = modelo.CodPrestacion;
                modelo.ArchivoEdicto.CodActo = modelo.CodActo;
                modelo.ArchivoEdicto.PrestacionCarpeta = PrestacionCarpetaEnum.Pension.Nombre;
                // Edict fields beyond the keys and folder are set only when a path is stored.
                // Inside this branch the path is non-blank, so Ruta always takes it and Existe is
                // always "S". Blank original or stored names become empty strings.
                if (!string.IsNullOrWhiteSpace(modelo.EdictoRuta))
                {
                    modelo.ArchivoEdicto.NombreOriginal = string.IsNullOrWhiteSpace(modelo.EdictoOriginal) ? string.Empty : modelo.EdictoOriginal;
                    modelo.ArchivoEdicto.NombreArchivo = string.IsNullOrWhiteSpace(modelo.EdictoArchivo) ? string.Empty : modelo.EdictoArchivo;
                    modelo.ArchivoEdicto.Ruta = string.IsNullOrWhiteSpace(modelo.EdictoRuta) ? string.Empty : modelo.EdictoRuta;
                    modelo.ArchivoEdicto.Existe = string.IsNullOrWhiteSpace(modelo.EdictoRuta) ? string.Empty : "S";
                }
            }
            else
                modelo = new ActoNotif_M();

            return modelo;
        }

        /// <summary>
        /// Returns the tracked entity, or null when absent. Changes made to it are saved by the
        /// next SaveChanges on this instance.
        /// </summary>
        public ActoNotificaPresOT_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotificaPresOT_MPE actoNotificacion = _prOTContexto.ActoNotificaPresOT_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPRESOTACTO == codActo);

            return actoNotificacion;
        }

        /// <summary>
        /// A notification for the pair must already exist, or the first assignment throws. The keys
        /// and FECHACREACION are kept. Every other listed field, including FECHAHORAACEPTATERMINO,
        /// is overwritten from modelo, even with nulls.
        /// </summary>
        public void ActualizarNotificacionActo(ActoNotificaPresOT_MPE modelo, bool actualizarFHAT = false)
        {
            ActoNotificaPresOT_MPE item;
            item = _prOTContexto.ActoNotificaPresOT_MPE.FirstOrDefault(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODPRESOTACTO == modelo.CODPRESOTACTO);

            item.CODACTONOTIFICAESTADO = modelo.CODACTONOTIFICAESTADO;
            item.FECHANOTIFICACION = modelo.FECHANOTIFICACION;
            item.ACTIVAREDICTO = modelo.ACTIVAREDICTO;
            item.FECHAFIJACION = modelo.FECHAFIJACION;
            item.FECHADESFIJACION = modelo.FECHADESFIJACION;
            item.CODPETICION = modelo.CODPETICION;
            item.EDICTOORIGINAL = modelo.EDICTOORIGINAL;
            item.EDICTOARCHIVO = modelo.EDICTOARCHIVO;
            item.FECHAHORAACEPTATERMINO = modelo.FECHAHORAACEPTATERMINO;
            item.EDICTORUTA = modelo.EDICTORUTA;

            _prOTContexto.SaveChanges();
        }

        /// <summary>
        /// True when at least one resource row belongs to the act.
        /// </summary>
        public bool ExisteRecurso(decimal codPresOTActo)
        {
            return _prOTContexto.PresOTRecurso_MPE.Any(x => x.CODPRESOTACTO == codPresOTActo);
        }
        #endregion

        #endregion

        /// <summary>
        /// Actos de la prestación con su paso de flujo y la aceptación de términos de su notificación; con soloPasoFinal = "S"
        /// solo los que están en el paso final del flujo.
        /// </summary>
        public List<PresOTActoItem_M> SeleccionarPresOTActoLista(decimal codPrestacion, string soloPasoFinal)
        {
            // Returning early skips loading the flow table and notifications when the prestación
            // has no acts.
            var actos = _prOTContexto.PresOTActo_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            if (!actos.Any()) return new List<PresOTActoItem_M>();

            // The join below runs in memory over these lists. Acts whose current step has no flow
            // row are dropped. Any soloPasoFinal other than "S", including null, returns every
            // act.
            var flujo = _prOTContexto.PresOTActoFlujo_MPE.ToList();
            var notificaciones = _prOTContexto.ActoNotificaPresOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();

            return (from a in actos
                    join f in flujo on a.CODPRESOTACTOFLUJO equals f.CODPRESOTACTOFLUJO
                    where soloPasoFinal != "S" || f.ESPASOFINAL == "S"
                    let n = notificaciones.FirstOrDefault(x => x.CODPRESOTACTO == a.CODPRESOTACTO)
                    select new PresOTActoItem_M
                    {
                        CodPresOTActo = a.CODPRESOTACTO,
                        PresOTActo = a,
                        EsPasoFinal = f.ESPASOFINAL,
                        Paso = f.PASO,
                        FechaHoraAceptaTerminos = n?.FECHAHORAACEPTATERMINO,
                        ActoNotifPresOT = n
                    }).ToList();
        }

        /// <summary>
        /// Prestaciones OT en el estado dado cuya notificación del último acto está en el estado de notificación dado
        /// (códigos de EnumActoNotifEstado), con la entidad de este motor.
        /// </summary>
        public List<ValidarSolicitudOT_M> SeleccionarPrestacionOTXNotificacion(decimal codEstadoPrestacion, decimal codEstadoNotificacion)
        {
            // If the certificate entity is not numeric, TryParse leaves codEntidad at 0.
            decimal codEntidad;
            decimal.TryParse(Motor.Certificado.Entidad, out codEntidad);

            // AsNoTracking means these entities are not tracked, so editing them and calling
            // SaveChanges on this context writes nothing.
            var prestaciones = _prOTContexto.PrestacionOT_VPE.AsNoTracking().Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion).ToList();
            var codigos = prestaciones.Select(x => x.CODPRESTACION).ToList();
            // Notifications for all matched prestaciones are loaded in one query through the
            // Contains list.
            var notificaciones = _prOTContexto.ActoNotificaPresOT_MPE.AsNoTracking().Where(x => codigos.Contains(x.CODPRESTACION)).ToList();

            return prestaciones.Select(x => new ValidarSolicitudOT_M
            {
                PrestacionOT = x,
                ActoNotifica = notificaciones.Where(n => n.CODPRESTACION == x.CODPRESTACION).OrderByDescending(n => n.CODPRESOTACTO).FirstOrDefault(),
                CodEntidad = codEntidad
            }).Where(x => x.ActoNotifica != null && x.ActoNotifica.CODACTONOTIFICAESTADO == codEstadoNotificacion).ToList();
        }
    }
}
