/*
 * Three read-only lookups over occurrence and linkage tables, each opening its own short-lived
 * context on this.Motor and disposing it after one query. One finds the occurrence referenced by a
 * linkage's still-open characteristic, one finds an occurrence's latest state, and one finds the
 * employee of another active linkage sharing an occurrence.
 */
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace EvbeLio.EO.BD
{
	public partial class CaracteristicaOcurrenciaDB : EVROLIN.HG.BD.BaseBD
	{  
        
		/// <summary>
        /// Referencia de la caracteristica Ocurrencia a poner en encargado.
        /// </summary>
        public decimal? OcurrenciaReferenciaCaracteristica(DateTime FechaFin, decimal Numvinculacion)
        {

            using (BDContextoCaracteristicaOcurrencia bdHUmanoAyuda = new BDContextoCaracteristicaOcurrencia(this.Motor))
            {
                // Keeps rows whose end date is after FechaFin or unset, then takes the one with
                // the highest characteristic code.
                var insProceso = (
                    from cr in bdHUmanoAyuda.CaracteristicaOcurrencia_MEO
                    where cr.NUMVINCULACIONENCARGADA == Numvinculacion
                      && (cr.FECHAFINAL > FechaFin || cr.FECHAFINAL == null)
                    orderby cr.CODCARACTERISTICAOCURRENCIA descending
                    select new { cr.CODOCURRENCIA }).FirstOrDefault();

                // Returns null when no row matches.
                return insProceso?.CODOCURRENCIA;
            }
        }

		/// <summary>
        /// Referencia de ocurrencia para poner en caracteristica ocurrencia en encargado
        /// </summary>
        public decimal EstadoUltimaOcurrencia(decimal Ocurrencia)
        {
            using (var insDbContexto = new BDContextoCaracteristicaOcurrencia(this.Motor))
            {
                // Keeps history rows whose start date equals the maximum for that occurrence; if
                // several share that date, no order decides which one is taken.
                var insConsulta = (
                from o in insDbContexto.OcurrenciaHistoria_MEO
                where o.CODOCURRENCIA == Ocurrencia 
                && o.FECHAINI == (
                    from o1 in insDbContexto.OcurrenciaHistoria_MEO
                    where o1.CODOCURRENCIA == o.CODOCURRENCIA
                    select o1.FECHAINI
                ).Max()
                select o.CODESTADOOCURRENCIA).FirstOrDefault();

                // Returns 0 when the occurrence has no history.
                return insConsulta;
            }
        }
		
		/// <summary>
        /// Referencia a empleado de la primera vinculacion.
        /// </summary>
        public decimal EncargadoPrimeraVinculacion(decimal numvinculacion)
        {
            using (var insDbContexto = new BDContextoCaracteristicaOcurrencia(this.Motor))
            {
                // The subquery takes the occurrence of a type 2 row for this linkage, then matches
                // other linkages of that occurrence that have started and not ended.
                var insConsulta = (
                 from v in insDbContexto.VinculacionDet_MPP
                 where v.CODOCURRENCIA == (
                     from vd in insDbContexto.VinculacionDet_MPP
                     where vd.NUMVINCULACION == numvinculacion 
                     && vd.TIPOREG == 2 
                     select vd.CODOCURRENCIA
                     ).FirstOrDefault()
                 && v.TIPOREG == 2
                 && v.NUMVINCULACION != numvinculacion
                 && v.FECHAINI != null
                 && v.FECHAFIN == null
                 select v.CODEMPLEADO
                ).ToList()
                .FirstOrDefault();


                // Returns 0 when no other linkage matches.
                return insConsulta;
            }
        }
	}
}
