using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using System.Data;


namespace ELProceso
{
    /// <summary>
    /// Loads vacation report data. Each call opens and disposes its own InformeVacacionesBD.
    /// </summary>
    public class InformeVacacionesPrc : BasePrc
    {   /// <summary>
        /// Inicializa la clase BasePrc con una motor de base de datos
        /// </summary>
        /// <param name="MotorBD"></param>
        public InformeVacacionesPrc(Motor MotorBD) : base(MotorBD) { }

        /// <summary>
        /// NumVinculacion and Tipo are passed to the BD unchanged.
        /// </summary>
        public DataTable CargarDatos(decimal NumVinculacion, decimal Tipo)
        {
            using (var newInformeVacacionesBD = new InformeVacacionesBD(Motor))
            {
                return newInformeVacacionesBD.CargarDatos(NumVinculacion, Tipo);
            }

        }

    }

}
