/*
 * Reads pension response and pension resource records through the PE context that the Motor
 * supplies, returning one match by code or every resource of one pension act.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class PensionRespuestaBD_TO : BaseBD
    {
        private readonly PensionContexto_TO _pensionContexto;
        private readonly PEContexto _peContexto;


        /// <summary>
        /// Both contexts are taken from the motor, so these queries use the context instances it
        /// holds.
        /// </summary>
        public PensionRespuestaBD_TO(Motor motor) : base(motor)
        {
            _pensionContexto = motor.PensionContexto_TO;
            _peContexto = motor.PEContexto;
        }


        public PensionRespuesta_MPE SeleccionarPensionRespuesta(decimal codPrestacion)
        {
            // Returns null when no row has this prestacion code; with several matches, the first
            // one the query yields is returned.
            return _peContexto.PensionRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

        }

        public List<PensionRecurso_MPE> SeleccionarPensionRecursoLista(decimal codPensionActo)
        {
            // Gives an empty list, not null, when the act has no resources.
            return _peContexto.PensionRecurso_MPE.Where(x => x.CODPENSIONACTO == codPensionActo).ToList();

        }

        public PensionRecurso_MPE SeleccionarPensionRecurso(decimal codPensionRecurso)
        {
            // Returns null when no resource has this code.
            return _peContexto.PensionRecurso_MPE.FirstOrDefault(x => x.CODPENSIONRECURSO == codPensionRecurso);

        }
    }
}
