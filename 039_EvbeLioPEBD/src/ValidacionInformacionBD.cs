/*
 * Copies an employee's or affiliate's benefit records into a set of external (Ext) tables and
 * reads them back, alongside a few lookups of employee, work-situation, vinculación and teacher
 * data. Two Entity Framework contexts built from the same Motor share the work: _contexto serves
 * employee, situación laboral, vinculación and docente queries, and _contextoExterna serves
 * prestaciones, respuestas, pagos de cesantía, afiliados, novedades periódicas and embargos in
 * both regular and Ext form. Each Seleccionar...Lista method takes a flag that picks the regular
 * or the Ext tables, and maps Ext rows back to the regular types so callers get one shape either
 * way. Eliminar... methods delete the Ext rows for a key and Insertar... methods map regular rows
 * to Ext rows, number them and save, each method calling SaveChanges on its own. Deletions of
 * respuestas, novedades and embargos find their rows by joining to the Ext parent table, so they
 * must run before the parent rows are deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using Afiliado_MPE = FendaNo.Modelo.PE.TO.Afiliado_MPE_TO;
using Embargo_MPE = FendaNo.Modelo.PE.TO.Embargo_MPE_TO;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using NovPeriodica_MPE = FendaNo.Modelo.PE.TO.NovPeriodica_MPE_TO;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using RespuestaPrestacion_MPE = EvbeLio.PE.Modelo.RespuestaPrestacion_MPE;
using SituacionLaboral_MPE = EvbeLio.PE.Modelo.SituacionLaboral_MPE;
using AfiliadoExt_MFM = FendaNo.Modelo.PE.TO.AfiliadoExt_MFM_TO;
using EmbargoExt_MFM = FendaNo.Modelo.PE.TO.EmbargoExt_MFM_TO;
using NovPeriodicaExt_MFM = FendaNo.Modelo.PE.TO.NovPeriodicaExt_MFM_TO;
using PrestacionInformacionExt_MPE = FendaNo.Modelo.PE.TO.PrestacionInformacionExt_MPE_TO;
using PagoCesantiaExt_MCL = EvbeLio.PP.Modelo.PagoCesantiaExt_MCL;
using Vinculacion_MPP = EvbeLio.PP.Modelo.Vinculacion_MPP;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Data-access class derived from BaseBD; it owns two contexts for its whole lifetime and
    /// releases them in Dispose.
    /// </summary>
    public class ValidacionInformacionBD : BaseBD
    {
        /// <summary>
        /// Context for employee, work-situation, vinculación and docente tables.
        /// </summary>
        private BDContextoPrestacionesEconomicas _contexto;
        /// <summary>
        /// Context for prestaciones, afiliados and their Ext copies; used by every read, delete and
        /// insert of benefit data, including the regular (non-Ext) reads.
        /// </summary>
        private PrestacionExternaContexto _contextoExterna;


        #region Constructor
        /// <summary>
        /// Both contexts are created here from the Motor passed to the base class, so they share
        /// the same database engine for the lifetime of this object.
        /// </summary>
        public ValidacionInformacionBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new BDContextoPrestacionesEconomicas(Motor);
            _contextoExterna = new PrestacionExternaContexto(Motor);
        }

        /// <summary>
        /// Both contexts are disposed only on an explicit dispose (disposing true); on the
        /// finalizer path the fields are just cleared, because the contexts are managed objects
        /// with their own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
                _contextoExterna.Dispose();
            }
            // Clearing the fields makes any later call on this object fail with a null reference,
            // not reuse a disposed context.
            _contexto = null;
            _contextoExterna = null;

            // The base class is disposed last, after the contexts that were built from its Motor.
            base.Dispose(disposing);
        }
        #endregion


        #region Consultas Temporales

        /// <summary>
        /// Returns the first Empleado row with the given code, or null when there is none.
        /// </summary>
        public Empleado SeleccionarEmpleado(decimal codEmpleado)
        {
            Empleado empleado = _contexto.Empleado.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
            return (empleado);
        }

        /// <summary>
        /// Returns the first SituacionLaboral_MPE row for the employee, or null when there is none.
        /// </summary>
        public SituacionLaboral_MPE ObtenerSituacionLaboralEmpleado(decimal codEmpleado)
        {
            SituacionLaboral_MPE situacionLaboral = _contexto.SituacionLaboral_MPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
            return (situacionLaboral);
        }

        /// <summary>
        /// Same lookup as ObtenerSituacionLaboralEmpleado but reads SituacionLaboralDoc_MPE and
        /// converts the row to the regular SituacionLaboral_MPE type.
        /// </summary>
        public SituacionLaboral_MPE ObtenerSituacionLaboralEmpleadoNuevoMetodo(decimal codEmpleado)
        {
            // The null-conditional operator skips the conversion when no row matches, so the
            // method returns null, not an exception.
            SituacionLaboral_MPE situacionLaboral = _contexto.SituacionLaboralDoc_MPE.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault()?.ConvertirSituacionLaboralNormal();
            return (situacionLaboral);
        }

        /// <summary>
        /// Returns all prestaciones económicas of the employee, from the regular table when
        /// informacionExterna is false and from the Ext table otherwise.
        /// </summary>
        public List<PrestacionEconomica_MPE> SeleccionarPrestacionEconomicaLista(decimal codEmpleado, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                // The regular rows are also read through _contextoExterna, not _contexto.
                List<PrestacionEconomica_MPE> lista = _contextoExterna.PrestacionEconomica_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return (lista);
            }
            else
            {
                // Ext rows are turned into PrestacionEconomica_MPE by MapearPE so the return type
                // is the same for both branches.
                List<PrestacionEconomicaExt_MPE> lista = _contextoExterna.PrestacionEconomicaExt_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return (MapearPE.PrestacionEconomicaMap(lista));
            }
        }

        /// <summary>
        /// Prestación información has no employee filter of its own here; rows are found by joining
        /// to their prestación económica and filtering that on the employee code.
        /// </summary>
        public List<PrestacionInformacion_MPE> SeleccionarPrestacionInformacionLista(decimal codEmpleado, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                // The join and filter run as one query in the database; only the matching
                // información rows are returned.
                IQueryable<PrestacionInformacion_MPE> queryFinal = from pi in _contextoExterna.PrestacionInformacion_MPE
                                                                   join pe in _contextoExterna.PrestacionEconomica_MPE on pi.CODPRESTACIONECONOMICA equals pe.CODPRESTACIONECONOMICA
                                                                   where pe.CODEMPLEADO == codEmpleado
                                                                   select pi;
                List<PrestacionInformacion_MPE> lista = queryFinal.ToList();
                return (lista);
            }
            else
            {
                IQueryable<PrestacionInformacionExt_MPE> queryFinal = from pi in _contextoExterna.PrestacionInformacionExt_MPE
                                                                      join pe in _contextoExterna.PrestacionEconomicaExt_MPE on pi.CODPRESTACIONECONOMICA equals pe.CODPRESTACIONECONOMICA
                                                                      where pe.CODEMPLEADO == codEmpleado
                                                                      select pi;
                List<PrestacionInformacionExt_MPE> lista = queryFinal.ToList();
                return (MapearPE.PrestacionInformacionMap(lista));
            }
        }

        /// <summary>
        /// Same join pattern as the información query: respuestas are picked through their
        /// prestación económica's CODEMPLEADO, in the regular or Ext tables according to the flag.
        /// </summary>
        public List<RespuestaPrestacion_MPE> SeleccionarRespuestaPrestacionLista(decimal codEmpleado, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                IQueryable<RespuestaPrestacion_MPE> queryFinal = from r in _contextoExterna.RespuestaPrestacion_MPE
                                                                 join pe in _contextoExterna.PrestacionEconomica_MPE on r.CODPRESTACIONECONOMICA equals pe.CODPRESTACIONECONOMICA
                                                                 where pe.CODEMPLEADO == codEmpleado
                                                                 select r;
                return (queryFinal.ToList());
            }
            else
            {
                // In the Ext branch the parent must also be an Ext prestación, so respuestas whose
                // Ext prestación is missing are not returned.
                IQueryable<RespuestaPrestacionExt_MPE> queryFinal = from r in _contextoExterna.RespuestaPrestacionExt_MPE
                                                                    join pe in _contextoExterna.PrestacionEconomicaExt_MPE on r.CODPRESTACIONECONOMICA equals pe.CODPRESTACIONECONOMICA
                                                                    where pe.CODEMPLEADO == codEmpleado
                                                                    select r;
                List<RespuestaPrestacionExt_MPE> lista = queryFinal.ToList();
                return (MapearPE.RespuestaPrestacionMap(lista));
            }
        }

        /// <summary>
        /// Reads pagos de cesantía directly by CODEMPLEADO; Ext rows are mapped back to
        /// PagoCesantia_MCL.
        /// </summary>
        public List<PagoCesantia_MCL> SeleccionarPagoCesantiaLista(decimal codEmpleado, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                List<PagoCesantia_MCL> lista = _contextoExterna.PagoCesantia_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return (lista);
            }
            else
            {
                List<PagoCesantiaExt_MCL> lista = _contextoExterna.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                return (MapearPE.PagoCesantiaMap(lista));
            }
        }

        /// <summary>
        /// Affiliates are keyed by document type plus document number, both of which must match; an
        /// empty result yields an empty list.
        /// </summary>
        public List<Afiliado_MPE> SeleccionarAfiliadoLista(decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                List<Afiliado_MPE> lista = _contextoExterna.Afiliado_MPE.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToList();
                return (lista);
            }
            else
            {
                List<AfiliadoExt_MFM> lista = _contextoExterna.AfiliadoExt_MFM.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToList();
                return (MapearPE.AfiliadoMap(lista));
            }
        }

        /// <summary>
        /// Novedades periódicas are found by joining to affiliates on CODAFILIADO and filtering on
        /// the affiliate's document type and number.
        /// </summary>
        public List<NovPeriodica_MPE> SeleccionarNovPeriodicaLista(decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                // If several affiliate rows share the same document, novedades of each of them are
                // returned; a novedad appears once per matching affiliate row.
                IQueryable<NovPeriodica_MPE> queryFinal = from a in _contextoExterna.Afiliado_MPE
                                                          join np in _contextoExterna.NovPeriodica_MPE on a.CODAFILIADO equals np.CODAFILIADO
                                                          where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                                                          select np;
                return (queryFinal.ToList());
            }
            else
            {
                IQueryable<NovPeriodicaExt_MFM> queryFinal = from a in _contextoExterna.AfiliadoExt_MFM
                                                             join np in _contextoExterna.NovPeriodicaExt_MFM on a.CODAFILIADO equals np.CODAFILIADO
                                                             where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                                                             select np;
                List<NovPeriodicaExt_MFM> lista = queryFinal.ToList();
                return (MapearPE.NovPeriodicaMap(lista));
            }
        }

        /// <summary>
        /// Embargos follow the same affiliate join as novedades periódicas, against the regular or
        /// Ext tables according to the flag.
        /// </summary>
        public List<Embargo_MPE> SeleccionarEmbargoLista(decimal codTipoDocumento, string numeroDocumento, bool informacionExterna = false)
        {
            if (informacionExterna == false)
            {
                IQueryable<Embargo_MPE> queryFinal = from a in _contextoExterna.Afiliado_MPE
                                                     join e in _contextoExterna.Embargo_MPE on a.CODAFILIADO equals e.CODAFILIADO
                                                     where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                                                     select e;
                return (queryFinal.ToList());
            }
            else
            {
                IQueryable<EmbargoExt_MFM> queryFinal = from a in _contextoExterna.AfiliadoExt_MFM
                                                        join e in _contextoExterna.EmbargoExt_MFM on a.CODAFILIADO equals e.CODAFILIADO
                                                        where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                                                        select e;
                List<EmbargoExt_MFM> lista = queryFinal.ToList();
                return (MapearPE.EmbargoMap(lista));
            }
        }






        /// <summary>
        /// Deletes every Ext prestación económica of the employee and saves at once; with no
        /// matches ToList gives an empty list and nothing is removed.
        /// </summary>
        public void EliminarPrestacionEconomicaExterna(decimal codEmpleado)
        {
            // Rows are loaded first because RemoveRange needs tracked entities to mark as deleted.
            List<PrestacionEconomicaExt_MPE> lista = _contextoExterna.PrestacionEconomicaExt_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            if (lista != null)
            {
                _contextoExterna.PrestacionEconomicaExt_MPE.RemoveRange(lista);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Ext prestación información rows are deleted directly by their own CODEMPLEADO, with no
        /// join to the prestación table.
        /// </summary>
        public void EliminarPrestacionInformacionExterna(decimal codEmpleado)
        {
            List<PrestacionInformacionExt_MPE> lista = _contextoExterna.PrestacionInformacionExt_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
            if (lista != null)
            {
                _contextoExterna.PrestacionInformacionExt_MPE.RemoveRange(lista);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Respuestas are located through the Ext prestación económica of the employee, so this
        /// must run before EliminarPrestacionEconomicaExterna; once the parents are gone the join
        /// finds nothing and the respuestas remain.
        /// </summary>
        public void EliminarRespuestaPrestacionExterna(decimal codEmpleado)
        {
            // Joined from the prestación side; only respuestas whose CODPRESTACIONECONOMICA
            // matches an Ext prestación of this employee are removed.
            IQueryable<RespuestaPrestacionExt_MPE> queryFinal = from pe in _contextoExterna.PrestacionEconomicaExt_MPE
                                                                join rp in _contextoExterna.RespuestaPrestacionExt_MPE on pe.CODPRESTACIONECONOMICA equals rp.CODPRESTACIONECONOMICA
                                                                where pe.CODEMPLEADO == codEmpleado
                                                                select rp;

            List<RespuestaPrestacionExt_MPE> lista = queryFinal.ToList();
            if (lista != null)
            {
                _contextoExterna.RespuestaPrestacionExt_MPE.RemoveRange(lista);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes every Ext pago de cesantía of the employee and saves.
        /// </summary>
        public void EliminarPagoCesantiaExterno(decimal codEmpleado)
        {
            // The query is passed straight to RemoveRange, which enumerates it and loads the rows
            // before marking them deleted.
            IQueryable<PagoCesantiaExt_MCL> queryFinal = from x in _contextoExterna.PagoCesantiaExt_MCL
                                                         where x.CODEMPLEADO == codEmpleado
                                                         select x;
            if (queryFinal != null)
            {
                _contextoExterna.PagoCesantiaExt_MCL.RemoveRange(queryFinal);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes the Ext affiliate rows for the document; EliminarNovPeriodicaExterna and
        /// EliminarEmbargoExterna join on these rows, so they must be called first.
        /// </summary>
        public void EliminarAfiliadoExterno(decimal codTipoDocumento, string numeroDocumento)
        {
            List<AfiliadoExt_MFM> lista = _contextoExterna.AfiliadoExt_MFM.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToList();
            if (lista != null)
            {
                _contextoExterna.AfiliadoExt_MFM.RemoveRange(lista);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Finds Ext novedades through the Ext affiliate with the given document and deletes them;
        /// nothing is found once the affiliate rows are deleted.
        /// </summary>
        public void EliminarNovPeriodicaExterna(decimal codTipoDocumento, string numeroDocumento)
        {
            IQueryable<NovPeriodicaExt_MFM> queryFinal = from a in _contextoExterna.AfiliadoExt_MFM
                                                         join np in _contextoExterna.NovPeriodicaExt_MFM on a.CODAFILIADO equals np.CODAFILIADO
                                                         where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                                                         select np;

            List<NovPeriodicaExt_MFM> lista = queryFinal.ToList();
            if (lista != null)
            {
                _contextoExterna.NovPeriodicaExt_MFM.RemoveRange(lista);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Same as the novedades deletion but for Ext embargos, also reached through the Ext
        /// affiliate.
        /// </summary>
        public void EliminarEmbargoExterno(decimal codTipoDocumento, string numeroDocumento)
        {
            IQueryable<EmbargoExt_MFM> queryFinal = from a in _contextoExterna.AfiliadoExt_MFM
                                                    join e in _contextoExterna.EmbargoExt_MFM on a.CODAFILIADO equals e.CODAFILIADO
                                                    where a.CODTIPODOCUMENTO == codTipoDocumento && a.NUMERODOCUMENTO == numeroDocumento
                                                    select e;

            List<EmbargoExt_MFM> lista = queryFinal.ToList();
            if (lista != null)
            {
                _contextoExterna.EmbargoExt_MFM.RemoveRange(lista);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Maps the regular prestaciones to Ext rows, numbers them and saves them in one
        /// SaveChanges.
        /// </summary>
        public void InsertarPrestacionEconomicaExterna(List<PrestacionEconomica_MPE> lista)
        {
            List<PrestacionEconomicaExt_MPE> listaInsert = lista.PrestacionEconomicaExtMap();
            if (listaInsert != null)
            {
                // CONSECUTIVO restarts at 1 on every call and follows list order: a list of three
                // rows gets 1, 2 and 3, and a second call numbers its rows from 1 again.
                int contCON = 1;
                foreach (PrestacionEconomicaExt_MPE item in listaInsert)
                    item.CONSECUTIVO = contCON++;

                _contextoExterna.PrestacionEconomicaExt_MPE.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Maps prestación información rows to Ext rows, numbers them from 1 in list order and
        /// saves.
        /// </summary>
        public void InsertarPrestacionInformacionExterna(List<PrestacionInformacion_MPE> lista)
        {
            List<PrestacionInformacionExt_MPE> listaInsert = lista.PrestacionInformacionExtMap();
            if (listaInsert != null)
            {
                int contCON = 1;
                foreach (PrestacionInformacionExt_MPE item in listaInsert)
                    item.CONSECUTIVO = contCON++;

                _contextoExterna.PrestacionInformacionExt_MPE.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Unlike the other inserts this takes the employee code, because each Ext respuesta is
        /// stamped with it before saving.
        /// </summary>
        public void InsertarRespuestaPrestacionExterna(List<RespuestaPrestacion_MPE> lista, decimal codEmpleado)
        {
            List<RespuestaPrestacionExt_MPE> listaInsert = lista.RespuestaPrestacionExtMap();
            if (listaInsert != null)
            {
                int contCON = 1;
                foreach (RespuestaPrestacionExt_MPE item in listaInsert)
                {
                    // Every row gets the same codEmpleado, whatever the source rows held; its
                    // CONSECUTIVO then follows list order from 1.
                    item.CODEMPLEADO = codEmpleado;
                    item.CONSECUTIVO = contCON++;
                }

                _contextoExterna.RespuestaPrestacionExt_MPE.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Maps pagos de cesantía to Ext rows, numbers them from 1 in list order and saves.
        /// </summary>
        public void InsertarPagoCesantiaExterna(List<PagoCesantia_MCL> lista)
        {
            List<PagoCesantiaExt_MCL> listaInsert = lista.PagoCesantiaExtMap();
            if (listaInsert != null)
            {
                int contCON = 1;
                foreach (PagoCesantiaExt_MCL item in listaInsert)
                    item.CONSECUTIVO = contCON++;

                _contextoExterna.PagoCesantiaExt_MCL.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Maps affiliates to Ext rows, numbers them from 1 in list order and saves; novedades and
        /// embargos read later through the Ext tables are found by joining to these rows on
        /// CODAFILIADO.
        /// </summary>
        public void InsertarAfiliadoExterna(List<Afiliado_MPE> lista)
        {
            List<AfiliadoExt_MFM> listaInsert = lista.AfiliadoExtMap();
            if (listaInsert != null)
            {
                int contCON = 1;
                foreach (AfiliadoExt_MFM item in listaInsert)
                    item.CONSECUTIVO = contCON++;

                _contextoExterna.AfiliadoExt_MFM.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Maps novedades periódicas to Ext rows, numbers them from 1 in list order and saves.
        /// </summary>
        public void InsertarNovPeriodicaExterna(List<NovPeriodica_MPE> lista)
        {
            List<NovPeriodicaExt_MFM> listaInsert = lista.NovPeriodicaExtMap();
            if (listaInsert != null)
            {
                int contCON = 1;
                foreach (NovPeriodicaExt_MFM item in listaInsert)
                    item.CONSECUTIVO = contCON++;

                _contextoExterna.NovPeriodicaExt_MFM.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }

        /// <summary>
        /// Maps embargos to Ext rows, numbers them from 1 in list order and saves.
        /// </summary>
        public void InsertarEmbargoExterna(List<Embargo_MPE> lista)
        {
            List<EmbargoExt_MFM> listaInsert = lista.EmbargoExtMap();
            if (listaInsert != null)
            {
                int contCON = 1;
                foreach (EmbargoExt_MFM item in listaInsert)
                    item.CONSECUTIVO = contCON++;

                _contextoExterna.EmbargoExt_MFM.AddRange(listaInsert);
                _contextoExterna.SaveChanges();
            }
        }


        /// <summary>
        /// Reads the employee's Ext pagos de cesantía and maps them to the regular type; gives the
        /// same result as SeleccionarPagoCesantiaLista with informacionExterna true.
        /// </summary>
        public List<PagoCesantia_MCL> SeleccionarPagosCesantiasExternas(decimal codEmpleado)
        {
            List<PagoCesantia_MCL> lista = _contextoExterna.PagoCesantiaExt_MCL.Where(x => x.CODEMPLEADO == codEmpleado).ToList().PagoCesantiaMap();
            return (lista);
        }

        /// <summary>
        /// Returns the latest confirmed retirement date among the employee's vinculaciones, or null
        /// when none has one.
        /// </summary>
        public DateTime? FechaRetiroMaxima(decimal codEmpleado)
        {
            // Only rows with a retirement date and RETIROCONFIRMADO equal to 'S' count;
            // unconfirmed or open vinculaciones are ignored.
            List<Vinculacion_MPP> listaVinculaciones = _contexto.Vinculacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado
                                                                                    && x.RETIROFECHA.HasValue == true
                                                                                    && x.RETIROCONFIRMADO == 'S').ToList();
            // Sorting ascending and taking the last row gives the maximum: for three retirements
            // the last after sorting is the latest; an empty list yields null through
            // LastOrDefault.
            DateTime? fechaMax = listaVinculaciones?.OrderBy(x => x.RETIROFECHA.Value)?.LastOrDefault()?.RETIROFECHA;
            return (fechaMax);
        }

        /// <summary>
        /// Returns the docente record tied to the employee's vinculación with the latest
        /// FECHAINGRESOEMPRESA, or null when the employee has no docente row.
        /// </summary>
        public Docente_MPP SeleccionarDocenteInfo(decimal codEmpleado)
        {
            // The join keeps each docente together with its vinculación so the entry date can be
            // used for ordering after the query.
            var query = from d in _contexto.Docente_MPP
                        join v in _contexto.Vinculacion_MPP on d.NUMVINCULACION equals v.NUMVINCULACION
                        where v.CODEMPLEADO == codEmpleado
                        select new { Docente = d, Vinculacion = v };

            // Ordering runs in memory after ToList; because OrderBy is stable, among vinculaciones
            // with the same entry date the one that came last from the query wins.
            var docente = query.ToList().OrderBy(x => x.Vinculacion.FECHAINGRESOEMPRESA).LastOrDefault()?.Docente;
            return (docente);
        }


        /// <summary>
        /// Anticipos pagados (estado 44) de la información externa (tablas Ext), con los tipos de prestación y trámite dados
        /// </summary>
        public List<Anticipo> SeleccionarAnticiposExternos(decimal codEmpleado, List<decimal> codTipoPrestacionLista, List<decimal> codTipoTramiteLista)
        {
            // Contains on the two code lists becomes an IN filter in SQL; if either list is empty
            // no row can match and an empty list is returned. The tipo de prestación name is
            // fetched in the same query.
            var lista = (from pe in _contextoExterna.PrestacionEconomicaExt_MPE
                         join tp in _contextoExterna.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                         where pe.CODEMPLEADO == codEmpleado && pe.CODESTADOPRESTACION == 44m
                         && codTipoPrestacionLista.Contains(pe.CODTIPOPRESTACION) && codTipoTramiteLista.Contains(pe.CODTIPOTRAMITE)
                         select new { pe, tp.TIPOPRESTACION }).ToList();
            // The Ext prestaciones are mapped in one batch, so the result follows the order of the
            // mapped list.
            var prestacionLista = MapearPE.PrestacionEconomicaMap(lista.Select(x => x.pe).ToList());
            // Each mapped prestación is paired by index with the TIPOPRESTACION of the row at the
            // same position, which requires the mapping to give exactly one output per input in
            // the same order.
            return lista.Select((x, i) => new Anticipo { PrestacionEconomica_MPE = prestacionLista[i], TIPOPRESTACION = x.TIPOPRESTACION }).ToList();
        }

        #endregion


     }
}
