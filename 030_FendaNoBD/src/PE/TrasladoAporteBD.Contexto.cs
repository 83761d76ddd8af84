using FendaNo.BD.Contexto;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Contexto y constructor que usan las demás partes de TrasladoAporteBD (ninguna los tiene), como en BonoPensionalBD.
    /// </summary>
    public partial class TrasladoAporteBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public TrasladoAporteBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }
    }
}
