/*
 * Passes through to AuxilioRespuestaBD_TO to read a prestación's response and, by sub-type and
 * result code, the matching result. AuxilioActoPrc.AprobarActo uses both to decide whether
 * approving finishes the process.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Proceso.PE.TO
{
    public class AuxilioRespuestaPrc : BasePrc
    {
        private readonly AuxilioRespuestaBD_TO _auxilioRespuestaBD;
        public AuxilioRespuestaPrc(Motor motor) : base(motor)
        {
            _auxilioRespuestaBD = new AuxilioRespuestaBD_TO(motor);
        }
        public AuxilioRespuesta_MPE SeleccionarAuxilioRespuesta(decimal codPrestacion)
        {
            return _auxilioRespuestaBD.SeleccionarAuxilioRespuesta(codPrestacion);
        }

        public AuxilioResultado_MPE SeleccionarAuxilioResultado(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            return _auxilioRespuestaBD.SeleccionarAuxilioResultado(codSubTipoPrestacion, codPrestacionResultado);
        }
    }
}
