/*
 * Reads auxiliary acts, their detail lines and their resource rows from the shared PE context held
 * by the motor, and adds new resource rows to it. The detail listing joins detail rows from the
 * shared context with flow steps loaded through a separate context built from a connection string,
 * then gives each pair a state label. The lookup by benefit and process codes finds the act first
 * and then hands off to that listing.
 */
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using FendaNo.Modelo;
using System.Data;
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PE;


namespace FendaNo.BD.PE.TO
{
   public partial class AuxilioActoBD_TO:BaseBD
    {
        /// <summary>
        /// Shared context taken from the motor; every query and the insert go through it, so they
        /// all see the same tracked entities.
        /// </summary>
        private readonly BD.Contexto.PEContexto _peContexto;

        public AuxilioActoBD_TO(Motor motor) : base(motor)
        {            
            _peContexto = motor.PEContexto;
        }

        /// <summary>
        /// Uses the first act that matches both codes. When none matches it returns an empty list,
        /// never null, so callers can iterate without checking.
        /// </summary>
        public List<AuxilioActoDetItem_M_TO> SeleccionarAuxilioActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacion, string cadenaConexion)
        {
            var auxilioAcoM = _peContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPROCESOPRESTACION == codProcesoPrestacion);
            return auxilioAcoM != null ? SeleccionarAuxilioActoDetLista(auxilioAcoM.CODAUXILIOACTO, cadenaConexion) : new List<AuxilioActoDetItem_M_TO>();
        }

        public List<AuxilioActoDetItem_M_TO> SeleccionarAuxilioActoDetLista(decimal codAuxilioActo, string cadenaConexion = "")
        {
            List<AuxilioActoFlujo_MPE> listaOficios = new List<AuxilioActoFlujo_MPE>();
            // The context is opened on the given connection string and disposed right after the
            // load, so the whole flow-step table is in memory before the join.
            using (Contexto.PEParticularContexto peParticularContexto = new Contexto.PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                listaOficios = peParticularContexto.AuxilioActoFlujo_MPE.ToList();
            }
            // Detail rows are materialised before the Join, so the join runs in memory. A detail
            // row with no matching CODAUXILIOACTOFLUJO is left out, and a flow key that appears
            // twice gives one item per match.
            var aoDetListaM_TO = (_peContexto.AuxilioActoDet_MPE.Where(x => x.CODAUXILIOACTO == codAuxilioActo).ToList().Join(listaOficios, aad => aad.CODAUXILIOACTOFLUJO, aaf => aaf.CODAUXILIOACTOFLUJO, (aad, aaf) => new { aad, aaf })
                                .Select(h => new AuxilioActoDetItem_M_TO { AuxilioActoDet = h.aad, AuxilioActoFlujo = h.aaf })).ToList();

            // Example: ESTADO "I" with PASOFOMAG "S" gives "Esperando respuesta del GALBEDEX",
            // while ESTADO "A" with PASOFOMAG "N" and PASOFIRMA "S" gives "En proceso de firmas".
            foreach (var act in aoDetListaM_TO)
            {                
                // Order matters: an accepted act whose flow step has both PASOFOMAG and PASOFIRMA
                // set to "S" reads "Aceptado por GALBEDEX". "D" reads "Devuelto" whatever the
                // flags. Any other combination yields an empty string.
                act.Estado = (
                    (act.AuxilioActoDet.ESTADO == "I" && act.AuxilioActoFlujo.PASOFOMAG == "N") ? "Iniciado" :
                    (act.AuxilioActoDet.ESTADO == "I" && act.AuxilioActoFlujo.PASOFOMAG == "S") ? "Esperando respuesta del GALBEDEX" :
                    (act.AuxilioActoDet.ESTADO == "D") ? "Devuelto" :                   
                    (act.AuxilioActoDet.ESTADO == "A" && act.AuxilioActoFlujo.PASOFOMAG == "S") ? "Aceptado por GALBEDEX" :                    
                    (act.AuxilioActoDet.ESTADO == "A" && act.AuxilioActoFlujo.PASOFIRMA == "S") ? "En proceso de firmas" :
                    (act.AuxilioActoDet.ESTADO == "A") ? "Aceptado" :
                    ""
                );
            }
            return aoDetListaM_TO;
        }

        public List<ProcesoPrestacionAuxilio_MPE> SeleccionarProcesoAuxilioLista(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // Both codes must match. Returns an empty list when no row does.
            return _peContexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODESTADOPRESTACION == codEstadoPrestacion).ToList(); 
        }

        public bool ExisteRecurso(decimal codAuxilioActo)
        {
            // True as soon as at least one resource row refers to the act.
            return _peContexto.AuxilioRecurso_MPE.Any(x => x.CODAUXILIOACTO == codAuxilioActo);
        }

        public AuxilioActo_MPE SeleccionarAuxilioActo(decimal codAuxilioActo)
        {
            // Returns null when no act has this code.
            return _peContexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODAUXILIOACTO == codAuxilioActo);
        }

        public List<AuxilioRecurso_MPE> SeleccionarAuxilioRecursoLista(decimal codAuxilioActo)
        {
            return _peContexto.AuxilioRecurso_MPE.Where(x => x.CODAUXILIOACTO == codAuxilioActo).ToList();
        }

        public void InsertarAuxilioRecurso(AuxilioRecurso_MPE modelo)
        {
            // The new key is the current highest CODAUXILIORECURSO plus one, or 1 when the table
            // is empty. For example, a highest key of 41 gives 42.
            decimal secuencial = 0;
            if (_peContexto.AuxilioRecurso_MPE.Any())
            {
                secuencial = _peContexto.AuxilioRecurso_MPE.Max(x => x.CODAUXILIORECURSO);
            }
            modelo.CODAUXILIORECURSO = ++secuencial;

            _peContexto.AuxilioRecurso_MPE.Add(modelo);
            // Saves at once, along with any other pending changes tracked by the shared context.
            _peContexto.SaveChanges();
        }

        public AuxilioRecurso_MPE SeleccionarAuxilioRecurso(decimal codAuxilioRecurso)
        {
            // Returns null when no resource has this code.
            return _peContexto.AuxilioRecurso_MPE.FirstOrDefault(x => x.CODAUXILIORECURSO == codAuxilioRecurso);
        }
    }
}
