using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore.Storage;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Contexts and constructors of PadreCotizanteBD (its main file, PadreCotizanteBD.cs, stays out of the build:
    /// it hands its filter and documents on to FMContexto methods of another version).
    /// </summary>
    public partial class PadreCotizanteBD : BaseBD
    {
        private readonly FMContexto _fmContexto;
        private readonly NovedadBD _novedadBD;
        public readonly PEContexto _PEContexto;
        public readonly PEParticularContexto _PEParticularContexto;
        public IDbContextTransaction? Transaction { get; set; }

        /// <summary>
        /// This constructor leaves _PEContexto and _PEParticularContexto null.
        /// </summary>
        public PadreCotizanteBD(Motor motor) : base(motor)
        {
            _fmContexto = motor.FMContexto;
            _novedadBD = new NovedadBD(Motor);
        }

        public PadreCotizanteBD(Motor motor, string cadenaConexion) : base(motor)
        {
            _fmContexto = new FMContexto(motor, cadenaConexion);
            _PEContexto = motor.PEContexto;
            _PEParticularContexto = new PEParticularContexto(motor.CadenaConexionFM, motor.Settings);
            _novedadBD = new NovedadBD(motor, cadenaConexion);
        }
    }
}
