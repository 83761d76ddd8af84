using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.AH.Proceso
{
    /// <summary>
    /// Cronograma de cierre de novedades (CRONOGRAMA_TH) que la pagina principal muestra en su calendario.
    /// </summary>
    public class CronogramaPrc : BasePrc
    {
        public CronogramaPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Cronogramas con su tipo de novedad, fecha de cierre, estado y frecuencia (columnas NovedadTipo, FechaFin,
        /// CodCronogramaEstado, Frecuencia), las mismas tablas que UtilHGBD consulta para las fechas del cronograma.
        /// </summary>
        public DataTable SeleccionarCronogramaNovedadTipo()
        {
            return Motor.LeerTabla("SELECT N.NOVEDADTIPO, C.FECHAFIN, C.CODCRONOGRAMAESTADO, F.FRECUENCIA" +
                " FROM CRONOGRAMA_TH C INNER JOIN NOVEDADTIPO_TH N ON N.CODNOVEDADTIPO = C.CODNOVEDADTIPO" +
                " LEFT JOIN FRECUENCIA_TCL F ON F.CODFRECUENCIA = C.CODFRECUENCIA ORDER BY N.NOVEDADTIPO, C.FECHAFIN");
        }
    }
}
