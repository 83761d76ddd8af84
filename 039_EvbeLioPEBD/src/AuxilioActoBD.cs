/*
 * Data access for auxilio acts, their detail steps, workflow steps, resources, petitions, reports
 * and users, all through one PensionContexto. Each instance creates its own context in the
 * constructor and releases it in Dispose, so every query and SaveChanges on an instance share one
 * change tracker. Read methods label detail steps from their state and flow flags, and gather for
 * each act its latest detail state and notification. Acceptance runs in one transaction: it closes
 * the current detail, may open the next step, and may mark a report and petition for signing. New
 * keys are computed in code as the current maximum plus one.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using AuxilioActoDetItem_M = FendaNo.Modelo.PE.TO.AuxilioActoDetItem_M_TO;
using FendaNo.Modelo.PE;
using AuxilioRecurso_MPE = FendaNo.Modelo.PE.AuxilioRecurso_MPE; // the class AuxilioRecurso_M_TO lists
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using AuxilioActoDet_M = FendaNo.Modelo.PE.TO.AuxilioActoDet_M_TO;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Built on BaseBD, which provides Motor; Motor is used both to open the context and to stamp
    /// the current user from Motor.Certificado.Usuario.
    /// </summary>
    public class AuxilioActoBD : BaseBD
    {
        /// <summary>
        /// Owned by this instance and set to null after disposal, so any method called after
        /// Dispose fails with a NullReferenceException.
        /// </summary>
        private PensionContexto _pensionContexto;

        public AuxilioActoBD(Motor motor) : base(motor)
        {
            _pensionContexto = new PensionContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on the disposing path, but the field is cleared in both
        /// cases before BaseBD does its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionContexto.Dispose();
            }
            _pensionContexto = null;
            base.Dispose(disposing);
        }

        public AuxilioActo_MPE SeleccionarAuxilioActo(decimal codAuxilioActo)
        {
            // Returns null when no act has that code.
            return _pensionContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == codAuxilioActo);
        }

        public bool ExisteRecurso(decimal codAuxilioActo)
        {
            // True as soon as a single resource row points at the act.
            return _pensionContexto.AuxilioRecurso_MPE.Any(x => x.CODAUXILIOACTO == codAuxilioActo);
        }

        /// <summary>
        /// With a single decimal argument, C# picks the other overload, because it prefers the
        /// candidate that needs no optional parameters filled in; this one is reached only when
        /// estado is passed.
        /// </summary>
        public List<AuxilioActoDet_MPE> SeleccionarAuxilioActoDetLista(decimal codPrestacion, string estado = "")
        {
            // An empty estado turns off the state filter. The inner join means only acts that have
            // detail rows contribute anything.
            var query = from aa in _pensionContexto.AuxilioActo_MPE
                        join aad in _pensionContexto.AuxilioActoDet_MPE on aa.CODAUXILIOACTO equals aad.CODAUXILIOACTO
                        where aa.CODPRESTACION == codPrestacion && (estado == "" || aad.ESTADO == estado)
                        select aad;
            return query.ToList();
        }

        public List<AuxilioActoDetItem_M> SeleccionarAuxilioActoDetLista(decimal codAuxilioActo)
        {
            // The inner join drops details whose CODAUXILIOACTOFLUJO has no matching flow row.
            var query = from aad in _pensionContexto.AuxilioActoDet_MPE
                        join aaf in _pensionContexto.AuxilioActoFlujo_MPE on aad.CODAUXILIOACTOFLUJO equals aaf.CODAUXILIOACTOFLUJO
                        where aad.CODAUXILIOACTO == codAuxilioActo
                        select new AuxilioActoDetItem_M
                        {
                            AuxilioActoDet = aad,
                            AuxilioActoFlujo = aaf
                        };
            // The list is materialised first because the label below is computed in memory rather
            // than translated to SQL.
            List<AuxilioActoDetItem_M> list = query.ToList();
            foreach (AuxilioActoDetItem_M item in list)
            {
                // The order of the checks decides the label. For state "A", the GALBEDEX flag is
                // tested before the signature flag, so a step with both flags set shows "Aceptado
                // por GALBEDEX". State "I" with PASOFOMAG other than "N" or "S", and any state other
                // than I, D or A, yields "".
                item.Estado = item.AuxilioActoDet.ESTADO == "I" && item.AuxilioActoFlujo.PASOFOMAG == "N" ? "Iniciado" : item.AuxilioActoDet.ESTADO == "I" && item.AuxilioActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX" : item.AuxilioActoDet.ESTADO == "D" ? "Devuelto" : item.AuxilioActoDet.ESTADO == "A" && item.AuxilioActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX" : item.AuxilioActoDet.ESTADO == "A" && item.AuxilioActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas" : item.AuxilioActoDet.ESTADO == "A" ? "Aceptado" : "";
            }
            return list;
        }
 
        /// <summary>
        /// Actos del auxilio con su paso; el estado de cada acto es el de su detalle más reciente y se trae
        /// su notificación. Con soloPasofinal "S" solo quedan los actos del paso final.
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.AuxilioActoItem_M_TO> SeleccionarAuxilioActoLista(decimal codPrestacion, string soloPasofinal = "")
        {
            // The inner join leaves out acts whose current CODAUXILIOACTOFLUJO has no flow row.
            var lista = (from aa in _pensionContexto.AuxilioActo_MPE
                         join aaf in _pensionContexto.AuxilioActoFlujo_MPE on aa.CODAUXILIOACTOFLUJO equals aaf.CODAUXILIOACTOFLUJO
                         where aa.CODPRESTACION == codPrestacion
                         select new FendaNo.Modelo.PE.TO.AuxilioActoItem_M_TO
                         {
                             CodAuxilioActo = aa.CODAUXILIOACTO,
                             AuxilioActo = aa,
                             EsPasoFinal = aaf.ESPASOFINAL,
                             Paso = aaf.PASO
                         }).ToList();

            foreach (var item in lista)
            {
                // The highest CODAUXILIOACTODET is taken as the latest, which holds because
                // inserts assign max plus one. The value is null when the act has no details. Each
                // act triggers up to three extra queries.
                item.EstadoAADet = _pensionContexto.AuxilioActoDet_MPE.Where(x => x.CODAUXILIOACTO == item.CodAuxilioActo).OrderByDescending(x => x.CODAUXILIOACTODET).FirstOrDefault()?.ESTADO;
                // Only the first matching notification is used; when there is none,
                // EstadoNotificacion is left unset.
                item.ActoNotifAuxilio = _pensionContexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == item.CodAuxilioActo);
                if (item.ActoNotifAuxilio != null)
                    item.EstadoNotificacion = _pensionContexto.ActoNotifEstado_MPE.Where(x => x.CODACTONOTIFESTADO == item.ActoNotifAuxilio.CODACTONOTIFESTADO).Select(x => x.ACTONOTIFESTADO).FirstOrDefault();
            }

            // The filter runs after all per-item lookups. Any value other than "S", including the
            // default "", keeps every act.
            if (soloPasofinal == "S") lista = lista.Where(x => x.EsPasoFinal == "S").ToList();

            return lista;
        }

        public List<AuxilioActoFlujo_MPE> SeleccionarAuxilioActoFlujoLista()
        {
            // Returns the whole flow table with no filter or ordering.
            return _pensionContexto.AuxilioActoFlujo_MPE.ToList();
        }

        public AuxilioAsignacionDet_MPE SeleccionarAuxilioAsignacionDet(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            return _pensionContexto.AuxilioAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
        }

        public Peticion_MPE SeleccionarPeticion(decimal codPeticion)
        {
            return _pensionContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codPeticion);
        }

        /// <summary>
        /// Steps run in a fixed order: update the current detail, then open the next step if one is
        /// given, then prepare signing if requested. Every SaveChanges writes inside the
        /// transaction, so an exception before Commit leaves the using block without committing,
        /// and the earlier writes roll back.
        /// </summary>
        public void InsertarAuxilioActoAceptacion(AuxilioActoDet_M modelo, AuxilioActoFlujo_MPE pasoSiguiente, AuxilioActo_MPE auxilioActo, Dictionary<string, string> parametrosReporte, decimal? codReporte)
        {
            using (var ts = _pensionContexto.Database.BeginTransaction())
            {
                // If the current detail is missing, this update is skipped and the remaining steps
                // still run.
                var objMPE = _pensionContexto.AuxilioActoDet_MPE.FirstOrDefault(x => x.CODAUXILIOACTODET == modelo.AuxilioActoDetActual.CODAUXILIOACTODET);
                if (objMPE != null)
                {
                    objMPE.ESTADO = modelo.AuxilioActoDetActual.ESTADO;
                    // The date and user come from the clock and the certificate at save time, not
                    // from the model.
                    objMPE.FECHA = DateTime.Now;
                    objMPE.USUARIO = Motor.Certificado.Usuario;
                    objMPE.OBSERVACIONES = modelo.AuxilioActoDetActual.OBSERVACIONES;
                    _pensionContexto.SaveChanges();
                }
                if (pasoSiguiente != null)
                {
                    // Worked example: with a maximum of 41, the new detail gets 42; with an empty
                    // table, it gets 1. The Any check avoids calling Max on an empty table.
                    decimal codigo = 0;
                    if (_pensionContexto.AuxilioActoDet_MPE.Any())
                        codigo = _pensionContexto.AuxilioActoDet_MPE.Max(x => x.CODAUXILIOACTODET);
                    // The new detail starts in state "I" on the next step; FECHA and USUARIO stay
                    // unset until it is accepted or returned.
                    AuxilioActoDet_MPE modeloMPE = new AuxilioActoDet_MPE
                    {
                        CODAUXILIOACTODET = ++codigo,
                        CODAUXILIOACTO = modelo.AuxilioActoDetActual.CODAUXILIOACTO,
                        CODAUXILIOACTOFLUJO = pasoSiguiente.CODAUXILIOACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = modelo.UsuarioAsignado
                    };
                    _pensionContexto.AuxilioActoDet_MPE.Add(modeloMPE);
                    _pensionContexto.SaveChanges();
                    // The act's current step is moved forward so that SeleccionarAuxilioActoLista
                    // reports the new Paso.
                    var aaMPE = _pensionContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == auxilioActo.CODAUXILIOACTO);
                    if (aaMPE != null)
                    {
                        aaMPE.CODAUXILIOACTOFLUJO = pasoSiguiente.CODAUXILIOACTOFLUJO;
                        _pensionContexto.SaveChanges();
                    }
                }
                if (modelo.Firmar)
                {
                    // A null codReporte becomes 0. If no report is found, the exception aborts the
                    // transaction and undoes the detail and step changes above.
                    decimal codReporte1 = codReporte.GetValueOrDefault();
                    Reporte_MPE reporte = _pensionContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == codReporte1);
                    if (reporte == null)
                        throw new ApplicationException(string.Format("No se encontró un reporte que se pueda firmar. CodReporte: {0}", codReporte1));
                    reporte.REQUIEREFIRMADIGITAL = "S";
                    _pensionContexto.SaveChanges();
                    // A null CODPETICION becomes 0; a missing petition throws and rolls back
                    // everything, including the report flag.
                    decimal codPeticion = auxilioActo.CODPETICION.GetValueOrDefault();
                    Peticion_MPE peticion = _pensionContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codPeticion);
                    if (peticion == null)
                        throw new ApplicationException(string.Format("No se encontró una petición que se pueda firmar. CodPeticion: {0}", codPeticion));
                    peticion.ESTADO = "I";
                    // Every case-sensitive occurrence of the words Proyeccion, RevisionJuridica
                    // and RevisionAdministrativa in PARAMXML, and below in PETICION, is replaced
                    // with the matching value. All three keys must be in parametrosReporte, or the
                    // indexer throws KeyNotFoundException inside the transaction.
                    peticion.PARAMXML = peticion.PARAMXML.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    peticion.PETICION = peticion.PETICION.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);
                    _pensionContexto.SaveChanges();
                }
                // Reached only when no earlier step threw.
                ts.Commit();
            }
        }

        public Usuario_MH CargarUsuario(string usuario)
        {
            // Returns null when the user is not in this table.
            return _pensionContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
        }

        public Usuario_MFM CargarUsuarioGALBEDEX(string usuario)
        {
            // Reads a separate user table from CargarUsuario; returns null when the user is
            // absent.
            return _pensionContexto.Usuario_MFM.FirstOrDefault(x => x.USUARIO == usuario);
        }

        public List<Usuario_MH> CargarUsuarioLista(string rol)
        {
            // Users holding the given role; a user appears once for each matching role row.
            var query = from ru in _pensionContexto.RolUsuario_MH
                        join u in _pensionContexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                        where ru.ROL == rol
                        select u;
            return query.ToList();
        }

        /// <summary>
        /// Same role lookup as CargarUsuarioLista, but over the GALBEDEX role and user tables.
        /// </summary>
        public List<Usuario_MFM> CargarUsuarioGALBEDEXLista(string rol)
        {
            var query = from ru in _pensionContexto.RolUsuario_MFM
                        join u in _pensionContexto.Usuario_MFM on ru.USUARIO equals u.USUARIO
                        where ru.ROL == rol
                        select u;
            return query.ToList();
        }

        /// <summary>
        /// Repeats only the first step of acceptance, with no transaction, no next step and no
        /// signing. The new state is taken from the model rather than fixed here, and a missing
        /// detail is ignored.
        /// </summary>
        public void InsertarAuxilioActoDevolucion(AuxilioActoDet_M modelo)
        {
            var objMPE = _pensionContexto.AuxilioActoDet_MPE.FirstOrDefault(x => x.CODAUXILIOACTODET == modelo.AuxilioActoDetActual.CODAUXILIOACTODET);
            if (objMPE != null)
            {
                objMPE.ESTADO = modelo.AuxilioActoDetActual.ESTADO;
                objMPE.FECHA = DateTime.Now;
                objMPE.USUARIO = Motor.Certificado.Usuario;
                objMPE.OBSERVACIONES = modelo.AuxilioActoDetActual.OBSERVACIONES;
                _pensionContexto.SaveChanges();
            }
        }

        public AuxilioRecurso_MPE SeleccionarAuxilioRecurso(decimal codAuxilioRecurso)
        {
            return _pensionContexto.AuxilioRecurso_MPE.FirstOrDefault(x => x.CODAUXILIORECURSO == codAuxilioRecurso);
        }

        public List<AuxilioRecurso_MPE> SeleccionarAuxilioRecursoLista(decimal codAuxilioActo)
        {
            return _pensionContexto.AuxilioRecurso_MPE.Where(x => x.CODAUXILIOACTO == codAuxilioActo).ToList();
        }

        public void InsertarAuxilioRecurso(AuxilioRecurso_MPE modelo)
        {
            // The key is max plus one, as for details: with a maximum of 7, the new resource gets
            // 8. Any key the caller set on modelo is overwritten.
            decimal codigo = 0;
            if (_pensionContexto.AuxilioRecurso_MPE.Any())
                codigo = _pensionContexto.AuxilioRecurso_MPE.Max(x => x.CODAUXILIORECURSO);
            modelo.CODAUXILIORECURSO = ++codigo;
            _pensionContexto.AuxilioRecurso_MPE.Add(modelo);
            _pensionContexto.SaveChanges();
        }

        /// <summary>
        /// Only the file name and path columns are stored; no file is touched here. An unknown code
        /// is ignored.
        /// </summary>
        public void ActualizarAuxilioActo(decimal codAuxilioActo, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            var auxilioActoMPE = _pensionContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == codAuxilioActo);
            if (auxilioActoMPE != null)
            {
                auxilioActoMPE.NOMBREARCHIVOORIGINAL = nombreArchivoOriginal;
                auxilioActoMPE.NOMBREARCHIVO = nombreArchivo;
                auxilioActoMPE.RUTA = ruta;
                _pensionContexto.SaveChanges();
            }
        }

        public List<AuxilioActoDetItem_M> SeleccionarAuxilioActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacion)
        {
            // If several acts match, FirstOrDefault takes one of them with no ordering given, and
            // only that act's details are returned.
            var objMPE = _pensionContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPrestacion);
            if (objMPE != null)
                return SeleccionarAuxilioActoDetLista(objMPE.CODAUXILIOACTO);
            // When no act matches, an empty list is returned rather than null.
            return new List<AuxilioActoDetItem_M>();
        }

        public List<ProcesoPrestacionAuxilio_MPE> SeleccionarProcesoAuxilioLista(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // Plain filter on prestación and estado; the result is empty when nothing matches.
            return _pensionContexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODESTADOPRESTACION == codEstadoPrestacion).ToList();
        }
    }
}
