/*
 * Serves connection lookups by handing each call to a new ConexionBD built on the inherited Motor,
 * which the using block disposes once the result returns.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso

{
    public class ConexionPrc : BasePrc
    {
        /// <summary>
        /// Hands the engine to BasePrc, from which every method reads it back as Motor.
        /// </summary>
        public ConexionPrc(Motor MotorBD) : base(MotorBD) 
        {
        }

        public ConexionEntidad_MTH Seleccionar(string CodConexion)
        {
            using (ConexionBD oData = new ConexionBD(Motor))
            {
                return oData.Seleccionar(CodConexion);

            }
        }
        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            using (ConexionBD oData = new ConexionBD(Motor))
            {
                return oData.SeleccionarConexion(codConexion);

            }
        }
        /// <summary>
        /// Takes no code, so which connection counts as the API one is left to ConexionBD.
        /// </summary>
        public Conexion_MH SeleccionarConexionApi()
        {
            using (ConexionBD oData = new ConexionBD(Motor))
            {
                return oData.SeleccionarConexionApi();

            }
        }
    }
}
