using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE.PEParticular;
using System.Linq;

namespace FendaNo.BD.PP.TO
{
    /// <summary>
    /// Información docente de una vinculación en la base de la entidad (cadenaConexion),
    /// como EvbeLio.PP.BD.VinculacionBD.SeleccionarInfoDocente.
    /// </summary>
    public class VinculacionBD_TO : BaseBD
    {
        public VinculacionBD_TO(Motor motor) : base(motor)
        {
        }

        public Docente_MPP SeleccionarInfoDocente(decimal NumVinculacion, string cadenaConexion = "")
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.Docente_MPP.FirstOrDefault(x => x.NUMVINCULACION == NumVinculacion);
            }
        }
    }
}
