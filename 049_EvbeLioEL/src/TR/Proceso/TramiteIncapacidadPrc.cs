/*
 * Adds, on top of the shared request base, a factory that builds the absence sub-type selection
 * list for incapacity requests from the given engine.
 */
using EVROLIN.HG.BD;
using EvbeLio.TR.BD;

namespace EvbeLio.TR.Proceso
{
    /// <summary>Incapacity requests of the employee portal.</summary>
    public class TramiteIncapacidadPrc : TramiteBasePrc
    {
        public TramiteIncapacidadPrc(Motor motor) : base(motor, false) { }

        public TramiteIncapacidadPrc(Motor motor, bool accesoAFinalizacion) : base(motor, accesoAFinalizacion) { }

        public AuseciasSubTipoLsSel AusenciaSubTipo(Motor motor)
        {
            return new AuseciasSubTipoLsSel(motor);
        }
    }
}
