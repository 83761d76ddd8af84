using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Constructor y contexto de AuxiliosBD: las demás partes de la clase leen y guardan los auxilios
    /// por _contexto (PEPrestacionContexto), que vive lo que vive este objeto y se libera en Dispose.
    /// </summary>
    public partial class AuxiliosBD : BaseBD
    {
        private PEPrestacionContexto _contexto;

        public AuxiliosBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;
            base.Dispose(disposing);
        }
    }
}
