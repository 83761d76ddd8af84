/*
 * Looks up a single Conexion_MH by CODCONEXION through an FMContexto that this object creates from
 * its Motor and disposes along with itself.
 */
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.BD.Contexto;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.FM.BD
{
   public class ConexionBD :BaseBD
    {
        private FMContexto _FMContexto;
        public ConexionBD(Motor MotorBD): base(MotorBD)
        {
            _FMContexto = new FMContexto(this.Motor);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _FMContexto.Dispose();
            }
            _FMContexto = null;
            base.Dispose(disposing);
        }

        public Conexion_MH Seleccionar(string codConexion)
        {
            // Returns null when no row has that code. Conexion_MH is the HG model type aliased
            // above.
            return _FMContexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }
      
    }
}
