/*
 * Stores the PreOT and PE context instances exposed by the given Motor, so the queries of this
 * data-access class run on the engine's shared contexts.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;


namespace FendaNo.BD.PE.TO
{
    public partial class PresOTRespuestaBD_TO : BaseBD
    {
        private readonly PreOTContexto_TO _prOTContexto;

        private readonly PEContexto _peContexto;

        public PresOTRespuestaBD_TO(Motor motor) : base(motor)
        {
            _prOTContexto = motor.PreOTContexto_TO;
            _peContexto = motor.PEContexto;
        }



        
    }
}
