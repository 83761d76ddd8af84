/*
 * Read-only queries about an employee's absences, vacancy characteristics and linkage records,
 * each opening its own BDContextoCaracteristicaOcurrencia on Motor and disposing it before
 * returning. One method counts absences with raw SQL. The others use LINQ over the context's sets
 * to return a latest characteristic, a retirement flag, or the dates of the linkage record
 * preceding the latest one. The methods share no state, so they can be called in any order.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD.Contexto;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.EO.BD
{
	public partial class CaracteristicaOcurrenciaDB : BaseBD
	{
		#region Consultas
		public decimal EmpleadoAusenciaRetiroFecha(decimal CodEmpleado, DateTime FechaRetiro)
		{

			using (BDContextoCaracteristicaOcurrencia BDcontexto = new BDContextoCaracteristicaOcurrencia(Motor))
			{
				// Values are interpolated straight into the text, and the date goes through
				// Motor.Sql.Fecha to get the engine's literal format. Both A and VD are pinned to
				// the one employee, so the distinct count can only be 0 or 1.
				string sql = $@"
                                 SELECT
                                  COUNT(DISTINCT VD.CODEMPLEADO ) TOTAL
                                  from
                                  AUSENCIA_TSS A 
                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = A.CODEMPLEADO
                                  INNER JOIN VINCULACIONDET_TPP VD1 ON VD1.CODOCURRENCIAREF = VD.CODOCURRENCIA
                                  INNER JOIN FRECUENCIA_TCL F ON F.CODFRECUENCIA = VD.CODFRECUENCIA 
                                  WHERE 
                                  A.CODEMPLEADO = {CodEmpleado}
                                  AND A.ESTADO = 'R'
                                  and vd.tiporeg = 2
                                  AND 
                                  (
                                  A.FECHAINICIO BETWEEN F.FECHAINI AND F.FECHAFIN OR 
                                  A.FECHAFIN BETWEEN F.FECHAINI AND F.FECHAFIN
                                  )
                                   AND 
                                  {Motor.Sql.Fecha(FechaRetiro)} BETWEEN A.FECHAINICIO AND A.FECHAFIN
                                  AND 
                                   (VD1.FECHAINI BETWEEN F.FECHAINI AND F.FECHAFIN OR (VD.FECHAFIN IS NULL AND VD.FECHAINI <= F.FECHAFIN))
                                  ";

				// COUNT always returns one row, so FirstOrDefault yields that row's count.
				decimal TotalAusencia = BDcontexto.Database.SqlQuery<decimal>(sql).FirstOrDefault();

				return TotalAusencia;
			}
		}


		public (decimal CodOcurrencia, decimal CodCaracteristica, String FechaIni) DefinitcaContinuidad(decimal Codempleado)
		{
            using (BDContextoCaracteristicaOcurrencia BDContexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {            
                
                // Only rows marked "S" or "N" qualify. The highest CODCARACTERISTICAOCURRENCIA is
                // taken as the latest, and only three columns are projected.
                var ModeloCaracteristica = BDContexto.CaracteristicaOcurrencia_MEO
                    .Where(c => c.CODEMPLEADOTITULAR == Codempleado && (c.VACANTEDEFINITIVACONTINUIDAD=="S" || c.VACANTEDEFINITIVACONTINUIDAD == "N"))
                    .OrderByDescending(c => c.CODCARACTERISTICAOCURRENCIA)
                    .Select(c => new { c.FECHAINICIAL, c.CODOCURRENCIA, c.CODCARACTERISTICAOCURRENCIA })
                    .FirstOrDefault();

                if (ModeloCaracteristica == null)
                {
                    // With no match, callers receive zero codes and a null date, so they must
                    // check for zero.
                    return (0,0,null);
                }
                 
                return (ModeloCaracteristica.CODOCURRENCIA, ModeloCaracteristica.CODCARACTERISTICAOCURRENCIA, ModeloCaracteristica.FECHAINICIAL.ToString());
            }

        }

		public bool RetiroConfirmado(decimal CodEmpleado)
		{
            using (var BDContexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                var Result = BDContexto.Vinculacion_MPP
                    .Where(x => x.CODEMPLEADO == CodEmpleado && x.RETIROFECHA != null)
                    .Select(x => x.CODEMPLEADO)
                    .FirstOrDefault();

                // With no row, FirstOrDefault gives 0, so true requires a row with a retirement
                // date and a positive code.
                return Result > 0;
            }
        }

		public (string fechaIni, string fechaFin) FechasProrrogaDetalle(decimal CodEmpleadoTitular)
		{
			using (BDContextoCaracteristicaOcurrencia BDContexto = new BDContextoCaracteristicaOcurrencia(Motor))
			{
				var ultimo = BDContexto.VinculacionDet_MPP.Where(v => v.CODEMPLEADO == CodEmpleadoTitular && v.FECHAINI != null)
					.OrderByDescending(v => v.FECHAINI)
					.FirstOrDefault();

				VinculacionDet_MPP penultimo = null;

				// The null-conditional makes a missing latest record compare false, so the search
				// runs only for novedad 16.
				if (ultimo?.CODVINCULACIONNOVEDAD == 16)
				{
					// FECHAINI is non-null here because of the filter above. For example, a latest
					// start of the 10th looks for a record ending on the 9th.
					var fechaAnterior = ultimo.FECHAINI.Value.AddDays(-1);

					// Penúltimo registro (el que termina el día anterior al último)
					penultimo = BDContexto.VinculacionDet_MPP.FirstOrDefault(v =>
						v.CODEMPLEADO == ultimo.CODEMPLEADO &&
						v.FECHAFIN == (DateTime?)fechaAnterior);
				}
				if (penultimo == null)
				{
					// Empty strings, not nulls, signal that no preceding record was found.
					return ("", "");
				}


				// Both dates are converted with ToString in the current culture's format.
				return (penultimo.FECHAINI.ToString(), penultimo.FECHAFIN.ToString());
			}
		}

		#endregion
	}
}
