using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Respuesta y resultado de un auxilio, y sus datos generales (auxilio, información de la
    /// prestación y tipo de auxilio), en PEContexto.
    /// </summary>
    public class AuxilioRespuestaBD_TO : BaseBD
    {
        private readonly PEContexto _contexto;

        public AuxilioRespuestaBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        public AuxilioRespuesta_MPE SeleccionarAuxilioRespuesta(decimal codPrestacion)
        {
            return _contexto.AuxilioRespuesta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public AuxilioResultado_MPE SeleccionarAuxilioResultado(decimal codSubTipoPrestacion, decimal codPrestacionResultado)
        {
            return _contexto.AuxilioResultado_MPE.FirstOrDefault(x => x.CODSUBTIPOPRESTACION == codSubTipoPrestacion
                                                                   && x.CODPRESTACIONRESULTADO == codPrestacionResultado);
        }

        /// <summary>
        /// Null cuando no hay auxilio con ese código; el tipo de auxilio es el del subtipo del auxilio.
        /// </summary>
        public AuxilioDatosGenerales_M_TO SeleccionarAuxilioDatosGenerales(decimal codPrestacion)
        {
            var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (auxilio == null) return null;

            return new AuxilioDatosGenerales_M_TO
            {
                Auxilio = auxilio,
                PrestacionInfo = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion),
                TipoPrestacionAuxilio = _contexto.TipoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == auxilio.CODSUBTIPOPRESTACION)
            };
        }
    }
}
