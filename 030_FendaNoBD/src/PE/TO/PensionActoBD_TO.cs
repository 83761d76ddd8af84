/*
 * Reads pension act data from three contexts: the two shared ones taken from the Motor at
 * construction, and a PEParticularContexto built for each call from a caller-supplied connection
 * string. The by-process lookup finds the act in the shared PE context, then hands its code to the
 * detail query, which runs on the per-call context. Detail rows are joined to their flow rows, and
 * each result gets a display status derived from the detail state and the flow flags. The other
 * methods are single queries returning a list, a flag or one row.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE.TO
{
    public partial class PensionActoBD_TO : BaseBD
    {
        /// <summary>
        /// Shared context, used only by SeleccionarPensionActoDetListaEst; every other
        /// shared-context query goes through _peContexto.
        /// </summary>
        private readonly PensionContexto_TO _pensionContexto;
        private readonly PEContexto _peContexto;

        public PensionActoBD_TO(Motor motor) : base(motor)
        {
            _pensionContexto = motor.PensionContexto_TO;
            _peContexto = motor.PEContexto;
        }

        /// <summary>
        /// Returns an empty list, not null, when no act matches both codes; if several match,
        /// FirstOrDefault takes whichever row the database yields first, since no ordering is
        /// applied.
        /// </summary>
        public List<PensionActoDetItem_M_TO> SeleccionarPensionActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacionPension, string cadenaConexion)
        {
            var pensionActo = _peContexto.PensionActo_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);

            if (pensionActo != null)
                return SeleccionarPensionActoDetLista(pensionActo.CODPENSIONACTO, cadenaConexion);
            else
                return new List<PensionActoDetItem_M_TO>();
        }

        public List<PensionActoDetItem_M_TO> SeleccionarPensionActoDetLista(decimal codPensionActo, string cadenaConexion)
        {
            // A fresh context is created from cadenaConexion and Motor.Settings on every call and
            // disposed when the method returns.
            using (var pensionContexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
            {
                // Inner join: detail rows whose CODPENSIONACTOFLUJO has no matching flow row are
                // left out of the result.
                var lista = (from pad in pensionContexto.PensionActoDet_MPE
                             join paf in pensionContexto.PensionActoFlujo_MPE
                             on pad.CODPENSIONACTOFLUJO equals paf.CODPENSIONACTOFLUJO
                             where pad.CODPENSIONACTO == codPensionActo
                             select new PensionActoDetItem_M_TO()
                             {
                                PensionActoDet = pad,
                                PensionActoFlujo = paf
                             }).ToList();

                foreach (var item in lista)
                {
                    // Branch order decides ties: with ESTADO "A" and both PASOFOMAG and PASOFIRMA
                    // "S", the PASOFOMAG branch wins and gives "Aceptado por GALBEDEX". Unmatched
                    // combinations get an empty string, e.g. ESTADO "I" with PASOFOMAG "X".
                    item.Estado = item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "N" ? "Iniciado"
                        : item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX"
                        : item.PensionActoDet.ESTADO == "D" ? "Devuelto"
                        : item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX"
                        : item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas"
                        : item.PensionActoDet.ESTADO == "A" ? "Aceptado"
                        : "";
                }

                return lista;
            }
        }

        public List<ProcesoPrestacionPension_MPE> SeleccionarProcesoPensionLista(decimal codPrestacion, decimal codEstadoPrestacionPension)
        {
            var listaPrestacion = (
                from pp in this._peContexto.ProcesoPrestacionPension_MPE
                where pp.CODPRESTACION == codPrestacion
                && pp.CODESTADOPRESTACIONPENSION == codEstadoPrestacionPension
                select pp
            ).ToList();

            return listaPrestacion;
        }

        /// <summary>
        /// True when at least one resource row references the act.
        /// </summary>
        public bool ExisteRecurso(decimal codPensionActo)
        {
            return _peContexto.PensionRecurso_MPE
                .Any(x => x.CODPENSIONACTO == codPensionActo);
        }

        public PensionActo_MPE SeleccionarPensionActo(decimal codPensionActo)
        {
            return _peContexto.PensionActo_MPE
                .FirstOrDefault(x => x.CODPENSIONACTO == codPensionActo);
        }

        /// <summary>
        /// The default empty estado turns the state filter off; any other value keeps only details
        /// with exactly that ESTADO.
        /// </summary>
        public List<PensionActoDet_MPE_TO> SeleccionarPensionActoDetListaEst(decimal codPrestacion, string estado = "")
        {
            return (
                from aa in _pensionContexto.PensionActo_MPE
                join aad in _pensionContexto.PensionActoDet_MPE
                    on aa.CODPENSIONACTO equals aad.CODPENSIONACTO
                where aa.CODPRESTACION == codPrestacion && (estado == "" || aad.ESTADO == estado)
                select aad
            ).ToList();
        }
    }
}
