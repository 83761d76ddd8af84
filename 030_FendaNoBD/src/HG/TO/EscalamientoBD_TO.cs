/*
 * Answers whether a reference already has an escalation still in progress. It joins escalations to
 * their origin rows on CODESCALAMIENTO and ignores escalations whose state code is in a list the
 * caller supplies.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Linq;

namespace FendaNo.BD.HG.TO
{
    public class EscalamientoBD_TO : BaseBD
    {
        private readonly Contexto.PEContexto _contexto;

        public IDbContextTransaction Transaction { get; set; }

        public EscalamientoBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// An escalation counts only if its origin matches both the reference and the origin type,
        /// its state is not blocked, and ESAUTOMATICO equals esAutomatico. Passing null or an empty
        /// string drops that last test, while the default "N" keeps it. The state is compared as
        /// text, so with estadosBloqueo {"3","4"} an escalation in state 3 is ignored.
        /// </summary>
        public bool TieneProcesoEscalamiento(string referencia, decimal codTipoOrigen, string[] estadosBloqueo, string esAutomatico = "N")
        {
            var escalamientos =
                from esc in _contexto.Escalamiento_MTH
                join oesc in _contexto.OrigenEscalamiento_MTH on esc.CODESCALAMIENTO equals oesc.CODESCALAMIENTO
                where oesc.REFERENCIA == referencia
                    && oesc.CODTIPOORIGEN == codTipoOrigen
                    && (esAutomatico == "" || esAutomatico == null || esc.ESAUTOMATICO == esAutomatico)
                    && !estadosBloqueo.Contains(esc.CODESTADOESC.ToString())
                select esc;

            return escalamientos.Any();
        }

        /// <summary>
        /// Runs the same check without the origin-type and automatic filters, so an origin of any
        /// type with this reference counts.
        /// </summary>
        public bool TieneProcesoEscalamiento(string referencia, string[] estadosBloqueo)
        {
            var escalamientos =
                from esc in _contexto.Escalamiento_MTH
                join oesc in _contexto.OrigenEscalamiento_MTH on esc.CODESCALAMIENTO equals oesc.CODESCALAMIENTO
                where oesc.REFERENCIA == referencia
                    && !estadosBloqueo.Contains(esc.CODESTADOESC.ToString())
                select esc;

            return escalamientos.Any();
        }
    }
}
