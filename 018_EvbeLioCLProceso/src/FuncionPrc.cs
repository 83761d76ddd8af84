using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    public class FuncionPrc : BasePrc
    {
        #region Contructor

        public FuncionPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        #endregion Constructor

        #region Métodos

        /// <summary>
        /// método que  llama a las consultas que realizan las operaciones
        /// de mostrar los filtros seleccionados en la consulta.
        /// </summary>
        public IDbCommand CargarFiltro(object CodFuncion,
                                       object Funcion,
                                       object Tabla)
        {
            FuncionBD bdCF = new FuncionBD(Motor);
            // Filter values are passed through unchanged as objects. The returned command is built
            // but not run here.
            return bdCF.CargarFiltro(CodFuncion, Funcion, Tabla);
        }
        
        #endregion Métodos
    }
}
