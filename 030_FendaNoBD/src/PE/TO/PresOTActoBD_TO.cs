/*
 * Reads the acto records of one prestación from a context opened on a caller-supplied connection
 * string and enriches each with its flow step and a notification acceptance timestamp, and also
 * looks up a single acto by its code through the engine's shared PE context. The list query first
 * filters actos in the database, then loads the whole flow and notification tables and performs
 * both joins in memory. The result keeps only actos that have a matching flow row, while
 * notifications are optional.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;


namespace FendaNo.BD.PE.TO
{
    public class PresOTActoBD_TO : BaseBD
    {
        private readonly PreOTContexto_TO _prOTContexto;
        private readonly PEContexto _peContexto;

        public PresOTActoBD_TO(Motor motor) : base(motor)
        {
            _prOTContexto = motor.PreOTContexto_TO;
            _peContexto = motor.PEContexto;
        }

        /// ********************************************************************************************** 
        /// <summary>
        /// Obtener PresOTActoItem_M_TO Lista a través de CODPRESTACION - Toma contexto desde las PE particulares
        /// </summary>
        /// ********************************************************************************************** 
        public List<PresOTActoItem_M_TO> SeleccionarPresOTActoLista(decimal codPrestacion, string cadenaConexion)
        {
            // A new context is created for each call and disposed when the using block ends, so
            // nothing from it is reused between calls.
            using (PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                var presOTActoLista = _contexto.PresOTActo_MPE.Where(aa => aa.CODPRESTACION == codPrestacion).ToList();

                // With no actos for the prestación, an empty list is returned before the flow and
                // notification tables are read.
                if (presOTActoLista == null || !presOTActoLista.Any())
                {
                    return new List<PresOTActoItem_M_TO>();
                }

                // These two ToList calls load every row of both tables with no filter, so the
                // joins below run in memory rather than in the database.
                var flujo = _contexto.PresOTActoFlujo_MPE.ToList();
                var anpLista = _contexto.ActoNotificaPresOT_MPE.ToList();

                // This is an inner join on the flow code, so any acto without a matching flow row
                // is left out of the result.
                var joined = from aa in presOTActoLista
                             join aaf in flujo
                             on aa.CODPRESOTACTOFLUJO equals aaf.CODPRESOTACTOFLUJO
                             select new { aa, aaf };

                // The group join matches notifications by prestación code, not by acto, so every
                // acto of the prestación receives the same notification group.
                var grouped = from a in joined
                              join anp in anpLista
                              on a.aa.CODPRESTACION equals anp.CODPRESTACION into anpGroup
                              select new { a, anpGroup };

                // DefaultIfEmpty makes this a left join, repeating each acto once per
                // notification; for example, 2 actos and 3 notifications produce 6 items, and 2
                // actos with none produce 2.
                var resp = (from a in grouped
                            from anp in a.anpGroup.DefaultIfEmpty()
                            select new PresOTActoItem_M_TO
                            {
                                CodPresOTActo = a.a.aa.CODPRESOTACTO,
                                PresOTActo = a.a.aa,
                                EsPasoFinal = a.a.aaf.ESPASOFINAL,
                                Paso = a.a.aaf.PASO,
                                FechaHoraAceptaTerminos = anp?.FECHAHORAACEPTATERMINO
                            }).ToList();

                return resp;
            }



        }

        /// ********************************************************************************************** 
        /// <summary>
        /// Obtener  Modelo PresOTActo a través de CODPRESOTACTO - Toma contexto desde las PE 
        /// </summary>
        /// ********************************************************************************************** 
        public PresOTActo_MPE SeleccionarPresOTActo(decimal codPresOTActo)
        {
            // This reads from the shared PE context rather than a per-call connection and returns
            // null when no acto has the code.
            return _peContexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESOTACTO == codPresOTActo);
        }






    }
}
