/*
 * Reads connection records through the FMContexto_TO held by the Motor.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.FM.TO;
using System.Linq;

namespace FendaNo.BD.FM.TO
{
    public class ConexionBD_TO : BaseBD
    {
        private readonly FMContexto_TO _FMContexto;
        public ConexionBD_TO(Motor motor)
            : base(motor)
        {
            _FMContexto = motor.FMContexto_TO;
        }

        public Conexion_MH_TO Seleccionar(string codConexion)
        {
            // Returns the first row whose code matches, or null if none does.
            return _FMContexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }
    }
}
