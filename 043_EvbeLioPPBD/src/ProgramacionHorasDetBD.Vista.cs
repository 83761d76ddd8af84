/*
 * Reads rows of the ProgramacionHorasDet_VPP view through BDContexto, narrowing them by every
 * positive key in a sample model. Optionally it attaches the matching rows from
 * ProgHorasAceptadas_MPP and ProgHorasEjecutadas_MPP to each result, matched on CODPROGRAMACION
 * and CODPROGRAMACIONDET.
 */
using System;
using System.Linq;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;

namespace EvbeLio.PP.BD
{
	public partial class ProgramacionHorasDetBD : EVROLIN.HG.BD.BaseBD
	{
		public List<ProgramacionHorasDet_VPP> FiltroVista(ProgramacionHorasDet_VPP Modelo, Boolean incluirHorasAceptadas = false, Boolean incluirHorasEjecutadas = false)
		{
			var Resultado = BDContexto.ProgramacionHorasDet_VPP.Select(PHD => PHD);
			// A key of zero or less adds no filter. For example, a model with CODPROGRAMACION 5
			// and CODEMPLEADO 0 returns every row of programación 5, for any employee.
			if (Modelo.CODPROGRAMACION > 0)
				Resultado = Resultado.Where(m => m.CODPROGRAMACION == Modelo.CODPROGRAMACION);
			if (Modelo.CODDISTRIBUCIOBOLSAHORA > 0)
				Resultado = Resultado.Where(m => m.CODDISTRIBUCIOBOLSAHORA == Modelo.CODDISTRIBUCIOBOLSAHORA);
			if (Modelo.CODSUBTIPOHORA > 0)
				Resultado = Resultado.Where(m => m.CODSUBTIPOHORA == Modelo.CODSUBTIPOHORA);
			if (Modelo.NUMVINCULACION > 0)
				Resultado = Resultado.Where(m => m.NUMVINCULACION == Modelo.NUMVINCULACION);
			if (Modelo.VINCULACIONDET > 0)
				Resultado = Resultado.Where(m => m.VINCULACIONDET == Modelo.VINCULACIONDET);
			if (Modelo.CODEMPLEADO > 0)
				Resultado = Resultado.Where(m => m.CODEMPLEADO == Modelo.CODEMPLEADO);
			if (Modelo.CODESTADOPROGRAMACIONHORAS > 0)
				Resultado = Resultado.Where(m => m.CODESTADOPROGRAMACIONHORAS == Modelo.CODESTADOPROGRAMACIONHORAS);
			// The filtered query runs here. The joins below work on this list, and an empty result
			// skips both of them.
			var vgResultado = Resultado.ToList();
			if (incluirHorasAceptadas && vgResultado.Any())
			{
				// DefaultIfEmpty followed by the null check keeps only the matched accepted rows,
				// so this acts as an inner join.
				var ProgramacionHorasDetalle = vgResultado.GroupJoin(BDContexto.ProgHorasAceptadas_MPP, PHD => new { PHD.CODPROGRAMACION, PHD.CODPROGRAMACIONDET }, PHA => new { PHA.CODPROGRAMACION, PHA.CODPROGRAMACIONDET }, (PHD, aceptadas) => new { PHD, aceptadas }).SelectMany(a => a.aceptadas.DefaultIfEmpty(), (a, vgItem) => new { a, vgItem }).Where(a => a.vgItem != null).Select(a => a.vgItem).ToList();
				foreach (var item in vgResultado)
				{
					var ListaProgHorasAceptadas = ProgramacionHorasDetalle.Where(ha => ha.CODPROGRAMACION == item.CODPROGRAMACION && ha.CODPROGRAMACIONDET == item.CODPROGRAMACIONDET);
					// A row with no matches keeps its ListaProgHorasAceptadas unchanged.
					if (ListaProgHorasAceptadas.Count() > 0)
						item.ListaProgHorasAceptadas = ListaProgHorasAceptadas.ToList();
				}
			}
			if (incluirHorasEjecutadas && vgResultado.Any())
			{
				// Same matching as above, this time for executed hours. It fills
				// ListaProgHorasEjecutadas only where matches exist.
				var ProgramacionHorasDetalle = vgResultado.GroupJoin(BDContexto.ProgHorasEjecutadas_MPP, PHD => new { PHD.CODPROGRAMACION, PHD.CODPROGRAMACIONDET }, PHA => new { PHA.CODPROGRAMACION, PHA.CODPROGRAMACIONDET }, (PHD, Ejecutadas) => new { PHD, Ejecutadas }).SelectMany(a => a.Ejecutadas.DefaultIfEmpty(), (a, vgItem) => new { a, vgItem }).Where(a => a.vgItem != null).Select(a => a.vgItem).ToList();
				foreach (var item in vgResultado)
				{
					var ListaProgHorasEjecutadas = ProgramacionHorasDetalle.Where(ha => ha.CODPROGRAMACION == item.CODPROGRAMACION && ha.CODPROGRAMACIONDET == item.CODPROGRAMACIONDET);
					if (ListaProgHorasEjecutadas.Count() > 0)
						item.ListaProgHorasEjecutadas = ListaProgHorasEjecutadas.ToList();
				}
			}
			return vgResultado;
		}
	}
}
