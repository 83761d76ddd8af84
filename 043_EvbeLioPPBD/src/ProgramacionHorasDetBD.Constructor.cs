using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Pieza de ProgramacionHorasDetBD que ninguna otra trae: constructor, conexión y contexto
    /// compartidos por las demás piezas, como en ProgramacionHorasBD.
    /// </summary>
    public partial class ProgramacionHorasDetBD : BaseBD
    {
        IDbConnection cnBD;

        public ProgramacionHorasDetBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = MotorBD.CrearConnection();
        }

        private BDContextoProgramacionHoras _BDContexto { get; set; }

        /// <summary>
        /// Se crea al primer uso; ObtenerProgramacionDet y otros le asignan uno propio dentro de
        /// su using.
        /// </summary>
        private BDContextoProgramacionHoras BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new BDContextoProgramacionHoras(Motor);
                return _BDContexto;
            }
            set { _BDContexto = value; }
        }
    }
}
