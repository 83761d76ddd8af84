/*
 * Data access for pension acts over a single pension context that every method shares and that is
 * created once and disposed with this object. Reads list acts with their current flow step, the
 * latest detail state and any notification, and label each detail row for display.
 * InsertarPensionActoAceptacion moves an act forward inside one transaction. It closes the current
 * detail, adds an "I" detail for the next step, points the act at that step, and can mark the
 * report and request for signing. Other writes (returns, resources, file data) save directly, and
 * new keys are the table maximum plus one.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace EvbeLio.PE.BD
{
    public class PensionActoBD : BaseBD
    {
        /// <summary>
        /// Every query and save goes through this one context, so entities it has returned stay
        /// tracked. A SaveChanges in any method also writes pending edits a caller made to entities
        /// that earlier calls on this instance returned.
        /// </summary>
        private Contexto.PensionContexto _pensionContexto;

        public PensionActoBD(Motor motor)
            : base(motor)
        {
            // Built from the same Motor given to the base class, whose Certificado.Usuario is
            // later stamped on updated details.
            _pensionContexto = new Contexto.PensionContexto(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionContexto.Dispose();
            }

            // Nulled on both dispose paths, so any data method called after Dispose fails on the
            // null context.
            _pensionContexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Actos de la prestación con su paso; el estado de cada acto es el de su detalle más reciente y se trae
        /// su notificación. Con soloPasofinal "S" solo quedan los actos del paso final.
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.PensionActoItem_M_TO> SeleccionarPensionActoLista(decimal codPrestacion, string soloPasofinal = "")
        {
            // Inner join, so an act whose CODPENSIONACTOFLUJO has no flow row is left out. ToList
            // runs the query before the loop adds its per-item lookups.
            var lista = (from aa in _pensionContexto.PensionActo_MPE
                         join aaf in _pensionContexto.PensionActoFlujo_MPE on aa.CODPENSIONACTOFLUJO equals aaf.CODPENSIONACTOFLUJO
                         where aa.CODPRESTACION == codPrestacion
                         select new FendaNo.Modelo.PE.TO.PensionActoItem_M_TO
                         {
                             CodPensionActo = aa.CODPENSIONACTO,
                             PensionActo = aa,
                             EsPasoFinal = aaf.ESPASOFINAL,
                             Paso = aaf.PASO
                         }).ToList();

            foreach (var item in lista)
            {
                // Runs one query per act and takes the detail with the highest CODPENSIONACTODET
                // as the current one. Example: details 10 "A" and 14 "I" give "I"; an act with no
                // details gets null.
                item.EstadoAADet = _pensionContexto.PensionActoDet_MPE.Where(x => x.CODPENSIONACTO == item.CodPensionActo).OrderByDescending(x => x.CODPENSIONACTODET).FirstOrDefault()?.ESTADO;
                // Takes the first notification for this prestación and act. No ordering is given,
                // so with several matches the code does not fix which one is used.
                item.ActoNotifPension = _pensionContexto.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == item.CodPensionActo);
                // Without a notification, EstadoNotificacion keeps its default and no state query
                // runs.
                if (item.ActoNotifPension != null)
                    item.EstadoNotificacion = _pensionContexto.ActoNotifEstado_MPE.Where(x => x.CODACTONOTIFESTADO == item.ActoNotifPension.CODACTONOTIFESTADO).Select(x => x.ACTONOTIFESTADO).FirstOrDefault();
            }

            // Filters in memory after all lookups have run. Any value other than "S", including
            // the default "", keeps every act.
            if (soloPasofinal == "S") lista = lista.Where(x => x.EsPasoFinal == "S").ToList();

            return lista;
        }

        public FendaNo.Modelo.PE.PensionActo_MPE SeleccionarPensionActo(decimal codPensionActo)
        {
            return _pensionContexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == codPensionActo);
        }

        public bool ExisteRecurso(decimal codPensionActo)
        {
            return _pensionContexto.PensionRecurso_MPE.Any(x => x.CODPENSIONACTO == codPensionActo);
        }

        public List<FendaNo.Modelo.PE.PensionActoDet_MPE> SeleccionarPensionActoDetLista(decimal codPrestacion, string estado = "")
        {
            // An empty estado turns the state condition off inside the SQL. The join means acts
            // with no detail rows contribute nothing.
            var query =
                from aa in _pensionContexto.PensionActo_MPE
                join aad in _pensionContexto.PensionActoDet_MPE on aa.CODPENSIONACTO equals aad.CODPENSIONACTO
                where aa.CODPRESTACION == codPrestacion
                    && (estado == "" || aad.ESTADO == estado)
                select aad;

            return query.ToList();
        }

        /// <summary>
        /// Overload chosen by its single parameter, an act code rather than a prestación code.
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.PensionActoDetItem_M_TO> SeleccionarPensionActoDetLista(decimal codPensionActo)
        {
            var query =
                from pad in _pensionContexto.PensionActoDet_MPE
                join paf in _pensionContexto.PensionActoFlujo_MPE on pad.CODPENSIONACTOFLUJO equals paf.CODPENSIONACTOFLUJO
                where pad.CODPENSIONACTO == codPensionActo
                select new FendaNo.Modelo.PE.TO.PensionActoDetItem_M_TO
                {
                    PensionActoDet = pad,
                    PensionActoFlujo = paf
                };

            // Materialized first because Estado is a display label set in memory, not a column.
            var resultado = query.ToList();

            // Example of the fallback: ESTADO "I" with PASOFOMAG null matches neither "I" branch,
            // is not "D" or "A", and gets "".
            foreach (var item in resultado)
            {
                // The order of these checks matters. A step in "A" on an GALBEDEX step shows as
                // accepted by GALBEDEX even if PASOFIRMA is also "S". "D" applies whatever the flow
                // flags are, and any unmatched combination gives an empty label.
                if (item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "N")
                    item.Estado = "Iniciado";
                else if (item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "S")
                    item.Estado = "Esperando respuesta del GALBEDEX";
                else if (item.PensionActoDet.ESTADO == "D")
                    item.Estado = "Devuelto";
                else if (item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFOMAG == "S")
                    item.Estado = "Aceptado por GALBEDEX";
                else if (item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFIRMA == "S")
                    item.Estado = "En proceso de firmas";
                else if (item.PensionActoDet.ESTADO == "A")
                    item.Estado = "Aceptado";
                else
                    item.Estado = "";
            }
            return resultado;
        }

        /// <summary>
        /// Returns every flow step unfiltered.
        /// </summary>
        public List<FendaNo.Modelo.PE.PensionActoFlujo_MPE> SeleccionarPensionActoFlujoLista()
        {
            return _pensionContexto.PensionActoFlujo_MPE.ToList();
        }

        public FendaNo.Modelo.PE.PensionAsignacionDet_MPE SeleccionarPensionAsignacionDet(decimal codPrestacion, decimal codPensionAsignacion)
        {
            return _pensionContexto.PensionAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                    && x.CODPENSIONASIGNACION == codPensionAsignacion);
        }

        public FendaNo.Modelo.PE.Peticion_MPE SeleccionarPeticion(decimal codPeticion)
        {
            return _pensionContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codPeticion);
        }

        public void InsertarPensionActoAceptacion(FendaNo.Modelo.PE.TO.PensionActoDet_M_TO modelo, FendaNo.Modelo.PE.PensionActoFlujo_MPE pasoSiguiente, FendaNo.Modelo.PE.PensionActo_MPE pensionActo, Dictionary<string, string> parametrosReporte, decimal? codReporte)
        {
            // Each SaveChanges below runs inside this transaction. If any step throws, Commit is
            // never reached and disposing the transaction without a commit rolls back all four
            // kinds of change together.
            using (var db = _pensionContexto.Database.BeginTransaction())
            {
                // If the current detail is not found, its update is skipped silently and the next
                // step and signing still run.
                var detalle = _pensionContexto.PensionActoDet_MPE.FirstOrDefault(x => x.CODPENSIONACTODET == modelo.PensionActoDetActual.CODPENSIONACTODET);
                if (detalle != null)
                {
                    detalle.ESTADO = modelo.PensionActoDetActual.ESTADO;
                    // Date and user come from the server clock and the Motor's certificate, not
                    // from the model.
                    detalle.FECHA = DateTime.Now;
                    detalle.USUARIO = Motor.Certificado.Usuario;
                    detalle.OBSERVACIONES = modelo.PensionActoDetActual.OBSERVACIONES;
                    _pensionContexto.SaveChanges();
                }

                // A null pasoSiguiente means no further step, so only the current detail changes.
                if (pasoSiguiente != null)
                {
                    // Key is the table maximum plus one, starting at 0 when the table is empty so
                    // the first key is 1. Example: max 57 gives 58, because the prefix increment
                    // in the initializer applies before assignment.
                    decimal codPensionActoDet = 0;
                    if (_pensionContexto.PensionActoDet_MPE.Any())
                        codPensionActoDet = _pensionContexto.PensionActoDet_MPE.Max(x => x.CODPENSIONACTODET);

                    FendaNo.Modelo.PE.PensionActoDet_MPE actoDetSiguiente = new FendaNo.Modelo.PE.PensionActoDet_MPE()
                    {
                        CODPENSIONACTODET = ++codPensionActoDet,
                        CODPENSIONACTO = modelo.PensionActoDetActual.CODPENSIONACTO,
                        CODPENSIONACTOFLUJO = pasoSiguiente.CODPENSIONACTOFLUJO,
                        ESTADO = "I",
                        USUARIOASIGNADO = modelo.UsuarioAsignado
                    };

                    _pensionContexto.PensionActoDet_MPE.Add(actoDetSiguiente);
                    // The new detail is saved before the act is moved, so both appear in the same
                    // transaction in that order.
                    _pensionContexto.SaveChanges();

                    // The act is re-read from the context by key, and the passed-in object is not
                    // modified. The update therefore lands on a tracked entity.
                    // SeleccionarPensionActoLista joins on this CODPENSIONACTOFLUJO to show the
                    // act's step.
                    var ptoActo = _pensionContexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == pensionActo.CODPENSIONACTO);
                    if (ptoActo != null)
                    {
                        ptoActo.CODPENSIONACTOFLUJO = pasoSiguiente.CODPENSIONACTOFLUJO;
                        _pensionContexto.SaveChanges();
                    }
                }

                if (modelo.Firmar)
                {
                    // A null codReporte becomes 0 and is used as the key. When no report matches,
                    // the exception aborts the whole transaction.
                    decimal codigo = codReporte.GetValueOrDefault();
                    FendaNo.Modelo.PE.TO.Reporte_MPE_TO reporte = _pensionContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == codigo);
                    if (reporte == null)
                        throw new ApplicationException(string.Format("No se encontró un reporte que se pueda firmar. CodReporte: {0}", codigo));

                    reporte.REQUIEREFIRMADIGITAL = "S";
                    _pensionContexto.SaveChanges();

                    // The request code comes from the passed-in pensionActo, not the re-read one,
                    // and null becomes 0.
                    codigo = pensionActo.CODPETICION.GetValueOrDefault();
                    FendaNo.Modelo.PE.Peticion_MPE peticion = _pensionContexto.Peticion_MPE.FirstOrDefault(x => x.CODPETICION == codigo);
                    if (peticion == null)
                        throw new ApplicationException(string.Format("No se encontró una petición que se pueda firmar. CodPeticion: {0}", codigo));

                    // The request is set back to "I" alongside the text substitutions below.
                    peticion.ESTADO = "I";

                    // String.Replace swaps every case-sensitive occurrence of each literal word
                    // for the dictionary value, in both PARAMXML and PETICION. All three keys must
                    // be present, or a KeyNotFoundException rolls everything back. A Proyeccion
                    // value that itself contains "RevisionJuridica" is rewritten again by the next
                    // line.
                    peticion.PARAMXML = peticion.PARAMXML.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PARAMXML = peticion.PARAMXML.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    peticion.PETICION = peticion.PETICION.Replace("Proyeccion", parametrosReporte["Proyeccion"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionJuridica", parametrosReporte["RevisionJuridica"]);
                    peticion.PETICION = peticion.PETICION.Replace("RevisionAdministrativa", parametrosReporte["RevisionAdministrativa"]);

                    _pensionContexto.SaveChanges();
                }

                // Commit comes only after the detail, act, report and request changes have all
                // been saved.
                db.Commit();
            }
        }

        /// <summary>
        /// First user with this exact name from Usuario_MH, or null.
        /// </summary>
        public EvbeLio.FM.Modelo.Usuario_MH CargarUsuario(string usuario)
        {
            return _pensionContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>
        /// Same lookup against Usuario_MFM.
        /// </summary>
        public FM.Modelo.Usuario_MFM CargarUsuarioGALBEDEX(string usuario)
        {
            return _pensionContexto.Usuario_MFM.FirstOrDefault(x => x.USUARIO == usuario);
        }

        /// <summary>
        /// Users holding the role, via an inner join on user name. A user appears once per matching
        /// role row.
        /// </summary>
        public List<EvbeLio.FM.Modelo.Usuario_MH> CargarUsuarioLista(string rol)
        {
            var query =
                from ru in _pensionContexto.RolUsuario_MH
                join u in _pensionContexto.Usuario_MH on ru.USUARIO equals u.USUARIO
                where ru.ROL == rol
                select u;

            return query.ToList();
        }

        /// <summary>
        /// Same role join over the RolUsuario_MFM and Usuario_MFM tables.
        /// </summary>
        public List<EvbeLio.FM.Modelo.Usuario_MFM> CargarUsuarioGALBEDEXLista(string rol)
        {
            var query =
                from ru in _pensionContexto.RolUsuario_MFM
                join u in _pensionContexto.Usuario_MFM on ru.USUARIO equals u.USUARIO
                where ru.ROL == rol
                select u;

            return query.ToList();
        }

        /// <summary>
        /// Only updates the current detail with whatever state the model carries. It runs without
        /// an explicit transaction, creates no new detail and leaves the act's flow step unchanged.
        /// </summary>
        public void InsertarPensionActoDevolucion(FendaNo.Modelo.PE.TO.PensionActoDet_M_TO modelo)
        {
            var detalle = _pensionContexto.PensionActoDet_MPE.FirstOrDefault(x => x.CODPENSIONACTODET == modelo.PensionActoDetActual.CODPENSIONACTODET);
            if (detalle != null)
            {
                detalle.ESTADO = modelo.PensionActoDetActual.ESTADO;
                detalle.FECHA = DateTime.Now;
                detalle.USUARIO = Motor.Certificado.Usuario;
                detalle.OBSERVACIONES = modelo.PensionActoDetActual.OBSERVACIONES;
                _pensionContexto.SaveChanges();
            }
        }

        /// <summary>
        /// First resource with this code, or null.
        /// </summary>
        public FendaNo.Modelo.PE.PensionRecurso_MPE SeleccionarPensionRecurso(decimal codPensionRecurso)
        {
            return _pensionContexto.PensionRecurso_MPE.FirstOrDefault(x => x.CODPENSIONRECURSO == codPensionRecurso);
        }

        public List<FendaNo.Modelo.PE.PensionRecurso_MPE> SeleccionarPensionRecursoLista(decimal codPensionActo)
        {
            return _pensionContexto.PensionRecurso_MPE.Where(x => x.CODPENSIONACTO == codPensionActo).ToList();
        }

        /// <summary>
        /// Same maximum-plus-one key rule as details. Any CODPENSIONRECURSO the caller set is
        /// overwritten, so an empty table yields 1.
        /// </summary>
        public void InsertarPensionRecurso(FendaNo.Modelo.PE.PensionRecurso_MPE modelo)
        {
            decimal codPensionRecurso = 0;
            if (_pensionContexto.PensionRecurso_MPE.Any())
                codPensionRecurso = _pensionContexto.PensionRecurso_MPE.Max(x => x.CODPENSIONRECURSO);

            modelo.CODPENSIONRECURSO = ++codPensionRecurso;
            _pensionContexto.PensionRecurso_MPE.Add(modelo);
            _pensionContexto.SaveChanges();
        }

        /// <summary>
        /// Stores the file metadata on the act, or does nothing if the act does not exist.
        /// </summary>
        public void ActualizarPensionActo(decimal codPensionActo, string nombreArchivoOriginal, string nombreArchivo, string ruta)
        {
            FendaNo.Modelo.PE.PensionActo_MPE acto = _pensionContexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == codPensionActo);
            if (acto != null)
            {
                acto.NOMBREARCHIVOORIGINAL = nombreArchivoOriginal;
                acto.NOMBREARCHIVO = nombreArchivo;
                acto.RUTA = ruta;
                _pensionContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Uses the first act for the prestación and process. If none exists, it returns an empty
        /// list rather than null, so callers can iterate without a check.
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.PensionActoDetItem_M_TO> SeleccionarPensionActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacionPension)
        {
            FendaNo.Modelo.PE.PensionActo_MPE acto = _pensionContexto.PensionActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);
            if (acto != null)
                return SeleccionarPensionActoDetLista(acto.CODPENSIONACTO);
            else
                return new List<FendaNo.Modelo.PE.TO.PensionActoDetItem_M_TO>();
        }

        /// <summary>
        /// Processes of the prestación that are in the given pension state.
        /// </summary>
        public List<FendaNo.Modelo.PE.ProcesoPrestacionPension_MPE> SeleccionarProcesoPensionLista(decimal codPrestacion, decimal codEstadoPrestacionPension)
        {
            return _pensionContexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODESTADOPRESTACIONPENSION == codEstadoPrestacionPension).ToList();
        }

        /// <summary>
        /// Same lookup SeleccionarPensionActoLista uses for each act's notification, and likewise
        /// with no ordering among several matches.
        /// </summary>
        public FendaNo.Modelo.PE.ActoNotifPension_MPE ObtenerNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            return _pensionContexto.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONACTO == codActo);
        }
    }
}
