/*
 * Builds severance-interest views over liquidations, prescriptions and finished economic benefits,
 * each reduced to an employee, a code and a request date, all bounded by a period.
 * ListadoEmpleadoMultiEntidad compares these rows with the entities each employee's benefits are
 * assigned to, and lists employees tied to entities outside their own codes.
 * ConsultarPrestacionMultiEntidad picks one employee's latest code, ConsultarLiquidaciones pages
 * liquidations, and ConsultarValoresLiquidacionInt sums balances for assignment candidates.
 * Queries run on the shared _contexto and filter bindings with the lists from
 * ConsultarEstadoVinculacion and ConsultarTipoRegimenPrestamo. ConsultarDetalleEmpleados reads
 * employee details through its own context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.CL.Modelo;
using System.Data;
using System.Data.SqlClient;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using static EvbeLio.CL.Modelo.Candidato_M;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.CL.BD
{
    public partial class InteresesCesantiasBD : BaseBD
    {


        /// <summary>
        /// Returns one entry per employee who has an assigned entity missing from that employee's
        /// own codes, or an empty list when none match; validarMultiEntidad chooses which codes
        /// fill Entidades.
        /// </summary>
        public List<InfoEmpleadosMultiEntidad> ListadoEmpleadoMultiEntidad(decimal periodo, string validarMultiEntidad, decimal empleado)
        {
            List<InfoEmpleadosMultiEntidad> listaMultiEntidad = new List<InfoEmpleadosMultiEntidad>();

            // Both lists are loaded once and used through Contains in every query below, so only
            // bindings with these states and regimes are counted.
            List<decimal> estadoVinculacionLista = ConsultarEstadoVinculacion(1, 0);
            List<decimal> tipoRegLista = ConsultarTipoRegimenPrestamo(1, 0);

           
            // A confirmed retirement ("S") replaces the liquidation date with the retirement day,
            // so a retired employee's rows share that date.
            var qLiquidacionIntCes = from l in _contexto.LiquidacionIntCes_MFM
                                     join v in _contexto.EmpleadoEntidadActiva on l.NUMVINCULACION equals v.NUMVINCULACION
                                     where l.PERIODO <= periodo && estadoVinculacionLista.Contains(v.CODESTADOVINCULACION) && tipoRegLista.Contains(v.CODTIPOREG)
                                     select new
                                     {
                                         CODEMPLEADO = l.CODEMPLEADO,
                                         CODPRESTACIONECONOMICA = l.CODPRESTACIONECONOMICA,
                                         FechaSolicitud = v.RETIROFECHA.HasValue  && v.RETIROCONFIRMADO == "S" ? v.RETIROFECHA.GetValueOrDefault().Date : l.FECHA
                                     };
            
            // Prescriptions carry code zero and their cut-off date, taking the same property
            // names, order and types so they can be unioned with the other two queries.
            var qPrescripciones = ConsultarPrescripcionesTodos( periodo).Select(x => new
                        {
                            CODEMPLEADO = x.CODEMPLEADO,                            
                            CODPRESTACIONECONOMICA = decimal.Zero,
                            FechaSolicitud = x.FECHACORTE,                            
                        });            
                      

            // A benefit is counted by its registration year, or by its creation year when it has
            // no registration date, and must be at or before periodo.
            var qPrestaciones = from p in _contexto.PrestacionEconomica_MPE
                                join v in _contexto.EmpleadoEntidadActiva on p.NUMVINCULACION equals v.NUMVINCULACION
                                where p.ESTADO == "T" && ((p.FECHAREGISTRO.HasValue && p.FECHAREGISTRO.Value.Year <= periodo) || (!p.FECHAREGISTRO.HasValue &&  p.FECHACREACION.Year <= periodo)) && estadoVinculacionLista.Contains(v.CODESTADOVINCULACION) && tipoRegLista.Contains(v.CODTIPOREG)
                                select new
                                {
                                    CODEMPLEADO = p.CODEMPLEADO,
                                    CODPRESTACIONECONOMICA = p.CODPRESTACIONECONOMICA,
                                    FechaSolicitud = v.RETIROFECHA.HasValue && v.RETIROCONFIRMADO == "S" ? v.RETIROFECHA.GetValueOrDefault().Date : p.FECHASOLICITUD.HasValue ? p.FECHASOLICITUD.GetValueOrDefault() : p.FECHACREACION
                                };

            // Groups by employee and assigned entity, so each pair appears once; the entity code
            // sits in the CODPRESTACIONECONOMICA slot so it can be compared with the other rows'
            // codes, and its decimal FechaSolicitud is never used in the comparisons.
            var qMultiEntidad = from p in _contexto.PrestacionEconomica_MPE
                                join a in _contexto.AsignadoIntCesantias_MFM on p.CODPRESTACIONECONOMICA equals a.CODPRESTACION
                                join v in _contexto.EmpleadoEntidadActiva on p.NUMVINCULACION equals v.NUMVINCULACION
                                where p.ESTADO == "T" && ((p.FECHAREGISTRO.HasValue && p.FECHAREGISTRO.Value.Year <= periodo) || (!p.FECHAREGISTRO.HasValue && p.FECHACREACION.Year <= periodo)) && estadoVinculacionLista.Contains(v.CODESTADOVINCULACION) && tipoRegLista.Contains(v.CODTIPOREG)
                                group p by new { p.CODEMPLEADO, a.CODENTIDAD } into g
                                select new
                                {
                                    CODEMPLEADO = g.Key.CODEMPLEADO,
                                    CODPRESTACIONECONOMICA = g.Key.CODENTIDAD,
                                    FechaSolicitud = decimal.Zero
                                };
            // "S" returns the employee's own codes in Entidades; any other value returns the
            // unmatched entity codes instead.
            if (validarMultiEntidad == "S")
            {
                // Union drops rows equal in all three properties, so a code repeated on the same
                // date counts once.
                var qListaMultiEntidad = qLiquidacionIntCes
                                    .Union(qPrescripciones)
                                    .Union(qPrestaciones)                                   
                                    .ToList();
                // Collects every code an employee has, for the membership check in the join below.
                var qListaMultiEntidadFiltro = qListaMultiEntidad.GroupBy(x => x.CODEMPLEADO).Select(g => new
                {
                    g.Key,
                    Prestaciones = g.Select(x => x.CODPRESTACIONECONOMICA).ToList()
                });

                // Example: an employee with codes 31 and 0 and assigned entities 4 and 9 keeps
                // both entities, each pairs with both rows, and Entidades becomes 31, 0, 31, 0;
                // rows are not deduplicated after the join.
                listaMultiEntidad = (from ml in qMultiEntidad.ToList()
                                     join the in qListaMultiEntidad on ml.CODEMPLEADO equals the.CODEMPLEADO
                                     join lme in qListaMultiEntidadFiltro on ml.CODEMPLEADO equals lme.Key
                                     where (!the.CODPRESTACIONECONOMICA.Equals(ml.CODPRESTACIONECONOMICA))
                                     && !lme.Prestaciones.Contains(ml.CODPRESTACIONECONOMICA)
                                     select new
                                     {
                                         CODEMPLEADO = the.CODEMPLEADO,
                                         CODPRESTACIONECONOMICA = the.CODPRESTACIONECONOMICA,
                                         FechaSolicitud = the.FechaSolicitud
                                     }).ToList()
                                    .GroupBy(p => p.CODEMPLEADO)
                                    .Select(p => new InfoEmpleadosMultiEntidad()
                                    {
                                        Empleado = ConsultarDetalleEmpleados(p.Key),
                                        Entidades = p.Select(x => x.CODPRESTACIONECONOMICA).ToList()
                                    }).ToList();
            }
            else
            {                
                // Same union in another order; the order decides which row each group holds first.
                var qListaMultiEntidad = qPrestaciones
                                    .Union(qPrescripciones)
                                    .Union(qLiquidacionIntCes)
                                    .ToList()                                    
                                    .GroupBy(g => g.CODEMPLEADO)
                                    .Select(g => new
                                    {
                                        g.Key,
                                        Prestaciones = g.ToList(),
                                        EntidadesValidas = g.Select(x => x.CODPRESTACIONECONOMICA).ToList(),

                                    });

                

                // Entidades holds only the first row's code, while EntidadesValidas holds all
                // codes of the employee.
                var qListaEntidades = from l in qListaMultiEntidad.ToList()
                                      select new
                                      {
                                          Empleado = l.Key,
                                          Entidades = l.Prestaciones.FirstOrDefault().CODPRESTACIONECONOMICA,
                                          EntidadesValidas = l.EntidadesValidas
                                      };

                // Keeps assigned entities that are neither the first code nor any other code of
                // the employee; an employee with no assigned entity is absent from the result.
                listaMultiEntidad = (from the in qListaEntidades
                                     join ml in qMultiEntidad.ToList() on the.Empleado equals ml.CODEMPLEADO
                                     where (!ml.CODPRESTACIONECONOMICA.Equals(the.Entidades)) && !the.EntidadesValidas.Contains(ml.CODPRESTACIONECONOMICA)
                                     select new
                                     {
                                         CODEMPLEADO = ml.CODEMPLEADO,
                                         CODPRESTACIONECONOMICA = ml.CODPRESTACIONECONOMICA,
                                         FechaSolicitud = ml.FechaSolicitud
                                     })
                                .ToList()
                                    .GroupBy(p => p.CODEMPLEADO)
                                    .Select(x => new InfoEmpleadosMultiEntidad()
                                    {
                                        Empleado = ConsultarDetalleEmpleados(x.Key),
                                        Entidades = x.Select(xe => xe.CODPRESTACIONECONOMICA).ToList()
                                    })
                                    .ToList();



            }
            return listaMultiEntidad;
        }


        /// <summary>
        /// Returns null when the employee has no row, the single row's code when there is one, and
        /// otherwise the code with the latest request date.
        /// </summary>
        public decimal? ConsultarPrestacionMultiEntidad(decimal codEmpleado, decimal periodo)
        {

            List<decimal> estadoVinculacionLista = ConsultarEstadoVinculacion(1, 0);
            List<decimal> tipoRegLista = ConsultarTipoRegimenPrestamo(1, 0);


            var qLiquidacionIntCes = from l in _contexto.LiquidacionIntCes_MFM
                                     join e in _contexto.EmpleadoEntidadActiva on l.NUMVINCULACION equals e.NUMVINCULACION
                                     where l.CODEMPLEADO == codEmpleado && l.PERIODO <= periodo && estadoVinculacionLista.Contains(e.CODESTADOVINCULACION) && tipoRegLista.Contains(e.CODTIPOREG)
                                    select new
                                    {
                                        CODEMPLEADO = l.CODEMPLEADO,
                                        CODPRESTACIONECONOMICA = l.CODPRESTACIONECONOMICA,
                                        FechaSolicitud = l.FECHA
                                    };


            var qPrescripcionesUltima = ConsultarPrescripcionesTodos(periodo)
                        .Where(x => x.CODEMPLEADO == codEmpleado).ToList();


            var qPrestaciones = from p in _contexto.PrestacionEconomica_MPE
                                join e in _contexto.EmpleadoEntidadActiva on p.NUMVINCULACION equals e.NUMVINCULACION
                                where p.ESTADO == "T" && p.CODEMPLEADO == codEmpleado 
                                     && ((p.FECHAREGISTRO.HasValue && p.FECHAREGISTRO.Value.Year <= periodo) || (!p.FECHAREGISTRO.HasValue && p.FECHACREACION.Year <= periodo)) && estadoVinculacionLista.Contains(e.CODESTADOVINCULACION) && tipoRegLista.Contains(e.CODTIPOREG)
                                select new
                                {
                                    CODEMPLEADO = p.CODEMPLEADO,
                                    CODPRESTACIONECONOMICA = p.CODPRESTACIONECONOMICA,
                                    FechaSolicitud = p.FECHASOLICITUD.HasValue ? p.FECHASOLICITUD.GetValueOrDefault() : p.FECHACREACION
                                };


            // Each Count runs its own query; the prescriptions are already materialized.
            var qTotalPrestaciones = qLiquidacionIntCes.Count() + qPrescripcionesUltima.Count() + qPrestaciones.Count();

            if(qTotalPrestaciones == 1)
            {
                // Checks sources in a fixed order: liquidation code, then zero for a prescription,
                // then benefit code.
                return qLiquidacionIntCes.Any()
                  ? qLiquidacionIntCes.FirstOrDefault().CODPRESTACIONECONOMICA : qPrescripcionesUltima.Any()
                  ? decimal.Zero : qPrestaciones.Any()
                  ? qPrestaciones.FirstOrDefault().CODPRESTACIONECONOMICA : (decimal?)null;
            }
            else if(qTotalPrestaciones > 1)
            {
                // The queries are materialized first so the union and ordering run in memory on
                // rows of one shape.
                var qMultiEntidad = qLiquidacionIntCes.ToList()
                                    .Union(qPrescripcionesUltima.Select(x => new { CODEMPLEADO = x.CODEMPLEADO, CODPRESTACIONECONOMICA = decimal.Zero, FechaSolicitud = x.FECHACORTE }))
                                    .Union(qPrestaciones.ToList())
                                    .ToList();


                // Example: a liquidation from an earlier date and a benefit requested later return
                // the benefit's code; on equal dates the stable sort keeps union order, so
                // liquidations come before prescriptions and benefits.
                return  qMultiEntidad.OrderByDescending(x => x.FechaSolicitud).FirstOrDefault().CODPRESTACIONECONOMICA;
            }
            else
            {
                return (decimal?)null;
            }
        }


        /// <summary>
        /// Each filter applies only when set: LiquidacionDefinitiva and LiquidacionEnFirme when
        /// they have a value, employee and entity when positive; otherwise the column is compared
        /// with itself.
        /// </summary>
        public LiquidacionConsulta ConsultarLiquidaciones(LiquidacionFiltro filtro)
        {
            var qLiquidaciones = from lc in _contexto.LiquidacionIntCes_MFM
                                 where lc.LIQUIDACIONDEFINITIVA == (filtro.LiquidacionDefinitiva.HasValue ? filtro.LiquidacionDefinitiva : lc.LIQUIDACIONDEFINITIVA)
                                  && lc.CODEMPLEADO == (filtro.CodEmpleado > decimal.Zero ? filtro.CodEmpleado : lc.CODEMPLEADO)
                                  && lc.CODENTIDAD == (filtro.CodEntidad > decimal.Zero ? filtro.CodEntidad : lc.CODENTIDAD)
                                  && (lc.LIQUIDACIONENFIRME == (filtro.LiquidacionEnFirme.HasValue ? filtro.LiquidacionEnFirme : lc.LIQUIDACIONENFIRME)
                                  || !filtro.LiquidacionEnFirme.HasValue)
                                 select lc;

            LiquidacionConsulta resultado = new LiquidacionConsulta();
            // TotalPagina receives the count of matching rows before paging, not a page count.
            resultado.TotalPagina = qLiquidaciones.Count();
            // Skip needs sorted input in LINQ to Entities, hence the ordering by PERIODO; page 3
            // with 20 per page skips 40 rows and returns rows 41 to 60, so Pagina must start at 1.
            resultado.Datos = qLiquidaciones.OrderBy(x => x.PERIODO).Skip(Convert.ToInt32((filtro.Pagina - decimal.One) * filtro.RegistroPagina)).Take(Convert.ToInt32(filtro.RegistroPagina)).ToList();

            return resultado;
        }

        /// <summary>
        /// Employee and entity act as filters only when positive; balances include every period up
        /// to periodo.
        /// </summary>
        public List<SaldoCesantiaItem> ConsultarValoresLiquidacionInt(DateTime fecha, decimal codEmpleado, decimal codEntidad, decimal periodo, List<decimal> estadosPago)
        {
            // Rows are materialized before grouping, so sums run in memory; missing optional
            // values count as zero, and partial and definitive benefit amounts are added into one
            // total, e.g. partial 10 and definitive 5 give 15.
            var qValoresCesantia = _contexto.ValoresCesantias_MPE.Where(
                x => x.CODEMPLEADO == (codEmpleado > decimal.Zero ? codEmpleado : x.CODEMPLEADO)
                && x.CODENTIDAD == (codEntidad > decimal.Zero ? codEntidad : x.CODENTIDAD)
                && x.PERIODO <= periodo).ToList()
                .GroupBy(gr => new
                {
                    gr.CODEMPLEADO,
                    gr.CODENTIDAD
                })
                .Select(gr => new SaldoCesantiaItem
                {
                    CODEMPLEADO = gr.Key.CODEMPLEADO,
                    CODENTIDAD = gr.Key.CODENTIDAD,
                    VALORCESANTIAS = gr.Sum(x => x.VALORCESANTIAS),
                    VALORPRESTACIONESPAR = gr.Sum(x => x.VALORPRESTACIONESPAR.GetValueOrDefault()) + gr.Sum(x => x.VALORPRESTACIONESDEF.GetValueOrDefault()),
                    VALORCESANTIASFNA = gr.Sum(x => x.VALORCESANTIASFNA.GetValueOrDefault()),
                    VALORPRESTACIONESPARFNA = gr.Sum(x => x.VALORPRESTACIONESPARFNA.GetValueOrDefault()) + gr.Sum(x => x.VALORPRESTACIONESDEFFNA.GetValueOrDefault()),
                });

                // The join key uses the codEntidad argument when positive, else the candidate's own entity. Group
                // keys are unique, so each candidate matches at most one balance. A candidate
                // without a balance yields a null item, and the list always has one entry per
                // candidate.
                var qCandidatos = ConsultarCandidatosAsignacion(fecha, codEmpleado, codEntidad, estadosPago)
                .GroupJoin(qValoresCesantia,
                    l => new { l.CODEMPLEADO, CODENTIDAD = codEntidad > decimal.Zero ? codEntidad : l.CODENTIDAD },
                    vsc => new { vsc.CODEMPLEADO, vsc.CODENTIDAD },
                    (l, vsc2) => new { l, vsc2 })
                .SelectMany(a => a.vsc2.DefaultIfEmpty(),
                    (a, vsc) =>
                    vsc);

            return qCandidatos.ToList();
        }

        /// <summary>
        /// Called once per grouped employee from ListadoEmpleadoMultiEntidad, so a large listing
        /// opens many contexts and queries.
        /// </summary>
        private Empleado_MPP ConsultarDetalleEmpleados(decimal codEmpleado)
        {
            
            // Opens a context on the ConexionModeloPP connection, separate from _contexto.
            PP.Modelo.Entities_PP _contextoPrincipal = new PP.Modelo.Entities_PP(ConexionModeloPP);
            var qEmpleados = from e in _contextoPrincipal.Empleado_MPP
                             where e.CODEMPLEADO == codEmpleado
                             select e;

            // Any and FirstOrDefault each run a query; an existing employee record is returned as
            // stored.
            if(qEmpleados.Any())
            {
                return qEmpleados.FirstOrDefault();
            }
            else
            {
                // Without an employee row, the third party with the same code fills both the outer
                // and the nested TERCERO; if none exists, TERCERO stays null but an object is
                // still returned.
                Tercero_MPP objTercero = _contextoPrincipal.Tercero_MPP.Where(x => x.CODTERCERO == codEmpleado).FirstOrDefault();
                return new Empleado_MPP() { TERCERO = objTercero, EMPLEADO = new Empleado_MPP() { TERCERO = objTercero} };
            }
            

        }
    }
}
