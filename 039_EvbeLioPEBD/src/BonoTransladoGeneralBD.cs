using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using Empleado_MPP = FendaNo.Modelo.Pensionado.Empleado_MPP;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Consultas comunes de bonos pensionales y traslados de aportes.
    /// </summary>
    public class BonoTransladoGeneralBD : BaseBD
    {
        private PEPrestacionContexto _contexto;

        public BonoTransladoGeneralBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto?.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Empleado por código; null si no existe.
        /// </summary>
        public Empleado_MPP DatosEmpleado(decimal codEmpleado)
        {
            return _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        public bool ExistePrestacion(decimal codPrestacion)
        {
            return _contexto.Prestacion_MPE.Any(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Entidad por código; null si no existe.
        /// </summary>
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        /// <summary>
        /// Indica si el documento es de un usuario externo asociado a una AFP registrada.
        /// </summary>
        public bool ValidarUsuarioAFP(string numeroDocumento)
        {
            return (from a in _contexto.AFP_MH
                    join ue in _contexto.UsuarioExterno_MPE on a.NUMERODOCUMENTO equals ue.NUMERODOCUMENTOAFP
                    where ue.NUMERODOCUMENTO == numeroDocumento
                    select a).Any();
        }
    }
}
